/*
 * A bounce cloud that launches the player while they overlap it inside the current area. On entry
 * it plays a jump sound and arms a one-time jump animation. Each stay callback then sets the
 * player's vertical velocity upward if the player's centre is above the cloud, or downward if
 * below, and marks the player as under mechanism force. Mascot bullets only play the bounce
 * animation. Reset hides the sprite and re-arms the flag, and Spawn shows the sprite.
 */
using UnityEngine;

public class CanyonBounceCloud : Mechanism 
{
	#region Reference Object

	[Header ("Reference Object")]
	[SerializeField] 
	private Animator m_animator;

	[SerializeField] 
	private SpriteRenderer m_spriteRenderer;

	#endregion

	#region Control Flow

	private bool m_isOnceBehaviour;

	#endregion

	#region Main Attribute
 
	[SerializeField, Header ("Main Attribute")]
	private float m_force = 500f;

	#endregion

	#region Animator parameters ID

	private readonly int m_animatorParameterID_Bounce = Animator.StringToHash (AnimatorParameter.Bounce);

	#endregion

	#region Trigger Behaviour

	private void OnTriggerEnter2D (Collider2D other)
	{
		if (other.CompareTag (Tag.Player))
		{
			AudioManager.instance.PlaySound (SoundType.FX_Jump); 
			m_isOnceBehaviour = true;
		}
		else if (other.gameObject.layer == Layer.MascotBullet) 
		{
			m_animator.SetTrigger (m_animatorParameterID_Bounce);
		}
	}

	private void OnTriggerStay2D (Collider2D other)
	{
		if (!isInArea)
			return;

		if (other.CompareTag (Tag.Player))
		{
			if (m_player.centerPosition.y > transform.position.y)
			{
				float force;
				
				// Holding jump gives the full force; otherwise the force is 0.55 of it, so the
				// default of 500 becomes 275.
				if (InputController.instance.GetKey (InputController.Jump) || InputController.instance.GetKey (InputController.JumpByButton))
				{
					force = m_force;
					m_animator.SetTrigger (m_animatorParameterID_Bounce);
				}
				else 
				{
					force = m_force * 0.55f;
					m_animator.SetTrigger (m_animatorParameterID_Bounce);
				}

				m_player.isInMechanismForce = true;
				m_player.SetVelocity (m_player.velocity.x, force);
			}
			else 
			{
				m_player.isInMechanismForce = true;
				m_player.SetVelocity (m_player.velocity.x, -m_force);
			}

			// The flag is cleared on the first stay, so the jump animation plays once per entry
			// and not on every physics step.
			if (m_isOnceBehaviour)
			{
                m_isOnceBehaviour = false;
				m_player.PlayJumpAnimation ();
			}
		}
	}

	#endregion

	// 初始化
	protected override void Initialize ()
	{
		base.Initialize ();
	}

	// 重置
	public override void Reset()
	{
		base.Reset ();

        m_isOnceBehaviour = true;
		m_spriteRenderer.enabled = false;
	}

	// 發生
	public override void Spawn()
	{
		base.Spawn ();

		m_spriteRenderer.enabled = true;
	}
}

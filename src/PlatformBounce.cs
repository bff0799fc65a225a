/*
 * A bouncy platform that works like the canyon bounce cloud but has no sound or animation. While
 * the player overlaps it, each stay callback sets their vertical velocity upward if their centre
 * is above the platform, or downward if below. The player's jump animation plays once per entry.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider2D))]
public class PlatformBounce : Mechanism 
{
	[SerializeField] 
	private SpriteRenderer m_spriteRenderer;

	private bool m_isOnceBehaviour;

	[SerializeField, Header ("Main Attribute")]
	private float m_force = 500f;

	#region Trigger Behaviour

	private void OnTriggerEnter2D (Collider2D other)
	{
		if (other.CompareTag (Tag.Player))
		{ 
			m_isOnceBehaviour = true;
		}
	}

	private void OnTriggerStay2D (Collider2D other)
	{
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
				}
				else 
				{
					force = m_force * 0.55f;
				}

				m_player.isInMechanismForce = true;
				m_player.SetVelocity (m_player.velocity.x, force); 
			}
			else 
			{
				m_player.isInMechanismForce = true;
				m_player.SetVelocity (m_player.velocity.x, -m_force);
			}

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

		m_isOnceBehaviour = true;
		m_spriteRenderer.enabled = true;
	}
}

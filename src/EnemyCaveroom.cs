/*
 * A hiding enemy guarded by the "Shield" tag: while the tag is set, ApplyDamage ignores hits. When
 * the target comes within range it shows itself and drops the tag. It then walks toward the target
 * until a ground line at its front hits, where it stops, hides and takes the tag back.
 */
using UnityEngine;

public class EnemyCaveroom : Enemy
{
	private bool m_isHitFront;

	private AnimatorStateInfo m_animatorStateInfo;

	[SerializeField]
	[Header("Extra Attribute")]
	private float m_moveSpeed = 120f;

	private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");

	private readonly int m_animatorParameterID_Hide = Animator.StringToHash("Hide");

	private readonly int m_animatorParameterID_Show = Animator.StringToHash("Show");

	private readonly string m_animatorStateInfoName_Idle = "Idle";

	private readonly string m_animatorStateInfoName_Stand = "Stand";

	private readonly string m_animatorStateInfoName_Move = "Move";

	protected override void OnNoneState()
	{
		m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
		if (distanceWithTargetByRange < m_detectionRange)
		{
			if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Idle))
			{
				m_animator.SetTrigger(m_animatorParameterID_Show);
				// Dropping the Shield tag is what lets ApplyDamage pass hits on to the base class.
				base.tag = "Untagged";
			}
			if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Stand))
			{
				LookToTarget();
				m_animator.SetBool(m_animatorParameterID_Move, true);
			}
		}
		if (!m_animatorStateInfo.IsName(m_animatorStateInfoName_Move))
		{
			return;
		}
		// A vertical 8-unit line at shotPosition, from (x, y+4) to (x, y-4), tested only against
		// the Ground layer.
		m_isHitFront = Physics2D.Linecast(new Vector2(shotPosition.x, shotPosition.y + 4f), new Vector2(shotPosition.x, shotPosition.y - 4f), 1 << Layer.Ground);
		if (m_isHitFront)
		{
			m_rigidbody2D.velocity = Vector2.zero;
			m_animator.SetBool(m_animatorParameterID_Move, false);
			m_animator.SetTrigger(m_animatorParameterID_Hide);
			base.tag = "Shield";
		}
		else if (isFaceRight)
		{
			// Only the horizontal velocity is set; the current vertical velocity is kept.
			m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
		}
		else
		{
			m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
		}
	}

	public override void ApplyDamage(int damage, WeaponType weapon)
	{
		if (!CompareTag("Shield"))
		{
			base.ApplyDamage(damage, weapon);
		}
	}

	public override void Reset()
	{
		base.Reset();
		m_animator.Rebind();
		// After the animator is rebound, Reset starts it shielded again.
		base.tag = "Shield";
	}
}

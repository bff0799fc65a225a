using UnityEngine;

/// <summary>
/// Acid blob that launches at 45 degrees and falls under gravity. On touching layer 8 it freezes
/// and plays a splash animation matching the side that hit.
/// </summary>
public class BossBulletAcid : EnemyBullet
{
	[SerializeField]
	[Header("Additional Reference")]
	private Transform top;

	[SerializeField]
	private Transform bottom;

	[SerializeField]
	private Transform front;

	private Animator m_animator;

	public override void SetBullet(bool faceRight, float speed)
	{
		isFaceRight = faceRight;
		if (faceRight)
		{
			speed = Mathf.Abs(speed);
			base.transform.localScale = new Vector2(1f, 1f);
		}
		else
		{
			speed = 0f - Mathf.Abs(speed);
			base.transform.localScale = new Vector2(-1f, 1f);
		}
		// The vertical speed equals the horizontal magnitude, so the launch is always upward at 45
		// degrees.
		m_rigidbody2D.velocity = new Vector2(speed, Mathf.Abs(speed));
	}

	protected override void OnEnable()
	{
		// Gravity is restored on every enable, because a landing sets it to 0.
		m_rigidbody2D.gravityScale = 1f;
	}

	protected override void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("MainCamera"))
		{
			isInScreen = true;
		}
		if (other.CompareTag("Shield"))
		{
			ReboundBullet();
		}
		if (other.gameObject.layer == Layer.Ground)
		{
			m_rigidbody2D.velocity = Vector2.zero;
			m_rigidbody2D.gravityScale = 0f;
			Vector2 pointA = new Vector2(top.position.x - 7.5f, top.position.y);
			Vector2 pointB = new Vector2(top.position.x + 7.5f, top.position.y);
			Vector2 pointA2 = new Vector2(bottom.position.x - 6f, bottom.position.y - 2f);
			Vector2 pointB2 = new Vector2(bottom.position.x + 6f, bottom.position.y - 2f);
			Vector2 pointA3 = new Vector2(front.position.x, front.position.y + 7.5f);
			Vector2 pointB3 = new Vector2(front.position.x, front.position.y - 7.5f);
			// The bottom probe is checked first, then front, then top, and bottom is used when
			// none hit.
			bool flag = Physics2D.Linecast(pointA, pointB, 1 << Layer.Ground);
			bool flag2 = Physics2D.Linecast(pointA3, pointB3, 1 << Layer.Ground);
			bool flag3 = Physics2D.Linecast(pointA2, pointB2, 1 << Layer.Ground);
			if (flag3)
			{
				m_animator.SetTrigger("Bottom");
			}
			else if (flag2)
			{
				m_animator.SetTrigger("Front");
			}
			else if (flag)
			{
				m_animator.SetTrigger("Top");
			}
			else
			{
				m_animator.SetTrigger("Bottom");
			}
		}
		// Hitting the player disables the blob at once, skipping the splash.
		if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
		{
			ApplyDamageToPlayer(attackPoint);
			Reset();
			base.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Presumably called from an animation event at the end of the splash.
	/// </summary>
	public void _EndBullet()
	{
		Reset();
		base.gameObject.SetActive(value: false);
	}

	protected override void Initialize()
	{
		base.Initialize();
		m_animator = GetComponent<Animator>();
		base.gameObject.SetActive(value: false);
	}
}

/*
 * Moves an acid glob that SetBullet launches on a 45-degree arc under gravity. On ground contact
 * it halts, drops gravity and picks a splash animation by which side of it meets ground. Contact
 * with the player deals damage and deactivates it at once. OnEnable restores the gravity that the
 * ground hit turned off.
 */
using UnityEngine;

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

	/// <summary>
	/// Vertical speed always equals the horizontal magnitude. For example, speed 100 facing left
	/// gives velocity (-100, 100) and a mirrored scale, which also mirrors the front probe.
	/// </summary>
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
			speed = -Mathf.Abs(speed);
			base.transform.localScale = new Vector2(-1f, 1f);
		}
		m_rigidbody2D.velocity = new Vector2(speed, Mathf.Abs(speed));
	}

	protected override void OnEnable()
	{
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
			Vector2 topLeft = new Vector2(top.position.x - 7.5f, top.position.y);
			Vector2 topRight = new Vector2(top.position.x + 7.5f, top.position.y);
			Vector2 bottomLeft = new Vector2(bottom.position.x - 6f, bottom.position.y - 2f);
			Vector2 bottomRight = new Vector2(bottom.position.x + 6f, bottom.position.y - 2f);
			Vector2 frontTop = new Vector2(front.position.x, front.position.y + 7.5f);
			Vector2 frontBottom = new Vector2(front.position.x, front.position.y - 7.5f);
			bool isTopHit = Physics2D.Linecast(topLeft, topRight, 1 << Layer.Ground);
			bool isFrontHit = Physics2D.Linecast(frontTop, frontBottom, 1 << Layer.Ground);
			bool isBottomHit = Physics2D.Linecast(bottomLeft, bottomRight, 1 << Layer.Ground);
			if (isBottomHit)
			{
				m_animator.SetTrigger("Bottom");
			}
			else if (isFrontHit)
			{
				m_animator.SetTrigger("Front");
			}
			else if (isTopHit)
			{
				m_animator.SetTrigger("Top");
			}
			else
			{
				m_animator.SetTrigger("Bottom");
			}
		}
		if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
		{
			ApplyDamageToPlayer(attackPoint);
			Reset();
			base.gameObject.SetActive(false);
		}
	}

	public void _EndBullet()
	{
		Reset();
		base.gameObject.SetActive(false);
	}

	protected override void Initialize()
	{
		base.Initialize();
		m_animator = GetComponent<Animator>();
		// Pooled bullets start hidden until they are fired.
		base.gameObject.SetActive(false);
	}
}

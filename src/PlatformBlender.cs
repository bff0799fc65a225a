/*
 * Two linked platforms that work like a balance: standing on one pushes it down and lifts the
 * other by the same amount. Each OnUpdate call casts a line across each platform's top to find the
 * player and parents the player to the platform under them. It moves the pair at m_blendSpeed
 * while the loaded platform is above the bottom limit. If the player stands on neither, they are
 * unparented only if they are still parented to one of the two. Both platforms are then clamped
 * between the limits, and Reset restores the world positions that Initialize saved.
 */
using UnityEngine;

public class PlatformBlender : Mechanism 
{
	#region Reference Object

	[SerializeField, Header ("Reference Object")]
	private Transform m_blendPlatformLeft;
	[SerializeField]
	private Transform m_blendPlatformRight;

	[SerializeField]
	private SpriteRenderer m_leftBlendSpriteRenderer;
	[SerializeField]
	private SpriteRenderer m_rightBlendSpriteRenderer;

	[SerializeField, Header ("Reference Position")]
	private Transform m_leftBlendPlatformTopPosLeft;
	[SerializeField]
	private Transform m_leftBlendPlatformTopPosRight;
	[SerializeField]
	private Transform m_rightBlendPlatformTopPosLeft;
	[SerializeField]
	private Transform m_rightBlendPlatformTopPosRight;

	[SerializeField, Header ("Reference Limit Position")]
	private Transform m_topLimitPos;
	[SerializeField]
	private Transform	 m_bottomLimitPos;

	#endregion

	#region Control Flow

	private bool m_isAboveLeft;
	private bool m_isAboveRight;

	private Vector2 m_leftPlatformInitialPos;
	private Vector2 m_rightPlatformInitialPos;

	#endregion

	#region Basic Attributes

	[SerializeField, Header ("Basic Attributes")]
	private float m_blendSpeed = 24f;

	#endregion

	protected override void OnUpdate ()
	{
		m_isAboveLeft = Physics2D.Linecast (m_leftBlendPlatformTopPosLeft.position, m_leftBlendPlatformTopPosRight.position, 1 << Layer.Player);
		m_isAboveRight = Physics2D.Linecast (m_rightBlendPlatformTopPosLeft.position, m_rightBlendPlatformTopPosRight.position, 1 << Layer.Player);

		// The left platform is checked first, so if the player touches both tops in the same call,
		// only the left platform sinks.
		if (m_isAboveLeft) 
		{
			m_player.transform.parent = m_blendPlatformLeft;

			if (m_blendPlatformLeft.position.y > m_bottomLimitPos.position.y) 
			{
				// Translate moves relative to this object's parent, so each step is m_blendSpeed
				// times deltaTime along that parent's y axis, for example 24 times 0.02 = 0.48
				// units.
				m_blendPlatformLeft.Translate (0, -m_blendSpeed * GameDataCenter.deltaTime, 0, transform.parent);
				m_blendPlatformRight.Translate (0, m_blendSpeed * GameDataCenter.deltaTime, 0, transform.parent);
			}

		}
		else if (m_isAboveRight) 
		{
			m_player.transform.parent = m_blendPlatformRight;

			if (m_blendPlatformRight.position.y > m_bottomLimitPos.position.y) 
			{
				m_blendPlatformRight.Translate (0, -m_blendSpeed * GameDataCenter.deltaTime, 0, transform.parent);
				m_blendPlatformLeft.Translate (0, m_blendSpeed * GameDataCenter.deltaTime, 0, transform.parent);
			}
		}
		else if (m_player.transform.parent == m_blendPlatformLeft || m_player.transform.parent == m_blendPlatformRight)
		{
			m_player.transform.parent = null;
		}

		// The clamp compares local y values with the limit transforms, so those transforms must
		// share the platforms' parent for the limits to line up. The clamp also caps the platform
		// that was pushed up, which the code above does not check.
		m_blendPlatformLeft.localPosition = new Vector3 (m_blendPlatformLeft.localPosition.x, Mathf.Clamp (m_blendPlatformLeft.localPosition.y, m_bottomLimitPos.localPosition.y, m_topLimitPos.localPosition.y), 0);
		m_blendPlatformRight.localPosition = new Vector3 (m_blendPlatformRight.localPosition.x, Mathf.Clamp (m_blendPlatformRight.localPosition.y, m_bottomLimitPos.localPosition.y, m_topLimitPos.localPosition.y), 0);
	}

	// 初始化
	protected override void Initialize ()
	{
		base.Initialize ();

		m_leftPlatformInitialPos = m_blendPlatformLeft.position;
		m_rightPlatformInitialPos = m_blendPlatformRight.position;
	}

	// 重置
	public override void Reset ()
	{
		base.Reset ();

		isEnable = false;
		m_blendPlatformLeft.position = m_leftPlatformInitialPos;
		m_blendPlatformRight.position = m_rightPlatformInitialPos;

		m_leftBlendSpriteRenderer.enabled = false;
		m_rightBlendSpriteRenderer.enabled = false;
	}

	// 發生
	public override void Spawn ()
	{
		base.Spawn ();

		isEnable = true;
		m_leftBlendSpriteRenderer.enabled = true;
		m_rightBlendSpriteRenderer.enabled = true;
	}
}

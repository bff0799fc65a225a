/*
 * A platform that sinks while the player rides it and rises after they leave. On entry it sets
 * m_isAbove and parents the player to itself, but only if a line across its top edge hits the
 * player layer. On exit it clears the flag and unparents the player. While isEnable is set, Update
 * moves it down at m_sinkSpeed toward the bottom limit or up at m_upSpeed toward the top limit,
 * and snaps it to the limit once reached. Reset and Spawn both move it to the top limit, and Spawn
 * also enables it and shows the sprite.
 */
using UnityEngine;

public class DesertBossRoomPlatform : MonoBehaviour 
{
	#region Reference Objects

	[SerializeField, Header ("Reference Objects")]
	private Transform m_topLeftPos;
	[SerializeField]
	private Transform m_topRightPos;

	[SerializeField]
	private Transform m_topLimitPos;
	[SerializeField]
	private Transform m_bottomLimitPos;

	[SerializeField]
	private SpriteRenderer m_spriteRenderer;

	#endregion

	#region Control Flow

	private bool m_isAbove;
	[HideInInspector]
	public bool isEnable;

	#endregion

	#region Main Attributes

	[SerializeField, Header ("Basic Attribute")]
	private float m_upSpeed = 30f;
	[SerializeField]
	private float m_sinkSpeed = 30f;

	#endregion

	private void Update () 
	{
		if (!isEnable)
			return;

		if (m_isAbove) 
		{
			if (transform.position.y > m_bottomLimitPos.position.y)
			{
				transform.Translate (new Vector2(0f, -m_sinkSpeed * GameDataCenter.deltaTime));
			}
			else 
			{
				transform.position = new Vector2 (transform.position.x, m_bottomLimitPos.position.y);
			}
		}
		else 
		{
			if (transform.position.y < m_topLimitPos.position.y)
			{
				transform.Translate (new Vector2(0f, m_upSpeed * GameDataCenter.deltaTime));
			}
			else 
			{
				transform.position = new Vector2 (transform.position.x, m_topLimitPos.position.y);
			}
		}
	}

	private void OnTriggerEnter2D (Collider2D col)
	{
		// Touching from the side or from below leaves the top-edge line clear, so only a player
		// standing on top starts the sinking.
		if (!m_isAbove && col.CompareTag (Tag.Player) && Physics2D.Linecast (m_topLeftPos.position, m_topRightPos.position, 1 << Layer.Player))
		{
			m_isAbove = true;
			col.transform.parent = transform;
		}
	}

	private void OnTriggerExit2D (Collider2D col)
	{
		if (col.CompareTag (Tag.Player))
		{
			m_isAbove = false;
			col.transform.parent = null;
		}
	}

	private void Initialize ()
	{
		m_isAbove = false;
		rigidbody2D.isKinematic = true;
	}

	public void Reset ()
	{	
		transform.position = m_topLimitPos.position;

		m_isAbove = false;
		isEnable = false;
	}

	public void Spawn ()
	{
		transform.position = m_topLimitPos.position;

		isEnable = true;
		m_spriteRenderer.enabled = true;
	}
}

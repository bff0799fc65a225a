/*
 * Cycles through a list of brick objects and shows them in order. After an optional start delay,
 * OnUpdate alternates a visible phase of m_visibleTime with an invisible phase of m_invisibleTime.
 * Each time the invisible phase ends, it activates the next brick, plays a sound if that brick is
 * on screen, and hides the brick two steps back. Spawn resets all timers and the index and starts
 * in the invisible phase. Reset disables it and hides every brick.
 */
using UnityEngine;

public class PlatformAppear : Mechanism 
{
	#region Reference Objects

	[SerializeField, TooltipAttribute("開始延遲的時間")] 
	private float m_delayTime;

	[SerializeField, Header ("Reference Objects")]
	private GameObject[] m_appearList;

	#endregion

	#region Events

	private float m_visibleTimer;
	private float m_invisibleTimer;
	private float m_delayTimer;

	private int m_appearIndex;

	#endregion

	#region Main Attribute

	[SerializeField, Header ("Main Attribute")]
	[TooltipAttribute("顯示的時間")]
	private float m_visibleTime = 1f;

	[TooltipAttribute("消失的時間")]
	[SerializeField] 
	private float m_invisibleTime = 1f;

	private bool m_isVisiable = true;

	#endregion

	private bool CheckInScreen (Vector2 position)
	{
		// A zero-length linecast only tests whether the point lies inside a collider on the main
		// camera layer.
		return Physics2D.Linecast (position, position, 1 << Layer.MainCamera);
	}

	protected override void OnUpdate ()
	{
		// A delay of zero skips this step. Otherwise OnUpdate returns early until the delay timer
		// reaches the delay, and only Spawn sets the timer back to zero.
		if (m_delayTime > 0f && m_delayTimer < m_delayTime)
		{
			m_delayTimer += GameDataCenter.deltaTime;
			return;
		}

		if (m_isVisiable)
		{
			if (m_visibleTimer < m_visibleTime)
			{
				m_visibleTimer += GameDataCenter.deltaTime;
			}
			else
			{
				m_isVisiable = false;
				m_visibleTimer = 0f;
			}
		}
		else
		{
			if (m_invisibleTimer < m_invisibleTime)
			{
				m_invisibleTimer += GameDataCenter.deltaTime;
			}
			else
			{
				if (CheckInScreen (m_appearList [m_appearIndex].transform.position)) 
				{
					PlayShowBrickSound ();
				}

				// After the index wraps to 0, bricks at the end of the list are hidden by
				// the rule below.
				m_appearList [m_appearIndex].SetActive (true);

				// Two bricks stay visible at once. Showing brick i hides brick i minus 2, wrapping around the list.
				if (m_appearList.Length > 2) 
				{
					m_appearList [(m_appearIndex - 2 + m_appearList.Length) % m_appearList.Length].SetActive (false);
				}

				m_isVisiable = true;
				m_invisibleTimer = 0f;

				m_appearIndex++;

				if (m_appearIndex == m_appearList.Length)
				{
					m_appearIndex = 0;
				}
			}
		}
	}

	private void PlayShowBrickSound ()
	{
		AudioManager.instance.PlaySound (SoundType.CANO_WaterBubble);
	}

	// 重置
	public override void Reset()
	{
		base.Reset ();

		isEnable = false;

		HideAllBrick ();
	}

	// 發生
	public override void Spawn()
	{
		base.Spawn ();

		m_isVisiable = false;

		isEnable = true;
		m_visibleTimer = 0f;
		m_invisibleTimer = 0f;
		m_delayTimer = 0f;
		m_appearIndex = 0;
	}

	private void HideAllBrick ()
	{
		for (int i = 0; i < m_appearList.Length; i ++) 
		{
			m_appearList [i].SetActive (false);
		}
	}
}

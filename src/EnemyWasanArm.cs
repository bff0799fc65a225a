/*
 * Runs a boss arm in a timed loop. It drives a separate hand bullet down from the room top onto a
 * randomly chosen ground piece, hides that piece, lifts the hand back up and spawns an air bubble
 * where the piece stood. m_behaviourIndex selects the step and m_behaviourTimer times the waits;
 * both advance only through OnNoneState. m_groundIndexList holds the pieces not yet taken, so each
 * piece falls at most once until Reset refills the list. Spawn, Reset and Destroy toggle the boss
 * wall and the hand together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyWasanArm : Enemy
{
	[SerializeField]
	[Header("Bullet Objects")]
	private BossBulletWasanTopHand m_bossBulletWasanTopHand;

	[SerializeField]
	[Header("Additional Reference Position Objects")]
	private Transform m_roomTopPos;

	[SerializeField]
	private Transform m_roomGroundPos;

	[SerializeField]
	[Header("Wall Objects")]
	private GameObject m_bossWallGameObject;

	[SerializeField]
	[Header("Additional Objects")]
	private GameObject[] m_groundGameObjectList = new GameObject[9];

	private readonly int m_animatorParameterID_Up = Animator.StringToHash("Up");

	private ItemAirBubble m_itemAirBubble;

	/// <summary>
	/// Holds the ground piece chosen in Behaviour1. Behaviour2, Behaviour5 and the bubble spawn all
	/// read it.
	/// </summary>
	private int m_nextGroundIndex;

	/// <summary>
	/// Holds the indices of ground pieces still standing. Behaviour1 draws one at random and
	/// removes it.
	/// </summary>
	private List<int> m_groundIndexList;

	private List<int> m_bubbleIndexList;

	private int m_behaviourIndex;

	private float m_behaviourTimer;

	/// <summary>
	/// Tracks when the boss leaves and re-enters the screen: after one exit, the next entry makes
	/// an enabled but hidden boss visible. Outside the area, the rigidbody is put to sleep instead.
	/// </summary>
	protected override void Update()
	{
		if (isInArea)
		{
			if (m_isOnceExitScreen)
			{
				if (!isInScreen)
				{
					m_isOnceExitScreen = false;
					m_isOnceEnterScreen = true;
				}
			}
			else if (m_isOnceEnterScreen && isInScreen)
			{
				m_isOnceEnterScreen = false;
				m_isOnceExitScreen = true;
				if (!isVisible && isEnable)
				{
					isVisible = true;
				}
			}
			// A dead boss respawns invisibly only when isSpawnLineCastToCamera and isInTransition
			// are both false.
			if (isDead && !isSpawnLineCastToCamera && !isInTransition)
			{
				SpawnInvisible();
			}
			if (isEnable)
			{
				UpdateState();
			}
		}
		else if (!m_rigidbody2D.IsSleeping())
		{
			m_rigidbody2D.Sleep();
		}
	}

	protected override void OnNoneState()
	{
		UpdateBehaviour();
	}

	private void UpdateBehaviour()
	{
		switch (m_behaviourIndex)
		{
		case 0:
			Behaviour0();
			break;
		case 1:
			Behaviour1();
			break;
		case 2:
			Behaviour2();
			break;
		case 3:
			Behaviour3();
			break;
		case 4:
			Behaviour4();
			break;
		case 5:
			Behaviour5();
			break;
		}
	}

	private void Behaviour0()
	{
		if (m_behaviourTimer < 3f)
		{
			m_behaviourTimer += GameDataCenter.deltaTime;
			return;
		}
		m_behaviourTimer = 0f;
		m_animator.SetBool(m_animatorParameterID_Up, true);
		m_behaviourIndex++;
		// With no pieces left, the cycle stays at step 0, repeating the 3-second wait and setting
		// Up each time.
		if (m_groundIndexList.Count == 0)
		{
			m_behaviourIndex = 0;
		}
	}

	private void Behaviour1()
	{
		if (m_behaviourTimer < 1f)
		{
			m_behaviourTimer += GameDataCenter.deltaTime;
			return;
		}
		m_behaviourTimer = 0f;
		m_behaviourIndex++;
		// The integer Random.Range excludes its upper bound, so index is a valid list position.
		// The list is non-empty here because Behaviour0 checks it.
		int index = UnityEngine.Random.Range(0, m_groundIndexList.Count);
		m_nextGroundIndex = m_groundIndexList[index];
		m_groundIndexList.RemoveAt(index);
		m_bubbleIndexList.Add(index);
		// Places the hand at the chosen piece's x and the room top's y, then sends it downward.
		m_bossBulletWasanTopHand.transform.position = new Vector2(m_groundGameObjectList[m_nextGroundIndex].transform.position.x, m_roomTopPos.position.y);
		m_bossBulletWasanTopHand.SetBullet(0f, -240f);
		AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);
	}

	private void Behaviour2()
	{
		// Polls each frame until the hand drops below the ground reference. It then stops the hand
		// and hides the struck piece, with a camera shake, effects and sound.
		if (m_bossBulletWasanTopHand.transform.position.y < m_roomGroundPos.position.y)
		{
			m_bossBulletWasanTopHand.SetBullet(0f, 0f);
			m_groundGameObjectList[m_nextGroundIndex].gameObject.SetActive(false);
			CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 8f, true, 30f);
			EffectManager.instance.PlayEffect(EffectType.DestroyBubble, m_groundGameObjectList[m_nextGroundIndex].transform.position);
			EffectManager.instance.PlayEffect(EffectType.Bubble, m_groundGameObjectList[m_nextGroundIndex].transform.position);
			EffectManager.instance.PlayEffect(EffectType.DieGlowRing, m_groundGameObjectList[m_nextGroundIndex].transform.position);
			AudioManager.instance.PlaySound(SoundType.BOSS_WasaHitGround);
			m_behaviourIndex++;
		}
	}

	private void Behaviour3()
	{
		if (m_behaviourTimer < 0.5f)
		{
			// This half-second pause is the only one scaled by m_actionTimeScale.
			m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
			return;
		}
		m_behaviourTimer = 0f;
		m_bossBulletWasanTopHand.SetBullet(0f, 240f);
		m_behaviourIndex++;
	}

	private void Behaviour4()
	{
		// Once the hand rises above the room top, it stops and the Up flag is cleared.
		if (m_bossBulletWasanTopHand.transform.position.y > m_roomTopPos.position.y)
		{
			m_bossBulletWasanTopHand.SetBullet(0f, 0f);
			m_animator.SetBool(m_animatorParameterID_Up, false);
			m_behaviourIndex++;
		}
	}

	private void Behaviour5()
	{
		if (m_behaviourTimer < 0.5f)
		{
			m_behaviourTimer += GameDataCenter.deltaTime;
			return;
		}
		m_behaviourTimer = 0f;
		// Returns to step 0 for the next 3-second wait. The bubble appears under the piece just
		// removed.
		m_behaviourIndex = 0;
		EffectManager.instance.PlayEffect(EffectType.DestroyBubble, m_groundGameObjectList[m_nextGroundIndex].transform.position);
		SpawnBubbleByLastGroundPosition();
	}

	private void SpawnBubbleByLastGroundPosition()
	{
		// There is a single bubble, and it is respawned only once broken, 16 units below the
		// ground reference at the removed piece's x.
		if (m_itemAirBubble.isBroken)
		{
			m_itemAirBubble.Spawn(new Vector2(m_groundGameObjectList[m_nextGroundIndex].transform.position.x, m_roomGroundPos.position.y - 16f));
		}
	}

	private void SpawnBubbleByRandomGroundPosition()
	{
		if (m_bubbleIndexList.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, m_bubbleIndexList.Count);
			int index2 = m_bubbleIndexList[index];
			if (m_itemAirBubble.isBroken)
			{
				m_itemAirBubble.Spawn(new Vector2(m_groundGameObjectList[index2].transform.position.x, m_roomGroundPos.position.y - 16f));
			}
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		m_groundIndexList = new List<int>();
		m_bubbleIndexList = new List<int>();
		for (int i = 0; i < m_groundGameObjectList.Length; i++)
		{
			m_groundIndexList.Add(i);
		}
		// Creates the single bubble from the Resources prefab and parents it beside the boss.
		// isAutoRespawn is turned off, and this class calls Spawn on it.
		GameObject original = Resources.Load("Prefabs/Item/ItemAirBubble") as GameObject;
		GameObject clone = UnityEngine.Object.Instantiate(original) as GameObject;
		m_itemAirBubble = clone.GetComponent<ItemAirBubble>();
		m_itemAirBubble.isAutoRespawn = false;
		m_itemAirBubble.transform.parent = base.transform.parent;
		m_itemAirBubble.transform.position = Vector2.zero;
	}

	public override void Reset()
	{
		// The wall is dropped only if the boss died. All pieces are then reactivated and every
		// index refilled, so a new fight has every ground piece back.
		if (isDead)
		{
			m_bossWallGameObject.SetActive(false);
		}
		base.Reset();
		m_animator.Rebind();
		// Parks the hand 240 units left of the room top and hides it.
		m_bossBulletWasanTopHand.transform.position = new Vector2(m_roomTopPos.position.x - 240f, m_roomTopPos.position.y);
		m_groundIndexList.Clear();
		m_bubbleIndexList.Clear();
		for (int i = 0; i < m_groundGameObjectList.Length; i++)
		{
			m_groundIndexList.Add(i);
			m_groundGameObjectList[i].SetActive(true);
		}
		m_animator.SetBool(m_animatorParameterID_Up, true);
		m_bossBulletWasanTopHand.gameObject.SetActive(false);
		m_behaviourIndex = 0;
	}

	public override void Spawn()
	{
		// Only inside the current area does the boss wake, take the Enemy layer and raise the
		// wall. The hand's active state follows isInArea either way.
		isInArea = CheckIsInCurrentArea();
		if (isInArea)
		{
			m_rigidbody2D.WakeUp();
			base.gameObject.layer = Layer.Enemy;
			isVisible = true;
			isEnable = true;
			isDead = false;
			m_bossWallGameObject.SetActive(true);
		}
		m_bossBulletWasanTopHand.gameObject.SetActive(isInArea);
	}

	protected override void Destroy()
	{
		// The death effects run as a coroutine, while the hand and wall hide at once.
		StartCoroutine(DieEffectCoroutine());
		m_animator.SetBool(m_animatorParameterID_Up, true);
		m_bossBulletWasanTopHand.gameObject.SetActive(false);
		m_bossWallGameObject.SetActive(false);
	}

	private Vector2 RandomEffectPosition(Vector2 refPosition)
	{
		// Spreads each effect up to 16 units left or right of the reference, at the same height.
		float offsetX = UnityEngine.Random.Range(-16f, 16f);
		return new Vector2(refPosition.x + offsetX, refPosition.y);
	}

	private IEnumerator DieEffectCoroutine()
	{
		// Plays ten effects across eight 0.1-second waits, about 0.8 seconds in all.
		EffectManager.instance.PlayEffect(EffectType.DestroyBubble, RandomEffectPosition(centerPosition));
		EffectManager.instance.PlayEffect(EffectType.DestroyStand, RandomEffectPosition(centerPosition));
		yield return new WaitForSeconds(0.1f);
		EffectManager.instance.PlayEffect(EffectType.DestroyBubble, RandomEffectPosition(centerPosition));
		yield return new WaitForSeconds(0.1f);
		EffectManager.instance.PlayEffect(EffectType.DestroyStand, RandomEffectPosition(centerPosition));
		yield return new WaitForSeconds(0.1f);
		EffectManager.instance.PlayEffect(EffectType.DestroyBubble, RandomEffectPosition(centerPosition));
		EffectManager.instance.PlayEffect(EffectType.DestroyStand, RandomEffectPosition(centerPosition));
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < 4; i++)
		{
			EffectManager.instance.PlayEffect(EffectType.DestroyStand, RandomEffectPosition(centerPosition));
			yield return new WaitForSeconds(0.1f);
		}
	}
}

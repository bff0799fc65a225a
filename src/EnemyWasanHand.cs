/*
 * Runs a boss hand attack in a loop. After a 3-second wait, a random roll picks a start height,
 * and a separate side-hand bullet sweeps left across the room. On passing the left limit it shakes
 * the camera, sets isOverSide and sweeps back right. Passing the right limit stops it and clears
 * the animator flags, and a half-second pause restarts the loop. Screen tracking, Spawn, Reset and
 * Destroy match EnemyWasanArm, toggling the boss wall and the hand bullet.
 */
using System.Collections;
using UnityEngine;

public class EnemyWasanHand : Enemy
{
	[SerializeField]
	[Header("Additional Reference Object")]
	private BossBulletWasanSideHand m_bossBulletWasanSideHand;

	[SerializeField]
	[Header("Additional Reference Position")]
	private Transform m_roomLeftLimitPos;

	[SerializeField]
	private Transform m_roomRightLimitPos;

	[SerializeField]
	private Transform m_UpHandPos;

	[SerializeField]
	private Transform m_DownHandPos;

	[SerializeField]
	[Header("Wall Objects")]
	private GameObject m_bossWallGameObject;

	private readonly int m_animatorParameterID_Side = Animator.StringToHash("Side");

	private readonly int m_animatorParameterID_Up = Animator.StringToHash("Up");

	private bool m_isHandUp;

	private bool m_isBeDefeated;

	private int m_behaviourIndex;

	private float m_behaviourTimer;

	/// <summary>
	/// An enabled, hidden boss becomes visible when it re-enters the screen after leaving it.
	/// Outside the area, the rigidbody sleeps instead of updating.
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
		// Behaviour4 resets the index to 0, so step 5 is never reached.
		case 5:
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
		// Random.Range(0f, 1f) includes both ends. A roll above 0.6, about a 40% chance, sets
		// m_isHandUp.
		float chance = UnityEngine.Random.Range(0f, 1f);
		m_isHandUp = chance > 0.6f;
		m_animator.SetBool(m_animatorParameterID_Side, true);
		m_behaviourIndex++;
	}

	private void Behaviour1()
	{
		if (m_behaviourTimer < 1f)
		{
			m_behaviourTimer += GameDataCenter.deltaTime;
			return;
		}
		m_behaviourTimer = 0f;
		// When m_isHandUp is set, the hand starts at m_DownHandPos; otherwise it starts at
		// m_UpHandPos.
		if (m_isHandUp)
		{
			m_bossBulletWasanSideHand.transform.position = m_DownHandPos.position;
		}
		else
		{
			m_bossBulletWasanSideHand.transform.position = m_UpHandPos.position;
		}
		AudioManager.instance.PlaySound(SoundType.BOSS_TalalukiDash);
		// A negative x speed sends the hand left, and Behaviour2 polls its x against the left
		// limit.
		m_bossBulletWasanSideHand.SetBullet(-400f, 0f);
		m_behaviourIndex++;
	}

	private void Behaviour2()
	{
		// Past the left limit, the sweep reverses at the same speed of 400, with isOverSide set
		// for the return trip.
		if (m_bossBulletWasanSideHand.transform.position.x < m_roomLeftLimitPos.position.x)
		{
			AudioManager.instance.PlaySound(SoundType.FX_Earthquake);
			CameraController.instance.ShakeCamera(CameraShakeType.Horizontal, 8f, true, 30f);
			m_bossBulletWasanSideHand.isOverSide = true;
			m_bossBulletWasanSideHand.SetBullet(400f, 0f);
			m_behaviourIndex++;
		}
	}

	private void Behaviour3()
	{
		// Past the right limit, the hand halts, isOverSide clears, and both animator bools are set
		// false before the pause.
		if (m_bossBulletWasanSideHand.transform.position.x > m_roomRightLimitPos.position.x)
		{
			m_bossBulletWasanSideHand.SetBullet(0f, 0f);
			m_bossBulletWasanSideHand.isOverSide = false;
			m_animator.SetBool(m_animatorParameterID_Up, false);
			m_animator.SetBool(m_animatorParameterID_Side, false);
			m_behaviourIndex++;
		}
	}

	private void Behaviour4()
	{
		if (m_behaviourTimer < 0.5f)
		{
			m_behaviourTimer += GameDataCenter.deltaTime;
			return;
		}
		m_behaviourTimer = 0f;
		m_behaviourIndex = 0;
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void Reset()
	{
		// The wall is cleared only for a dead boss. The animator is rebound and the hand hidden,
		// so the loop restarts at step 0.
		if (isDead)
		{
			m_bossWallGameObject.SetActive(false);
		}
		base.Reset();
		m_animator.Rebind();
		m_behaviourIndex = 0;
		m_bossBulletWasanSideHand.gameObject.SetActive(false);
	}

	public override void Spawn()
	{
		// Only inside the current area does the boss wake, take the Enemy layer and raise the
		// wall. The hand follows isInArea either way.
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
		m_bossBulletWasanSideHand.gameObject.SetActive(isInArea);
	}

	protected override void Destroy()
	{
		// Death effects run as a coroutine, while the hand and wall hide immediately.
		StartCoroutine(DieEffectCoroutine());
		m_animator.SetBool(m_animatorParameterID_Up, true);
		m_bossBulletWasanSideHand.gameObject.SetActive(false);
		m_bossWallGameObject.SetActive(false);
	}

	private Vector2 RandomEffectPosition(Vector2 refPosition)
	{
		float offsetX = UnityEngine.Random.Range(-16f, 16f);
		return new Vector2(refPosition.x + offsetX, refPosition.y);
	}

	private IEnumerator DieEffectCoroutine()
	{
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

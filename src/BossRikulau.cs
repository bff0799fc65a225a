/*
 * Runs a sand boss as a state machine that advances once per frame. Update calls UpdateState while
 * isEnable holds; that refreshes target and hit-buffer data, then runs the current state. In the
 * idle state, OnNoneState turns the eye sprite toward the player and runs the current behaviour.
 * Each behaviour steps through numbered cases using m_behaviourStateIndex and m_behaviourTimer,
 * then AwaitToNextBehaviour picks the next one once the animator is back in Stand. Initialize must
 * run before Reset or any attack, since it builds the pooled projectiles they index. Below 14 life
 * the attack, shot and skill take longer branches.
 */
using System;
using System.Collections;
using UnityEngine;

public class BossRikulau : Boss
{
	/// <summary>
	/// SetRendererPropertyBlock gives these renderers the same property block as m_renderer, so the
	/// hit flash and overlay resets reach every part of the body.
	/// </summary>
	[SerializeField]
	[Header("Additional Render Objects")]
	private Renderer[] m_renderList;

	/// <summary>
	/// Read only through brickSpawnPosition.
	/// </summary>
	[SerializeField]
	[Header("Additional Position Reference")]
	private Transform m_waveSpawnPos;

	/// <summary>
	/// Only the y of this transform is used: sand shots aim at the player's x at this height, and
	/// tornado dust plays at this height.
	/// </summary>
	[SerializeField]
	private Transform m_quicksandTopPos;

	/// <summary>
	/// OnNoneState compares the player's center x with this transform and with m_roomRightPos to
	/// choose the eye sprite.
	/// </summary>
	[SerializeField]
	[Header("Additional Room Position Reference")]
	private Transform m_roomLeftPos;

	[SerializeField]
	private Transform m_roomRightPos;

	/// <summary>
	/// Splash positions in firing order. Initialize sizes the splash pool from this array's length,
	/// and the low-life attack sweeps it forward and then back.
	/// </summary>
	[Header("Additional Sandsplash Reference")]
	[SerializeField]
	private Transform[] m_sandsplashPosList;

	/// <summary>
	/// Its length sets how many tornado instances Initialize creates. The skill's low-life branch
	/// indexes m_tornadoSpawnPosDesertList with the same loop, so that list needs at least as many
	/// entries.
	/// </summary>
	[SerializeField]
	private Transform[] m_tornadoSpawnPosPlatformList;

	/// <summary>
	/// In the normal skill branch, only entry 0's y is used, as the spawn height. In the low-life
	/// branch, entry i is where tornado i appears.
	/// </summary>
	[SerializeField]
	private Transform[] m_tornadoSpawnPosDesertList;

	[SerializeField]
	[Header("Additional Eye Sprite")]
	private SpriteRenderer m_eyeSpriteRenderer;

	[SerializeField]
	private Sprite m_eyeSpriteLeft;

	[SerializeField]
	private Sprite m_eyeSpriteCenter;

	[SerializeField]
	private Sprite m_eyeSpriteRight;

	[SerializeField]
	private Sprite m_eyeSpriteDie;

	/// <summary>
	/// Speed of a sand shot along its aim line, before BehaviourShot scales the x component.
	/// </summary>
	[Header("Additional Attribute")]
	[SerializeField]
	private float m_sandBulletSpeed = 120f;

	[SerializeField]
	[Header("Additional Eye Sprite")]
	private ParticleSystem m_particleDust;

	[SerializeField]
	private ParticleSystem m_particleDestory;

	/// <summary>
	/// Pools created once in Initialize and reused. Behaviours only activate and reposition these
	/// objects; they never create new ones.
	/// </summary>
	private GameObject[] m_bossbulletSandsplashList;

	private EnemyBullet[] m_bossbulletList;

	private EnemyBullet[] m_bossbulletTornadoList;

	/// <summary>
	/// Cursor into the splash arrays during the attack. It counts up to the array length and, in
	/// the low-life branch, back down to -1.
	/// </summary>
	private int m_sandsplashIndex;

	/// <summary>
	/// Separate from m_behaviourTimer, so dust can repeat every 0.25 s while a longer wait runs
	/// alongside it.
	/// </summary>
	private float m_tornadoDustTimer;

	/// <summary>
	/// Captured before the dust starts. The tornado then rises where the player was at that moment,
	/// not where the player is when it spawns.
	/// </summary>
	private Vector2 m_nextTornadoSpawnPosition;

	/// <summary>
	/// These hashes are computed once per instance, so animator calls don't hash the strings every
	/// frame.
	/// </summary>
	private readonly int m_animatorParameterID_PrepareAttack = Animator.StringToHash("PrepareAttack");

	private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

	private readonly int m_animatorParameterID_PrepareShot = Animator.StringToHash("PrepareShot");

	private readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");

	private readonly int m_animatorParameterID_PrepareSkill = Animator.StringToHash("PrepareSkill");

	private readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");

	private readonly int m_animatorParameterID_PrepareAttackLeft = Animator.StringToHash("PrepareAttackLeft");

	private readonly int m_animatorParameterID_AttackLeft = Animator.StringToHash("AttackLeft");

	private readonly string m_animatorStateName_Stand = "Stand";

	/// <summary>
	/// Initialize sets this to true. Spawn reads it to choose between the FirstPreset and Preset
	/// triggers.
	/// </summary>
	public bool isFirstIntro { get; set; }

	/// <summary>
	/// Points 10 units to either side of m_bottomPos, at the same height.
	/// </summary>
	private Vector2 bottomPositionL
	{
		get
		{
			return new Vector2(m_bottomPos.position.x - 10f, m_bottomPos.position.y);
		}
	}

	private Vector2 bottomPositionR
	{
		get
		{
			return new Vector2(m_bottomPos.position.x + 10f, m_bottomPos.position.y);
		}
	}

	private Vector2 brickSpawnPosition
	{
		get
		{
			return m_waveSpawnPos.position;
		}
	}

	/// <summary>
	/// While isEnable is false, nothing advances: no behaviour, buffer or target update runs.
	/// </summary>
	protected override void Update()
	{
		if (isEnable)
		{
			UpdateState();
		}
	}

	/// <summary>
	/// Left empty, so no code runs for this boss while a trigger contact stays.
	/// </summary>
	protected override void OnTriggerStay2D(Collider2D other)
	{
	}

	/// <summary>
	/// Target and buffer are refreshed before the state runs, so the current behaviour sees this
	/// frame's data.
	/// </summary>
	protected override void UpdateState()
	{
		UpdateTarget();
		UpdateBuffer();
		CurrentState();
	}

	protected override void OnNoneState()
	{
		// Once isDead is set, the eye stops tracking and behaviours stop, which leaves the sprite
		// that Destroy assigned.
		if (!isDead)
		{
			// The eye points left when the player is left of m_roomLeftPos, right when past
			// m_roomRightPos, and to the center between them.
			if (m_playerMainController.centerPosition.x < m_roomLeftPos.position.x)
			{
				m_eyeSpriteRenderer.sprite = m_eyeSpriteLeft;
			}
			else if (m_playerMainController.centerPosition.x > m_roomRightPos.position.x)
			{
				m_eyeSpriteRenderer.sprite = m_eyeSpriteRight;
			}
			else
			{
				m_eyeSpriteRenderer.sprite = m_eyeSpriteCenter;
			}
			CurrentBehaviour();
		}
	}

	protected override void AwaitToNextBehaviour(Behaviour type)
	{
		// Behaviours call this every frame after finishing. It does nothing until m_isInAwait is
		// set and animator layer 0 is in Stand, so a new behaviour never starts over the end of
		// the last animation.
		if (!m_isInAwait)
		{
			return;
		}
		m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
		if (m_animatorStateInfo.IsName(m_animatorStateName_Stand))
		{
			// The range splits into roughly 30% attack (above 0.7), 35% shot (0.35 to 0.7) and 35%
			// skill. For example, 0.5 picks the shot.
			float value = UnityEngine.Random.Range(0f, 1f);
			if (value > 0.7f)
			{
				CurrentBehaviour = BehaviourAttack;
			}
			else if (value > 0.35f)
			{
				CurrentBehaviour = BehaviourShot;
			}
			else
			{
				CurrentBehaviour = BehaviourSkill;
			}
			// A None entry in m_behaviourList overrides the random pick, so idle pauses come in
			// the order the list sets while attacks stay random.
			if (type == Behaviour.None)
			{
				CurrentBehaviour = BehaviourNone;
			}
			// Clearing the case index and timer makes the chosen behaviour start from case 0 with
			// a fresh wait.
			m_behaviourStateIndex = 0;
			m_behaviourTimer = 0f;
			m_isInAwait = false;
			m_isInBehaviour = true;
			m_isOnceBehaviour = true;
			// Steps through m_behaviourList and wraps; with a length of 3, the entries passed in
			// go 0, 1, 2, 0.
			m_behaviourIndex++;
			if (m_behaviourIndex == m_behaviourList.Length)
			{
				m_behaviourIndex = 0;
			}
		}
	}

	/// <summary>
	/// Idle wait scaled by m_actionTimeScale. With m_idleTime 2 and a scale of 0.5, the timer gains
	/// half of each frame's deltaTime, so the pause lasts 4 s. After that, the else branch on the
	/// following frames waits for the next pick.
	/// </summary>
	protected override void BehaviourNone()
	{
		if (m_isInBehaviour)
		{
			if (m_behaviourTimer < m_idleTime)
			{
				m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
				return;
			}
			m_behaviourTimer = 0f;
			m_isInBehaviour = false;
			m_isInAwait = true;
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Move and Jump have empty switches. While m_isInBehaviour is true they do nothing; otherwise
	/// they only wait for the next pick.
	/// </summary>
	protected override void BehaviourMove()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	protected override void BehaviourJump()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Ground slam that raises a sand splash at each position in turn, 0.075 s apart, while the
	/// camera shakes. Below 14 life, a second slam sweeps the splashes back the other way.
	/// </summary>
	protected override void BehaviourAttack()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
			case 0:
				m_animator.SetTrigger(m_animatorParameterID_PrepareAttack);
				// Case 0 fires the prepare trigger once. The life check then routes to the
				// forward-only path (1 to 4) or the two-way path (10 to 15).
				if (life < 14)
				{
					m_behaviourStateIndex = 10;
				}
				else
				{
					m_behaviourStateIndex = 1;
				}
				break;
			case 1:
				// A 0.5 s wind-up after the prepare trigger, before the slam and the shake.
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_Attack, true);
				CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2f, false, 30f, 2f);
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill1);
				m_sandsplashIndex = 0;
				m_behaviourStateIndex++;
				break;
			case 2:
				// One splash every 0.075 s; with 4 positions, the sweep takes about 0.3 s.
				if (m_behaviourTimer < 0.075f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				if (m_sandsplashIndex < m_sandsplashPosList.Length)
				{
					m_bossbulletSandsplashList[m_sandsplashIndex].SetActive(true);
					m_bossbulletSandsplashList[m_sandsplashIndex].transform.position = m_sandsplashPosList[m_sandsplashIndex].position;
					m_sandsplashIndex++;
				}
				// This is checked after the increment, so the last splash and the end of the shake
				// happen on the same frame.
				if (m_sandsplashIndex == m_sandsplashPosList.Length)
				{
					CameraController.instance.StopShakeCamera();
					m_behaviourStateIndex++;
				}
				break;
			case 3:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_animator.SetBool(m_animatorParameterID_Attack, false);
				m_behaviourTimer = 0f;
				m_behaviourStateIndex++;
				break;
			case 4:
				// Because m_isInBehaviour is now false, later frames go to AwaitToNextBehaviour
				// while the case index stays at 4.
				m_isInAwait = true;
				m_isInBehaviour = false;
				break;
			case 10:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_Attack, true);
				CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2f, false, 30f, 2f);
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill1);
				m_sandsplashIndex = 0;
				m_behaviourStateIndex++;
				break;
			case 11:
				if (m_behaviourTimer < 0.075f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				if (m_sandsplashIndex < m_sandsplashPosList.Length)
				{
					m_bossbulletSandsplashList[m_sandsplashIndex].SetActive(true);
					m_bossbulletSandsplashList[m_sandsplashIndex].transform.position = m_sandsplashPosList[m_sandsplashIndex].position;
					m_sandsplashIndex++;
				}
				if (m_sandsplashIndex == m_sandsplashPosList.Length)
				{
					CameraController.instance.StopShakeCamera();
					// The left wind-up is triggered as soon as the forward sweep ends, so the 0.5
					// s wait in case 12 covers it.
					m_animator.SetTrigger(m_animatorParameterID_PrepareAttackLeft);
					m_behaviourStateIndex++;
				}
				break;
			case 12:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_AttackLeft, true);
				CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2f, false, 30f, 2f);
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill1);
				// The forward sweep leaves the index equal to the length, so it steps back to the
				// last valid slot. With 4 positions, the order is 0,1,2,3 and then 3,2,1,0, which
				// fires the last position twice.
				m_sandsplashIndex--;
				m_behaviourStateIndex++;
				break;
			case 13:
				if (m_behaviourTimer < 0.075f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				if (m_sandsplashIndex < m_sandsplashPosList.Length)
				{
					m_bossbulletSandsplashList[m_sandsplashIndex].SetActive(true);
					m_bossbulletSandsplashList[m_sandsplashIndex].transform.position = m_sandsplashPosList[m_sandsplashIndex].position;
					m_sandsplashIndex--;
				}
				// The backward sweep ends once the index drops below 0, after slot 0 has fired.
				if (m_sandsplashIndex < 0)
				{
					CameraController.instance.StopShakeCamera();
					m_behaviourStateIndex++;
				}
				break;
			case 14:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				// Both bools are cleared because the two-way path set both of them.
				m_animator.SetBool(m_animatorParameterID_Attack, false);
				m_animator.SetBool(m_animatorParameterID_AttackLeft, false);
				m_behaviourTimer = 0f;
				m_behaviourStateIndex++;
				break;
			case 15:
				m_isInAwait = true;
				m_isInBehaviour = false;
				break;
			case 16:
				break;
			case 17:
				break;
			case 18:
				break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Fires up to four pooled sand shots from shotPosition, 0.5 s apart. Each shot aims at the
	/// player's current x at the quicksand height, so it re-aims every time.
	/// </summary>
	protected override void BehaviourShot()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
			case 0:
				m_animator.SetTrigger(m_animatorParameterID_PrepareShot);
				m_behaviourStateIndex++;
				break;
			case 1:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_Shot, true);
				{
					// Example: an aim direction of (0.6, -0.8) times 120 gives (72, -96). With
					// boostX 1.25 this becomes (90, -96). Only the horizontal speed grows, by 10%
					// to 35%.
					Vector2 targetPosition = new Vector2(m_playerMainController.centerPosition.x, m_quicksandTopPos.position.y);
					Vector2 velocity = m_sandBulletSpeed * (targetPosition - shotPosition).normalized;
					float boostX = UnityEngine.Random.Range(1.1f, 1.35f);
					// Each case uses its own fixed pool slot, 0 to 3, so the shots in one volley
					// never share an object.
					m_bossbulletList[0].gameObject.SetActive(true);
					m_bossbulletList[0].transform.position = shotPosition;
					m_bossbulletList[0].SetBullet(velocity.x * boostX, velocity.y);
					AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill2);
					m_behaviourStateIndex++;
				}
				break;
			case 2:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				{
					Vector2 targetPosition = new Vector2(m_playerMainController.centerPosition.x, m_quicksandTopPos.position.y);
					Vector2 velocity = m_sandBulletSpeed * (targetPosition - shotPosition).normalized;
					float boostX = UnityEngine.Random.Range(1.1f, 1.35f);
					m_bossbulletList[1].gameObject.SetActive(true);
					m_bossbulletList[1].transform.position = shotPosition;
					m_bossbulletList[1].SetBullet(velocity.x * boostX, velocity.y);
					AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill2);
					m_behaviourStateIndex++;
				}
				break;
			case 3:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				{
					Vector2 targetPosition = new Vector2(m_playerMainController.centerPosition.x, m_quicksandTopPos.position.y);
					Vector2 velocity = m_sandBulletSpeed * (targetPosition - shotPosition).normalized;
					float boostX = UnityEngine.Random.Range(1.1f, 1.35f);
					m_bossbulletList[2].gameObject.SetActive(true);
					m_bossbulletList[2].transform.position = shotPosition;
					m_bossbulletList[2].SetBullet(velocity.x * boostX, velocity.y);
					AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill2);
					// Below 14 life, case 4 adds a fourth shot; otherwise the third shot jumps
					// straight to case 5.
					if (life < 14)
					{
						m_behaviourStateIndex = 4;
					}
					else
					{
						m_behaviourStateIndex = 5;
					}
				}
				break;
			case 4:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				{
					Vector2 targetPosition = new Vector2(m_playerMainController.centerPosition.x, m_quicksandTopPos.position.y);
					Vector2 velocity = m_sandBulletSpeed * (targetPosition - shotPosition).normalized;
					float boostX = UnityEngine.Random.Range(1.1f, 1.35f);
					m_bossbulletList[3].gameObject.SetActive(true);
					m_bossbulletList[3].transform.position = shotPosition;
					m_bossbulletList[3].SetBullet(velocity.x * boostX, velocity.y);
					AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill2);
					m_behaviourStateIndex++;
				}
				break;
			case 5:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				// The shot animation ends 0.5 s after the last shot, and case 6 holds another 0.5
				// s before the behaviour yields.
				m_animator.SetBool(m_animatorParameterID_Shot, false);
				m_behaviourStateIndex++;
				break;
			case 6:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_behaviourStateIndex++;
				break;
			case 7:
				m_isInAwait = true;
				m_isInBehaviour = false;
				break;
			case 8:
				break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Tornado skill. In the normal branch, three tornadoes rise one by one under the player's
	/// position, each after a dust warning. Below 14 life, all tornadoes rise at the desert
	/// positions and then move to the platform positions.
	/// </summary>
	protected override void BehaviourSkill()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
			case 0:
				m_animator.SetTrigger(m_animatorParameterID_PrepareSkill);
				if (life < 14)
				{
					m_behaviourStateIndex = 11;
				}
				else
				{
					m_behaviourStateIndex = 1;
				}
				break;
			case 1:
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_tornadoDustTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_Skill, true);
				// The target is fixed here, at the start of the 1 s dust warning before tornado 0.
				m_nextTornadoSpawnPosition = new Vector2(m_playerMainController.centerPosition.x, m_quicksandTopPos.position.y);
				m_behaviourStateIndex++;
				break;
			case 2:
				// The dust timer runs beside the behaviour timer. A 1 s wait plays dust about 3 to
				// 4 times, and a 0.5 s wait about once or twice.
				if (m_tornadoDustTimer < 0.25f)
				{
					m_tornadoDustTimer += GameDataCenter.deltaTime;
				}
				else
				{
					m_tornadoDustTimer = 0f;
					EffectManager.instance.PlayEffect(EffectType.SandSplash, m_nextTornadoSpawnPosition);
				}
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill3);
				m_bossbulletTornadoList[0].gameObject.SetActive(true);
				// The tornado takes the captured x but the y of desert entry 0, not the quicksand
				// height where the dust played.
				m_bossbulletTornadoList[0].transform.position = new Vector2(m_nextTornadoSpawnPosition.x, m_tornadoSpawnPosDesertList[0].position.y);
				m_behaviourStateIndex++;
				break;
			case 3:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				// Re-aims 0.5 s after the previous tornado, so each tornado follows the player's
				// latest position.
				m_nextTornadoSpawnPosition = new Vector2(m_playerMainController.centerPosition.x, m_quicksandTopPos.position.y);
				m_behaviourStateIndex++;
				break;
			case 4:
				if (m_tornadoDustTimer < 0.25f)
				{
					m_tornadoDustTimer += GameDataCenter.deltaTime;
				}
				else
				{
					m_tornadoDustTimer = 0f;
					EffectManager.instance.PlayEffect(EffectType.SandSplash, m_nextTornadoSpawnPosition);
				}
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill3);
				m_bossbulletTornadoList[1].gameObject.SetActive(true);
				m_bossbulletTornadoList[1].transform.position = new Vector2(m_nextTornadoSpawnPosition.x, m_tornadoSpawnPosDesertList[0].position.y);
				m_behaviourStateIndex++;
				break;
			case 5:
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_nextTornadoSpawnPosition = new Vector2(m_playerMainController.centerPosition.x, m_quicksandTopPos.position.y);
				m_behaviourStateIndex++;
				break;
			case 6:
				if (m_tornadoDustTimer < 0.25f)
				{
					m_tornadoDustTimer += GameDataCenter.deltaTime;
				}
				else
				{
					m_tornadoDustTimer = 0f;
					EffectManager.instance.PlayEffect(EffectType.SandSplash, m_nextTornadoSpawnPosition);
				}
				if (m_behaviourTimer < 0.5f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill3);
				m_bossbulletTornadoList[2].gameObject.SetActive(true);
				m_bossbulletTornadoList[2].transform.position = new Vector2(m_nextTornadoSpawnPosition.x, m_tornadoSpawnPosDesertList[0].position.y);
				m_behaviourStateIndex++;
				break;
			case 7:
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_Skill, false);
				m_behaviourStateIndex++;
				break;
			case 8:
				m_isInAwait = true;
				m_isInBehaviour = false;
				break;
			case 9:
				break;
			case 10:
				break;
			case 11:
				// The low-life branch never reads the player's position; its spawn points are
				// fixed.
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_tornadoDustTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_Skill, true);
				m_behaviourStateIndex++;
				break;
			case 12:
				if (m_tornadoDustTimer < 0.25f)
				{
					m_tornadoDustTimer += GameDataCenter.deltaTime;
				}
				else
				{
					m_tornadoDustTimer = 0f;
					// The loop bound is the tornado count, but it indexes the desert list. Dust
					// plays at each desert x at the quicksand height.
					for (int j = 0; j < m_bossbulletTornadoList.Length; j++)
					{
						EffectManager.instance.PlayEffect(EffectType.SandSplash, new Vector2(m_tornadoSpawnPosDesertList[j].position.x, m_quicksandTopPos.position.y));
					}
				}
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill3);
				for (int i = 0; i < m_bossbulletTornadoList.Length; i++)
				{
					m_bossbulletTornadoList[i].gameObject.SetActive(true);
					m_bossbulletTornadoList[i].transform.position = m_tornadoSpawnPosDesertList[i].position;
				}
				m_behaviourStateIndex++;
				break;
			case 13:
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_behaviourStateIndex++;
				break;
			case 14:
				if (m_tornadoDustTimer < 0.25f)
				{
					m_tornadoDustTimer += GameDataCenter.deltaTime;
				}
				else
				{
					m_tornadoDustTimer = 0f;
					for (int k = 0; k < m_bossbulletTornadoList.Length; k++)
					{
						EffectManager.instance.PlayEffect(EffectType.SandSplash, new Vector2(m_tornadoSpawnPosPlatformList[k].position.x, m_quicksandTopPos.position.y));
					}
				}
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				AudioManager.instance.PlaySound(SoundType.BOSS_RikulaSkill3);
				for (int l = 0; l < m_bossbulletTornadoList.Length; l++)
				{
					// Switching off and then on again makes Unity run OnDisable and OnEnable on
					// tornadoes that are already active, before they move to the platform
					// positions.
					m_bossbulletTornadoList[l].gameObject.SetActive(false);
					m_bossbulletTornadoList[l].gameObject.SetActive(true);
					m_bossbulletTornadoList[l].transform.position = m_tornadoSpawnPosPlatformList[l].position;
				}
				m_behaviourStateIndex++;
				break;
			case 15:
				if (m_behaviourTimer < 1f)
				{
					m_behaviourTimer += GameDataCenter.deltaTime;
					break;
				}
				m_behaviourTimer = 0f;
				m_animator.SetBool(m_animatorParameterID_Skill, false);
				m_behaviourStateIndex++;
				break;
			case 16:
				m_isInAwait = true;
				m_isInBehaviour = false;
				break;
			case 17:
				break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Damage is ignored once isDead is set, and it is absorbed (with only the achievement check)
	/// while isBuffer is set. Otherwise it lowers life, marks what kind of hit landed, may start a
	/// status effect, and calls Destroy when life reaches 0.
	/// </summary>
	public override void ApplyDamage(int damage, WeaponType weapon)
	{
		if (isDead)
		{
			return;
		}
		// A non-zero weapon uses CalculateDamage. The zero value clamps the raw amount to 1 to 2,
		// so 5 becomes 2 and 0 becomes 1.
		damage = ((weapon != 0) ? CalculateDamage(weapon) : Mathf.Clamp(damage, 1, 2));
		if (isBuffer)
		{
			CheckAchievement_AttackBossWithUseAllForce();
			return;
		}
		// Life is clamped at 0 and isDead is set here, but Destroy runs in the switch below, after
		// the hit sound.
		life -= damage;
		ShowDamageNumberEffect(damage);
		if (life <= 0)
		{
			life = 0;
			isDead = true;
		}
		else
		{
			// A surviving hit opens the buffer window and starts the flash, which keeps blinking
			// while isBuffer stays true.
			isDead = false;
			isBuffer = true;
			m_bufferTimer = 0f;
			StartCoroutine(HitEffectCoroutine());
		}
		switch (weapon)
		{
		case WeaponType.Ice:
			m_isDamagedByIceForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			else if (m_freezeTime > 0f && state == EnemyStateType.None)
			{
				StartFreezeState();
			}
			break;
		case WeaponType.Acid:
			m_isDamagedByAcidForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			break;
		case WeaponType.Flame:
			m_isDamagedByFlameForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			else if (m_burnTime > 0f && state == EnemyStateType.None)
			{
				StartBurnState();
			}
			break;
		case WeaponType.Storm:
			m_isDamagedByStormForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			break;
		case WeaponType.Thunder:
			m_isDamagedByThunderForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			else if (m_palsyTime > 0f && state == EnemyStateType.None)
			{
				StartPalsyState();
			}
			break;
		case WeaponType.Earth:
			m_isDamagedByEarthForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			break;
		case WeaponType.Soundwave:
			m_isDamagedBySoundwaveForce = true;
			// Soundwave is the only weapon case that clears m_wasNotDamagedByWeaknessForce.
			m_wasNotDamagedByWeaknessForce = false;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			break;
		case WeaponType.Light:
			m_isDamagedByLightForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			break;
		default:
			m_isDamagedByStandForce = true;
			AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
			if (isDead)
			{
				Destroy();
			}
			break;
		}
		// Runs after the damage flag for this hit is set, so the check includes the current
		// weapon.
		CheckAchievement_AttackBossWithUseAllForce();
	}

	/// <summary>
	/// Adds an ice-shatter effect and sound at the boss center after the base handling ends.
	/// </summary>
	protected override void EndFreezeState()
	{
		base.EndFreezeState();
		EffectManager.instance.PlayEffect(EffectType.IceBroken, centerPosition);
		AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
	}

	/// <summary>
	/// The eye gets its death sprite here. Since OnNoneState stops once isDead is set, the sprite
	/// stays.
	/// </summary>
	protected override void Destroy()
	{
		m_eyeSpriteRenderer.sprite = m_eyeSpriteDie;
		isDead = true;
		m_animator.StopPlayback();
		m_animator.SetTrigger("Die");
		CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 3f, false, 0f, 8f);
		StartCoroutine(DieEffectCoroutine());
	}

	/// <summary>
	/// Hides the shot and splash pools, rebinds the animator, clears the overlay after base.Reset
	/// and stops the dust. It relies on Initialize having created the pools.
	/// </summary>
	public override void Reset()
	{
		m_particleDestory.Stop();
		m_animator.Rebind();
		for (int i = 0; i < m_bossbulletList.Length; i++)
		{
			m_bossbulletList[i].gameObject.SetActive(false);
		}
		// The bound is the position list, which Initialize also used to size the splash pool.
		for (int j = 0; j < m_sandsplashPosList.Length; j++)
		{
			m_bossbulletSandsplashList[j].SetActive(false);
		}
		base.Reset();
		m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
		SetRendererPropertyBlock();
		_StopDustParticleEffect();
	}

	/// <summary>
	/// Loads three prefabs and fills the shot, splash and tornado pools, each created inactive.
	/// Every clone is parented to the boss's parent rather than the boss, so it does not follow the
	/// boss's transform.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
		SetRendererPropertyBlock();
		isFirstIntro = true;
		// Five shot slots; BehaviourShot uses slots 0 to 3.
		m_bossbulletList = new EnemyBullet[5];
		GameObject clone;
		GameObject original = Resources.Load("Prefabs/EnemyBullet/BossBulletRikulauSand") as GameObject;
		for (int i = 0; i < m_bossbulletList.Length; i++)
		{
			clone = (UnityEngine.Object.Instantiate(original) as GameObject);
			m_bossbulletList[i] = clone.GetComponent<EnemyBullet>();
			m_bossbulletList[i].transform.parent = base.transform.parent;
			m_bossbulletList[i].transform.position = Vector2.zero;
			m_bossbulletList[i].gameObject.SetActive(false);
		}
		m_bossbulletSandsplashList = new GameObject[m_sandsplashPosList.Length];
		original = (Resources.Load("Prefabs/EnemyBullet/BossBulletRikulauSandsplash") as GameObject);
		for (int j = 0; j < m_sandsplashPosList.Length; j++)
		{
			clone = (UnityEngine.Object.Instantiate(original) as GameObject);
			m_bossbulletSandsplashList[j] = clone;
			clone.transform.parent = base.transform.parent;
			clone.transform.position = Vector2.zero;
			clone.SetActive(false);
		}
		// Each tornado starts at its platform position, inactive, until the skill turns it on.
		m_bossbulletTornadoList = new EnemyBullet[m_tornadoSpawnPosPlatformList.Length];
		original = (Resources.Load("Prefabs/EnemyBullet/BossBulletRikulauSandTonendo") as GameObject);
		for (int k = 0; k < m_tornadoSpawnPosPlatformList.Length; k++)
		{
			clone = (UnityEngine.Object.Instantiate(original) as GameObject);
			m_bossbulletTornadoList[k] = clone.GetComponent<EnemyBullet>();
			m_bossbulletTornadoList[k].transform.parent = base.transform.parent;
			m_bossbulletTornadoList[k].transform.position = m_tornadoSpawnPosPlatformList[k].position;
			clone.SetActive(false);
		}
	}

	/// <summary>
	/// Starts back in the idle behaviour with a rebuilt animator at m_spawnPos. isFirstIntro picks
	/// the longer or shorter intro trigger.
	/// </summary>
	public override void Spawn()
	{
		CurrentBehaviour = BehaviourNone;
		m_animator.Rebind();
		base.transform.position = m_spawnPos;
		base.gameObject.layer = Layer.Enemy;
		m_spriteRenderer.enabled = true;
		isDead = false;
		if (isFirstIntro)
		{
			m_animator.SetTrigger("FirstPreset");
		}
		else
		{
			m_animator.SetTrigger("Preset");
		}
	}

	/// <summary>
	/// Private, with no caller in this class, so Unity can reach it only by name, for example from
	/// an animation event. The same holds for the other underscored helpers below.
	/// </summary>
	private void _PlayFirstIntroSoundEarthquake()
	{
		AudioManager.instance.PlaySound(SoundType.BOSS_RikulaIntroEarthquake);
	}

	private void _PlayIntroSoundEyeFlash()
	{
		AudioManager.instance.PlaySound(SoundType.BOSS_RikulaEyeFlash);
	}

	private void _PlayIntroSoundEyeFlash2()
	{
		AudioManager.instance.PlaySound(SoundType.BOSS_RikulaEyeFlash2);
	}

	private void _PlayDustParticleEffect()
	{
		m_particleDust.Play();
	}

	private void _StopDustParticleEffect()
	{
		m_particleDust.Stop();
	}

	/// <summary>
	/// Strong rumble; _PlayVibrationSoft uses a third of this strength.
	/// </summary>
	private void _PlayVibration()
	{
		VibrationController.instance.SetVibration(0.75f, 0.75f);
	}

	private void _StopVibration()
	{
		VibrationController.instance.StopVibration();
	}

	private void _PlayVibrationSoft()
	{
		VibrationController.instance.SetVibration(0.25f, 0.25f);
	}

	/// <summary>
	/// One shared property block is pushed to the main renderer and every extra renderer, so the
	/// overlay value matches across all parts.
	/// </summary>
	private void SetRendererPropertyBlock()
	{
		m_renderer.SetPropertyBlock(m_materialPropertyBlock);
		for (int i = 0; i < m_renderList.Length; i++)
		{
			m_renderList[i].SetPropertyBlock(m_materialPropertyBlock);
		}
	}

	/// <summary>
	/// Sets the overlay to 1 for 0.02 s, then toggles 0 and 1 every 0.05 s while isBuffer holds,
	/// and always ends at 0.
	/// </summary>
	protected override IEnumerator HitEffectCoroutine()
	{
		m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1f);
		SetRendererPropertyBlock();
		yield return new WaitForSeconds(0.02f);
		while (isBuffer)
		{
			m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
			SetRendererPropertyBlock();
			yield return new WaitForSeconds(0.05f);
			m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1f);
			SetRendererPropertyBlock();
			yield return new WaitForSeconds(0.05f);
		}
		m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0f);
		SetRendererPropertyBlock();
	}

	/// <summary>
	/// Death sequence: the achievement first, then flashes at 0, 2.5, 4.5 and 6.5 s, and a fade-out
	/// at 7.8 s that also stops the shake and the destroy particles.
	/// </summary>
	protected override IEnumerator DieEffectCoroutine()
	{
		CheckAchievement_HasDefeated();
		m_particleDestory.Play();
		FadeController.instance.FlashScreen();
		yield return new WaitForSeconds(2.5f);
		FadeController.instance.FlashScreen();
		yield return new WaitForSeconds(2f);
		FadeController.instance.FlashScreen();
		yield return new WaitForSeconds(2f);
		FadeController.instance.FlashScreen();
		yield return new WaitForSeconds(1.3f);
		FadeController.instance.FlashFadeOut();
		CameraController.instance.StopShakeCamera();
		m_particleDestory.Stop();
	}

	/// <summary>
	/// Ties this boss to its own defeat achievement.
	/// </summary>
	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.HandleAchievement_10_DefeatRikulau();
	}
}

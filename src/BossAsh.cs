/*
 * Drives a boss enemy as a frame-by-frame state machine: Update calls UpdateState while isEnable
 * is true, which syncs the ground and jump animator flags, refreshes the target and damage buffer,
 * then runs the current state, whose none state runs the CurrentBehaviour delegate. Each behaviour
 * (idle, move, jump, slide attack, three-shot volley, ice statue skill) steps through
 * m_behaviourStateIndex while m_isInBehaviour is true and ends by setting m_isInAwait. Later calls
 * then go to AwaitToNextBehaviour, which waits for the Stand animation and picks the next entry of
 * m_behaviourList in a loop. Below 14 life several behaviours change: moves can turn into slides,
 * shots aim at the player's height, and the skill adds a leap that drops ice spikes. Bullets come
 * from pools built in Initialize and are reused by switching them off and on, while ApplyDamage
 * handles damage, status effects and achievements and lets a Light hit interrupt a move.
 */
using UnityEngine;
using System.Collections;

public sealed class BossAsh : Boss
{
	[SerializeField] [Header("Additional Refer PositonAttribute")]
	private Transform m_slideDustPos;
	/// <summary>
	/// Only its y is read: each drop spike appears at this height, above the boss's x at that
	/// moment.
	/// </summary>
	[SerializeField]
	private Transform m_dropIceSpikeTopPos;
	/// <summary>
	/// Pooled ice statue built in Initialize; the skill spawns it only when it is inactive and
	/// waits for it to become inactive before going on.
	/// </summary>
	EnemyBullet m_enemybulletStatue;
	/// <summary>
	/// True during a slide. Set by a low-life move or by the attack, and cleared when the slide
	/// ends or on Reset; while true, enemy bullets the boss touches take damage.
	/// </summary>
	private bool m_isOnSlide;

	/// <summary>
	/// Base horizontal speed; a move slide doubles it and the attack slide uses 2.5 times it, so
	/// the default 130 gives 260 and 325.
	/// </summary>
	[SerializeField] [Header("Ash Attribute")]
	private float m_moveSpeed = 130f;
	/// <summary>
	/// Upward launch speed; the skill's leap uses 1.5 times it, 525 with the default.
	/// </summary>
	[SerializeField]
	private float m_jumpSpeed = 350f;
	[SerializeField]
	private float m_moveTime = 1.5f;
	[SerializeField]
	private float m_bulletSpeed = 400f;
	/// <summary>
	/// Wait before each of the three volley shots, scaled by m_actionTimeScale; with 1 here and a
	/// scale of 1, the shots fire at about 1, 2 and 3 seconds and the volley ends one second later.
	/// </summary>
	[SerializeField]
	private float m_shotRate = 1f;
	/// <summary>
	/// Three reusable ice bullets, one for each volley shot, filled in Initialize.
	/// </summary>
	EnemyBullet[] m_enemybulletList = new EnemyBullet[3];
	/// <summary>
	/// Drop spike pool; the leap coroutine activates entries 0 to 2.
	/// </summary>
	EnemyBullet[] m_enemybulletIceDropList = new EnemyBullet[4];

	/// <summary>
	/// Parameter names are hashed once so that per-frame SetBool and SetTrigger calls pass ints
	/// instead of strings.
	/// </summary>
	readonly int m_animatorParameterID_Ground = Animator.StringToHash("Ground");
	readonly int m_animatorParameterID_Skill = Animator.StringToHash("Skill");
	readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
	readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
	readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");
	readonly int m_animatorParameterID_Shot = Animator.StringToHash("Shot");
	readonly int m_animatorParameterID_Hurt = Animator.StringToHash("Hurt");
	/// <summary>
	/// Layer 0 state that AwaitToNextBehaviour waits for before it starts the next behaviour.
	/// </summary>
	readonly string m_animatorStateName_Stand = "Stand";

	private Vector2 slideDustPosition
	{
		get { return m_slideDustPos.position; }
	}

	#region -=-=- MonoBehaviour -=-=-
	/// <summary>
	/// While isEnable is false, no state, timer or behaviour advances.
	/// </summary>
	protected override void Update()
	{
		if (isEnable) UpdateState();
	}

	/// <summary>
	/// Jump is reset to the opposite of Ground every frame, so the airborne pose follows physics
	/// even outside BehaviourJump; target and buffer are refreshed first so that the state sees
	/// this frame's values.
	/// </summary>
	protected override void UpdateState()
	{
		m_animator.SetBool(m_animatorParameterID_Ground, isOnGround);
		m_animator.SetBool(m_animatorParameterID_Jump, !isOnGround);

		UpdateTarget();
		UpdateBuffer();

		CurrentState();
	}

	/// <summary>
	/// While sliding, any object on the enemy bullet layer that is entered takes 3 Light damage,
	/// looked up by its transform's instance ID.
	/// </summary>
	protected override void OnTriggerEnter2D(Collider2D other)
	{
		base.OnTriggerEnter2D(other);

		if (m_isOnSlide && other.gameObject.layer == Layer.EnemyBullet)
		{
			int id = other.transform.GetInstanceID();
			PlayDataCenter.instance.ApplyDamageToEnemybullet(id, 3, WeaponType.Light);
		}
	}

	/// <summary>
	/// Shows the hurt overlay only while isBuffer holds after a hit, then runs whichever behaviour
	/// delegate is current.
	/// </summary>
	protected override void OnNoneState()
	{
		m_hurtSpriteRenderer.enabled = isBuffer;
		CurrentBehaviour();
	}

	public override void StartRiseState()
	{
		base.StartRiseState();
	}

	/// <summary>
	/// Runs every frame that no behaviour is in progress. A pending hurt comes first: it counts
	/// m_hurtTime with plain deltaTime, not scaled by m_actionTimeScale, then stops the body,
	/// resets the animator with Rebind and returns, so selection waits for a later frame.
	/// </summary>
	protected override void AwaitToNextBehaviour(Behaviour type)
	{
		if (m_isOnHurt)
		{
			if (m_behaviourTimer < m_hurtTime)
			{
				m_behaviourTimer += GameDataCenter.deltaTime;
			}
			else
			{
				m_behaviourTimer = 0f;
				m_rigidbody2D.velocity = Vector2.zero;
				m_animator.Rebind();
				m_isOnHurt = false;
			}
			return;
		}

		if (m_isInAwait)
		{
			// The next behaviour starts only once layer 0 is in Stand, so any running animation
			// finishes first.
			m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
			if (m_animatorStateInfo.IsName(m_animatorStateName_Stand))
			{
				m_rigidbody2D.velocity = Vector2.zero;
				switch (type)
				{
					case Behaviour.Move:
						CurrentBehaviour = BehaviourMove;
						break;
					case Behaviour.Jump:
						CurrentBehaviour = BehaviourJump;
						break;
					case Behaviour.Attack:
						CurrentBehaviour = BehaviourAttack;
						break;
					case Behaviour.Shot:
						CurrentBehaviour = BehaviourShot;
						break;
					case Behaviour.Skill:
						CurrentBehaviour = BehaviourSkill;
						break;
					default:
						CurrentBehaviour = BehaviourNone;
						break;
				}
				m_isInAwait = false;
				m_isInBehaviour = true;
				m_isOnceBehaviour = true;
				// Records which side the target is on at this moment (1 right, -1 left); the
				// attack slide uses it as its direction.
				m_speedScale = (isTargetInRightside) ? 1f : -1f;
				m_behaviourTimer = 0f;
				m_behaviourStateIndex = 0;
				// Wraps around the list: with three entries and index 2, list[2] was chosen above
				// and the index goes back to 0.
				m_behaviourIndex++;
				if (m_behaviourIndex == m_behaviourList.Length) m_behaviourIndex = 0;
			}
		}
	}

	/// <summary>
	/// Idles for m_idleTime, scaled by m_actionTimeScale, then clears only horizontal velocity so a
	/// falling boss keeps falling, and passes control to selection.
	/// </summary>
	protected override void BehaviourNone()
	{
		if (m_isInBehaviour)
		{
			if (m_behaviourTimer < m_idleTime)
			{
				m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
			}
			else
			{
				m_behaviourTimer = 0f;
				m_rigidbody2D.velocity = new Vector2(0, m_rigidbody2D.velocity.y);
				m_isInBehaviour = false;
				m_isInAwait = true;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Runs in the current facing direction, not toward the target, until isHitFrontGround, then
	/// turns around so that the next move goes the other way.
	/// </summary>
	protected override void BehaviourMove()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
				case 0:
					// Walking velocity is set once here; case 1 rewrites it only while sliding.
					if (isOnGround)
					{
						m_behaviourStateIndex++;
						m_isOnSlide = false;
						m_animator.SetBool(m_animatorParameterID_Move, true);
						if (isFaceRight) m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
						else m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
					}
					break;
				case 1:
					// Below 14 life, coming within 96 units of the target horizontally starts a
					// slide at twice m_moveSpeed; at exactly 14 no slide starts. The !m_isOnSlide
					// check limits each slide to one dust effect.
					if (life < 14 && !m_isOnSlide && distanceWithTargetByHorizontal < 96f)
					{
						m_isOnSlide = true;
						m_animator.SetBool(m_animatorParameterID_Attack, true);
						EffectManager.instance.PlayEffect(EffectType.SlideDust, slideDustPosition, isFaceRight);
					}

					if (m_isOnSlide)
					{
						if (isFaceRight) m_rigidbody2D.velocity = new Vector2(m_moveSpeed * 2f, m_rigidbody2D.velocity.y);
						else m_rigidbody2D.velocity = new Vector2(-m_moveSpeed * 2f, m_rigidbody2D.velocity.y);
					}

					// Ground ahead ends both the walk and the slide, and clearing m_isOnSlide
					// stops the bullet damage in OnTriggerEnter2D.
					if (isHitFrontGround)
					{
						m_behaviourTimer = 0f;
						m_rigidbody2D.velocity = Vector2.zero;
						m_animator.SetBool(m_animatorParameterID_Move, false);
						m_animator.SetBool(m_animatorParameterID_Attack, false);
						m_isOnSlide = false;
						m_behaviourStateIndex++;
					}
					break;
				case 2:
					// Passes the opposite of isFaceRight, turning the boss around before it waits
					// for the next behaviour.
					LookToRightSide(!isFaceRight);
					m_isInBehaviour = false;
					m_isInAwait = true;
					break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Faces the target, raises the body 4 units and leaps with a fixed 64 sideways and m_jumpSpeed
	/// upward; case 1 lands on the first frame isOnGround is true again.
	/// </summary>
	protected override void BehaviourJump()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
				case 0:
					if (isOnGround)
					{
						LookToTarget();
						m_animator.SetBool(m_animatorParameterID_Jump, true);
						transform.position = new Vector2(transform.position.x, transform.position.y + 4f);
						if (isFaceRight) m_rigidbody2D.velocity = new Vector2(64f, m_jumpSpeed);
						else m_rigidbody2D.velocity = new Vector2(-64f, m_jumpSpeed);
						m_behaviourStateIndex++;
					}
					break;
				case 1:
					if (isOnGround)
					{
						AudioManager.instance.PlaySound(SoundType.CANO_Landing);
						EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);
						m_rigidbody2D.velocity = new Vector2(0f, m_rigidbody2D.velocity.y);
						m_animator.SetBool(m_animatorParameterID_Jump, false);
						m_behaviourStateIndex++;
					}
					break;
				case 2:
					m_isInBehaviour = false;
					m_isInAwait = true;
					break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	protected override void BehaviourAttack()
	{
		if (m_isInBehaviour)
		{
			// Runs only at 14 life or less; above that it ends at once and the next behaviour is
			// chosen.
			if (life > 14)
			{
				m_isInBehaviour = false;
				m_isInAwait = true;
				return;
			}

			switch (m_behaviourStateIndex)
			{
				case 0:
					// Slides only when the target is more than 180 units away horizontally;
					// otherwise the behaviour ends without attacking.
					if (distanceWithTargetByHorizontal > 180f)
					{
						m_isOnSlide = true;
						m_animator.SetBool(m_animatorParameterID_Attack, true);
						EffectManager.instance.PlayEffect(EffectType.SlideDust, slideDustPosition, isFaceRight);
						m_behaviourStateIndex++;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_isInBehaviour = false;
						m_rigidbody2D.velocity = new Vector2(0, m_rigidbody2D.velocity.y);
						m_animator.SetBool(m_animatorParameterID_Attack, false);
						m_isOnSlide = false;
						m_isInAwait = true;
					}
					break;
				case 1:
					if (m_isOnSlide)
					{
						// Direction comes from m_speedScale, fixed when the behaviour was chosen,
						// not from facing: 1 × 130 × 2.5 gives 325 to the right with the default
						// speed.
						m_rigidbody2D.velocity = new Vector2(m_speedScale * m_moveSpeed * 2.5f, m_rigidbody2D.velocity.y);
					}

					if (isHitFrontGround)
					{
						m_behaviourTimer = 0f;
						m_isInBehaviour = false;
						m_rigidbody2D.velocity = new Vector2(0, m_rigidbody2D.velocity.y);
						m_animator.SetBool(m_animatorParameterID_Attack, false);
						m_isOnSlide = false;
						m_isInAwait = true;
					}
					break;
				case 2:
					break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Fires the three pooled bullets one at a time, each after m_shotRate of scaled time, then
	/// pauses 1 second; cases 1 to 3 differ only in which pool slot they fire.
	/// </summary>
	protected override void BehaviourShot()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
				case 0:
					// Spends one frame here; m_behaviourTimer was already zeroed when the
					// behaviour was chosen.
					m_behaviourStateIndex++;
					break;
				case 1:
					if (m_behaviourTimer < m_shotRate)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_behaviourStateIndex++;

						m_animator.SetTrigger(m_animatorParameterID_Shot);
						AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
						// Switching the bullet off and on re-runs its OnEnable even if it is still
						// out from the last volley, so the same object is reused.
						m_enemybulletList[0].gameObject.SetActive(false);
						m_enemybulletList[0].gameObject.SetActive(true);
						m_enemybulletList[0].transform.position = shotPosition;

						// Below 14 life the vertical argument is the y part of the unit vector
						// toward the player's center times m_bulletSpeed: with the player 300
						// across and 400 above and a speed of 400, it is 0.8 × 400 = 320, negative
						// when the player is below.
						if (life < 14)
						{
							Vector2 toPlayerNormal = (m_playerMainController.centerPosition - shotPosition).normalized;
							m_enemybulletList[0].SetBullet(isFaceRight, m_bulletSpeed, toPlayerNormal.y * m_bulletSpeed);
						}
						else
						{
							m_enemybulletList[0].SetBullet(isFaceRight, m_bulletSpeed, 0f);
						}
					}
					break;
				case 2:
					if (m_behaviourTimer < m_shotRate)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_behaviourStateIndex++;

						m_animator.SetTrigger(m_animatorParameterID_Shot);
						AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
						m_enemybulletList[1].gameObject.SetActive(false);
						m_enemybulletList[1].gameObject.SetActive(true);
						m_enemybulletList[1].transform.position = shotPosition;

						if (life < 14)
						{
							Vector2 toPlayerNormal = (m_playerMainController.centerPosition - shotPosition).normalized;
							m_enemybulletList[1].SetBullet(isFaceRight, m_bulletSpeed, toPlayerNormal.y * m_bulletSpeed);
						}
						else
						{
							m_enemybulletList[1].SetBullet(isFaceRight, m_bulletSpeed, 0f);
						}
					}
					break;
				case 3:
					if (m_behaviourTimer < m_shotRate)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_behaviourStateIndex++;

						m_animator.SetTrigger(m_animatorParameterID_Shot);
						AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
						m_enemybulletList[2].gameObject.SetActive(false);
						m_enemybulletList[2].gameObject.SetActive(true);
						m_enemybulletList[2].transform.position = shotPosition;

						if (life < 14)
						{
							Vector2 toPlayerNormal = (m_playerMainController.centerPosition - shotPosition).normalized;
							m_enemybulletList[2].SetBullet(isFaceRight, m_bulletSpeed, toPlayerNormal.y * m_bulletSpeed);
						}
						else
						{
							m_enemybulletList[2].SetBullet(isFaceRight, m_bulletSpeed, 0f);
						}
					}
					break;
				case 4:
					if (m_behaviourTimer < 1f)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_behaviourStateIndex++;
					}
					break;
				case 5:
					m_isInBehaviour = false;
					m_isInAwait = true;
					break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}

	/// <summary>
	/// Summons the ice statue and waits until it is gone. At 14 life or more it then pauses 0.5 s
	/// and ends; below 14 it goes to case 10 for a second statue, a leap and falling spikes.
	/// </summary>
	protected override void BehaviourSkill()
	{
		if (m_isInBehaviour)
		{
			switch (m_behaviourStateIndex)
			{
				case 0:
					if (isOnGround)
					{
						// If the statue is still out from an earlier cast, none is spawned, but
						// the step still advances and case 1 waits for the statue.
						if (!m_enemybulletStatue.gameObject.activeInHierarchy)
						{
							Vector2 position = new Vector2(shotPosition.x, transform.position.y + 4f);
							m_enemybulletStatue.gameObject.SetActive(false);
							m_enemybulletStatue.gameObject.SetActive(true);
							m_enemybulletStatue.transform.position = position;
							// Placed at shotPosition.x, 4 units above the boss's position; this
							// cast passes 100 to SetBullet, while the second cast in case 11
							// passes 0.
							m_enemybulletStatue.SetBullet(isFaceRight, 100f);

							m_animator.SetTrigger(m_animatorParameterID_Skill);
							AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBulletFreeze);
							EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, new Vector2(m_shotPos.position.x, m_bottomPos.position.y));
						}
						m_behaviourStateIndex++;
					}
					break;
				case 1:
					if (!m_enemybulletStatue.gameObject.activeInHierarchy)
					{
						// Life is checked only after the first statue is gone, so damage taken in
						// the meantime can send the boss down the longer path.
						m_behaviourStateIndex = (life < 14) ? 10 : 2;
					}
					break;
				case 2:
					if (m_behaviourTimer < 0.5f)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_behaviourStateIndex++;
					}
					break;
				case 3:
					m_isInBehaviour = false;
					m_isInAwait = true;
					break;
				case 4:
					break;
				// Start of the low-life path: a 0.5 s pause before the second statue.
				case 10:
					if (m_behaviourTimer < 0.5f)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_behaviourStateIndex++;
					}
					break;
				case 11:
					if (isOnGround)
					{
						if (!m_enemybulletStatue.gameObject.activeInHierarchy)
						{
							Vector2 position = new Vector2(shotPosition.x, transform.position.y + 4f);
							m_enemybulletStatue.gameObject.SetActive(false);
							m_enemybulletStatue.gameObject.SetActive(true);
							m_enemybulletStatue.transform.position = position;
							m_enemybulletStatue.SetBullet(isFaceRight, 0f);

							m_animator.SetTrigger(m_animatorParameterID_Skill);
							AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBulletFreeze);
							EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, new Vector2(m_shotPos.position.x, m_bottomPos.position.y));
						}
						m_behaviourStateIndex++;
					}
					break;
				case 12:
					// A 0.7 s pause between the second statue and the leap.
					if (m_behaviourTimer < 0.7f)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						m_behaviourStateIndex++;
					}
					break;
				case 13:
					// Leaps 300 sideways and 1.5 × m_jumpSpeed upward in the facing direction
					// without turning to the target; the spike coroutine starts here, so spikes
					// fall along the leap.
					if (isOnGround)
					{
						m_animator.SetBool(m_animatorParameterID_Jump, true);
						StartCoroutine(ShotIceDropSpikeOnSkillJumpCoroutine());
						transform.position = new Vector2(transform.position.x, transform.position.y + 4f);
						if (isFaceRight) m_rigidbody2D.velocity = new Vector2(300f, m_jumpSpeed * 1.5f);
						else m_rigidbody2D.velocity = new Vector2(-300f, m_jumpSpeed * 1.5f);
						m_behaviourStateIndex++;
					}
					break;
				case 14:
					if (isOnGround)
					{
						AudioManager.instance.PlaySound(SoundType.CANO_Landing);
						EffectManager.instance.PlayEffect(EffectType.LandingDustSmall, bottomPosition);
						m_rigidbody2D.velocity = new Vector2(0f, m_rigidbody2D.velocity.y);
						m_animator.SetBool(m_animatorParameterID_Jump, false);
						m_behaviourStateIndex++;
					}
					break;
				case 15:
					if (m_behaviourTimer < 0.5f)
					{
						m_behaviourTimer += GameDataCenter.deltaTime * m_actionTimeScale;
					}
					else
					{
						m_behaviourTimer = 0f;
						// Turns around after landing, so the boss faces back the way it came.
						LookToRightSide(!isFaceRight);
						m_behaviourStateIndex++;
					}
					break;
				case 16:
					m_isInBehaviour = false;
					m_isInAwait = true;
					break;
			}
		}
		else
		{
			AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
		}
	}
	#endregion

	#region -=-=- IWeapon method -=-=-
	/// <summary>
	/// Unbuffered hits subtract damage, clamp life at 0 and start the buffer window; buffered hits
	/// still run the all-force achievement check and the Light interrupt below.
	/// </summary>
	public override void ApplyDamage(int damage, WeaponType weapon)
	{
		if(!isDead){
			// For the enum's default value, the caller's damage is kept but clamped to 1–2 (5
			// becomes 2, 0 becomes 1); any other weapon ignores the passed damage and uses
			// CalculateDamage.
			if (weapon == default(WeaponType))
			{
				damage = Mathf.Clamp(damage, 1, 2);
			}
			else
			{
				damage = CalculateDamage(weapon);
			}
			if(!isBuffer){
				life -= damage;
				ShowDamageNumberEffect(damage);
				CheckAchievement_DefeatedByOneShot();
				if(life <= 0){
					life = 0;
					isDead = true;
				}else{
					isDead = false;
					StartCoroutine(HitEffectCoroutine());
				}
				// Restarts the post-hit buffer window from zero; OnNoneState shows the hurt
				// overlay while it lasts.
				isBuffer = true;
				m_bufferTimer = 0f;
				// Each case records that this weapon type has hit the boss. Freeze, burn and palsy
				// start only when their time is above zero and the boss is in no other state.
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
						AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
						if (isDead)
						{
							Destroy();
						}
						break;
					case WeaponType.Light:
						m_isDamagedByLightForce = true;
						// Light is the only weapon that clears m_wasNotDamagedByWeaknessForce. A
						// Light kill records the weakness achievement, and a kill in the default
						// case records the stream achievement.
						m_wasNotDamagedByWeaknessForce = false;
						AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
						if (isDead)
						{
							CheckAchievement_HasDefeatByWeaknessForce();
							Destroy();
						}
						break;
					default:
						m_isDamagedByStandForce = true;
						AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
						if (isDead)
						{
							CheckAchievement_HasDefeatByStreamForce();
							Destroy();
						}
						break;

				}
			}

			CheckAchievement_AttackBossWithUseAllForce();

			// A Light hit the boss survives during a move turns it toward the target, knocks it 30
			// units per second away and cancels the move. Calling AwaitToNextBehaviour now starts
			// the hurt count this frame. Delegate equality compares method and target, so only
			// this boss's BehaviourMove matches.
			if (!isDead && weapon == WeaponType.Light && CurrentBehaviour == BehaviourMove)
			{
				LookToTarget();
				m_animator.SetTrigger(m_animatorParameterID_Hurt);
				if (isFaceRight) m_rigidbody2D.velocity = new Vector2(-30f, 0f);
				else m_rigidbody2D.velocity = new Vector2(30f, 0f);
				m_behaviourTimer = 0f;
				m_isOnHurt = true;
				m_isInBehaviour = false;
				m_isInAwait = true;
				AwaitToNextBehaviour(m_behaviourList[m_behaviourIndex]);
			}
		}
	}

	public override void Reset()
	{
		// The slide flag is private to this class, so base.Reset cannot clear it.
		base.Reset();
		m_isOnSlide = false;
	}
	#endregion

	#region -=-=- Initialize -=-=-
	/// <summary>
	/// Must run before any behaviour. It builds the statue, the three shot bullets and the drop
	/// spikes from Resources prefabs, each parented to the boss's parent rather than the boss so it
	/// does not move with the boss, and each left inactive at the origin.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		GameObject prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletIceStatue") as GameObject;
		GameObject componentHolder = Instantiate(prefab) as GameObject;
		m_enemybulletStatue = componentHolder.GetComponent<EnemyBullet>();
		m_enemybulletStatue.transform.parent = transform.parent;
		m_enemybulletStatue.transform.position = Vector2.zero;
		m_enemybulletStatue.gameObject.SetActive(false);

		prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletIce") as GameObject;
		for (int i = 0; i < m_enemybulletList.Length; i++)
		{
			componentHolder = Instantiate(prefab) as GameObject;
			m_enemybulletList[i] = componentHolder.GetComponent<EnemyBullet>();
			componentHolder.transform.parent = transform.parent;
			componentHolder.transform.position = Vector2.zero;
			componentHolder.SetActive(false);
		}

		prefab = Resources.Load("Prefabs/EnemyBullet/BossBulletIceDropSpike") as GameObject;
		for (int i = 0; i < m_enemybulletList.Length; i++)
		{
			componentHolder = Instantiate(prefab) as GameObject;
			m_enemybulletIceDropList[i] = componentHolder.GetComponent<EnemyBullet>();
			m_enemybulletIceDropList[i].transform.parent = transform.parent;
			m_enemybulletIceDropList[i].transform.position = Vector2.zero;
			m_enemybulletIceDropList[i].gameObject.SetActive(false);
		}
	}
	#endregion

	#region -=-=- Coroutine method -=-=-
	/// <summary>
	/// Drops three spikes at 0.25, 0.40 and 0.55 seconds after the leap starts, each at the boss's
	/// x at that moment and the y of m_dropIceSpikeTopPos, so they line the path. WaitForSeconds
	/// follows Unity's scaled time, not m_actionTimeScale.
	/// </summary>
	IEnumerator ShotIceDropSpikeOnSkillJumpCoroutine()
	{
		yield return new WaitForSeconds(0.25f);
		AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
		m_enemybulletIceDropList[0].gameObject.SetActive(true);
		m_enemybulletIceDropList[0].transform.position = new Vector2(centerPosition.x, m_dropIceSpikeTopPos.position.y);

		yield return new WaitForSeconds(0.15f);
		AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
		m_enemybulletIceDropList[1].gameObject.SetActive(true);
		m_enemybulletIceDropList[1].transform.position = new Vector2(centerPosition.x, m_dropIceSpikeTopPos.position.y);

		yield return new WaitForSeconds(0.15f);
		AudioManager.instance.PlaySound(SoundType.CANO_ShotIceBullet);
		m_enemybulletIceDropList[2].gameObject.SetActive(true);
		m_enemybulletIceDropList[2].transform.position = new Vector2(centerPosition.x, m_dropIceSpikeTopPos.position.y);

		yield return new WaitForSeconds(0.15f);
	}
	#endregion

	#region -=-=- Achievement -=-=-
	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.HandleAchievement_01_DefeatAsh();
	}

	/// <summary>
	/// The per-boss flag is saved only the first time; the eight-boss handler is called on every
	/// such defeat, and the weakness check below works the same way.
	/// </summary>
	protected override void CheckAchievement_HasDefeatByStreamForce()
	{
		if(!AchievementHandler.instance.achievementStats.isDefeatBossAshByStreamForce)
		{
			AchievementHandler.instance.achievementStats.isDefeatBossAshByStreamForce = true;
			AchievementHandler.instance.SaveAchievementStats();
		}
		AchievementHandler.instance.HandleAchievement_18_Defeat8BossWithUsingStreamForce();
	}

	protected override void CheckAchievement_HasDefeatByWeaknessForce()
	{
		if (!AchievementHandler.instance.achievementStats.isDefeatBossAshByWeaknessForce)
		{
			AchievementHandler.instance.achievementStats.isDefeatBossAshByWeaknessForce = true;
			AchievementHandler.instance.SaveAchievementStats();
		}
		AchievementHandler.instance.HandleAchievement_22_Defeat8BossWithUsingWeaknessForceOfThem();
	}
	#endregion
}

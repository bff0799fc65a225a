/*
 * Drives a gravity-field shot whose trigger radius, animation, damage and speed are chosen in
 * SetBullet from the player's current charge state. Hits are resolved in OnTriggerEnter2D.
 * Shield-tagged targets deflect the shot diagonally upward and mark it as rebounding, after which
 * it ignores every trigger. Other hits either return it to the pool or, for charging and charged
 * shots, let it pierce targets that the hit killed. Leaving the camera's trigger returns it to the
 * pool.
 */
using UnityEngine;


/// <summary>
/// 重力立场的子弹行为。
/// </summary>
public class BulletStand : Bullet
{
	[Header("Reference Object")]

	#region 私有字段
	[SerializeField]
	private Animator					m_animator;					// 动画组件
	[SerializeField]
	private CircleCollider2D			m_circleCollider2D;			// 圆形碰撞盒组件

	/// <summary>
	/// When both flags are false the shot is uncharged and is pooled on its first enemy hit. If
	/// either flag is true, the shot passes through enemies it kills.
	/// </summary>
	private bool						m_isCharged;				// 是满蓄力的状态吗？
	private bool						m_isCharging;				// 是逐渐蓄力的状态吗？
	private int							unchargeDamage;				// 无蓄力时的伤害
	private int							chargedDamage;				// 满蓄力时的伤害


	[Header("Attitional Attribute")]

	[SerializeField]
	private float						m_speed = 400f;				// 速度
	/// <summary>
	/// Trigger radii for each charge state, applied in SetBullet. A rebound shrinks the collider
	/// back to the uncharged 3.
	/// </summary>
	private float						m_unchargeTriggerRadius = 3f;// 无蓄力时的响应半径
	private float						m_chargingTriggerRadius = 5f;// 蓄力途中的响应半径
	private float						m_chargedTriggerRadius = 10f;// 满蓄力时的响应半径

	private readonly int				m_animatorParameterID_isUncharge = Animator.StringToHash("isUncharge");
	private readonly int				m_animatorParameterID_isCharging = Animator.StringToHash("isCharging");
	private readonly int				m_animatorParameterID_isCharged = Animator.StringToHash("isCharged");
	#endregion




	#region 框架方法
	/// <summary>
	/// 脚本禁用时的行为。
	/// </summary>
	void OnDisable()
	{
		this.transform.localPosition = Vector2.zero;
	}


	/// <summary>
	/// 进入触发器时的行为。
	/// </summary>
	/// <param name="other">触发器外的物体。</param>
	void OnTriggerEnter2D(Collider2D other)
	{
		// Any shield deflection sets this flag and only SetBullet clears it, so a deflected shot
		// damages nothing more until it is fired again.
		if(base.isInRebound == true)
		{
			return;
		}

		if (other.gameObject.layer == Layer.Enemy)
		{
            //处理子弹击中敌人的情况
            int _TargetInstanceID = other.transform.GetInstanceID();
            // Damage is applied before the shield test, so shield-tagged enemies still receive the
            // damage call.
            PlayDataCenter.instance.ApplyDamageToEnemy(_TargetInstanceID, damage, WeaponType.Stand);

			if(other.CompareTag("Shield"))//rebounding
			{
				AudioManager.instance.PlaySound(SoundType.CANO_HitHard);
				EffectManager.instance.PlayEffect(EffectType.HitHard, this.transform.position);

				m_animator.SetTrigger(m_animatorParameterID_isUncharge);
				m_circleCollider2D.radius = m_unchargeTriggerRadius;
				isInRebound = true;

				// Reverses the horizontal direction and adds an equal upward speed. At x velocity
				// +400 the shot leaves at (-400, 400); at zero or negative x it leaves at (400,
				// 400).
				if(m_rigidbody2D.velocity.x > 0)
				{
					m_rigidbody2D.velocity = new Vector2(-m_speed, m_speed);
				}

				else
				{
					m_rigidbody2D.velocity = new Vector2(m_speed, m_speed);
				}
				return;
			}
            else 
            {
                EffectManager.instance.PlayEffect(EffectType.Hit, this.transform.position);
                if(m_isCharged == false && m_isCharging == false)//try put normal bullet
                {
                    this.PutBullet();
                }
                else //try put charge bullet
                {
                    //charged puting judge
                    if (PlayDataCenter.instance.enemyDictionary[_TargetInstanceID].isDead == false)
                    {
                        if (m_isCharged == true)
                        {
                            Vector2 effectPosVec;
                            if(isFaceRight == true)
                            {
                                // The splash is placed 16 units ahead in the facing direction; for
                                // example, x 100 facing left gives x 84.
                                effectPosVec = new Vector2(this.transform.position.x + 16, this.transform.position.y);
                            }
                            else
                            {
                                effectPosVec = new Vector2(this.transform.position.x - 16, this.transform.position.y);
                            }
                            EffectManager.instance.PlayEffect(EffectType.ChargedSplash, effectPosVec, isFaceRight);
                        }

                        this.PutBullet();
                    }
                }
            }
		}

        if (other.gameObject.layer == Layer.EnemyBullet)
        {
            //处理子弹击中敌人子弹的情况
            int _TargetInstanceID = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToEnemybullet(_TargetInstanceID, damage, WeaponType.Stand);

            if (other.CompareTag("Shield"))//rebounding
            {
                AudioManager.instance.PlaySound(SoundType.CANO_HitHard);
                EffectManager.instance.PlayEffect(EffectType.HitHard, this.transform.position);

                m_animator.SetTrigger(m_animatorParameterID_isUncharge);
                m_circleCollider2D.radius = m_unchargeTriggerRadius;
                isInRebound = true;

                if (m_rigidbody2D.velocity.x > 0)
                {
                    m_rigidbody2D.velocity = new Vector2(-m_speed, m_speed);
                }

                else
                {
                    m_rigidbody2D.velocity = new Vector2(m_speed, m_speed);
                }
                return;
            }
            else if (PlayDataCenter.instance.enemybulletDictionary[_TargetInstanceID].lifePoint > 0)
            {
                if (m_isCharged == false && m_isCharging == false)//unchargeing bullet
                {
                    AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                    EffectManager.instance.PlayEffect(EffectType.Hit, this.transform.position);
                    this.PutBullet();
                }
                else //putting charged bullet 
                {
                    // A charged or charging shot is pooled here only when the enemy bullet reports
                    // isDead.
                    if (PlayDataCenter.instance.enemybulletDictionary[_TargetInstanceID].isDead == true)
                    {
                        this.PutBullet();
                    }
                }
            }

        }




        // Shields on the enemy and enemy-bullet layers have already returned above, so this branch
        // handles shield-tagged objects on other layers, using the same deflection.
        if (other.CompareTag("Shield"))//击中无敌的敌人（金属敌人等）
        {
			AudioManager.instance.PlaySound(SoundType.CANO_HitHard);
			EffectManager.instance.PlayEffect(EffectType.HitHard, this.transform.position);

			m_animator.SetTrigger(m_animatorParameterID_isUncharge);
			m_circleCollider2D.radius = m_unchargeTriggerRadius;
			isInRebound = true;

			if(m_rigidbody2D.velocity.x > 0)
			{
				m_rigidbody2D.velocity = new Vector2(-m_speed, m_speed);
			}

			else
			{
				m_rigidbody2D.velocity = new Vector2(m_speed, m_speed);
			}

			return;
		}

        // Blocks take the shot's damage and then pool it, whatever its charge state.
        if (other.CompareTag("Block"))
        {
            int _targetInstanceID = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToBlock(_targetInstanceID, damage);
            EffectManager.instance.PlayEffect(EffectType.Hit, this.transform.position);
            this.PutBullet();
        }
	}

	/// <summary>
	/// 退出触发器时的行为。
	/// </summary>
	/// <param name="other">触发器外的物体。</param>
	void OnTriggerExit2D(Collider2D other)
	{
		if(other.CompareTag("MainCamera") == true)
		{
			// Velocity is cleared before pooling so a reused shot does not keep its old motion
			// until SetBullet sets a new one.
			m_rigidbody2D.velocity = Vector2.zero;
			this.PutBullet();
		}
	}



	/// <summary>
	/// 射入弹药。
	/// </summary>
	public override void PutBullet()
	{
		m_weaponDataCenter.PutBullet(this, WeaponType.Stand, false);
	}



	/// <summary>
	/// 设置弹药。
	/// </summary>
	/// <param name="faceright">方向朝右？</param>
	public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
	{
		isFaceRight = faceright;
		// Clearing the rebound flag re-arms a pooled shot that was deflected on its previous use.
		isInRebound = false;
		float _moveSpeed = m_speed;

		// With m_speed at 400, an uncharged shot moves at 400, a charging one at 440 with
		// uncharged damage, and a charged one at 500 with charged damage. A state outside these
		// cases keeps the previous shot's radius, damage and flags, and moves at 400.
		switch(PlayerWeaponController.chargeState)
		{
			case WeaponChargeState.Uncharge:
				m_circleCollider2D.radius = m_unchargeTriggerRadius;
				m_animator.SetTrigger(m_animatorParameterID_isUncharge);
				damage = unchargeDamage;
				m_isCharged = false;
				m_isCharging = false;
				_moveSpeed = m_speed;
				break;

			case WeaponChargeState.Charging:
				m_circleCollider2D.radius = m_chargingTriggerRadius;
				m_animator.SetTrigger(m_animatorParameterID_isCharging);
				damage = unchargeDamage;
				m_isCharged = false;
				m_isCharging = true;
				_moveSpeed = m_speed * 1.1f;
				break;

			case WeaponChargeState.Charged:
				m_circleCollider2D.radius = m_chargedTriggerRadius;
				m_animator.SetTrigger(m_animatorParameterID_isCharged);
				damage = chargedDamage;
				m_isCharged = true;
				m_isCharging = false;
				_moveSpeed = m_speed * 1.25f;
				break;
		}

		if(faceright == true)// 面朝右
        {
            // Taking Abs and then applying the sign makes the direction depend only on faceright.
            // The scale flip mirrors the sprite and collider for left shots.
            _moveSpeed = Mathf.Abs(_moveSpeed);
            this.transform.localScale = new Vector2(1f, 1f);
        }

        else
        {
            _moveSpeed = -Mathf.Abs(_moveSpeed);
            this.transform.localScale = new Vector2(-1f, 1f);
        }

		m_rigidbody2D.velocity = new Vector2(_moveSpeed, 0f);
	}
	#endregion




	#region 重写方法
	/// <summary>
	/// 初始化子弹。
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		// Both damage values are cached once here and SetBullet picks between them per shot. The
		// object is then deactivated so it starts inactive.
		unchargeDamage = m_weaponDataCenter.standAttribute.unchargeDamage;
		chargedDamage = m_weaponDataCenter.standAttribute.chargedDamage;
		this.gameObject.SetActive(false);
	}
	#endregion
}

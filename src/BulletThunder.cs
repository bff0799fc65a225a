/*
 * Fires a lightning shot that flies horizontally. Each frame until its first hit, it emits scrap
 * effects and steers toward an on-screen enemy found near the camera. The first hit on water, an
 * enemy or a block clears m_isOnceBorken, which stops both tracking and further trigger handling
 * until OnEnable re-arms it. A water hit runs an area attack on submerged on-screen enemies and
 * pools the shot at once. Enemy and block hits stop the shot and set Broken, and leaving the
 * camera's trigger pools it.
 */
using UnityEngine;


/// <summary>
/// 电光一闪的子弹行为。
/// </summary>
public class BulletThunder : Bullet
{
	#region 私有字段
	[SerializeField]
	private Animator					m_animator;					// 动画组件

	[SerializeField]
	[Header("Additional Attribute")]
	private float						speed = 220f;				// 速度
	[SerializeField]
	private float						range = 192f;				// 寻找目标的半径
	[SerializeField]
	private float						delta = 0.1f;				// 覆盖速度的检测间隔（旧的方法）

	[SerializeField]
	private float						m_spawnScrapRate = 0.15f;	// 生成弹头分裂产生的碎片的频率
	[SerializeField]
	private float						m_trackingRate = 0.75f;		// 闪电追踪敌人时寻找敌人的频率

	/// <summary>
	/// Speed used while steering; it is reset to speed on each shot.
	/// </summary>
	private float						m_deltaSpeed;				// 实时速度
	private GameObject					m_targetGameObject;			// 目标敌人的赋值（仅限于当前）
	private Enemy						m_targetEnemy;				// 目标敌人
	private Vector2						m_bulletPos;				// 当前弹药所在的位置
	private Vector2						m_forwardVec;				// 预测前进向量
	private Vector2						m_trackingVec;				// 追踪向量
	private Vector2						m_currentVec;				// 当前移动向量

	private float						m_spawnScrapTimer;			// 生成碎片的计时器
	private float						m_trackingTimer;			// 追踪计时器
	private bool						m_isOnTracking;				// 处于追踪状态？（旧的方法）
	/// <summary>
	/// True while the shot is live. Both Update and OnTriggerEnter2D return early once it is false,
	/// so a shot hits at most once.
	/// </summary>
	private bool						m_isOnceBorken;				// 只有一次碎片判定（用于修复击中敌人同时碎片会击中敌人产生二次碎片伤害。

	protected readonly int				m_animatorParameterID_Broken			// 碎片动画参数的ID
		= Animator.StringToHash("Broken");
	#endregion




	#region 框架方法
	/// <summary>
	/// 每帧更新。
	/// </summary>
	void Update()
	{
		if(m_isOnceBorken == false)
		{
			return;
		}
		this.UpdateTracking();
	}

	/// <summary>
	/// 脚本启用时的行为。
	/// </summary>
	void OnEnable()
	{
		m_isOnceBorken = true;
	}

	/// <summary>
	/// 脚本禁用时的行为。
	/// </summary>
	void OnDisable()
	{
		// Clearing the target makes the next shot search afresh instead of homing on an old enemy.
		this.transform.position = Vector2.zero;
		m_targetGameObject = null;
		m_targetEnemy = null;
	}


	/// <summary>
	/// 进入触发器时的行为。
	/// </summary>
	/// <param name="other">触发器外的物体。</param>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(m_isOnceBorken == false)
		{
			return;
		}

		// The water tag is checked before the layer tests, so it takes precedence over the enemy
		// branch.
		if(other.CompareTag("Water"))// 在水中的情况
		{
			m_isOnceBorken = false;
			this.FullScreenAttackUnderWater();
			EffectManager.instance.PlayEffect(EffectType.ThunderScrap, this.transform.position);
			this.PutBullet();
		}

		else if (other.gameObject.layer == Layer.Enemy)// 处理弹药击中敌人的情况
		{
			m_isOnceBorken = false;
			m_animator.SetTrigger(m_animatorParameterID_Broken);

			int _targetInstanceID = other.transform.GetInstanceID();

			PlayDataCenter.instance.ApplyDamageToEnemy(_targetInstanceID, damage, WeaponType.Thunder);

			// The shot stops here but stays active; this branch does not pool it.
			m_rigidbody2D.velocity = new Vector2(0, 0);
        }
		else if (other.gameObject.layer == Layer.EnemyBullet)
		{
			// Enemy bullets are passed through and leave the shot armed.
			return;
		}

		else if (other.CompareTag("Block"))
		{
            m_isOnceBorken = false;
            int _targetInstanceID = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToBlock(_targetInstanceID, damage);
            m_animator.SetTrigger(m_animatorParameterID_Broken);
            m_rigidbody2D.velocity = new Vector2(0, 0);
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
			this.m_rigidbody2D.velocity = Vector2.zero;
			this.PutBullet();
		}
	}



	/// <summary>
	/// 设置弹药。
	/// </summary>
	/// <param name="faceright">方向朝右？</param>
	public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
	{
		m_deltaSpeed = speed;
		// m_spawnScrapTimer starts at fire time, so the first scrap effect appears after
		// m_spawnScrapRate.
		m_spawnScrapTimer = GameDataCenter.time;
		if(faceright == true)// 面朝右
        {
            m_rigidbody2D.velocity = new Vector2(speed, 0f);
            this.transform.localScale = new Vector2(1f, 1f);
        }

        else
        {
			m_rigidbody2D.velocity = new Vector2(-speed, 0f);
			this.transform.localScale = new Vector2(-1f, 1f);
		}
    }

	/// <summary>
	/// 射入弹药。
	/// </summary>
	public override void PutBullet()
	{
		m_weaponDataCenter.PutBullet(this, WeaponType.Thunder, false);
	}
	#endregion




	#region 自定义方法
	/// <summary>
	/// 水中 全屏攻击
	/// </summary>
	void FullScreenAttackUnderWater()
    {
        if (WaterFlashEffectController.instance != null && WaterFlashEffectController.instance.isOnFlash == false)
        {
            WaterFlashEffectController.instance.StartFlashEffect();
        }
        Vector2 _playPosi = PlayDataCenter.instance.camera.transform.position;
        // A zero-length CircleCastAll acts as an overlap test, returning every Enemy-layer
        // collider within 192 of the camera.
        RaycastHit2D[] _enemys = Physics2D.CircleCastAll(_playPosi, 192f, Vector2.zero, 0, 1 << Layer.Enemy);
        if (_enemys.Length == 0)
        {
            return;
        }
        int defeatedEnemyCount = 0;
        for (int i = 0; i < _enemys.Length; i++)
        {
            int _targetInstanceID = _enemys[i].transform.GetInstanceID();
            Enemy _targetEnemy = PlayDataCenter.instance.enemyDictionary[_targetInstanceID];
            // Only enemies that are both in water and on screen take the fixed 1 damage, whatever
            // the shot's damage value.
            if (_targetEnemy.isInWater &&  _targetEnemy.isInScreen)
            {
                _targetEnemy.ApplyDamage(1, WeaponType.Thunder);
                // isDead is read after the hit, so an enemy already dead when found is counted
                // too.
                if (_targetEnemy.isDead)
                {
                    defeatedEnemyCount++;
                }
            }
        }
        //处理水中打死敌人成就
        if (defeatedEnemyCount > 4)
        {
            // Five or more dead enemies from one cast trigger the achievement; for example, 5 > 4.
            AchievementHandler.instance.HandleAchievement_28_Defeat5EnemiesByOneShotUnderwater();
        }

    }

	private void _PutBullet()
	{
		m_weaponDataCenter.PutBullet(this, WeaponType.Thunder, false);
	}
	#endregion




	#region 重写方法
	/// <summary>
	/// 初始化。
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		damage = m_weaponDataCenter.thunderAttribute.unchargeDamage;
		m_deltaSpeed = speed;
		this.gameObject.SetActive(false);
	}
	#endregion


	#region 追踪方法
	/// <summary>
	/// 更新追踪。（旧的方法）
	/// </summary>
	private void UpdateTracking()
	{
		// Scrap effects are emitted at most once per m_spawnScrapRate of GameDataCenter.time, for
		// example every 0.15 s.
		if(GameDataCenter.time > m_spawnScrapTimer + m_spawnScrapRate)
		{
			m_spawnScrapTimer = GameDataCenter.time;
			EffectManager.instance.PlayEffect(EffectType.ThunderScrap, this.transform.position);
		}

		if(m_trackingTimer < m_trackingRate)
		{
			m_trackingTimer += GameDataCenter.deltaTime;
		}

		else
		{
			m_trackingTimer = 0;
		}

		if(m_targetGameObject != null)
		{
			if(m_targetEnemy.isDead == false && m_targetEnemy.isInScreen == true)
			{
				m_bulletPos = this.transform.position;
				m_currentVec = (Vector2)m_rigidbody2D.velocity.normalized;
				m_trackingVec = (m_targetEnemy.centerPosition - m_bulletPos).normalized;
				// Steering blends a tenth of the target direction into the current heading. Moving
				// along (1,0) toward a target straight above gives (1,0.1), which normalizes to
				// about (0.995,0.0995), a turn of about 5.7° per frame.
				m_forwardVec = (m_currentVec + 0.1f * m_trackingVec).normalized;
			}

			else
			{
				m_targetGameObject = null;
				m_targetEnemy = null;
			}

			// When the target is lost this frame, the previous m_forwardVec is still applied once
			// before the search resumes.
			m_rigidbody2D.velocity = m_forwardVec * m_deltaSpeed;
		}

		else
		{
			// Without a target the velocity is left as is, so the shot keeps its current heading
			// while it searches.
			Vector2 _mainCameraPosi = PlayDataCenter.instance.camera.transform.position;
			// Starting the minimum at 320 ignores candidates more than 320 from the bullet. Each
			// closer candidate replaces m_targetEnemy, but m_targetGameObject is set only if that
			// enemy is on screen. An off-screen nearest enemy therefore leaves no target, and the
			// search repeats next frame.
			float _minDistance = 320;
			RaycastHit2D[] _enemys = Physics2D.CircleCastAll(_mainCameraPosi, this.range, Vector2.zero, 0, 1 << Layer.Enemy);
			if(_enemys.Length > 0)
			{
				for(int i = 0; i < _enemys.Length; i++)
				{
					float distance = Vector2.Distance(this.transform.position, _enemys[i].transform.position);
					if(distance < _minDistance)
					{
						_minDistance = distance;
						m_targetEnemy = _enemys[i].transform.GetComponent<Enemy>();
						if(m_targetEnemy.isInScreen == true)
						{
							m_targetGameObject = _enemys[i].transform.gameObject;
						}

						else
						{
							m_targetGameObject = null;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 更新追踪。（旧的方法）
	/// </summary>
	private void UpdateTrackingType2()
	{
		if(GameDataCenter.time > m_spawnScrapTimer + m_spawnScrapRate)
		{
			m_spawnScrapTimer = GameDataCenter.time;
			EffectManager.instance.PlayEffect(EffectType.ThunderScrap, this.transform.position);
		}

		if(m_trackingTimer < m_trackingRate)
		{
			m_trackingTimer += GameDataCenter.deltaTime;
		}

		else
		{
			m_trackingTimer = 0;
			// Flipping the flag at each m_trackingRate period alternates moving and halting; while
			// m_isOnTracking is false, the shot is held at zero velocity.
			m_isOnTracking = (m_isOnTracking == false) ? (true) : (false);
		}

		if(m_isOnTracking == false)
		{
			m_rigidbody2D.velocity = Vector2.zero;
			return;
		}

		if(m_targetGameObject != null)
		{
			if(m_targetEnemy.isDead == false && m_targetEnemy.isInScreen == true)
			{
				m_bulletPos = this.transform.position;
				m_currentVec = (Vector2)m_rigidbody2D.velocity.normalized;
				m_trackingVec = (m_targetEnemy.centerPosition - m_bulletPos).normalized;
				m_forwardVec = (m_currentVec + 0.1f * m_trackingVec).normalized;
			}

			else
			{
				m_targetGameObject = null;
				m_targetEnemy = null;
			}

			m_rigidbody2D.velocity = m_forwardVec * m_deltaSpeed;
		}

		else
		{
			Vector2 _mainCameraPosi = PlayDataCenter.instance.camera.transform.position;
			float _minDistance = 320;
			RaycastHit2D[] _enemys = Physics2D.CircleCastAll(_mainCameraPosi, this.range, Vector2.zero, 0, 1 << Layer.Enemy);
			if(_enemys.Length > 0)
			{
				for(int i = 0; i < _enemys.Length; i++)
				{
					float distance = Vector2.Distance(this.transform.position, _enemys[i].transform.position);
					if(distance < _minDistance)
					{
						_minDistance = distance;
						m_targetEnemy = _enemys[i].transform.GetComponent<Enemy>();
						if(m_targetEnemy.isInScreen == true)
						{
							m_targetGameObject = _enemys[i].transform.gameObject;
						}

						else
						{
							m_targetGameObject = null;
						}
					}
				}
			}
		}
	}
	#endregion
}

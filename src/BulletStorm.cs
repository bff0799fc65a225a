using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 时钟风暴的子弹行为。
/// </summary>
public class BulletStorm : Bullet
{
	#region 私有字段
	[SerializeField]
	private Animator					m_animator;					// 动画组件

	private float						m_stormTimer;				// 沙尘暴计时器
	private float						m_attackTimer;				// 攻击计时器
	private bool						m_isOnce;					// 在沙尘暴计时器中只运行一次的循环体

	[SerializeField]
	[Header("Additional Attribute")]
	private float						m_speed = 100f;				// 速度
	[SerializeField]
	private float						m_time = 3f;				// 沙尘暴持续时间
	[SerializeField]
	private float						m_attackRate = 0.25f;		// 攻击频率

	private List<Enemy>					m_enemyList					// 敌人列表
		= new List<Enemy>();

	private readonly int				m_animatorParameterID_End = Animator.StringToHash("End");
	#endregion




	#region 框架方法
	/// <summary>
	/// 更新。
	/// </summary>
	void Update()
	{
		// Pulses every m_attackRate seconds (0.25 by default); each frame adds delta time until
		// the timer reaches the rate, then resets to zero.
		if(m_attackTimer < m_attackRate)
		{
			m_attackTimer += GameDataCenter.deltaTime;
		}

		else
		{
			m_attackTimer = 0;

			for(int i = 0; i < m_enemyList.Count; i++)
			{
				if(m_enemyList[i].isDead == false)
				{
					if(m_enemyList[i].gameObject.layer == Layer.Enemy)
					{
						// A live shielded enemy takes no damage from the pulse; the remaining
						// enemies in the list are still processed.
						if(m_enemyList[i].CompareTag("Shield"))
						{
							EffectManager.instance.PlayEffect(EffectType.HitHard, this.transform.position);
							AudioManager.instance.PlaySound(SoundType.CANO_HitHard);

							continue;
						}
					}

					m_enemyList[i].ApplyDamage(damage, WeaponType.Storm);
				}
			}
		}

		// m_isOnce makes the End trigger fire once; the End animation is expected to return the
		// storm through _PutBullet. The start time and this comparison both use GameDataCenter.time.
		if(GameDataCenter.time > m_stormTimer + m_time && m_isOnce == true)
		{
			m_isOnce = false;
			m_animator.SetTrigger(m_animatorParameterID_End);
		}
	}

	/// <summary>
	/// 脚本禁用时的行为。
	/// </summary>
	void OnDisable()
	{
		this.transform.localPosition = Vector2.zero;
		// Clearing the list prevents a reused storm from damaging enemies caught by its previous
		// use.
		m_enemyList.Clear();
	}


	/// <summary>
	/// 进入触发器时的行为。
	/// </summary>
	/// <param name="other">触发器外的物体。</param>
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == Layer.Enemy)
		{
			int _targetInstanceID = other.transform.GetInstanceID();
			Enemy _enemy = PlayDataCenter.instance.enemyDictionary[_targetInstanceID];
			_enemy.ApplyDamage(damage, WeaponType.Storm);

			// Contact damage is applied on entry; only survivors are kept for the periodic pulses.
			if(_enemy.isDead == false)
			{
				m_enemyList.Add(_enemy);
			}
		}

        if (other.CompareTag("Block"))
        {
            int _targetInstanceID = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToBlock(_targetInstanceID, damage);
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
			this.PutBullet();
		}

		if(other.gameObject.layer == Layer.Enemy)
		{
			Enemy _enemy = other.GetComponent<Enemy>();
			m_enemyList.Remove(_enemy);
		}
	}


	/// <summary>
	/// 设置弹药。
	/// </summary>
	/// <param name="faceright">方向朝右？</param>
	public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
	{
		m_stormTimer = GameDataCenter.time;
		m_attackTimer = 0f;
		m_isOnce = true;
		if(faceright == true)// 面朝右
		{
			// m_speed is overwritten with its signed value each shot; Abs restores the magnitude
			// before the sign is chosen again.
			m_speed = Mathf.Abs(m_speed);
			this.transform.localScale = new Vector2(1f, 1f);
		}

		else
		{
			m_speed = -Mathf.Abs(m_speed);
			this.transform.localScale = new Vector2(-1f, 1f);
		}

		m_rigidbody2D.velocity = new Vector2(m_speed, 0f);
	}


	/// <summary>
	/// 射入弹药。
	/// </summary>
	public override void PutBullet()
	{
		m_weaponDataCenter.PutBullet(this, WeaponType.Storm, false);
	}
	#endregion




	#region 重写方法
	/// <summary>
	/// 初始化。
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		damage = m_weaponDataCenter.stormAttribute.unchargeDamage;
		this.gameObject.SetActive(false);
	}
	#endregion




	#region 自定义方法
	private void _PutBullet()
	{
		m_weaponDataCenter.PutBullet(this, WeaponType.Storm, false);
	}
    #endregion
}

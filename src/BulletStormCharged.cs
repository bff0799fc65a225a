/*
 * Runs a charged storm that drifts horizontally and damages each enemy it touches. Survivors are
 * kept in m_enemyList in a rise state and hit again every m_attackRate seconds. After m_time
 * seconds of GameDataCenter.time the End trigger is set. The bullet is pooled through PutBullet or
 * _PutBullet, and OnDisable ends the rise state of every listed enemy before clearing the list.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 时钟风暴蓄力状态的子弹行为。
/// </summary>
public class BulletStormCharged : Bullet
{
	#region 私有字段
	[SerializeField]
	private Animator					m_animator;					// 动画组件

	[SerializeField]
	private ParticleSystem				m_particle;					// 粒子特效组件

	private bool						m_isInQuicksand;			// 是处于流沙状态吗？
	private float						m_attackTimer;				// 攻击计时器
	private float						m_stormTimer;				// 风暴计时器

	[SerializeField]
	[Header("Additional Attribute")]
	private float						m_speed = 100f;				// 速度
	[SerializeField]
	private float						m_time = 3f;				// 沙尘暴持续时间
	[SerializeField]
	private float						m_attackRate = 0.3f;		// 攻击频率

	private List<Enemy>					m_enemyList					// 敌人列表
        = new List<Enemy>();

	private readonly int				m_animatorParameterID_End = Animator.StringToHash("End");
	#endregion




	#region 框架方法
	/// <summary>
	/// 每帧更新。
	/// </summary>
	void Update()
	{
		// With a deltaTime of 0.125 the timer reads 0.125, 0.25 and then 0.375, and the fourth
		// frame pulses. Pulses therefore come every four frames, or 0.5 s.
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
					m_enemyList[i].ApplyDamage(damage, WeaponType.Storm);
				}
			}
		}

		// There is no once-only guard, so End is set again every frame after m_time until the
		// bullet is disabled.
		if(GameDataCenter.time > m_stormTimer + m_time)
		{
			m_animator.SetTrigger(m_animatorParameterID_End);
		}
	}

	/// <summary>
	/// 脚本禁用时的行为。
	/// </summary>
	void OnDisable()
	{
		m_isInQuicksand = false;
		this.transform.localPosition = Vector2.zero;

		// Ending the rise state here, before the clear, keeps enemies still inside the storm from
		// staying lifted after it is pooled.
		for(int i = 0; i < m_enemyList.Count; i++)
		{
			m_enemyList[i].EndRiseState();
		}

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

			// Only enemies that survive the entry hit join the pulse list and start rising.
			if(_enemy.isDead == false)
			{
				m_enemyList.Add(_enemy);
				_enemy.StartRiseState();
			}
		}

        if (other.CompareTag("Block"))
        {
            int _targetInstanceID = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToBlock(_targetInstanceID, damage);
        }

        if (other.CompareTag("Quicksand"))
		{
			m_isInQuicksand = true;
		}
	}


	/// <summary>
	/// 退出触发器时的行为。
	/// </summary>
	/// <param name="other">触发器外的物体。</param>
	void OnTriggerExit2D(Collider2D other)
	{
		if(other.gameObject.layer == Layer.Enemy)
		{
			int _targetInstanceID = other.transform.GetInstanceID();
			Enemy _enemy = PlayDataCenter.instance.enemyDictionary[_targetInstanceID];
			// Enemies that leave stop rising and drop out of the pulse list.
			_enemy.EndRiseState();
			m_enemyList.Remove(_enemy);
		}
		if(other.CompareTag("MainCamera"))
        {
			m_rigidbody2D.velocity = Vector2.zero;
			this.PutBullet();
        }
	}






	/// <summary>
	/// 设置子弹。
	/// </summary>
	/// <param name="faceright">方向朝右？</param>
	public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
	{
		// The start time drives the End check, and resetting the attack timer makes the first
		// pulse wait a full m_attackRate. m_speed's sign is rewritten in place, but its size stays
		// as set.
		m_stormTimer = GameDataCenter.time;
		m_attackTimer = 0f;
		if(faceright == true)// 面朝右
		{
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
		m_weaponDataCenter.PutBullet(this, WeaponType.Storm, true);
	}
	#endregion




	#region 自定义方法
	private void _PutBullet()
	{
		this.PutBullet();
	}
	#endregion




	#region 重写方法
	/// <summary>
	/// 初始化子弹。
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		damage = m_weaponDataCenter.stormAttribute.chargedDamage;
		this.gameObject.SetActive(false);
	}
	#endregion
}

/*
 * Keeps a charged soundwave centred on the player each frame and returns it to the weapon pool
 * when the player dies or _SoundwaveBorken is called. A press of either shot input, or an enemy
 * that survives contact, sets the Broken trigger.
 */
using UnityEngine;


/// <summary>
/// 蓄力声波的子弹行为。
/// </summary>
public class BulletSoundwaveCharged : Bullet
{

	#region 私有字段
	[SerializeField]
	private Animator						m_animator;					// 动画组件
	private bool							m_isPlayerExist;			// 玩家是否存活

	private readonly int					m_animatorParameterID_Broken = Animator.StringToHash("Broken");
	#endregion




	#region 自定义方法
	/// <summary>
	/// 更新。
	/// </summary>
	private void Update()
	{
		// m_isPlayerExist is sampled only in OnEnable, so if there is no player at activation the
		// wave stays where it is and never pools itself from here.
		if(m_isPlayerExist == true)
		{
			this.transform.position = PlayDataCenter.instance.player.centerPosition;

			if(InputController.instance.GetKeyDown(InputController.Shot) || InputController.instance.GetKeyDown(InputController.ShotByButton))
			{
				AudioManager.instance.PlaySound(SoundType.CANO_SoundwaveFieldDisapper);
				// Breaking only sets the trigger: the bullet stays active and keeps following the
				// player until it is pooled.
				m_animator.SetTrigger(m_animatorParameterID_Broken);
			}

			else if(PlayDataCenter.instance.player.isDead == true)
			{
				this.PutBullet();
			}
		}
	}

	/// <summary>
	/// 脚本启用时的行为。
	/// </summary>
	void OnEnable()
	{
		m_isPlayerExist = (PlayDataCenter.instance.player != null);
	}

	/// <summary>
	/// 脚本禁用时的行为。
	/// </summary>
	void OnDisable()
	{
		// Rebind returns the animator to its default state, so a reused wave does not start out
		// already broken.
		m_animator.Rebind();
		this.transform.localPosition = Vector2.zero;
	}


	/// <summary>
	/// 进入触发器时的行为。
	/// </summary>
	/// <param name="other">触发器外的物体。</param>
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.layer == Layer.Enemy)
		{
			int _targetInstanceID = other.transform.GetInstanceID();
			PlayDataCenter.instance.ApplyDamageToEnemy(_targetInstanceID, damage, WeaponType.Soundwave);

			// life is read after the damage call, so a surviving enemy breaks the wave while a
			// killed one lets it carry on.
			if(PlayDataCenter.instance.enemyDictionary[_targetInstanceID].life >= 1)
			{
				m_animator.SetTrigger(m_animatorParameterID_Broken);
				return;
			}
		}
	}

	//触发声波破碎
	public void _SoundwaveBorken()
	{
		this.PutBullet();
	}

	/// <summary>
	/// 设置弹药。
	/// </summary>
	/// <param name="faceright">方向朝右吗？</param>
	public override void SetBullet(bool faceright, float xSpeed, float ySpeed)
	{
		
	}


	/// <summary>
	/// 射入弹药。
	/// </summary>
	public override void PutBullet()
	{
		m_weaponDataCenter.PutBullet(this, WeaponType.Soundwave, true);
	}
	#endregion




	#region 重写方法
	/// <summary>
	/// 初始化。
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		damage = m_weaponDataCenter.soundwaveAttribute.chargedDamage;
		this.gameObject.SetActive(false);
	}
	#endregion
}

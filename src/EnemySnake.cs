/*
 * Controls a stationary snake enemy that faces the target while on screen, shields itself between
 * attacks, and throws one bullet per attack animation. A one-second timer fires the Attack trigger
 * and arms m_isOnceAttack. Once the animator is in the Attack state, the shield drops and the
 * armed flag releases exactly one shot from the single bullet instance created in Initialize.
 */
using UnityEngine;

public class EnemySnake : Enemy {

	[Header("Extra Attribute")]
	[Header("Bullet Reference Object")]
	[SerializeField]
	private EnemyBullet m_enemybullet;

	private float m_attackTimer;

	/// <summary>
	/// Armed when the attack trigger is set and cleared after the shot, so each Attack state fires
	/// only once.
	/// </summary>
	private bool m_isOnceAttack;

	private AnimatorStateInfo m_animatorStateInfo;

	private readonly string m_animatiorStateInfoName_Attack = "Attack";

	private readonly int m_animatorParameterID_Attack = Animator.StringToHash("Attack");

	protected override void OnNoneState() {
		if (isInScreen) {
			LookToTarget();
			// Layer 0 of the animator is read each frame to tell attacking from idle.
			m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
			if (m_animatorStateInfo.IsName(m_animatiorStateInfoName_Attack)) {
				tag = "Untagged";
				if (m_isOnceAttack) {
					m_isOnceAttack = false;
					ShotBullet();
				}
			}
			else {
				// Outside the Attack state the snake is tagged Shield, which makes ApplyDamage
				// ignore every weapon but Soundwave.
				tag = "Shield";
				if (m_attackTimer < 1f) {
					m_attackTimer += GameDataCenter.deltaTime;
				}
				else {
					m_isOnceAttack = true;
					m_attackTimer = 0f;
					m_animator.SetTrigger(m_animatorParameterID_Attack);
				}
			}
		}
	}

	private void ShotBullet() {
		AudioManager.instance.PlaySound(SoundType.ENEMY_ThrowBullet);
		// Turning the bullet off and on restarts it even if the previous shot is still in flight.
		m_enemybullet.gameObject.SetActive(false);
		m_enemybullet.gameObject.SetActive(true);
		m_enemybullet.transform.position = shotPosition;
		m_enemybullet.SetBullet(isFaceRight, distanceWithTargetByHorizontal, 250f);
	}

	public override void ApplyDamage(int damage, WeaponType weapon) {
		if (CompareTag("Shield") &&
			weapon != WeaponType.Soundwave) {
			return;
		}

		base.ApplyDamage(damage, weapon);
	}

	public override void Initialize() {
		base.Initialize();

		GameObject newBullet = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Snake") as GameObject;
		GameObject bulletObject = Instantiate(newBullet) as GameObject;
		m_enemybullet = bulletObject.GetComponent<EnemyBullet>();
		// Parenting to the snake's parent keeps the bullet from moving with the snake.
		m_enemybullet.transform.parent = transform.parent;
		m_enemybullet.transform.position = Vector2.zero;
		m_enemybullet.gameObject.SetActive(false);
	}

	public override void Reset() {
		base.Reset();
		m_attackTimer = 0f;
		m_isOnceAttack = true;
	}

	protected override void InitializeAchievementDefeatStats()
    {
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemySnake;
    }

	protected override void CheckAchievement_HasDefeated()
    {
		AchievementHandler.instance.achievementStats.isDefeatEnemySnake = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}

	protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
	{
		// Soundwave doubles the damage; Ice, Flame, Thunder and Light cut it to 1; Acid, Storm and
		// Earth keep it. So damage 4 becomes 8, 1 or 4.
		int weaknessDamage = 0;
		weaknessDamage += damage;
		switch (weaponType)
		{
			case WeaponType.Ice: weaknessDamage = 1; break;
			case WeaponType.Acid: break;
			case WeaponType.Flame: weaknessDamage = 1; break;
			case WeaponType.Storm: break;
			case WeaponType.Thunder: weaknessDamage = 1; break;
			case WeaponType.Earth: break;
			case WeaponType.Soundwave: weaknessDamage = damage * 2; break;
			case WeaponType.Light: weaknessDamage = 1; break;
			default: break;
		}
		return weaknessDamage;
	}
}

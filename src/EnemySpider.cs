/*
 * Drives a spider that hangs on a thread, drops toward a bottom marker once the target is within
 * horizontal detection range, and scatters six bullets when destroyed. Each frame the thread
 * sprite is stretched to span from its root to the spider's bottom. Spawn activates the spider
 * only when it is both in the current area and on screen.
 */
using UnityEngine;

public class EnemySpider : Enemy {
	[SerializeField]
	[Header("Reference Object")]
	private SpriteRenderer m_lineSpriteRenderer;
	[SerializeField]
	private Transform m_lineRootPos;
	[SerializeField]
	private Transform m_targetBottomPos;

	[SerializeField]
	[Header("Extra Attribute")]
	private float m_fallSpeed = 30f;

	private float m_lineLength;				
	private float m_lineScaleRatio;

	private int m_behaviourIndex;

	[SerializeField]
	[Header("Enemy Bullet Object")]
	private EnemyBullet[] m_enemybulletList = new EnemyBullet[6];

	private readonly int m_animatorParameterID_Fall = Animator.StringToHash("Fall");

	protected override void OnNoneState()
	{
		// Thread scale follows the gap between root and bottom: a 100-unit gap gives a y scale of
		// 8.5.
		m_lineLength = Mathf.Abs(bottomPosition.y - m_lineRootPos.position.y);
		m_lineScaleRatio = m_lineLength * 0.085f;
		m_lineSpriteRenderer.transform.localScale = new Vector3(1f, m_lineScaleRatio, 1f);

		switch (m_behaviourIndex)
		{
			// Indices 0 and 1 both run the detection step.
			case 0: Behaviour1(); break;
			case 1: Behaviour1(); break;
			case 2: Behaviour2(); break;
			// Index 3 means the spider has reached the bottom marker and stays put.
			case 3: break;
		}
	}

	private void Behaviour0()
	{
		
	}

	private void Behaviour1()
	{
		// The thread is drawn only while the spider itself is visible.
		m_lineSpriteRenderer.enabled = isVisible;

		if (distanceWithTargetByHorizontal < m_detectionRange)
		{
			m_behaviourIndex++;
			m_animator.SetBool(m_animatorParameterID_Fall, true);
			m_rigidbody2D.velocity = new Vector2(0f, -m_fallSpeed);
		}
	}

	private void Behaviour2()
	{
		// Stops once its center passes below m_targetBottomPos; until then the fall velocity is
		// reapplied every frame.
		if (centerPosition.y < m_targetBottomPos.position.y)
		{
			m_rigidbody2D.velocity = Vector2.zero;
			m_behaviourIndex++;
		}
		else
		{
			m_rigidbody2D.velocity = new Vector2(0f, -m_fallSpeed);
		}
	}

	protected override void Destroy()
	{
		// Bullets are placed at shotPosition before the base Destroy runs.
		ShotBullets();
		base.Destroy();
	}

	private void ShotBullets()
	{
		for (int i = 0; i < m_enemybulletList.Length; i++)
		{
			// Deactivating first restarts bullets that are still in flight.
			m_enemybulletList[i].gameObject.SetActive(false);
			m_enemybulletList[i].gameObject.SetActive(true);
			m_enemybulletList[i].transform.position = shotPosition;
		}

		// Three mirrored pairs: wide at ±160 x with 320 upward, middle at ±100 with 280, steep at
		// ±50 with 400.
		m_enemybulletList[0].SetBullet(160f, 320f);
		m_enemybulletList[1].SetBullet(-160f, 320f);

		m_enemybulletList[2].SetBullet(100f, 280f);
		m_enemybulletList[3].SetBullet(-100f, 280f);

		m_enemybulletList[4].SetBullet(50f, 400f);
		m_enemybulletList[5].SetBullet(-50f, 400f);
	}

	public override void Reset()
	{
		base.Reset();
		m_animator.Rebind();

		m_behaviourIndex = 0;
		m_lineSpriteRenderer.enabled = false;
	}

	/// <summary>
	/// Replaces the base spawn. Nothing happens unless the spider is both in the current area and
	/// on screen; in that case it wakes its rigidbody, joins the Enemy layer, becomes visible,
	/// enabled and alive, and shows its thread.
	/// </summary>
	public override void Spawn()
	{
		isInArea = CheckIsInCurrentArea();
		if (isInArea && isInScreen)
		{
			m_rigidbody2D.WakeUp();
			gameObject.layer = Layer.Enemy;

			isVisible = true;
			isEnable = true;
			isDead = false;

			m_lineSpriteRenderer.enabled = true;
		}
	}

	public override void Initialize ()
	{
		base.Initialize ();

		GameObject newObject = Resources.Load("Prefabs/EnemyBullet/EnemyBullet_Spider") as GameObject;
		GameObject newBullet;

		// Creates one bullet per array slot, parented to the spider's parent so they do not move
		// with it, and hidden until fired.
		for (int i = 0; i < m_enemybulletList.Length; i++)
		{
			newBullet = Instantiate(newObject) as GameObject;
			m_enemybulletList[i] = newBullet.GetComponent<EnemyBullet>();
			m_enemybulletList[i].transform.parent = transform.parent;
			m_enemybulletList[i].transform.position = Vector2.zero;
			m_enemybulletList[i].gameObject.SetActive(false);
		}
	}

	protected override void InitializeAchievementDefeatStats()
	{
		m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemySpider;
	}

	protected override void CheckAchievement_HasDefeated()
	{
		AchievementHandler.instance.achievementStats.isDefeatEnemySpider = true;
		AchievementHandler.instance.SaveAchievementStats();
		AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
	}

	protected override int GetWeaknessDamage(int damage, WeaponType weaponType)
	{
		// With damage 3: Ice gives 4, Acid always 2, Flame 6, and any other weapon 3.
		int weaknessDamage = 0;
		weaknessDamage += damage;
		switch (weaponType)
		{
			case WeaponType.Ice: weaknessDamage += 1; break;
			case WeaponType.Acid: weaknessDamage = 2; break;
			case WeaponType.Flame: weaknessDamage = damage * 2; break;
			case WeaponType.Storm: break;
			case WeaponType.Thunder: break;
			case WeaponType.Earth: break;
			case WeaponType.Soundwave: break;
			case WeaponType.Light: break;
			default: break;
		}
		return weaknessDamage;
	}
}

/*
 * A ceiling spike that hurts the player on contact and keeps re-arming a single EnemyBullet. After
 * every 2 seconds of OnUpdate time, it fires the spawn animator trigger if the bullet is inactive.
 * _SpawnBullet turns the bullet back on at the local position that Initialize saved.
 */
using UnityEngine;

public class MysteryRoofSpike : Mechanism 
{
	#region Reference Objects

	[SerializeField] 
	private Animator m_animator;
	[SerializeField] 
	private EnemyBullet m_enemybullet;

	#endregion

	#region Control Flow

	private Vector2 m_spawnBulletPosition;
	private float m_spawnTimer;

	#endregion

	#region Date

	[SerializeField] 
	private float m_startDelay;

	#endregion

	#region Animator parameters ID

	private readonly int m_animatorParameterID_Spawn = Animator.StringToHash (AnimatorParameter.Spawn);

	#endregion

	protected override void OnUpdate ()
	{
		if (m_spawnTimer < 2f) 
		{
			m_spawnTimer += GameDataCenter.deltaTime;	
		}
		else 
		{
			m_spawnTimer = 0f;
			if (!m_enemybullet.gameObject.activeInHierarchy) 
			{
				m_animator.SetTrigger (m_animatorParameterID_Spawn);
			}
		}
	}

	protected void OnTriggerEnter2D (Collider2D other)
	{
		// A hit is skipped while isOnBuffer is set, and each hit sets it, so touching the spike
		// again before the flag is cleared deals no more damage.
		if (other.CompareTag (Tag.Player) && !m_player.isOnBuffer)
		{
			m_player.isOnHurt = true;
			m_player.isOnBuffer = true;
			m_player.ApplyDamage (8);
		}
	}

	private void _SpawnBullet()
	{
		m_enemybullet.gameObject.SetActive (true);
		m_enemybullet.transform.localPosition = m_spawnBulletPosition;
	}

	// 初始化
	protected override void Initialize ()
	{
		base.Initialize ();

		m_spawnBulletPosition = m_enemybullet.transform.localPosition; 
		m_enemybullet.gameObject.SetActive (false);
	}

	// 重置
	public override void Reset ()
	{
		base.Reset ();

		// Starting the timer at m_startDelay shortens the first wait; a delay of 0.5 gives 1.5 s
		// before the first trigger.
		m_spawnTimer = m_startDelay;
	}
}

/*
 * A single rope of the charged thunder shot. It damages the enemies and blocks it touches, and it
 * spawns scrap effects at its top and bottom ends on a timer. When it leaves the camera trigger,
 * it stops and deactivates itself. Its deactivation is what the owning charged bullet watches for.
 */
using UnityEngine;

public class BulletThunderRope : Bullet {
	//	Reference Object
	[SerializeField][Header("Reference Object")]private Transform m_topPosTrans;
	[SerializeField]private Transform m_bottomPosTrans;
	
	//	Additional Attribute
	[SerializeField][Header("Additional Attribute")]private float m_spawnScrapRate = 0.15f;
	
	//	System Attribute
	private float m_spawnScrapTimer;
	
	private Quaternion m_verticalRotation = new Quaternion();

	private void Update() {
		if(gameObject.activeInHierarchy) {
			UpdateScrapEffect();
		}		
	}
	
	/// <summary>
	/// Restarting the timer on enable delays the first scrap effects by one full m_spawnScrapRate.
	/// </summary>
	private void OnEnable(){m_spawnScrapTimer = GameDataCenter.time;}
	private	void OnDisable() {transform.localPosition = Vector2.zero;}
	
	private void UpdateScrapEffect() {
		// With a rate of 0.15, two effects spawn about every 0.15 seconds of game time.
		if(GameDataCenter.time > m_spawnScrapTimer + m_spawnScrapRate) {
			m_spawnScrapTimer = GameDataCenter.time;
			EffectManager.instance.PlayEffect(EffectType.ThunderScrap, m_topPosTrans.position);
			EffectManager.instance.PlayEffect(EffectType.ThunderScrap, m_bottomPosTrans.position);
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.layer == Layer.Enemy) {
			int id = other.transform.GetInstanceID();
			PlayDataCenter.instance.ApplyDamageToEnemy(id, damage, WeaponType.Thunder);
			
		} else if(other.CompareTag("Block")) {
			int id = other.transform.GetInstanceID();
			PlayDataCenter.instance.ApplyDamageToBlock(id, damage);
		}
	}

	private void OnTriggerExit2D(Collider2D other) {
		if(other.CompareTag("MainCamera")) {
			// Zeroing the velocity keeps the rope from carrying its old speed into the next shot.
			m_rigidbody2D.velocity = Vector2.zero;
			gameObject.SetActive(false);
		}
	}

	protected override void Initialize() {
		base.Initialize();
		damage = m_weaponDataCenter.thunderAttribute.chargedDamage;
		m_verticalRotation.eulerAngles = new Vector3(0, 0, 90);		
	}

	public override void PutBullet() {
	}
}

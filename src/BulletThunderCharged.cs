/*
 * Fires two child rope bullets from this bullet's position and pushes them apart along the x axis,
 * with a speed that grows every frame. Once both ropes have gone inactive, the bullet hands itself
 * back to the weapon data center, and it does this only once per shot. Touching water switches
 * both ropes off, hits enemies that are underwater and on screen around the camera, and hands the
 * bullet back. Initialize builds the two ropes as inactive children. SetBullet must then turn them
 * on before Update sees them as active.
 */
using UnityEngine;

public class BulletThunderCharged : Bullet {
	//	Additional Attribute
	[SerializeField][Header("Additional Attribute")]private GameObject m_bullet;
	[SerializeField]private float m_speed = 100f;

	//	System Attribute
	private bool m_isVerticalShot;
	private float m_deltaSpeed;
	/// <summary>
	/// Stops PutBullet from repeating every frame while both ropes stay inactive. SetBullet sets it
	/// back to true for each new shot.
	/// </summary>
	private bool m_oncePutBullet = true;
	private GameObject[] m_bulletList = new GameObject[2];

	//	Initialize
	private void OnDisable(){transform.localPosition = Vector2.zero;}
	
	private void Update() {
		// Both ropes being inactive means the shot is over, either because they left the camera or
		// because water switched them off.
		if(!m_bulletList[0].activeInHierarchy && !m_bulletList[1].activeInHierarchy) {
			//	해당 불렛이 장착된 상태이므로, 스피드 계산을 중지하고 불렛 위치를 나의 위치로 올리는것을 실행합니다.
			if(m_oncePutBullet) {
				m_oncePutBullet = false;
				PutBullet();
			} 
		} 
		else {
			//	히릿전기 사용 중임으로 velocity 계산을 수행합니다.
			m_deltaSpeed += m_speed * GameDataCenter.deltaTime * 2.35f;
			
			if(m_isVerticalShot) {
				m_bulletList[0].rigidbody2D.velocity = new Vector2(0, m_deltaSpeed);
				m_bulletList[1].rigidbody2D.velocity = new Vector2(0, -m_deltaSpeed);
			} else {
				m_bulletList[0].rigidbody2D.velocity = new Vector2(m_deltaSpeed, 0);
				m_bulletList[1].rigidbody2D.velocity = new Vector2(-m_deltaSpeed, 0);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Water")){
			m_bulletList[0].SetActive(false);
			m_bulletList[1].SetActive(false);
			FullScreenAttackUnderWater();
			PutBullet();
		} 
	}
	
	//	물속에 있는 적과 물 tile에 대한 Fullscreen Attack
	private void FullScreenAttackUnderWater() {
		if(WaterFlashEffectController.instance != null && WaterFlashEffectController.instance.isOnFlash == false) {
			WaterFlashEffectController.instance.StartFlashEffect();
		}

		Vector2 centerPos = PlayDataCenter.instance.camera.transform.position;		//	중심
		// A cast distance of 0 turns this into a plain circle overlap of radius 192. The mask only
		// keeps colliders on the Enemy layer.
		RaycastHit2D[] temp = Physics2D.CircleCastAll(centerPos, 192f, Vector2.zero, 0, ((1 << Layer.Enemy ))); //	피격 판정
		if(temp.Length == 0) {return;}
		
		//	업적 관련 코드
		int defeat_enemyCount = 0;
		
		for(int i = 0; i < temp.Length; i++) {
			int id = temp[i].transform.GetInstanceID();
			// Every enemy collider found here is expected to be registered in enemyDictionary
			// under its transform's instance id.
			Enemy enemy = PlayDataCenter.instance.enemyDictionary[id];
			
			//	해당 에너미가 물속에 있다면 예외처리를 해줍니다.
			if(enemy.isInWater && enemy.isInScreen) {
				enemy.ApplyDamage(3, WeaponType.Thunder);
				if(enemy.isDead) {
					defeat_enemyCount += 1;
				}
			}
		}
		
		// The check is greater than 4, so it needs five or more kills from this one blast.
		if(defeat_enemyCount > 4) {
			AchievementHandler.instance.HandleAchievement_28_Defeat5EnemiesByOneShotUnderwater();
		}
	}

	public override void SetBullet(bool faceright, float xSpeed, float ySpeed) {
		m_isVerticalShot = (InputController.verticalInput == 0) ? false : (true);
		m_isVerticalShot = false;
		// Resets the once-only flag and the starting speed before the ropes are launched again.
		m_oncePutBullet = true;
		m_deltaSpeed = m_speed;
				
		//---Turn-on left & right thunder effect---
		m_bulletList[0].SetActive(true);
		m_bulletList[0].transform.position = transform.position;
		
		m_bulletList[1].SetActive(true);
		m_bulletList[1].transform.position = transform.position;
	}

	//	총알 장착
	public override void PutBullet() {
		m_weaponDataCenter.PutBullet(this, WeaponType.Thunder, true);
	}

	//	Instance here
	protected override void Initialize() {
		base.Initialize();
		m_deltaSpeed = m_speed;
		damage = m_weaponDataCenter.thunderAttribute.chargedDamage;

		//	using Prefabs
		if(m_bullet == null) {
			m_bullet = Resources.Load("Prefabs/Bullet/ThunderRope") as GameObject; 
		}
		
		if(m_bullet != null) {
			for(int i = 0; i < 2; i++) {
				GameObject bullet = Instantiate(m_bullet) as GameObject;
				m_bulletList[i] = bullet;
				
				// The ropes are children of this bullet, so their OnDisable can reset them to a
				// local position of zero.
				bullet.transform.parent = transform;
				bullet.SetActive(false);
			}
		}
		
		// The bullet starts inactive and waits for SetBullet.
		gameObject.SetActive(false);
	}
}

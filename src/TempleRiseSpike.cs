/*
 * A spike block that waits until a horizontal line cast hits the player layer, then shakes the
 * camera, plays an earthquake sound and slides vertically, up by default or down when
 * m_isMoveToBelow is set, until passing the limit transform. While it moves, anything entering its
 * trigger takes 28 damage. Reset and Spawn place it depending on whether the camera has passed its
 * area.
 */
using UnityEngine;

public class TempleRiseSpike : Mechanism {
	[Header("Main Attribute")]
	[SerializeField]
	public bool m_isMoveToBelow;
	[SerializeField] private float m_riseSpeed = 20.0f;
	[SerializeField] private float m_cameraShakeTimeLength;

	[SerializeField, Header("Reference Object")]
	private Transform m_centerPos;
	[SerializeField] private Transform m_detectPos;
	[SerializeField] private Transform m_startPos;
	[SerializeField] private Transform m_topLimitPos;
	[SerializeField] private GameObject m_spikeGameObject;
	[SerializeField] private ParticleSystem m_particleSmoke;

	private bool m_isStart;
	private Vector2 m_detectLeftPos;
	private Vector2 m_detectRightPos;


	protected override void OnUpdate() {
		if(m_isStart) {
			if(m_isMoveToBelow) {
				// When moving down, the top-limit transform acts as the lower bound: movement
				// stops once the center is at or below it, and the smoke stops then.
				if(m_centerPos.position.y > m_topLimitPos.position.y) {
					transform.Translate(new Vector3(0.0f, -m_riseSpeed * GameDataCenter.deltaTime, 0.0f));
				} else if(m_particleSmoke.isPlaying) {
					m_particleSmoke.Stop();
				}
			} else {
				if(m_centerPos.position.y < m_topLimitPos.position.y) {
					transform.Translate(new Vector3(0.0f, m_riseSpeed * GameDataCenter.deltaTime, 0.0f));
				} else if(m_particleSmoke.isPlaying) {
					m_particleSmoke.Stop();
				}
			}
		} else {
			if(Physics2D.Linecast(m_detectLeftPos, m_detectRightPos, 1 << Layer.Player)) {
				m_isStart = true;
				CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 2.0f, false, 30.0f, m_cameraShakeTimeLength);
				AudioManager.instance.PlaySound(SoundType.FX_Earthquake);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D col) {
		if(m_isStart) {
			m_particleSmoke.Play();
			if(col.CompareTag("Player")) {
				m_player.ApplyDamage(28);
			}
			if(col.gameObject.layer == Layer.Enemy) {
				int enemyInstanceID = col.transform.GetInstanceID();
				PlayDataCenter.instance.ApplyDamageToEnemy(enemyInstanceID, 28, WeaponType.Stand);
			}
			if(col.CompareTag("Block")) {
				int blockInstanceID = col.transform.GetInstanceID();
				PlayDataCenter.instance.ApplyDamageToBlock(blockInstanceID, 28);
			}
		}
	}

	protected override void Initialize() {
		base.Initialize();
		// The detection line spans 160 units to each side of the detect point and is fixed here,
		// so moving the detect point later has no effect.
		m_detectLeftPos = new Vector2(m_detectPos.position.x - 160.0f, m_detectPos.position.y);
		m_detectRightPos = new Vector2(m_detectPos.position.x + 160.0f, m_detectPos.position.y);
	}

	public override void Reset() {
		base.Reset();
		isEnable = false;
		m_isStart = false;

		// If the camera is already in a later area, the spike is placed at the limit position, as
		// if it had finished moving.
		if(CameraController.instance.currentAreaIndex > areaIndex) {
			transform.position = m_topLimitPos.position;
		} else {
			transform.position = m_startPos.position;
		}

		CameraController.instance.StopShakeCamera();
		m_spikeGameObject.SetActive(false);
	}

	public override void Spawn() {
		isInArea = CheckIsInCurrentArea();
		if(isInArea) {
			m_isStart = false;
			isEnable = true;
			m_spikeGameObject.SetActive(true);
		}

		if(CameraController.instance.currentAreaIndex > areaIndex) {
			m_spikeGameObject.SetActive(true);
		}
	}
}

/*
 * Loops a flame rain hazard through three phases in OnUpdate: a safe wait of m_safeTime, a camera
 * shake plus one second, then m_rainTime of rain whose colliders are enabled and whose transform
 * follows the main camera. Only one phase flag is handled per frame, checked in the order safe,
 * shake, rain, and the end of rain returns to safe. Contact with the enabled colliders deals 12
 * damage to the player outside its buffer state and to enemies.
 */
using UnityEngine;

public class VolcanoFlameRainController : Mechanism {
	[SerializeField, Header("Reference Object")]
	private Transform m_rainTrans;
	[SerializeField] private Animator m_rainAnimator;
	[SerializeField] private Collider2D[] m_rainColliderList;

	[SerializeField, Header("Basic Attribute")]
	private float m_safeTime = 5.0f;
	[SerializeField] private float m_rainTime = 3.0f;
	[SerializeField] private float m_shakeCameraTime = 1.0f;
	[SerializeField] private float m_shakeCameraForce = 16.0f;

	private bool m_isOnSafe;
    private bool m_isOnShake;
    private bool m_isRaining;

	private float m_rainTimer;
	private float m_shakeCameraTimer;
	private float m_safeTimer;

	private Transform m_cameraTrans;

	private readonly int m_animatorParameterID_Rain = Animator.StringToHash("Rain");


	protected override void OnUpdate() {
		if(m_isOnSafe) {
			if(m_safeTimer < m_safeTime) {
				m_safeTimer += GameDataCenter.deltaTime;
			} else {
				m_safeTimer = 0.0f;
				m_isOnSafe = false;
				m_isOnShake = true;
				CameraController.instance.ShakeCamera(CameraShakeType.Vertical, m_shakeCameraForce, true, 30.0f, m_shakeCameraTime);
				AudioManager.instance.PlaySound(SoundType.FX_Earthquake);
			}
		} else if(m_isOnShake) {
			// The extra second lets the shake finish before rain starts; with the defaults a full
			// cycle is 5 s safe, 2 s shake and 3 s rain.
			if(m_shakeCameraTimer < m_shakeCameraTime + 1.0f) {
				m_shakeCameraTimer += GameDataCenter.deltaTime;
			} else {
				m_shakeCameraTimer = 0.0f;
				m_isOnShake = false;
				m_isRaining = true;
				EnableRainColliderList();
				m_rainAnimator.SetBool(m_animatorParameterID_Rain, true);
				AudioManager.instance.PlaySound(SoundType.CANO_BulletFlameRain);
			}
		} else if (m_isRaining) {
			// The rain is re-centered on the camera every frame while raining and parked at the
			// origin when it stops.
			m_rainTrans.position = new Vector2(m_cameraTrans.position.x, m_cameraTrans.position.y);
			if(m_rainTimer < m_rainTime) {
				m_rainTimer += GameDataCenter.deltaTime;
			} else {
				m_rainAnimator.SetBool(m_animatorParameterID_Rain, false);
				DisableRainColliderList();
				m_rainTimer = 0.0f;
				m_safeTimer = 0.0f;
				m_isOnSafe = true;
				m_rainTrans.position = Vector2.zero;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Player") && !m_player.isOnBuffer) {
			m_player.isOnHurt = true;
			m_player.isOnBuffer = true;
			m_player.ApplyDamage(12);
		}
		if(other.gameObject.layer == Layer.Enemy) {
			int enemyInstanceID = other.transform.GetInstanceID();
			PlayDataCenter.instance.ApplyDamageToEnemy(enemyInstanceID, 12, WeaponType.Stand);
		}
	}

	protected override void Initialize() {
		base.Initialize();
		m_cameraTrans = Camera.main.transform;
		m_isOnSafe = true;
		m_isOnShake = false;
		m_isRaining = false;
		DisableRainColliderList();
	}

	/// <summary>
	/// Because the safe phase is checked first, Spawn setting the safe flag restarts the cycle from
	/// the safe wait even if another phase flag is still set.
	/// </summary>
	public override void Reset() {
		base.Reset();
		m_rainAnimator.SetBool(m_animatorParameterID_Rain, false);
		DisableRainColliderList();
		m_rainTimer = 0.0f;
		m_safeTimer = 0.0f;
		isEnable = false;
	}

	public override void Spawn() {
		base.Spawn();
		m_isOnSafe = true;
		isEnable = true;
	}

	private void EnableRainColliderList() {
		for(int i = 0; i < m_rainColliderList.Length; i++) {
			m_rainColliderList[i].enabled = true;
		}
	}

	private void DisableRainColliderList() {
		for(int i = 0; i < m_rainColliderList.Length; i++) {
			m_rainColliderList[i].enabled = false;
		}
	}
}

/*
 * Switches between a calm period and an earthquake on each OnUpdate call. After m_safeTime of calm
 * it starts a vertical camera shake, a vibration and an earthquake sound. It then waits
 * m_shakeCameraTime plus one second before it starts counting calm again. Reset disables it,
 * clears the calm timer and stops any shake that is running.
 */
using UnityEngine;

public class MysteryEarthquakeController : Mechanism 
{
	#region Control Flow

	private bool m_isOnShake;

	private float m_shakeCameraTimer;
	private float m_safeTimer;

	#endregion

	#region Basic Attributes

	[SerializeField, Header ("Basic Attribute")]
	private float m_safeTime = 5f;
	[SerializeField]
	private float m_shakeCameraTime = 1f;
	[SerializeField]
	private float m_shakeCameraForce = 16f;

	#endregion

	protected override void OnUpdate ()
	{
		if (m_isOnShake)
		{
			// With the defaults, one cycle is 5 s of calm plus 2 s in this branch: the shake time
			// of 1 plus the extra second.
			if (m_shakeCameraTimer < (m_shakeCameraTime + 1f))
			{
				m_shakeCameraTimer += GameDataCenter.deltaTime;
			}
			else 
			{
				m_shakeCameraTimer = 0f;
				m_isOnShake = false;
			}
		}
		else
		{
			if (m_safeTimer < m_safeTime) 
			{
				m_safeTimer += GameDataCenter.deltaTime;
			}
			else 
			{
				m_safeTimer = 0f;
				m_isOnShake = true;

				CameraController.instance.ShakeCamera (CameraShakeType.Vertical, m_shakeCameraForce, true, 30f, m_shakeCameraTime);
				// The vibration strength grows with the shake force: 16 times 0.05 gives 0.8 for
				// both values.
				VibrationController.instance.SetVibrationOneShot (m_shakeCameraForce * 0.05f, m_shakeCameraForce * 0.05f);
				AudioManager.instance.PlaySound (SoundType.FX_Earthquake);
			}
		}
	}

	// 初始化
	protected override void Initialize ()
	{
		base.Initialize ();
		m_isOnShake = false;
	}

	// 重置
	public override void Reset ()
	{
		base.Reset ();

		m_safeTimer = 0f;

		isEnable = false;

		if (CameraController.instance.isOnShaking)
		{
			CameraController.instance.StopShakeCamera ();
		}
	}

	// 發生
	public override void Spawn()
	{
		base.Spawn ();

		isEnable = true;
	}
}

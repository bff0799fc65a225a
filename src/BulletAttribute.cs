/*
 * Tracks one bullet type's ammo, capped at 28, and refills it one at a time after a cooldown that
 * restarts whenever the shot key is released while this type is selected; its owner must call
 * OnUpdate each frame.
 */
using UnityEngine;

public class BulletAttribute : MonoBehaviour {
	public static bool isAllColdDown = false;

	[Header("Basic Attribute")]
	public bool isUsing;
	public bool isSelect;

	private float m_recoverTimer;
	private float m_coldDownTimer;

	public int unchargeExpend = 2;
	public int chargedExpend = 4;
	public int unchargeDamage = 1;
	public int chargedDamage = 3;
	public float coldDownTime = 3.0f;
	public float recoverRate = 1.0f;

	[HideInInspector]
	public int count = 28;

	public void OnUpdate() {
		m_coldDownTimer += GameDataCenter.deltaTime;
		if(isSelect) {
			if(InputController.instance.GetKeyUp(InputController.Shot) ||
				InputController.instance.GetKeyUp(InputController.ShotByButton)) {
				m_coldDownTimer = 0.0f;
			}
		}

		if(m_coldDownTimer > coldDownTime) {
			// Recovery runs at half speed while selected: with recoverRate 1, a selected type
			// gains one bullet about every 2 s instead of every 1 s.
			if(m_recoverTimer > recoverRate) {
				if(count < 28) {
					count += 1;
				}
				m_recoverTimer = 0.0f;
			} else {
				if(isSelect) {
					m_recoverTimer += GameDataCenter.deltaTime * 0.5f;
				} else {
					m_recoverTimer += GameDataCenter.deltaTime;
				}
			}
		}
	}

	public void Reset() {
		count = 28;
	}
}

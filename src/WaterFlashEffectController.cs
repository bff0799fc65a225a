/*
 * A scene-wide flash effect reached through the static instance that Awake sets. StartFlashEffect
 * runs a coroutine that turns the effect object on and off three times, 0.05 s per step. isOnFlash
 * stays true for the whole 0.3 s.
 */
using System.Collections;
using UnityEngine;

public class WaterFlashEffectController : MonoBehaviour
{
	#region Reference Objects

	[SerializeField, Header ("Reference Objects")]
	private GameObject m_effectGameObject;

	#endregion

	#region Attributes Getter

	[Header ("Attribute")]
	public bool isOnFlash;

	#endregion

	public static WaterFlashEffectController instance;

	private void Awake ()
	{
		instance = this;
	}

	public void StartFlashEffect ()
	{
		// Each call starts its own coroutine, so calls that overlap mix their on and off steps.
		StartCoroutine (FlashEffectCoroutine ());
	}

	private IEnumerator FlashEffectCoroutine ()
	{
		isOnFlash = true;

		m_effectGameObject.SetActive (true);
		yield return new WaitForSeconds (0.05f);
		m_effectGameObject.SetActive (false);

		yield return new WaitForSeconds (0.05f);
		m_effectGameObject.SetActive (true);
		yield return new WaitForSeconds (0.05f);
		m_effectGameObject.SetActive (false);

		yield return new WaitForSeconds (0.05f);
		m_effectGameObject.SetActive (true);
		yield return new WaitForSeconds (0.05f);
		m_effectGameObject.SetActive (false);

		yield return new WaitForSeconds (0.05f);

		isOnFlash = false;
	}
}

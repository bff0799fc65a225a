/*
 * Deactivates a list of objects one after another, each with an ice-break effect and sound, when
 * the player enters the trigger or StartDestroyObject is called. Once the last object is gone, the
 * sequence cannot start again.
 */
using System.Collections;
using UnityEngine;

public class DestroyHelper : MonoBehaviour {

    [SerializeField] private float m_destroyRate;
    [SerializeField] private GameObject[] m_destroyGameObjectList;

    private int m_destroyIndex;
    private bool m_isOnDestroying;
    private bool m_isAllDestroyed;

	void Start () {
        m_isAllDestroyed = false;
	}
	
	void Update () {
	}

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            StartDestroyObject();
        }
    }

    public void StartDestroyObject() {
        if (m_isAllDestroyed == false) {
            m_isOnDestroying = true;
            StartCoroutine(DestroyGameObject());
        }
    }

    private IEnumerator DestroyGameObject() {
        while (m_isOnDestroying) {
            EffectManager.instance.PlayEffect(EffectType.IceBroken, m_destroyGameObjectList[m_destroyIndex].transform.position);
            AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
            m_destroyGameObjectList[m_destroyIndex].SetActive(false);
            if (m_destroyIndex < m_destroyGameObjectList.Length) {
                m_destroyIndex++;
            }
            // After the last object the loop ends without waiting. With three objects and a rate
            // of 0.5, the last one vanishes 1 second after the start.
            if (m_destroyIndex == m_destroyGameObjectList.Length) {
                m_isOnDestroying = false;
            }
            else {
                yield return new WaitForSeconds(m_destroyRate);
            }
        }
        m_isAllDestroyed = true;
    }

}

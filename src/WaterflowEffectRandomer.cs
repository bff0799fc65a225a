/*
 * On Awake, gives each position tween a random 3 to 9 s duration and 0 to 5 s delay so the flows
 * run out of step.
 */
using UnityEngine;

public class WaterflowEffectRandomer : MonoBehaviour {

	[SerializeField]
	private TweenPosition[] m_tweenPositionList;

	private void Awake() {
		for(int i = 0; i < m_tweenPositionList.Length; i++) {
			float randomDuration = Random.Range(3.0f, 9.0f);
			float randomDelay = Random.Range(0.0f, 5.0f);
			m_tweenPositionList[i].duration = randomDuration;
			m_tweenPositionList[i].delay = randomDelay;
		}
	}
}

/*
 * Plays an EffectManager effect at the given transform's x and y, dropping its z.
 */
using UnityEngine;

public class EffectPlayHelper : MonoBehaviour
{
	public void _PlayEffect(EffectType effectType, Transform trans)
	{
		EffectManager.instance.PlayEffect(effectType, new Vector2(trans.position.x, trans.position.y));
	}
}

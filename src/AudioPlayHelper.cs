/*
 * Forwards requests to play a sound by index or by SoundType, or to stop all sounds, to the shared
 * AudioManager instance.
 */
using UnityEngine;

public class AudioPlayHelper : MonoBehaviour
{
	public void _PlaySoundByNumber(int index)
	{
		AudioManager.instance.PlaySound(index);
	}

	public void _PlaySound(SoundType soundType)
	{
		AudioManager.instance.PlaySound(soundType);
	}

	public void _StopAllSound()
	{
		AudioManager.instance.StopAllSound();
	}
}

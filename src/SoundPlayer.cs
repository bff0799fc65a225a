using UnityEngine;

public class SoundPlayer : MonoBehaviour 
{
	/// <summary>
	/// AudioManager.instance must be set before either method is called.
	/// </summary>
	public void _PlaySound(AudioClip soundClip)
	{
		AudioManager.instance.PlaySound(soundClip);
	}

	public void _PlaySoundByList(SoundType type)
	{
		AudioManager.instance.PlaySound(type);
	}
}

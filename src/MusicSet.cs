/*
 * At Start, if playOnAwake is set, passes this component to a SequencedMusicPlayer found in the
 * scene through SetTracks, and does nothing when none exists.
 */
using UnityEngine;

public class MusicSet : MonoBehaviour 
{
	public AudioClip introClip;
	public AudioClip loopClip;
	public bool useFade = true;
	public bool playOnAwake = true;
	void Start () 
	{
		if (playOnAwake)
		{
			var musicPlayer = FindObjectOfType<SequencedMusicPlayer>();
			if (musicPlayer != null)
			{
				musicPlayer.SetTracks(this);
			}
		}
	}
	
}

// Stands in for the missing half of the third-party music pair that MusicSet.cs belongs to; written from its one caller (MusicSet.Start).
using UnityEngine;

/// <summary>
/// Plays a MusicSet: its intro clip once, then its loop clip looped, on two AudioSources of its
/// own GameObject.
/// </summary>
public class SequencedMusicPlayer : MonoBehaviour
{
    private AudioSource m_introSource;
    private AudioSource m_loopSource;
    private bool m_isWaitingForLoop;

    private void Awake()
    {
        m_introSource = gameObject.AddComponent<AudioSource>();
        m_loopSource = gameObject.AddComponent<AudioSource>();
        m_loopSource.loop = true;
    }

    /// <summary>
    /// Starts the set's intro; the loop follows once the intro ends, or at once with no intro.
    /// </summary>
    public void SetTracks(MusicSet musicSet)
    {
        m_introSource.Stop();
        m_loopSource.Stop();
        m_introSource.clip = musicSet.introClip;
        m_loopSource.clip = musicSet.loopClip;

        if (musicSet.introClip != null)
            m_introSource.Play();
        m_isWaitingForLoop = true;
    }

    private void Update()
    {
        if (m_isWaitingForLoop && !m_introSource.isPlaying)
        {
            m_isWaitingForLoop = false;
            if (m_loopSource.clip != null)
                m_loopSource.Play();
        }
    }
}

using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// The Sound and Music manager.
/// </summary>
public sealed class AudioManager : MonoBehaviour {

    /// <summary>
    /// FIELDS
    /// </summary>

    // Audio clips references.
    [SerializeField]
    [Header("FX")]
    private AudioClip[] m_sounds = new AudioClip[(int)System.Linq.Enumerable.Max((SoundType[])System.Enum.GetValues(typeof(SoundType))) + 1];

    [Header("BGM")]
    [SerializeField]
    private Music[] m_tracks = new Music[30];

    // AudioSources references.
    [SerializeField]
    [Header("Audio Players")]
    private AudioSource m_musicPlayer;

    [SerializeField]
    private AudioSource m_soundPrimaryPlayer;

    [SerializeField]
    private AudioSource m_soundSecondaryPlayer;

    [SerializeField]
    private AudioSource m_soundTertiaryPlayer;

    // Music timer.
    private int m_curTrack;
    private float m_musicTimer;
    private float m_curMusicTime;

    private bool m_isOnceIntroMusicPlay;
    private bool m_isIntroMusicPlaying;
    private bool m_isPlayMusic;


    /// <summary>
    /// PROPERTIES
    /// </summary>

    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static AudioManager instance {
        get; private set;
    }


    /// <summary>
    /// METHODS
    /// </summary>

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // The first instance becomes the singleton, loads clips once and survives scene loads; any
        // later copy destroys itself so only one set of players exists.
        if (instance == null)
        {
            instance = this;
            Initialize();
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        if (m_isPlayMusic)
        {
            // The intro branch runs once per PlayMusic(track) call, since the flag is cleared
            // inside; a track with no intro skips straight to the loop clip in the else below.
            if (m_isOnceIntroMusicPlay && m_tracks[m_curTrack].intro != null)
            {
                if (m_isOnceIntroMusicPlay)
                {
                    m_isOnceIntroMusicPlay  = false;
                    m_isIntroMusicPlaying   = true;
                    // The intro's length becomes the target for the unscaled timer, so slow motion
                    // or a paused timeScale does not delay the switch to the loop.
                    m_curMusicTime          = m_tracks[m_curTrack].intro.length;
                    m_musicPlayer.loop      = false;
                    m_musicPlayer.clip      = m_tracks[m_curTrack].intro;
                    m_musicPlayer.Play();
                }
            }

            // While the intro is playing the timer counts up in real seconds; once it reaches the
            // intro length, or when there was no intro, the loop clip starts and music handling
            // stops until the next PlayMusic call.
            if (m_musicTimer < m_curMusicTime && m_isIntroMusicPlaying)
            {
                m_musicTimer += GameDataCenter.deltaTimeWithoutTimeScale;
            }
            else
            {
                m_musicTimer        = 0f;
                m_musicPlayer.loop  = true;
                // If the track has no loop clip, this plays a null clip, so every MusicType in use
                // needs a loop assigned.
                m_musicPlayer.clip  = m_tracks[m_curTrack].loop;
                m_musicPlayer.Play();
                m_isPlayMusic       = false;
            }
        }
    }

    /// <summary>
    /// LateUpdate is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void LateUpdate()
    {
        // Starts the loop one frame early when the time left in the intro is shorter than the last
        // frame's unscaled delta. For example, with 0.01 s left and a 0.016 s frame, waiting for
        // Update would overshoot the intro and leave a gap.
        if (m_isPlayMusic && m_musicTimer < m_curMusicTime && m_isIntroMusicPlaying && (m_curMusicTime - m_musicTimer) < GameDataCenter.deltaTimeWithoutTimeScale)
        {
            m_musicTimer            = 0f;
            m_musicPlayer.loop      = true;
            m_musicPlayer.clip      = m_tracks[m_curTrack].loop;
            m_musicPlayer.Play();
            m_isPlayMusic           = false;
        }
    }

    /// <summary>
    /// Initialize the script.
    /// </summary>
    private void Initialize()
    {
        /*
         * Assign all sounds value.
        */
        string path = "Audio/Sound/sound";
        // Slot 0 is never loaded, so resource names start at sound1; a missing file leaves that
        // slot as it was, which is null unless it was set in the inspector.
        for (int i = 1; i < m_sounds.Length; i++)
        {
            AudioClip audioClip = null;

            audioClip   = Resources.Load(path + i.ToString(), typeof(AudioClip)) as AudioClip;
            if (audioClip != null)
            {
                m_sounds[i] = audioClip;
            }
        }

        /*
         * Assign all musics value.
        */
        path = "Audio/Music/track";
        // A track's intro is loaded from "trackNi" and its loop from "trackN"; clips already set
        // in the inspector are kept and not overwritten from Resources.
        for (int i = 1; i < m_tracks.Length; i++)
        {
            string intro = path + i.ToString() + "i";
            string loop = path + i.ToString();

            // Reading m_tracks[i] assumes the array holds at least as many entries as the loop
            // runs over; this is only safe while it stays the 30 entries set above.
            if (m_tracks[i].intro == null)
            {
                AudioClip audioClip = null;

                audioClip = Resources.Load(intro, typeof(AudioClip)) as AudioClip;
                if (audioClip != null) {
                    m_tracks[i].intro = audioClip;
                }
            }

            if (m_tracks[i].loop == null)
            {
                AudioClip audioClip = null;

                audioClip = Resources.Load(loop, typeof(AudioClip)) as AudioClip;
                if (audioClip != null) {
                    m_tracks[i].loop = audioClip;
                }
            }
        }
    }

    /// <summary>
    /// Play the sound.
    /// </summary>
    public void PlaySound()
    {  
        m_soundSecondaryPlayer.Play();
    }

    /// <summary>
    /// Play the sound.
    /// </summary>
    /// <param name="audioClip">The audio clip.</param>
    public void PlaySound(AudioClip audioClip)
    {
        m_soundPrimaryPlayer.PlayOneShot(audioClip);
    }

    /// <summary>
    /// Play the sound.
    /// </summary>
    /// <param name="fx">The sound type.</param>
    public void PlaySound(SoundType fx)
    {
        switch (fx)
        {
            case SoundType.UI_Recover:
                // The looping clip starts only when the primary player is idle, so repeated calls
                // while it plays do nothing, even if another clip is playing.
                if (!m_soundPrimaryPlayer.isPlaying)
                {
                    m_soundPrimaryPlayer.clip   = m_sounds[7];
                    m_soundPrimaryPlayer.loop   = true;
                    m_soundPrimaryPlayer.Play();
                }
                break;

            case SoundType.CANO_Charging:
                if (!m_soundSecondaryPlayer.isPlaying)
                {
                    m_soundSecondaryPlayer.clip = m_sounds[15];
                    m_soundSecondaryPlayer.loop = true;
                    m_soundSecondaryPlayer.Play();
                }
                break;

            case SoundType.CANO_Charged:

                // Swapping the clip while the charging loop plays does not restart playback, so
                // the player keeps going without audible change until its next Play; the isPlaying
                // check below then skips starting the charged sound.
                if (m_soundSecondaryPlayer.clip == m_sounds[15])
                {
                    m_soundSecondaryPlayer.clip = m_sounds[16];
                }

                if (!m_soundSecondaryPlayer.isPlaying)
                {
                    m_soundSecondaryPlayer.clip = m_sounds[16];
                    m_soundSecondaryPlayer.loop = true;
                    m_soundSecondaryPlayer.Play();
                }
                break;

            default:

                // The SoundType value is used directly as an index into m_sounds, so enum values
                // must match the numbered sound files; m_sounds has a slot for every value.
                if (m_sounds[(int)fx] != null)
                {
                    m_soundPrimaryPlayer.PlayOneShot(m_sounds[(int)fx]);
                }
                break;
        }
    }

    // For old script
    public void PlaySound(int soundID)
    {
        if (m_sounds[soundID] != null)
        {
            m_soundPrimaryPlayer.PlayOneShot(m_sounds[soundID]);
        }
    }

    /// <summary>
    /// Sets the pitch of the sound.
    /// </summary>
    /// <param name="volume">The pitch of the sound.</param>
    public void SetSoundPitch(float volume)
    {
        // The parameter is named volume but the value is written to the pitch, and only on the
        // primary player.
        m_soundPrimaryPlayer.pitch = volume;
    }

    /// <summary>
    /// Stop the sound.
    /// </summary>
    public void StopSound()
    {
        m_soundSecondaryPlayer.Stop();
    }

    /// <summary>
    /// Pause the sound.
    /// </summary>
    public void PauseSound()
    {
        m_soundSecondaryPlayer.Pause();
    }

    /// <summary>
    /// Pause all sound.
    /// </summary>
    public void PauseAllSound()
    {
        m_soundPrimaryPlayer.Pause();
        m_soundSecondaryPlayer.Pause();
    }

    /// <summary>
    /// Stop all sound.
    /// </summary>
    public void StopAllSound()
    {
        m_soundPrimaryPlayer.Stop();
        m_soundSecondaryPlayer.Stop();
    }

    /// <summary>
    /// Play the current track.
    /// </summary>
    public void PlayMusic()
    {
        m_musicPlayer.Play();
    }

    /// <summary>
    /// Play the certain track without Intro and Loop.
    /// </summary>
    public void PlayMusicWithNoLoop(MusicType track)
    {
        m_musicPlayer.Stop();
        m_isPlayMusic       = false;
        m_musicTimer        = 0f;

        m_musicPlayer.loop  = false;
        m_musicPlayer.clip  = m_tracks[(int)track].loop;
        m_musicPlayer.Play();
    }

    /// <summary>
    /// Pause the music.
    /// </summary>
    public void PauseMusic()
    {
        m_musicPlayer.Pause();
    }

    /// <summary>
    /// Stop the music.
    /// </summary>
    public void StopMusic()
    {
        m_musicPlayer.Stop();

        m_isPlayMusic       = false;
        m_musicTimer        = 0f;
    }

    /// <summary>
    /// Play the certain track.
    /// </summary>
    /// <param name="track">The track number.</param>
    public void PlayMusic(MusicType track)
    {
        m_musicPlayer.Stop();

        // This only arms the state machine; the clips actually start on the next Update, so the
        // music is silent for up to one frame.
        m_isPlayMusic           = true;
        m_musicTimer            = 0f;
        m_isOnceIntroMusicPlay  = true;
        m_isIntroMusicPlaying   = false;
        m_curTrack              = (int)track;
    }

    /// <summary>
    /// Sets the volume of the player.
    /// </summary>
    /// <param name="volume">The volume.</param>
    public void SetVolume(float volume)
    {
        m_soundPrimaryPlayer.volume     = volume;
        m_soundSecondaryPlayer.volume   = volume;
        m_musicPlayer.volume            = volume;
    }

    /// <summary>
    /// Sets the Music volume.
    /// </summary>
    /// <param name="volume">The volume.</param>
    public void SetMusicVolume(float volume)
    {
        m_musicPlayer.volume            = volume;
    }

    /// <summary>
    /// Sets the Sound volume.
    /// </summary>
    /// <param name="volume">The volume.</param>
    public void SetSoundVolume(float volume)
    {
        m_soundPrimaryPlayer.volume     = volume;
        m_soundSecondaryPlayer.volume   = volume;
    }

    /// <summary>
    /// Mute the audio player.
    /// </summary>
    /// <param name="mute">Set mute.</param>
    public void SetMute(bool mute)
    {
        m_soundPrimaryPlayer.mute      = mute;
        m_musicPlayer.mute             = mute;
        m_soundSecondaryPlayer.mute    = mute;
    }

    /// <summary>
    /// Gets the track total times length.
    /// </summary>
    /// <returns>The track length.</returns>
    /// <param name="track">The track number.</param>
    public float GetTrackLength(MusicType track)
    {
        float trackLength = 0f;

        // Returns 0 when the track has no loop clip, even if it has an intro.
        if (m_tracks[(int)track].intro != null && m_tracks[(int)track].loop != null)
        {
            trackLength = m_tracks[(int)track].intro.length + m_tracks[(int)track].loop.length;
        }
        else if (m_tracks[(int)track].loop != null)
        {
           trackLength = m_tracks[(int)track].loop.length;
        }

        return trackLength;
    }

    /// <summary>
    /// Play the certain track with corountine.
    /// </summary>
    /// <param name="track">The track.</param>
    private IEnumerator PlayMusicCoroutine(MusicType track)
    {
        m_musicPlayer.Stop();

        if (m_tracks[(int)track].intro != null)
        {
            m_musicPlayer.loop  = false;
            m_musicPlayer.clip  = m_tracks[(int)track].intro;
            m_musicPlayer.Play();
        }
        else
        {
            m_musicPlayer.loop  = true;
            m_musicPlayer.clip  = m_tracks[(int)track].loop;
            m_musicPlayer.Play();
            yield break;
        }

        // The coroutine polls isPlaying every frame. A pause or stop from elsewhere also ends this
        // wait, which then starts the loop clip.
        while (m_musicPlayer.isPlaying)
        {
            yield return null;
        }

        m_musicPlayer.clip  = m_tracks[(int)track].loop;
        m_musicPlayer.loop  = true;
        m_musicPlayer.Play();
    }

    /// <summary>
    /// Play the certain track with corountine.
    /// </summary>
    /// <param name="track">The track.</param>
    private IEnumerator PlayMusicCoroutine(int track)
    {
        m_musicPlayer.Stop();

        if (m_tracks[track].intro != null)
        {
            m_musicPlayer.loop  = false;
            m_musicPlayer.clip  = m_tracks[track].intro;
            m_musicPlayer.Play();
        }
        else
        {
            m_musicPlayer.loop  = true;
            m_musicPlayer.clip  = m_tracks[track].loop;
            m_musicPlayer.Play();
            yield break;
        }

        while (m_musicPlayer.isPlaying)
        {
            yield return null;
        }

        m_musicPlayer.clip  = m_tracks[track].loop;
        m_musicPlayer.loop  = true;
        m_musicPlayer.Play();
    }
}

using UnityEngine;

/// <summary>
/// One music track of AudioManager: the intro played once, then the loop. A struct, so every
/// element of m_tracks exists before its clips are set.
/// </summary>
[System.Serializable]
public struct Music
{
    public AudioClip intro;
    public AudioClip loop;
}

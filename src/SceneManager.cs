using UnityEngine;

/// <summary>
/// Scene loading by SceneType. This is the game's own class, not UnityEngine.SceneManagement's:
/// SceneType's order is the build index, and the engine does the load at the end of the frame.
/// </summary>
public sealed class SceneManager : MonoBehaviour
{
    // The scene asked for, and the frame time it was asked at, while its load is pending.
    private int m_pendingIndex = -1;
    private float m_pendingTime;

    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static SceneManager instance { get; private set; }

    private void Awake()
    {
        // The first instance persists across scenes; any later copy destroys its GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Loads the scene of that type. A repeat call for the same scene in the frame it was asked
    /// for does nothing, since that load is already pending.
    /// </summary>
    public void LoadLevel(SceneType type)
    {
        int index = (int)type;
        if (index == m_pendingIndex && m_pendingTime == Time.realtimeSinceStartup)
            return;

        m_pendingIndex = index;
        m_pendingTime = Time.realtimeSinceStartup;
        UnityEngine.SceneManagement.SceneManager.LoadScene(index);
    }
}

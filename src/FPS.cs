using UnityEngine;

/// <summary>
/// The frame rate of per second.
/// </summary>
public class FPS : MonoBehaviour {

    /// <summary>
    /// FIELDS
    /// </summary>
    private float m_lastUpdateShowTime = 0f;
    private int m_frameUpdate = 0;
    private float m_updateShowDeltaTimer = 0f;
    private float m_updateShowDeltaTime = 0.01f;
    

    /// <summary>
    /// PROPERTIES
    /// </summary>
    private static float m_fps = 0;
    /// <summary>
    /// The frame rate of per second.
    /// </summary>
    public static float fps {
        get {
            return m_fps;
        }
    }

    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static FPS instance {
        get;
        private set;
    }

    /// <summary>
    /// METHODS
    /// </summary>

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            // If the instance is not defind.
            instance = this;

            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this) {
            // If the instance is defind already, destory self.
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    private void Start() {
        m_lastUpdateShowTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update() {
        m_frameUpdate++;

        if (Time.realtimeSinceStartup - m_lastUpdateShowTime >= m_updateShowDeltaTime) {
            // Elapsed real time is at least 0.01 s when this runs, so the division never divides
            // by zero; with 2 frames over 0.033 s the result is about 60.6.
            m_fps = m_frameUpdate / (Time.realtimeSinceStartup - m_lastUpdateShowTime);
            m_frameUpdate = 0;
            m_lastUpdateShowTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Update the frame rate by time.
    /// </summary>
    private void UpdateFrameByTime() {
        m_frameUpdate++;

        if (Time.realtimeSinceStartup - m_lastUpdateShowTime >= m_updateShowDeltaTime) {
            m_fps = m_frameUpdate / (Time.realtimeSinceStartup - m_lastUpdateShowTime);
            m_frameUpdate = 0;
            m_lastUpdateShowTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Update the frame rate by deltaTime.
    /// </summary>
    private void UpdateFrameByDeltaTime()
    {
        // Each sample frame is counted while the unscaled timer is below the window; the frame
        // that closes the window is not counted, so the value reads slightly low.
        if (m_updateShowDeltaTimer < m_updateShowDeltaTime) {
            m_frameUpdate++;
            m_updateShowDeltaTimer += GameDataCenter.deltaTimeWithoutTimeScale;
        } else {
            m_fps = m_frameUpdate / m_updateShowDeltaTimer;
            m_updateShowDeltaTimer = 0f;
            m_frameUpdate = 0;
        }
    }
}

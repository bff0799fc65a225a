using UnityEngine;

/// <summary>
/// The debug information showner.
/// </summary>
public class Debuger : MonoBehaviour {

    /// <summary>
    /// FIELDS
    /// </summary>
    public static Debuger instance;

    [SerializeField]
    private bool m_showVersion   = false;

    [SerializeField]
    private bool m_showFPS = false;

    [SerializeField]
    private bool m_showUIFPS = false;

    [SerializeField]
    private bool m_showResolution = false;

    [SerializeField]
    private bool m_showInfomation = false;

    [SerializeField]
    private bool m_showLog  = false;

    private float m_LastUpdateShowTime    = 0f;
    private float m_UpdateShowDeltaTime   = 0.01f;
    private int   m_FrameUpdate           = 0;

    private Vector2 m_screenSize;

    /// <summary>
    /// PROPERTIES.
    /// </summary>
    private static float m_fps  = 0;
    public static float fps {
        get {
            return m_fps;
        }
    }

    /// <summary>
    /// METHODS.
    /// </summary>

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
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

        if (m_showUIFPS) {
        }
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        m_LastUpdateShowTime = Time.realtimeSinceStartup;
        m_screenSize = new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        m_FrameUpdate++;

        // Update the FPS every max deltatime.
        if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime) {
            // The window is only 0.01 s, so at normal frame rates it closes almost every frame and
            // the value is roughly 1/frame time. For example, 1 frame over 0.016 s gives 62.5.
            m_fps = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
            m_FrameUpdate = 0;
            m_LastUpdateShowTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// OnGUI is called for rendering and handling GUI events.
    /// </summary>
    private void OnGUI()
    {
        // The game version text.
        if (m_showVersion) {
            GUI.color = Color.blue;
            GUI.Label(new Rect(Screen.width - 90, Screen.height - 20, 200f, 70f), "Alpha Version");
        }

        // The game fps text.
        if (m_showFPS) {
            GUI.color = Color.green;
            GUI.Label(new Rect(Screen.width - 70, 10, 100, 30), "FPS: " + m_fps.ToString("0.0"));
        }

        // The game resolution.
        if (m_showResolution) {
            GUI.color = Color.blue;
            // The size is captured once in Start, so a later resolution change is not reflected.
            GUI.Label(new Rect(10, 10, 200f, 50f), "Resoltuion: " + m_screenSize.x + ": " + m_screenSize.y);
        }

        // The game information text.
        if (m_showInfomation) {
            GUI.color = Color.white;
            GUI.Label(new Rect(10, 20, 200f, 50f), "DeltaTime: " + Time.deltaTime);
            GUI.Label(new Rect(10, 30, 200f, 50f), "Game deltaTime: " + GameDataCenter.deltaTimeWithoutTimeScale);
        }

        if (m_showLog) {
        }
    }

    /// <summary>
    /// Log the debug message.
    /// </summary>
    /// <param name="message">The message.</param>
    private void ShowLog(string message)
    {
        GUI.color = Color.yellow;
        // Both labels use the same rectangle origin, so they draw on top of each other.
        GUI.Label(new Rect(Screen.width / 2, Screen.height - 20, 200f, 70f), "DeltaTime: " + Time.deltaTime);
        GUI.Label(new Rect(Screen.width / 2, Screen.height - 20, 200f, 90f), "Game deltaTime: " + GameDataCenter.deltaTimeWithoutTimeScale);
    }
}

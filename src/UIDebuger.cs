/*
 * Keeps one persistent debug overlay that can show the FPS, the version string and the screen size
 * in separate labels. The first instance claims the static instance, survives scene loads and sets
 * each label's visibility from the serialized flags; later copies destroy themselves.
 */
using UnityEngine;

public sealed class UIDebuger : MonoBehaviour
{
    public static UIDebuger instance { get; private set; }
    public bool showInformation { get; set; }

    [SerializeField]
    [Header("Basic Parameters")]
    private bool m_showFPS;

    [SerializeField]
    private bool m_showVersion;

    [SerializeField]
    private bool m_showScreenSize;

    //FPS Property
    public bool showFPS { get { return m_showFPS; } set { m_showFPS = value; } }

    [SerializeField]
    [Header( "Reference Object" )]
    private UILabel m_fpsLabel;

    [SerializeField]
    private UILabel m_versionLabel;

    [SerializeField]
    private UILabel m_screenSizeLabel;
   
    private float m_updteRateTimer;

    [SerializeField]
    [Header( "FPS Attribute" )]
    private float m_updateRate = 0.1f;


    const string m_verText = "VER:";
    const string m_fpsText = "FPS:";
    const string m_sizeText = "SIZE:";
    const string m_xText = "X";

    private void Awake( )
    {
        if( instance == null )
        {
            instance = this;

            DontDestroyOnLoad( gameObject );

            m_updteRateTimer = 0.0f;

            // Visibility is set only here, so changing showFPS later decides whether the FPS text
            // updates, not whether its label is enabled.
            m_fpsLabel.enabled = m_showFPS;
            m_versionLabel.enabled = m_showVersion;
            m_screenSizeLabel.enabled = m_showScreenSize;

            m_versionLabel.text = m_verText + GameDataCenter.version;
        }
        else if( instance != this )
        {
            Destroy( gameObject );
        }
    }

    private void Update( )
    {
        if( m_showScreenSize )
        {
            m_screenSizeLabel.text = m_sizeText + Screen.width + m_xText + Screen.height;
        }

        if( m_showFPS )
        {
            UpdateFPS( );
        }
    }

    private void UpdateFPS( )
    {
        // Refreshes the text at most once per m_updateRate seconds of unscaled time; with 0.1 that
        // is about ten times a second, and any overshoot past 0.1 is dropped when the timer
        // resets.
        if( m_updteRateTimer < m_updateRate )
        {
            m_updteRateTimer += GameDataCenter.deltaTimeWithoutTimeScale;
        }
        else
        {
            m_updteRateTimer = 0.0f;
            m_fpsLabel.text = m_fpsText + FPS.fps.ToString( "00.0" );
        }
    }
}

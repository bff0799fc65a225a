/*
 * Shows the new-force reward scene for the last played stage. After a one-second wait it starts
 * the music, sets the default colour texture, triggers the main intro and fades in. Once the main
 * and cano Intro animations finish, it shows the force name label and colour texture for
 * GameDataCenter.lastPlayedStage and has the cano shoot three times. When the cano's Exit-tagged
 * state ends, it hides the labels, fades out, waits another second, restores the default texture
 * and loads the save menu. Each state is a method held in CurrentState and run by Update, and all
 * of them share m_stateTimer.
 */
using UnityEngine;


public class UIGetForce : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)GameDataCenter.lastPlayedStage in _ChangeFigureSprite; created with nine
    /// slots.
    /// </summary>
    [SerializeField]
    private Sprite[] m_canoSpriteList = new Sprite[ 9 ];

    /// <summary>
    /// Entry 0 is the default colour key, used at the start and the end; the other uses index by
    /// (int)lastPlayedStage, so that value must be a valid index.
    /// </summary>
    [SerializeField]
    private Texture[] m_colorKeyTextureList = new Texture[ 9 ];

    [SerializeField]
    [Header( "Aniamtors")]
    private Animator m_mainAnimator = null;

    [SerializeField]
    private Animator m_introAnimator = null;

    [SerializeField]
    private Animator m_canoAnimator = null;

    [SerializeField]
    private Animator m_forceAnimator = null;

    [SerializeField]
    [Header( "Label" )]
    private GameObject m_forceNameIce = null;

    [SerializeField]
    private GameObject m_forceNameAcid = null;

    [SerializeField]
    private GameObject m_forceNameFlame = null;

    [SerializeField]
    private GameObject m_forceNameStorm = null;

    [SerializeField]
    private GameObject m_forceNameThunder = null;

    [SerializeField]
    private GameObject m_forceNameEarth = null;

    [SerializeField]
    private GameObject m_forceNameSoundwave = null;

    [SerializeField]
    private GameObject m_forceNameLight = null;


    [SerializeField]
    [Header( "Sprite" )]
    private UI2DSprite m_canoSprite2D = null;

    [SerializeField]
    [Header( "Shader" )]
    private Renderer m_render = null;

    private readonly string m_animatorStateInfoName_Intro = "Intro";
    private readonly string m_animatorStateInfoTag_Shot = "Shot";
    private readonly string m_animatorStateInfoTag_Exit = "Exit";

    private float m_stateTimer= 0.0f;

    private int m_shotCount = 0;
    /// <summary>
    /// Together with m_shotCount, lets each shot start only once: it is cleared when a shot starts
    /// and set again only after that shot's animation ends.
    /// </summary>
    private bool m_isOnceShot = true;

    /// <summary>
    /// Shader property ID for _Colors, looked up once in Awake and reused for every SetTexture
    /// call.
    /// </summary>
    private int m_propertyID_ColorTexture;
    /// <summary>
    /// One block is reused for every colour change; SetPropertyBlock applies it to m_render without
    /// editing the shared material.
    /// </summary>
    private MaterialPropertyBlock m_materialPropertyBlock;

    private System.Action CurrentState = null;


    private void Awake( )
    {
        m_propertyID_ColorTexture = Shader.PropertyToID( "_Colors" );
        m_materialPropertyBlock = new MaterialPropertyBlock( );
    }

    private void Start( )
    {
        // All labels start hidden; CanoIntroState shows only the one for the played stage.
        m_forceNameIce.SetActive( false );
        m_forceNameAcid.SetActive( false );
        m_forceNameFlame.SetActive( false );
        m_forceNameStorm.SetActive( false );
        m_forceNameThunder.SetActive( false );
        m_forceNameEarth.SetActive( false );
        m_forceNameSoundwave.SetActive( false );
        m_forceNameLight.SetActive( false );

        CurrentState = ReadyState;
    }

    private void Update( )
    {
        if( CurrentState != null )
            CurrentState( );
    }

    //-----------------------------------------
    //Ready-------------
    private void ReadyState( )
    {
        if( m_stateTimer < 1.0f )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = FadInState;

            AudioManager.instance.PlayMusic( MusicType.GetForce );

            m_materialPropertyBlock.SetTexture( m_propertyID_ColorTexture, m_colorKeyTextureList[ 0 ] );
            m_render.SetPropertyBlock( m_materialPropertyBlock );

            m_mainAnimator.SetTrigger( "Intro" );
            FadeController.instance.FadeIn( );
        }
    }


    //-----------------------------------------
    //FadeIn-------------
    private void FadInState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = IntroState;
        }
    }

    //-----------------------------------------
    //Intro-------------
    private void IntroState( )
    {
        AnimatorStateInfo introAnimatorStateInfo = m_mainAnimator.GetCurrentAnimatorStateInfo( 0 );
        // The main Intro must be more than 99% through before the cano animation is triggered.
        if( introAnimatorStateInfo.IsName( m_animatorStateInfoName_Intro ) && introAnimatorStateInfo.normalizedTime > 0.99f )
        {
            CurrentState = CanoIntroState;
            m_canoAnimator.SetTrigger( "Intro" );
        }
    }


    //-----------------------------------------
    //Cano Intro-------------
    private void CanoIntroState( )
    {
        AnimatorStateInfo canoAnimatorStateInfo = m_canoAnimator.GetCurrentAnimatorStateInfo( 0 );
        if( canoAnimatorStateInfo.IsName( m_animatorStateInfoName_Intro ) && canoAnimatorStateInfo.normalizedTime > 0.96f )
        {
            // Stages not listed here show no name label, but the Index integer and the colour
            // texture below are still set.
            switch( GameDataCenter.lastPlayedStage )
            {
                case StageType.IceField:
                    m_forceNameIce.SetActive( true );
                    break;

                case StageType.Wetland:
                    m_forceNameAcid.SetActive( true );
                    break;

                case StageType.Volcano:
                    m_forceNameFlame.SetActive( true );
                    break;

                case StageType.Wildness:
                    m_forceNameStorm.SetActive( true );
                    break;

                case StageType.Temple:
                    m_forceNameThunder.SetActive( true );
                    break;

                case StageType.Canyon:
                    m_forceNameEarth.SetActive( true );
                    break;

                case StageType.Cave:
                    m_forceNameSoundwave.SetActive( true );
                    break;

                case StageType.Jungle:
                    m_forceNameLight.SetActive( true );
                    break;
            }

            m_canoAnimator.SetInteger( "Index", (int)GameDataCenter.lastPlayedStage );

            m_materialPropertyBlock.SetTexture( m_propertyID_ColorTexture, m_colorKeyTextureList[ (int)GameDataCenter.lastPlayedStage ] );
            m_render.SetPropertyBlock( m_materialPropertyBlock );

            CurrentState = ShowNewWeaponState;
        }
    }
    
    //-----------------------------------------
    //Show New Weapon-------------
    private void ShowNewWeaponState( )
    {
        AnimatorStateInfo animatorStateInfo = m_canoAnimator.GetCurrentAnimatorStateInfo( 0 );
        // Trace: shot 1 starts with m_shotCount 0; when that Shot animation passes 99%, the count
        // becomes 1 and the flag is set, so shot 2 starts, and the same gives shot 3 at count 2.
        // At the end of shot 3 the count is 2, so Exit is triggered instead, for three shots in
        // all.
        if( animatorStateInfo.IsTag( m_animatorStateInfoTag_Shot ) )
        {
            if( m_isOnceShot && m_shotCount <= 2 )
            {
                m_isOnceShot = false;
                // Restarts the current Shot state from time 0, so each shot plays its full clip.
                m_canoAnimator.Play( animatorStateInfo.nameHash, 0, 0 );
                m_forceAnimator.SetInteger( "Index", (int)GameDataCenter.lastPlayedStage );
                m_forceAnimator.SetTrigger( "Shot" );

                AudioManager.instance.PlaySound( SoundType.CANO_ShotStandBullet );
            }

            else if( animatorStateInfo.normalizedTime > 0.99f )
            {
                if( m_shotCount == 2 )
                {
                    m_canoAnimator.SetTrigger( "Exit" );
                }
                else if( m_shotCount < 2 )
                {
                    m_shotCount++;
                    m_isOnceShot = true;
                }
            }
        }

        // Checked every frame, apart from the Shot branch above; when the Exit state ends, every
        // label is hidden and the fade-out starts.
        if( animatorStateInfo.IsTag( m_animatorStateInfoTag_Exit ) && animatorStateInfo.normalizedTime > 0.99f  )
        {
            m_forceNameIce.SetActive( false );
            m_forceNameAcid.SetActive( false );
            m_forceNameFlame.SetActive( false );
            m_forceNameStorm.SetActive( false );
            m_forceNameThunder.SetActive( false );
            m_forceNameEarth.SetActive( false );
            m_forceNameSoundwave.SetActive( false );
            m_forceNameLight.SetActive( false );

            FadeController.instance.FadeOut( );
            CurrentState = FadeOutState;
        }
    }


    //-----------------------------------------
    //FadeOutState-------------
    private void FadeOutState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            AudioManager.instance.StopMusic();

            m_stateTimer = 0.0f;
            CurrentState = EndState;
        }
    }


    //-----------------------------------------
    //End State---------------
    private void EndState( )
    {
        // One-second pause after the fade, before the default colour is restored and the save menu
        // loads.
        if( m_stateTimer < 1.0f )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            m_materialPropertyBlock.SetTexture( m_propertyID_ColorTexture, m_colorKeyTextureList[ 0 ] );
            m_render.SetPropertyBlock( m_materialPropertyBlock );

            SceneManager.instance.LoadLevel( SceneType.SaveMenu );
            // NoneState does nothing, so LoadLevel runs only once.
            CurrentState = NoneState;
        }
    }


    private void NoneState( )
    {
    }

    /// <summary>
    /// Public; nothing in this class calls it. Swaps the cano sprite to the entry for the current
    /// lastPlayedStage.
    /// </summary>
    public void _ChangeFigureSprite( )
    {
        m_canoSprite2D.sprite2D = m_canoSpriteList[ (int)GameDataCenter.lastPlayedStage ];
    }

    /// <summary>
    /// Public; passes lastPlayedStage to the intro Animator's Force integer.
    /// </summary>
    public void _ChangeIntroFigure( )
    {
        m_introAnimator.SetInteger("Force",(int)GameDataCenter.lastPlayedStage );
    }

}

/*
 * Runs a continue screen after a game over as a chain of per-frame states: a one-second wait, a
 * fade-in, the game-over music played once, then a two-entry menu. Update calls whichever method
 * CurrentState holds, and each state swaps that delegate to hand control on. Every timed state
 * shares m_stateTimer and resets it to zero before switching, so the next state counts from zero.
 * Entry 0 fades out and loads a stage picked from GameManager's gameflowState, while entry 1 fades
 * out to the title menu.
 */
using UnityEngine;


public class UIContinueMenu : UI
{
    [SerializeField]
    [Header("Basics")]
    private UI2DSprite m_cursor = null;
    [SerializeField]
    private Transform m_rootPos = null;
    private int m_curIndex = 0;

    [SerializeField]
    [Header("Root Objects")]
    private UILabel[] m_rootLabels = new UILabel[ 2 ];

    private float m_stateTimer = 0.0f;
    /// <summary>
    /// Read once in Awake so GameOverState can wait exactly as long as one play of the game-over
    /// track.
    /// </summary>
    private float m_gameOverMusicTimeLength = 0.0f;

    private System.Action CurrentState = null;


    private void Awake( )
    {
        // Places the cursor at m_rootPos's x and the first label's y, because m_curIndex starts at
        // 0.
        m_cursor.transform.position = new Vector2( m_rootPos.position.x, m_rootLabels[ m_curIndex ].transform.position.y );
        m_gameOverMusicTimeLength = AudioManager.instance.GetTrackLength( MusicType.GameOver );

        CurrentState = ReadyState;
    }

    private void Update( )
    {
        if( CurrentState != null )
            CurrentState( );
    }

    private void ReadyState( )
    {
        // Counts one second of GameDataCenter.deltaTime; at 0.02 per frame that is about 50 frames
        // of counting, and the switch happens on the frame after the timer reaches 1.
        if( m_stateTimer < 1.0f )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            FadeController.instance.FadeIn( );
            CurrentState = FadeInState;
        }
    }

    private void FadeInState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            CurrentState = GameOverState;
            AudioManager.instance.PlayMusicWithNoLoop( MusicType.GameOver );
        }
    }

    private void GameOverState( )
    {
        if( m_stateTimer < m_gameOverMusicTimeLength )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            // Three lives are granted only after the game-over music has run its full length, just
            // before the menu appears.
            GameDataCenter.AddLife( 3 );

            AudioManager.instance.StopMusic( );
            AudioManager.instance.PlayMusic( MusicType.Menu );

            CurrentState = RootMenuState;
        }
    }

    private void RootMenuState( )
    {
        // Up and down both flip between the two entries, so either key moves 0 to 1 and 1 back to
        // 0; the key flags come from the UI base class.
        switch( m_curIndex )
        {
            case 0:
                if( isKeyUp )
                {
                    AudioManager.instance.PlaySound( SoundType.UI_Select );

                    m_curIndex = 1;
                }
                else if( isKeyDown )
                {
                    AudioManager.instance.PlaySound( SoundType.UI_Select );
                    m_curIndex = 1;
                }
                break;

            case 1:
                if( isKeyUp )
                {
                    AudioManager.instance.PlaySound( SoundType.UI_Select );

                    m_curIndex = 0;
                }
                else if( isKeyDown )
                {
                    AudioManager.instance.PlaySound( SoundType.UI_Select );
                    m_curIndex = 0;
                }
                break;
        }

        // Recomputed every frame so the cursor follows m_curIndex right after a change.
        m_cursor.transform.position = new Vector2( m_rootPos.position.x, m_rootLabels[ m_curIndex ].transform.position.y );

        // Confirm and pause both accept the current entry; the fade-out starts here, and the
        // chosen state waits FadeController.instance.time before loading.
        if(isKeyConfirm || isKeyPause)
        {
            switch( m_curIndex )
            {
                case 0:
                    CurrentState = FadeToStageState;
                    break;

                case 1:
                    CurrentState = FadeToTitleMenuState;
                    break;
            }

            FadeController.instance.FadeOut( );
            AudioManager.instance.PlaySound( SoundType.UI_Confirm );
        }
    }


    //--------------------------------------------//
    //Fade to title menu
    private void FadeToTitleMenuState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            // Switching to the empty EndState keeps LoadLevel from running again on later frames.
            CurrentState = EndState;
            AudioManager.instance.StopMusic( );
            SceneManager.instance.LoadLevel( SceneType.TitleMenu );
        }
    }


    //--------------------------------------------//
    //Fade to Stage
    private void FadeToStageState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            // Maps the last cleared stage to the next one: Clear8thStage loads LakeStage,
            // Clear9thStage DesertStage, Clear10thStage RuinsStage and Clear11thStage
            // MysteryStage.
            switch( GameManager.instance.gameflowState )
            {
                case GameflowState.Clear8thStage:
                    SceneManager.instance.LoadLevel( SceneType.LakeStage );
                    break;

                case GameflowState.Clear9thStage:
                    SceneManager.instance.LoadLevel( SceneType.DesertStage );
                    break;

                case GameflowState.Clear10thStage:
                    SceneManager.instance.LoadLevel( SceneType.RuinsStage );
                    break;

                case GameflowState.Clear11thStage:
                    SceneManager.instance.LoadLevel( SceneType.MysteryStage );
                    break;
            }

            AudioManager.instance.StopMusic( );
            CurrentState = EndState;
        }
    }


    /// <summary>
    /// Terminal state; Update keeps calling it and nothing happens.
    /// </summary>
    private void EndState( )
    {
    }
}

/*
 * Plays the fortress map sequence: a one-second wait, a fade-in, then the fortress music played
 * once for its full length before the map turns. When the Turn state nearly finishes, it fires one
 * of four Animator triggers chosen from GameManager's gameflowState, waits for that movement,
 * fades out and loads the matching stage. States are chained through the CurrentState delegate
 * that Update calls each frame, and they share m_stateTimer, which each timed state clears before
 * moving on.
 */
using UnityEngine;

public class UIFortness : MonoBehaviour
{
    [SerializeField]
    private Animator m_animator = null;

    private System.Action CurrentState = null;
    private float m_stateTimer = 0.0f;
    private float m_checkPointRateTimer = 0.0f;
    /// <summary>
    /// Set when the music starts, so StandbyState waits exactly one play of the track.
    /// </summary>
    private float m_fornessMusicTimeLength = 0.0f;

    private readonly string m_animatorStateInfoName = "Turn";

    private void Awake( )
    {
        CurrentState = ReadyState;
    }

    private void Update( )
    {
        // Relies on Awake having set CurrentState to ReadyState before the first Update.
        CurrentState( );
    }


    //---------------------------------------------------------------
    //Ready--------------------------------------------------------
    private void ReadyState( )
    {
        if( m_stateTimer < 1.0f )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            CurrentState = FadeInState;
            FadeController.instance.FadeIn();
        }
    }

    private void FadeInState()
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            AudioManager.instance.PlayMusicWithNoLoop( MusicType.FortnessMap );
            m_fornessMusicTimeLength = AudioManager.instance.GetTrackLength( MusicType.FortnessMap );

            CurrentState = StandbyState;
        }
    }

    private void StandbyState( )
    {
        if( m_stateTimer < m_fornessMusicTimeLength )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            m_animator.SetTrigger( "Turn" );
            // GameManager is flagged as being in the fortress sequence at the same moment the turn
            // animation is triggered.
            GameManager.instance.isInFortnessState = true;

            CurrentState = TurnState;
        }
    }


    //---------------------------------------------------------------
    //Turn State--------------------------------------------------------
    private void TurnState( )
    {
        AnimatorStateInfo animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo( 0 );
        // Waits until the layer-0 state is Turn and past 95%; the switch then maps Clear8thStage
        // to S1 through Clear11thStage to S4, and any other value falls back to S1.
        if( animatorStateInfo.IsName( m_animatorStateInfoName ) && animatorStateInfo.normalizedTime > 0.95f )
        {
            switch( GameManager.instance.gameflowState )
            {
                case GameflowState.Clear8thStage:
                    m_animator.SetTrigger( "S1" );
                    break;

                case GameflowState.Clear9thStage:
                    m_animator.SetTrigger( "S2" );
                    break;

                case GameflowState.Clear10thStage:
                    m_animator.SetTrigger( "S3" );
                    break;

                case GameflowState.Clear11thStage:
                    m_animator.SetTrigger( "S4" );
                    break;

                default:
                    m_animator.SetTrigger("S1");
                    break;
            }

            CurrentState = MoveState;
        }
    }


    //---------------------------------------------------------------
    //Fade Out To Stage Scene------------------------------------
    private void MoveState( )
    {
        // No state-name check here: whichever layer-0 state is current fades out once it passes
        // 95%.
        if( m_animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime > 0.95f )
        {
            FadeController.instance.FadeOut();
            CurrentState = FadeOutToStageState;
        }
    }

    private void FadeOutToStageState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = EndState;

            // Same mapping as the triggers in TurnState, so the S trigger and the loaded stage
            // agree; unknown values fall back to LakeStage, as they fall back to S1.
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

                default:
                    SceneManager.instance.LoadLevel( SceneType.LakeStage );
                    break;
            }
        }
    }

    private void EndState( )
    {
    }

    /// <summary>
    /// Public; plays the UI_Recover sound through AudioManager.
    /// </summary>
    public void _PlaySound( )
    {
        AudioManager.instance.PlaySound( SoundType.UI_Recover );
    }

    /// <summary>
    /// Public; stops every sound through AudioManager.
    /// </summary>
    public void _EndSound( )
    {
        AudioManager.instance.StopAllSound( );
    }

}

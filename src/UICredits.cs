/*
 * Plays the credits roll: after a one-second wait it starts the credits music and fades in, then
 * watches the credit Animator until its C2 state nearly finishes or the player skips. The same
 * delegate-per-frame pattern as the other menus drives it, with m_stateTimer cleared on each
 * hand-off. At the end it fades out and loads either the secret event or the result menu,
 * depending on the slate flags in GameDataCenter.
 */
using UnityEngine;


public class UICredits : UI
{
    [SerializeField]
    private Animator m_animatorCredit = null;

    private float m_stateTimer = 0.0f;

    private System.Action CurrentState = null;
    private AnimatorStateInfo m_animatorStateInfo;
    private readonly string m_animatorStateInfoName_C2 = "C2";

    private void Awake( )
    {
        CurrentState = ReadyState;
    }

    private void Start( )
    {
        // Passes the shadow-defeated flag to the Animator before the first Update, so the credit
        // animation can branch on it.
        m_animatorCredit.SetBool( "Shadow", GameDataCenter.hasDefeatShadow );
    }

    private void Update( )
    {
        if( CurrentState != null )
            CurrentState( );
    }

    private void ReadyState( )
    {
        if( m_stateTimer < 1.0f )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            AudioManager.instance.PlayMusic( MusicType.CreditList );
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
            CurrentState = RollPlayState;
        }
    }


    private void RollPlayState( )
    {
        // Pause or Return skips straight to the result menu; the return keeps the animator check
        // below from replacing that choice on the same frame.
        if (isKeyPause || InputController.instance.GetKeyDown(KeyCode.Return))
        {
            m_stateTimer = 0;
            FadeController.instance.FadeOut();
            CurrentState = FadeToResultMenuState;
            return;
        }

        m_animatorStateInfo = m_animatorCredit.GetCurrentAnimatorStateInfo( 0 );
        if( m_animatorStateInfo.IsName( m_animatorStateInfoName_C2 ) && m_animatorStateInfo.normalizedTime > 0.99f )
        {
            m_stateTimer = 0.0f;
            FadeController.instance.FadeOut( );

            bool isEmpty = true;
            // Starts at index 1, so entry 0 never counts. isEmpty stays true only if every later
            // entry is true: with a length of 4, indices 1, 2 and 3 all true lead to the secret
            // event, while any false breaks out to the result menu. A length of 0 or 1 runs no
            // iterations and also leads to the secret event.
            for( int i = 1; i < GameDataCenter.isSlateGet.Length; i++ )
            {
                if( isEmpty )
                {
                    if( GameDataCenter.isSlateGet[i] == true )
                        isEmpty = true;
                    else
                    {
                        isEmpty = false;
                        break;
                    }
                }
            }

            if( isEmpty == true )
            {
                CurrentState = FadeToSecretEventState;
            }
            else
            {
                CurrentState = FadeToResultMenuState;
            }
        }
    }

    private void FadeToResultMenuState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            AudioManager.instance.StopMusic();
            SceneManager.instance.LoadLevel( SceneType.ResultMenu );
        }
    }

    private void FadeToSecretEventState( )
    {
        if( m_stateTimer < FadeController.instance.time )
        {
            m_stateTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;

            AudioManager.instance.StopMusic();
            SceneManager.instance.LoadLevel( SceneType.SecretEvent );
        }
    }

}

/*
 * Shows a message screen in the current language, then sends the player to the prologue on a key
 * press. Awake hides all three labels and shows the Traditional Chinese one, the Simplified
 * Chinese one or, for any other language, the English one. Update runs the state held in
 * CurrentState: a one-second wait, a fade-in, the message wait, then a fade-out before the
 * prologue loads. Timers here use Time.deltaTime.
 */
using UnityEngine;

public class UITrialMenu : UI 
{
    [Header("Referecne Object")]
    [SerializeField]
    private UILabel m_engMessage;
    [SerializeField]
    private UILabel m_chtMessage;
    [SerializeField]
    private UILabel m_chsMessage;

    [SerializeField]
    private float m_demoMenuTime = 5.0f;
    private float m_stateTimer = 0.0f;
    private System.Action CurrentState = null;

    void Awake()
    {
        m_engMessage.gameObject.SetActive(false);
        m_chtMessage.gameObject.SetActive(false);
        m_chsMessage.gameObject.SetActive(false);
        switch (GameDataCenter.language)
        {
            case Option.Language.ChineseTraditional:
                m_chtMessage.gameObject.SetActive(true);
                break;
            case Option.Language.ChineseSimplified:
                m_chsMessage.gameObject.SetActive(true);
                break;
            default:
                m_engMessage.gameObject.SetActive(true);
                break;
        }
        CurrentState = ReadyState;
    }

    void Update()
    {
        if (CurrentState != null)
            CurrentState();
    }

    private void ReadyState()
    {
        if (m_stateTimer < 1.0f)
        {
            m_stateTimer += Time.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            FadeController.instance.FadeIn();
            CurrentState = FadeInState;
        }
    }

    private void FadeInState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += Time.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = DemoMenuState;
        }
    }

    private void DemoMenuState()
    {
        // Key presses are ignored until m_demoMenuTime seconds (5 by default) have passed; after
        // that, the first key press starts the fade-out.
        if (m_stateTimer < m_demoMenuTime)
        {
            m_stateTimer += Time.deltaTime;
        }
        else if (InputController.anyKeyDown)
        {
            m_stateTimer = 0.0f;
            FadeController.instance.FadeOut();
            CurrentState = FadeToPrologueState;
        }
    }

    private void FadeToPrologueState()
    {
        if (m_stateTimer < FadeController.instance.time)
        {
            m_stateTimer += Time.deltaTime;
        }
        else
        {
            m_stateTimer = 0.0f;
            CurrentState = EndState;
            SceneManager.instance.LoadLevel(SceneType.Prologue);
        }
    }

    private void EndState()
    {
    }
}

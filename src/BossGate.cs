/*
 * Drives the gate's Animator through its Opening and Closing triggers, and plays the gate sound
 * through AudioManager.
 */
using UnityEngine;

public class BossGate : MonoBehaviour 
{
    public Animator m_Anim;

    private bool m_isPlayingAnim = false;

    private void Awake()
    {
        m_Anim = GetComponent<Animator>();
        // Unscaled time keeps the gate animating even when Time.timeScale is slowed or set to
        // zero.
        m_Anim.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    public void OpenGate()
    {
        m_Anim.SetTrigger("Opening");
        m_isPlayingAnim = true;
    }

    public void CloseGate()
    {
       	m_Anim.SetTrigger("Closing");
        m_isPlayingAnim = true;
    }

    public void PlaySound()
    {
        AudioManager.instance.PlaySound(SoundType.SCENE_Gate);
    }
}

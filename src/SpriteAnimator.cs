using UnityEngine;

/// <summary>
/// Plays its frames on the SpriteRenderer of its GameObject in a loop until Stop.
/// </summary>
public class SpriteAnimator : MonoBehaviour
{
    [SerializeField]
    private Sprite[] m_frames = new Sprite[0];

    [SerializeField]
    private float m_framesPerSecond = 12f;

    private SpriteRenderer m_spriteRenderer;
    private float m_timer;
    private bool m_isPlaying = true;

    private void Awake()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (!m_isPlaying || m_spriteRenderer == null || m_frames.Length == 0)
            return;

        m_timer += Time.deltaTime;
        m_spriteRenderer.sprite = m_frames[(int)(m_timer * m_framesPerSecond) % m_frames.Length];
    }

    /// <summary>
    /// Stops the animation on the frame it shows.
    /// </summary>
    public void Stop()
    {
        m_isPlaying = false;
    }
}

/*
 * Animates a beam by stretching the object's x scale from near zero up to scaleSize and back,
 * pausing delayTime between strokes. OnUpdate waits startDelayTime before the first stroke. It
 * then alternates forward and backward phases through m_isForward, with m_isDelay holding each
 * phase still until the pause timer runs out. Reset returns it to near-zero width at the start of
 * the forward phase, and Spawn shows and enables it.
 */
using UnityEngine;

public class PlatformRay : Mechanism
{
    [SerializeField] private float speed = 1.0f;           //速度
    [SerializeField] private int scaleSize = 3;             //排列數量
    [SerializeField] private float delayTime = 1f;          //停止時間
    [Header("Main Attribute")]
    [SerializeField] private float startDelayTime;
    [Header("Reference Objects")]
    [SerializeField] private SpriteRenderer m_spriteRenderer;

    private bool m_isDelay;
    private bool m_isStart;
    private bool m_isForward = true;
    private float m_theScale = 0.1f;
    private float m_startDelayTimer;                        //初始停滯時間計時
    private float m_delayTimer;                             //停滯時間計時

    /// <summary>
    /// 更新執行序
    /// </summary>
    protected override void OnUpdate()
    {
        if(m_isStart == true)
        {
            if(m_isDelay == false)
            {
                if (m_isForward == true)
                {
                    if (base.transform.localScale.x < scaleSize)
                    {
                        // Scale grows by speed per second; with speed 1 and scaleSize 3, growing
                        // from 0.02 takes about 3 seconds.
                        m_theScale += speed * GameDataCenter.deltaTime;
                    }
                    if (m_theScale > scaleSize)
                    {
                        // Past full size, the scale flips to -scaleSize and the object shifts by
                        // 16 times scaleSize. The backward phase therefore starts from a mirrored
                        // full-size sprite placed at the far end.
                        m_theScale = -scaleSize;
                        base.transform.localPosition = new Vector2(16 * scaleSize, 0);
                        m_isDelay = true;
                    }
                    base.transform.localScale = new Vector2(m_theScale, 1);
                }
                else
                {
                    if (base.transform.localScale.x < 0)
                    {
                        // The backward phase counts the negative scale up toward 0 at the same
                        // rate, from -3 to 0 in 3 seconds in the example above.
                        m_theScale += speed * GameDataCenter.deltaTime;
                    }
                    if (m_theScale > 0)
                    {
                        // Once past 0, the scale is set to a small positive width and the position
                        // returns to the origin, ready for the next forward stroke.
                        m_theScale = 0.02f;
                        base.transform.localPosition = new Vector2(0 * scaleSize, 0);
                        m_isDelay = true;
                    }
                    base.transform.localScale = new Vector2(m_theScale, 1);
                   
                }
            }
            else
            {
                if (m_startDelayTimer < startDelayTime)
                    m_startDelayTimer += GameDataCenter.deltaTime;
                else
                {
                    m_startDelayTimer = 0;
                    m_isStart = true;
                }
            }
            if(m_isDelay == true)
            {
                // Each pause lasts delayTime; then the direction flips and the next stroke starts.
                if(m_delayTimer < delayTime)
                {
                    m_delayTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_delayTimer = 0;
                    m_isForward = !m_isForward;
                    m_isDelay = false;
                }
            }
        }
        else
        {
            // Before the first stroke nothing scales; the object keeps the width set by Initialize
            // or Reset until startDelayTime passes.
            if (m_startDelayTimer < startDelayTime)
                m_startDelayTimer += GameDataCenter.deltaTime;
            else
            {
                m_isStart = true;
            }
        }
    }

    /// <summary>
    /// 當每次切換場景初始化 
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();  ///繼承去做 Override
        m_isDelay = false;
        //初始設定 現在的大小與恢復的時間檢查
        base.transform.localScale = new Vector2(0.02f, 1);

        // With no start delay, the animation starts on the first update.
        if(startDelayTime > 0)
        {
            m_isStart = false;
        }
        else
        {
            m_isStart = true;
        }
    }
    public override void Reset()
    {
        base.Reset();
        m_spriteRenderer.enabled = false;
        m_isForward = true;
        m_isDelay = false;
        m_delayTimer = 0;
        isEnable = false;
        base.transform.localPosition = new Vector2(0 * scaleSize, 0);
        // Reset restarts from a near-zero width at the origin, in the forward direction, with no
        // pause pending.
        m_theScale = 0.01f;
        base.transform.localScale = new Vector2(m_theScale, 1);
    }

    public override void Spawn()
    {
        base.Spawn();
        m_spriteRenderer.enabled = true;
        isEnable = true;
    }
}

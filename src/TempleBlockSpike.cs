/*
 * A block whose inner spike rises after the player is detected above it, holds, then retracts.
 * m_behaviourIndex cycles through six states. State 0 watches for the player with a linecast above
 * the block, state 1 waits m_delayTime, and state 2 raises m_subSpike to local height 16. State 3
 * holds for 0.5 seconds, state 4 lowers the spike to 0, and state 5 pauses 0.1 seconds before
 * returning to state 0. m_delayTimer is shared by states 1, 3 and 5 and zeroed on each transition.
 */
using UnityEngine;

public class TempleBlockSpike : Mechanism
{
    /// <summary>
    /// When set, the detection line is rebuilt from the current position each frame so it follows a
    /// moving block; otherwise the line computed in Initialize is used.
    /// </summary>
    [SerializeField] private bool m_isMoveable;

    [Header("Reference Object")]
    [SerializeField] private Transform m_subSpike;

    [Header("Attribute")]
    [SerializeField] private float m_spikeShowSpeed = 100;
    [SerializeField] private float m_delayTime = 0.35f;

    private bool m_isPlayerDetected;
    private Vector2 m_topLeftPos;
    private Vector2 m_topRightPos;

    private int m_behaviourIndex;

    private float m_delayTimer;

    protected override void OnUpdate()
    {
        UpdateBehaviour();
    }

    private void UpdateBehaviour()
    {
        switch (m_behaviourIndex)
        {
            case 0:
                Behaviour0();
                break;
            case 1:
                Behaviour1();
                break;
            case 2:
                Behaviour2();
                break;
            case 3:
                Behaviour3();
                break;
            case 4:
                Behaviour4();
                break;
            case 5:
                Behaviour5();
                break;
        }
    }

    private void Behaviour0()
    {
        if (m_isMoveable)
        {
            // The line runs 1 unit above the block origin from x+1 to x+15. For example, a block
            // at (100, 50) checks from (101, 51) to (115, 51).
            m_topLeftPos = new Vector2(this.transform.position.x + 1f, this.transform.position.y + 1f);
            m_topRightPos = new Vector2(this.transform.position.x + 15.0f, this.transform.position.y + 1f);

            m_isPlayerDetected = Physics2D.Linecast(m_topLeftPos, m_topRightPos, 1 << Layer.Player);

            if (m_isPlayerDetected)
            {
                m_behaviourIndex++;
            }
        }
        else
        {
            m_isPlayerDetected = Physics2D.Linecast(m_topLeftPos, m_topRightPos, 1 << Layer.Player);

            if (m_isPlayerDetected)
            {
                m_behaviourIndex++;
            }
        }
    }

    private void Behaviour1()
    {
        if (m_delayTimer < m_delayTime)
        {
            m_delayTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_delayTimer = 0.0f;
            m_behaviourIndex++;
        }
    }

    private void Behaviour2()
    {
        // A step can pass 16; the clamp below pulls it back to 16, and the next frame takes the
        // else branch into the hold state.
        if (m_subSpike.localPosition.y < 16)
        {
            m_subSpike.transform.Translate(new Vector3(0, 1 * m_spikeShowSpeed * GameDataCenter.deltaTime, 0));
        }
        else
        {
            m_delayTimer = 0.0f;
            m_behaviourIndex++;
        }
        // The clamp also forces local x to 0, so the spike stays centred in the block.
        m_subSpike.localPosition = new Vector2(0, Mathf.Clamp(m_subSpike.localPosition.y, 0, 16));
    }

    private void Behaviour3()
    {
        if (m_delayTimer < 0.5f)
        {
            m_delayTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_delayTimer = 0.0f;
            m_behaviourIndex++;
        }
    }

    private void Behaviour4()
    {
        // Mirror of raising: an undershoot is clamped to 0, and the next frame moves on to the
        // short pause.
        if (m_subSpike.localPosition.y > 0)
        {
            m_subSpike.transform.Translate(new Vector3(0, -1 * m_spikeShowSpeed * GameDataCenter.deltaTime, 0));
        }
        else
        {
            m_delayTimer = 0.0f;
            m_behaviourIndex++;
        }
        m_subSpike.localPosition = new Vector2(0, Mathf.Clamp(m_subSpike.localPosition.y, 0, 16));
    }

    private void Behaviour5()
    {
        if (m_delayTimer < 0.1f)
        {
            m_delayTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_delayTimer = 0.0f;
            m_behaviourIndex = 0;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        m_behaviourIndex = 0;
        m_delayTimer = 0;
        m_topLeftPos = new Vector2(this.transform.position.x + 1f, this.transform.position.y + 1f);
        m_topRightPos = new Vector2(this.transform.position.x + 15.0f, this.transform.position.y + 1f);
    }

    public override void Reset()
    {
        base.Reset();
        m_delayTimer = 0;
        m_behaviourIndex = 0;
        // Lowers the spike fully so a reset block starts hidden and waiting for the player.
        m_subSpike.transform.localPosition = Vector2.zero;
    }

    public override void Spawn()
    {
        // Only refreshes isInArea from CheckIsInCurrentArea; no spike state changes here.
        this.isInArea = CheckIsInCurrentArea();
    }
}

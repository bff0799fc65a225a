/*
 * Makes a platform extend from 16 to 80 units long and retract again, over and over, either
 * horizontally or vertically depending on m_direction. OnUpdate waits out an optional start delay,
 * then calls the movement method for the chosen direction each frame. The movement methods grow or
 * shrink the collider through m_c2dSize and slide four side sprites outward or inward. They set
 * m_isDelay at either end so OnUpdate holds the platform still for m_delayTime. The trigger
 * handlers parent a player to the platform while inside. Reset retracts everything and hides the
 * sprites, and Spawn shows them.
 */
using UnityEngine;

/// <summary>
/// 邊長的平台功能，可以在水平跟垂直兩種方向上面延展
/// </summary>
public class PlatformExtend : Mechanism {
    [SerializeField]
    [Header("Main Attribute")]
    private Direction m_direction;
    [SerializeField]
    private float m_speed = 1;
    [SerializeField]
    private float m_delayTime = 1;
    [SerializeField]
    private float m_startDelayTime;

    private bool m_isForward = true;
    private bool m_isDelay;
    private float m_delayTimer;
    private bool m_isStart;
    private float m_startDelayTimer;
    /// <summary>
    /// Current collider length along the extension axis, moving between 16 when retracted and 80
    /// when fully extended.
    /// </summary>
    private float m_c2dSize = 16;

    [Header("Reference Object")]
    [Tooltip("水平延展時用的碰撞體")]
    [SerializeField]
    private BoxCollider2D m_platformlCollider2D;
    [Tooltip("垂直延展時用的碰撞體，這個主要是用來擋住玩家穿過平台")]
    [SerializeField]
    private BoxCollider2D m_verticallCollider2D;
    [SerializeField]
    private SpriteRenderer m_l2SpriteRenderer;
    [SerializeField]
    private SpriteRenderer m_l1SpriteRenderer;
    [SerializeField]
    private SpriteRenderer m_centerSpriteRenderer;
    [SerializeField]
    private SpriteRenderer m_r1SpriteRenderer;
    [SerializeField]
    private SpriteRenderer m_r2SpriteRenderer;

    protected override void OnUpdate() {
        if (m_isStart) {
            if (m_direction == Direction.Horizontal) {
                HorizontalMovement();
            }
            else {
                VerticalMovement();
            }
            // The hold at each end is counted here, after the movement call. While m_isDelay is
            // set the movement methods do nothing, so the platform rests for m_delayTime before
            // turning around.
            if (m_isDelay) {
                if (m_delayTimer < m_delayTime) {
                    m_delayTimer += GameDataCenter.deltaTime;
                }
                else {
                    m_delayTimer = 0;
                    m_isDelay = false;
                }
            }
        }
        else if(m_startDelayTimer<m_startDelayTime){
            m_startDelayTimer += GameDataCenter.deltaTime;
        }
        else {
            m_startDelayTimer = 0;
            m_isStart = true;
        }
    }

    private void HorizontalMovement() {
        if (m_isDelay == false) {
            if (m_isForward) {
                // The size may pass 80 by up to one frame's step, for example 79.98 + 0.04. The
                // next frame snaps it to exactly 80, and only then does the equality test below
                // end the extension.
                if (m_c2dSize < 80) {
                    m_c2dSize += (m_speed * 2) * GameDataCenter.deltaTime;
                }
                else {
                    m_c2dSize = 80;
                }
                m_platformlCollider2D.size = new Vector2(m_c2dSize, 16);
                m_l2SpriteRenderer.transform.Translate(-m_speed * GameDataCenter.deltaTime, 0, 0);
                m_l1SpriteRenderer.transform.Translate(-m_speed * GameDataCenter.deltaTime, 0, 0);
                m_r1SpriteRenderer.transform.Translate(m_speed * GameDataCenter.deltaTime, 0, 0);
                m_r2SpriteRenderer.transform.Translate(m_speed * GameDataCenter.deltaTime, 0, 0);

                // Clamping keeps the outer sprites at most 32 and the inner ones at most 16 from
                // the centre. This matches the collider, which grows by the same 32 on each side:
                // 16 + 2 × 32 = 80.
                m_l2SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_l2SpriteRenderer.transform.localPosition.x, -32, 0), 0, 0);
                m_l1SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_l1SpriteRenderer.transform.localPosition.x, -16, 0), 0, 0);
                m_r1SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_r1SpriteRenderer.transform.localPosition.x, 0, 16), 0, 0);
                m_r2SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_r2SpriteRenderer.transform.localPosition.x, 0, 32), 0, 0);

                // Full length switches to retracting and starts the hold at the extended end.
                if (m_c2dSize == 80) {
                    m_isForward = false;
                    m_isDelay = true;
                }
                else {
                    m_isForward = true;
                }
            }
            else {
                // As with extending, the size can dip below 16 for one frame before it is snapped
                // to exactly 16, which is what lets the test below detect the retracted end.
                if (m_c2dSize > 16)
                    m_c2dSize -= (m_speed * 2) * GameDataCenter.deltaTime;
                else
                    m_c2dSize = 16;
                m_platformlCollider2D.size = new Vector2(m_c2dSize, 16);

                m_l2SpriteRenderer.transform.Translate(m_speed * GameDataCenter.deltaTime, 0, 0);
                m_l1SpriteRenderer.transform.Translate(m_speed * GameDataCenter.deltaTime, 0, 0);
                m_r1SpriteRenderer.transform.Translate(-m_speed * GameDataCenter.deltaTime, 0, 0);
                m_r2SpriteRenderer.transform.Translate(-m_speed * GameDataCenter.deltaTime, 0, 0);

                m_l2SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_l2SpriteRenderer.transform.localPosition.x, -32, 0), 0, 0);
                m_l1SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_l1SpriteRenderer.transform.localPosition.x, -16, 0), 0, 0);
                m_r1SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_r1SpriteRenderer.transform.localPosition.x, 0, 16), 0, 0);
                m_r2SpriteRenderer.transform.localPosition = new Vector3(Mathf.Clamp(m_r2SpriteRenderer.transform.localPosition.x, 0, 32), 0, 0);

                if (m_c2dSize == 16) {
                    // Once fully retracted, the platform holds again and then extends, repeating
                    // the cycle for as long as it updates.
                    m_isDelay = m_isForward = true;
                }
                else {
                    m_isForward = false;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors HorizontalMovement on the y axis, growing the vertical collider's height. It also
    /// lifts the standing collider's transform by up to 32, so the surface the player stands on
    /// follows the top sprite.
    /// </summary>
    private void VerticalMovement() {
        if (m_isDelay == false) {
            if (m_isForward) {
                if (m_c2dSize < 80) {
                    m_c2dSize += (m_speed * 2) * GameDataCenter.deltaTime;
                }
                else {
                    m_c2dSize = 80;
                }

                m_verticallCollider2D.size = new Vector2(16, m_c2dSize);
                m_l2SpriteRenderer.transform.Translate(0, -m_speed * GameDataCenter.deltaTime, 0);
                m_l1SpriteRenderer.transform.Translate(0, -m_speed * GameDataCenter.deltaTime, 0);
                m_r1SpriteRenderer.transform.Translate(0, m_speed * GameDataCenter.deltaTime, 0);
                m_r2SpriteRenderer.transform.Translate(0, m_speed * GameDataCenter.deltaTime, 0);
                m_platformlCollider2D.transform.Translate(0, m_speed * Time.deltaTime, 0);

                m_l2SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_l2SpriteRenderer.transform.localPosition.y, -32, 0), 0);
                m_l1SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_l1SpriteRenderer.transform.localPosition.y, -16, 0), 0);
                m_r1SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_r1SpriteRenderer.transform.localPosition.y, 0, 16), 0);
                m_r2SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_r2SpriteRenderer.transform.localPosition.y, 0, 32), 0);
                m_platformlCollider2D.transform.localPosition = new Vector3(0, Mathf.Clamp(m_platformlCollider2D.transform.localPosition.y, 0, 32), 0);

                if (m_c2dSize == 80) {

                    m_isForward = false;
                    m_isDelay = true;
                }
                else {
                    m_isForward = true;
                }
            }
            else {
                if (m_c2dSize > 16)
                    m_c2dSize -= (m_speed * 2) * GameDataCenter.deltaTime;
                else
                    m_c2dSize = 16;
                m_verticallCollider2D.size = new Vector2(16, m_c2dSize);

                m_l2SpriteRenderer.transform.Translate(0, m_speed * GameDataCenter.deltaTime, 0);
                m_l1SpriteRenderer.transform.Translate(0, m_speed * GameDataCenter.deltaTime, 0);
                m_r1SpriteRenderer.transform.Translate(0, -m_speed * GameDataCenter.deltaTime, 0);
                m_r2SpriteRenderer.transform.Translate(0, -m_speed * GameDataCenter.deltaTime, 0);
                m_platformlCollider2D.transform.Translate(0, -m_speed * Time.deltaTime, 0);

                m_l2SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_l2SpriteRenderer.transform.localPosition.y, -32, 0), 0);
                m_l1SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_l1SpriteRenderer.transform.localPosition.y, -16, 0), 0);
                m_r1SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_r1SpriteRenderer.transform.localPosition.y, 0, 16), 0);
                m_r2SpriteRenderer.transform.localPosition = new Vector3(0, Mathf.Clamp(m_r2SpriteRenderer.transform.localPosition.y, 0, 32), 0);
                m_platformlCollider2D.transform.localPosition = new Vector3(0, Mathf.Clamp(m_platformlCollider2D.transform.localPosition.y, 0, 32), 0);

                if (m_c2dSize == 16) {
                    m_isDelay = m_isForward = true;
                }
                else {
                    m_isForward = false;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.CompareTag("Player")) {
            // Only a player with no parent is taken, so a player already parented to another
            // object is left where it is.
            if (col.transform.parent == null) {
                col.transform.parent = transform;
            }
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        if (col.CompareTag("Player")) {
            // The parent is cleared only when it is this platform, so a player parented elsewhere
            // is left alone.
            if (col.transform.parent == transform) col.transform.parent = null;
        }
    }

    protected override void Initialize() {
        base.Initialize();

        m_l2SpriteRenderer.transform.localPosition = Vector3.zero;
        m_l1SpriteRenderer.transform.localPosition = Vector3.zero;
        m_r1SpriteRenderer.transform.localPosition = Vector3.zero;
        m_r2SpriteRenderer.transform.localPosition = Vector3.zero;

        if (m_direction == Direction.Horizontal) {
            // A horizontal platform has no use for the vertical blocking collider, so it is
            // switched off here, and Reset does not switch it back on.
            m_verticallCollider2D.enabled = false;
        }

        // With no start delay the cycle begins on the first update.
        if (m_startDelayTime > 0) {
            m_isStart = false;
        }
        else {
            m_isStart = true;
        }
    }

    public override void Reset() {
        m_l2SpriteRenderer.transform.localPosition = Vector3.zero;
        m_l1SpriteRenderer.transform.localPosition = Vector3.zero;
        m_r1SpriteRenderer.transform.localPosition = Vector3.zero;
        m_r2SpriteRenderer.transform.localPosition = Vector3.zero;

        // Returning to the retracted 16 with the forward direction set means the next run extends
        // first.
        m_c2dSize = 16;
        m_l2SpriteRenderer.enabled = false;
        m_l1SpriteRenderer.enabled = false;
        m_centerSpriteRenderer.enabled = false;
        m_r1SpriteRenderer.enabled = false;
        m_r2SpriteRenderer.enabled = false;
        if (m_startDelayTime > 0) {
            m_isStart = false;
        }
        else {
            m_isStart = true;
        }
        // A vertical platform also returns its vertical collider height and standing collider
        // position to the retracted state.
        if (m_direction != Direction.Horizontal) {
            m_verticallCollider2D.size = new Vector2(16, 16);
            m_platformlCollider2D.transform.localPosition = Vector3.zero;
        }
        // The horizontal collider is reset in both directions, because it is the one the player
        // stands on.
        m_platformlCollider2D.size = new Vector2(16, 16);
        m_isForward = true;
        m_delayTimer = 0;
        isEnable = false;
    }

    public override void Spawn() {
        base.Spawn();
        m_l2SpriteRenderer.enabled = true;
        m_l1SpriteRenderer.enabled = true;
        m_centerSpriteRenderer.enabled = true;
        m_r1SpriteRenderer.enabled = true;
        m_r2SpriteRenderer.enabled = true;
        isEnable = true;
    }
}

/*
 * A boss projectile that works as a moving platform. While enabled, each frame it sinks toward a
 * bottom limit when the player stands on its top edge, and otherwise rises toward a top limit,
 * snapping to the limit once it is reached. Standing is detected by a line cast across its top,
 * between two reference points, against the Player layer. A player who enters the trigger from
 * above is parented to the block so they ride with it; the parent is cleared on trigger exit or on
 * Reset.
 */
using UnityEngine;

/// <summary>
/// Boss力竭子-穿透墙砖块
/// </summary>
public class BossBulletRikulauBrick : EnemyBullet {

    /// <summary>
    /// 判定碰撞体
    /// </summary>
    [SerializeField]
    private Collider2D collider2D;

    #region Refer Position

    /// <summary>
    /// Scene transforms read every frame, so moving them at runtime changes the block's travel
    /// range and its contact checks.
    /// </summary>
    [Header("Additional Refer Position")]
    [SerializeField]
    private Transform m_topPosLeft;
    [SerializeField]
    private Transform m_topPosRight;
    [SerializeField]
    private Transform m_sidePos;
    [SerializeField]
    private Transform m_bottomLimitPos;
    [SerializeField]
    private Transform m_topLimitPos;

    #endregion

    #region Attribute

    [SerializeField]
    [Header("Additional Attribute")]
    private float m_riseSpeed = 30f;
    [SerializeField]
    private float m_sinkSpeed = 30f;

    #endregion

    #region Accessor

    /// <summary>
    /// 下方极限位置
    /// </summary>
    public Vector2 bottomLimitPos {
        // This is separate from the m_bottomLimitPos transform; Update clamps against the
        // transform, not this value.
        get;
        set;
    }
    /// <summary>
    /// 是否可活动
    /// </summary>
    public bool isEnable {
        // Defaults to false, and Update does nothing until outside code sets it.
        get;
        set;
    }
    /// <summary>
    /// 玩家位置是否在砖块上方
    /// </summary>
    private bool isPlayerPositionAbove {
        get {
            // True unless the player is more than 2 units below the block's pivot; with the block
            // at y=10, a player at y=8.5 gives 10.5 > 10, so true.
            return m_playerMainController.transform.position.y + 2 > this.transform.position.y;
        }
    }
    /// <summary>
    /// 玩家是否站在砖块表面
    /// </summary>
    private bool isPlayerAbove {
        get {
            // True when the segment between the two top points touches anything on the Player
            // layer.
            return Physics2D.Linecast(m_topPosLeft.position, m_topPosRight.position, 1 << LayerMask.NameToLayer("Player"));
        }
    }
    /// <summary>
    /// 是否有撞到前方地面
    /// </summary>
    private bool isHitFrontGround {
        get {
            // Vertical 4-unit segment through m_sidePos, from 2 above to 2 below, tested against
            // the Ground layer.
            return Physics2D.Linecast(new Vector2(m_sidePos.transform.position.x,
                                                  m_sidePos.transform.position.y + 2),
                                      new Vector2(m_sidePos.transform.position.x,
                                                  m_sidePos.transform.position.y - 2), 1 << LayerMask.NameToLayer("Ground"));
        }
    }

    #endregion

    #region General

    protected override void Update() {
        if (isEnable) {
            if (isPlayerAbove) {
                // A step can pass the limit by up to one frame's travel (sink speed 30 at 60 fps
                // is 0.5 units); the else branch snaps it back on the next frame.
                if (this.transform.position.y > m_bottomLimitPos.position.y) {
                    this.transform.Translate(new Vector2(0f, -m_sinkSpeed * Time.deltaTime));
                }
                else {
                    this.transform.position = new Vector2(this.transform.position.x, m_bottomLimitPos.position.y);
                }
            }
            else {
                if (this.transform.position.y < m_topLimitPos.position.y) {
                    this.transform.Translate(new Vector2(0f, m_riseSpeed * Time.deltaTime));
                }
                else {
                    this.transform.position = new Vector2(this.transform.position.x, m_topLimitPos.position.y);
                }
            }
        }
    }

    /// <summary>
    /// The empty override keeps any base disable logic from running for this bullet.
    /// </summary>
    protected override void OnDisable() {
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
        // The coarse position check and the top-edge line cast must both pass, so touching the
        // side or bottom does not attach the player.
        if (isPlayerPositionAbove) {
            if (other.CompareTag("Player") && isPlayerAbove) {
                other.transform.parent = this.transform;
            }
        }
    }

    protected override void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
        }
    }

    protected override void OnTriggerExit2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            // Any Player-tagged collider leaving the trigger is unparented, wherever it currently
            // sits.
            other.transform.parent = null;
        }
    }

    #endregion

    #region SpecialCode

    public override void Reset() {
        // Only unparents when the player is still a child of this block, so a parent set elsewhere
        // is left alone.
        if (m_playerMainController.transform.parent == this.transform) {
            m_playerMainController.transform.parent = null;
        }
    }

    protected override void Initialize() {
        base.Initialize();
    }

    #endregion
}

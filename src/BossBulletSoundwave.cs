/*
 * A sound bullet that is created inactive and launched later through SetBullet, which sets its
 * velocity, facing and isFaceRight. Hitting the Player deals damage. Hitting a Shield reverses its
 * horizontal direction and sends it diagonally upward. Hitting a Wall-layer collider uses up one
 * of m_bounceTimes bounces: a plain bullet reverses horizontally, and a skew bullet reflects off
 * whichever wall side a pair of crossing line casts detects. Leaving the camera trigger stops the
 * bullet and deactivates it, and OnDisable then resets it and moves it to the origin.
 */
using UnityEngine;

/// <summary>
/// Boss声绝-音弹
/// </summary>
public class BossBulletSoundwave : EnemyBullet {

    #region Reference Object

    [SerializeField]
    private Animator m_animator;

    #endregion

    #region Attribute

    /// <summary>
    /// Magnitude used by the shield and wall bounces, whose sign those bounces flip; the launch
    /// velocity comes from SetBullet instead.
    /// </summary>
    [SerializeField]
    private float m_speed = 80f;
    /// <summary>
    /// Copied into the counter on each enable; a value of 0 means wall hits never bounce the
    /// bullet.
    /// </summary>
    [SerializeField]
    private int m_bounceTimes = 1;

    /// <summary>
    /// 是否为斜型音弹
    /// </summary>
    [SerializeField]
    [Header("Additional Attribute")]
    private bool m_isSkew;

    #endregion

    #region Refer Position

    [Header("Additional Reference")]
    [SerializeField]
    private Transform m_topPos;
    [SerializeField]
    private Transform m_downPos;
    [SerializeField]
    private Transform m_leftPos;
    [SerializeField]
    private Transform m_rightPos;

    #endregion

    #region Component Scrap

    /// <summary>
    /// 是否已经反弹
    /// </summary>
    private bool m_isRebounded;
    /// <summary>
    /// 反弹计数
    /// </summary>
    private int m_bounceTimesCount;

    #endregion

    #region Animator ParameterID Scrap

    /// <summary>
    /// Hashed once so SetBool does not look up the parameter by string each time.
    /// </summary>
    private int m_animatorParameterID_Skew = Animator.StringToHash("Skew");

    #endregion

    #region General

    protected override void OnEnable() {
        m_isRebounded = false;
        m_bounceTimesCount = m_bounceTimes;
        // Re-applied on every enable so a reused bullet shows the shape that matches its type.
        m_animator.SetBool(m_animatorParameterID_Skew, m_isSkew);
    }

    protected override void OnDisable() {
        Reset();
        this.transform.position = Vector2.zero;
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
        //当碰撞到玩家
        if (other.CompareTag("Player")) {
            // A buffered player takes no damage, and the return keeps a Player collider from also
            // being tested as a shield or wall.
            if (!m_playerMainController.isOnBuffer) {

                //给玩家一记重击
                ApplyDamageToPlayer(attackPoint);
            }
            return;
        }

        //当碰撞到盾
        if (other.CompareTag("Shield")) {
            //反弹
            float speed = Mathf.Abs(m_speed);
            if (isFaceRight) {
                m_speed = -Mathf.Abs(m_speed);
                this.transform.localScale = new Vector2(-1f, 1f);
                this.rigidbody2D.velocity = new Vector2(-speed, speed);
                isFaceRight = false;
            }
            else {
                m_speed = Mathf.Abs(m_speed);
                this.transform.localScale = new Vector2(1f, 1f);
                this.rigidbody2D.velocity = new Vector2(speed, speed);
                isFaceRight = true;
            }
            return;
        }

        //当碰撞到墙面
        if (other.gameObject.layer == Layer.Wall) {
            // Wall hits are ignored while m_isRebounded is true; OnEnable clears it.
            if (m_isRebounded) {
                return;
            }
            if (m_bounceTimesCount > 0) {
                if (m_isSkew) {
                    WithSkewType();
                }
                else {
                    WithHorizonType();
                }
                // With m_bounceTimes 1, the first wall hit bounces the bullet and later wall hits
                // change nothing here.
                m_bounceTimesCount--;
            }
        }
    }

    protected override void OnTriggerExit2D(Collider2D other) {
        if (other.CompareTag("MainCamera")) {
            // Velocity is cleared before deactivation; OnDisable then calls Reset and moves the
            // bullet to the origin.
            m_rigidbody2D.velocity = Vector2.zero;
            this.gameObject.SetActive(false);
        }
    }

    #endregion

    #region SpecialCode

    /// <summary>
    /// xSpeed is mirrored for left-facing bullets while ySpeed is kept. isFaceRight is set
    /// from faceRight here, and horizontal bounces rely on it.
    /// </summary>
    public override void SetBullet(bool faceRight, float xSpeed, float ySpeed) {
        isFaceRight = faceRight;
        //面对方向
        if (faceRight) {
            m_rigidbody2D.velocity = new Vector2(xSpeed, ySpeed);
            this.transform.localScale = new Vector2(1f, 1f);
        }
        else {
            m_rigidbody2D.velocity = new Vector2(-xSpeed, ySpeed);
            this.transform.localScale = new Vector2(-1f, 1f);
        }
    }

    /// <summary>
    /// 横型反弹方式
    /// </summary>
    private void WithHorizonType() {
        // Vertical speed is dropped to 0; with m_speed 80 facing right, the velocity becomes
        // (-80,0).
        if (isFaceRight) {
            m_speed = -Mathf.Abs(m_speed);
            this.transform.localScale = new Vector2(-1f, 1f);
            m_rigidbody2D.velocity = new Vector2(m_speed, 0f);
            isFaceRight = false;
        }
        else {
            m_speed = Mathf.Abs(m_speed);
            this.transform.localScale = new Vector2(1f, 1f);
            m_rigidbody2D.velocity = new Vector2(m_speed, 0f);
            isFaceRight = true;
        }
    }

    /// <summary>
    /// 交叉反弹方式
    /// </summary>
    private void WithSkewType() {
        m_speed = Mathf.Abs(m_speed);
        // A hit on the vertical cast flips the vertical direction and keeps the horizontal sign,
        // and the scale's y mirrors the sprite. Incoming (50,30) with m_speed 80 leaves as
        // (80,-80), a 45° diagonal whatever the incoming angle.
        if (Physics2D.Linecast(m_topPos.position, m_downPos.position, 1 << Layer.Wall)) {
            if (m_rigidbody2D.velocity.y > 0) {
                if (m_rigidbody2D.velocity.x > 0) {
                    // These diagonals use m_speed, which is made non-negative on entry above.
                    m_rigidbody2D.velocity = new Vector2(m_speed, -m_speed);
                    this.transform.localScale = new Vector2(1f, -1f);
                }
                else {
                    m_rigidbody2D.velocity = new Vector2(-m_speed, -m_speed);
                    this.transform.localScale = new Vector2(-1f, -1f);
                }
            }
            else {
                if (m_rigidbody2D.velocity.x > 0) {
                    m_rigidbody2D.velocity = new Vector2(m_speed, m_speed);
                    this.transform.localScale = new Vector2(1f, 1f);
                }
                else {
                    m_rigidbody2D.velocity = new Vector2(-m_speed, m_speed);
                    this.transform.localScale = new Vector2(-1f, 1f);
                }
            }
        }
        else if (Physics2D.Linecast(m_leftPos.position, m_rightPos.position, 1 << Layer.Wall)) {
            if (m_rigidbody2D.velocity.x > 0) {
                if (m_rigidbody2D.velocity.y < 0) {
                    m_rigidbody2D.velocity = new Vector2(-m_speed, -m_speed);
                    this.transform.localScale = new Vector2(-1f, -1f);
                }
                else {
                    m_rigidbody2D.velocity = new Vector2(-m_speed, m_speed);
                    this.transform.localScale = new Vector2(-1f, 1f);
                }
            }
            else {
                if (m_rigidbody2D.velocity.y < 0) {
                    m_rigidbody2D.velocity = new Vector2(m_speed, -m_speed);
                    this.transform.localScale = new Vector2(1f, -1f);
                }
                else {
                    m_rigidbody2D.velocity = new Vector2(m_speed, m_speed);
                    this.transform.localScale = new Vector2(1f, 1f);
                }
            }
        }
    }

    protected override void Initialize() {
        base.Initialize();

        //因为此弹道是引导式 故先创建 再动态设置其弹道
        this.gameObject.SetActive(false);
    }

    #endregion
}

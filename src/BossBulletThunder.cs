/*
 * A lightning ball that can home on the player. With isEnableTracking set, each frame it spawns a
 * spark effect every m_scrapRate seconds and bends its velocity toward the player's centre at
 * speed m_speedScale, until it first comes within 48 units or the player dies. Touching the Player
 * once stops it and triggers the Broken animation, after which Update does nothing. Overlap
 * damages the player and resets the ball when disappearAfterHitPlayer is set. Shields rebound it
 * unless they are on the UnWallPushableShield layer. OnDisable clears tracking, so tracking must
 * be set again for each launch.
 */
using UnityEngine;

/// <summary>
/// Boss雷电-雷电
/// </summary>
public class BossBulletThunder : EnemyBullet {

    #region Refer Object

    [SerializeField]
    private Animator m_animator;

    #endregion

    /// <summary>
    /// 开启追踪模式
    /// </summary>
    [Header("Attribute")]
    public bool isEnableTracking;

    #region Attribute

    [SerializeField]
    private float m_speed;
    [SerializeField]
    private float m_scrapRate = 0.25f;

    #endregion

    #region Scrap

    private float m_scrapTimer;
    /// <summary>
    /// Speed magnitude kept while homing; set by either SetBullet overload.
    /// </summary>
    private float m_speedScale;
    private float m_trackingTimer;
    private Vector2 m_bulletPos;
    private Vector2 m_forwardVec;
    private Vector2 m_trackingVec;
    private Vector2 m_currentVec;
    /// <summary>
    /// One-shot: once the ball is within 48 units of the player, homing stays off for the rest of
    /// this enable.
    /// </summary>
    private bool m_isOnceCloseTarget;
    /// <summary>
    /// True until the first Player touch; while false, Update returns early.
    /// </summary>
    private bool m_isOnceBorken;

    #endregion

    protected readonly int m_animatorParameterID_Broken = Animator.StringToHash("Broken");

    /// <summary>
    /// 玩家是否死亡
    /// </summary>
    private bool isPlayerDead {
        get {
            return m_playerMainController.isDead;
        }
    }

    #region General

    protected override void Update() {
        if (!m_isOnceBorken) {
            return;
        }
        if (isEnableTracking) {
            UpdateTracking();
        }
    }

    protected override void OnEnable() {
        // Starting the spark timer at enable time delays the first spark by m_scrapRate seconds.
        m_scrapTimer = GameDataCenter.time;
        m_trackingTimer = 0;
        m_isOnceCloseTarget = true;
        m_isOnceBorken = true;
    }

    protected override void OnDisable() {
        this.transform.position = Vector2.zero;
        isEnableTracking = false;
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
        //若碰到摄像机
        if (other.CompareTag("MainCamera")) {
            //进屏标志为true
            isInScreen = true;
        }
        //若碰到盾牌
        if (other.CompareTag("Shield") && other.gameObject.layer != Layer.UnWallPushableShield) {
            //子弹反弹
            ReboundBullet();
        }
        //若碰到玩家
        if (m_isOnceBorken && other.CompareTag("Player")) {
            m_isOnceBorken = false;
            m_animator.SetTrigger(m_animatorParameterID_Broken);
            m_rigidbody2D.velocity = new Vector2(0f, 0f);
        }
    }

    protected override void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
            //造成伤害
            ApplyDamageToPlayer(attackPoint);
            //消失
            if (disappearAfterHitPlayer) {
                Reset();
            }
        }
    }

    #endregion

    #region SpecialCode

    public override void SetBullet(bool faceRight, float speed) {
        base.SetBullet(faceRight, speed);
        m_speedScale = speed;
    }

    public override void SetBullet(bool faceRight, float xSpeed, float ySpeed) {
        isFaceRight = faceRight;
        // Only the x component sets the homing speed, so launching at (30,40) later homes at 30
        // rather than 50.
        m_speedScale = Mathf.Abs(xSpeed);
        m_rigidbody2D.velocity = new Vector2(xSpeed, ySpeed);
    }

    private void UpdateTracking() {
        if (GameDataCenter.time > m_scrapTimer + m_scrapRate) {
            m_scrapTimer = GameDataCenter.time;
            EffectManager.instance.PlayEffect(EffectType.ThunderScrap, this.transform.position);
        }

        m_trackingTimer += GameDataCenter.deltaTime;

        //Bullet的向量
        m_bulletPos = this.transform.position;
        //标的向量与距离
        float t_distance = Vector2.Distance(m_bulletPos, m_playerMainController.centerPosition);

        //当进入标的区域时关闭追踪模式
        if (t_distance < 48 * 1) {
            if (m_isOnceCloseTarget) {
                m_isOnceCloseTarget = false;
            }
        }

        //追踪
        if (!isPlayerDead && m_isOnceCloseTarget) {
            //当前速度向量
            m_currentVec = m_rigidbody2D.velocity.normalized;
            //追踪目标向量
            m_trackingVec = (m_playerMainController.centerPosition - m_bulletPos).normalized;
            //调整后速度向量
            m_forwardVec = (m_currentVec + 0.1f * m_trackingVec).normalized;
            //赋值速度
            m_rigidbody2D.velocity = m_forwardVec * m_speedScale;
            
        }

        if (m_trackingTimer < 3.0f) {
            m_trackingTimer += Time.deltaTime;
        }
    }

    #endregion
}

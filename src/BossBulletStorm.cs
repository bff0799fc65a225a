/*
 * A wind blade projectile launched diagonally upward by SetBullet. Its animator's End trigger
 * fires once m_time seconds of GameDataCenter time have passed since enable, or at once when it
 * touches a Shield. It damages the Player on trigger entry unless the player is buffered. _Reset
 * forwards to Reset, and OnDisable moves the blade back to the origin.
 */
using UnityEngine;

/// <summary>
/// Boss狂风-风刃
/// </summary>
public class BossBulletStorm : EnemyBullet {

    #region Refer Object

    [SerializeField]
    private Animator m_animator;

    #endregion

    [SerializeField]
    private float m_time;
    private float m_timer;
    private bool m_isOnce;

    private readonly int m_animatorParameterID_End = Animator.StringToHash("End");

    #region General

    protected override void Update() {
        // With m_time 0, End fires on the first Update after enabling.
        if (m_timer < m_time) {
            m_timer += GameDataCenter.deltaTime;
        }
        else if (m_isOnce) {
            m_isOnce = false;
            m_animator.SetTrigger(m_animatorParameterID_End);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
        //若碰到摄像机
        if (other.CompareTag("MainCamera")) {
            //进屏标志为true
            isInScreen = true;
        }
        //若碰到盾牌
        if (other.CompareTag("Shield")) {
            //变为击消阶段
            m_animator.SetTrigger(m_animatorParameterID_End);
        }
        //若碰到玩家
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
            //造成伤害
            ApplyDamageToPlayer(attackPoint);
        }
    }

    public override void SetBullet(bool faceRight, float speed) {
        isFaceRight = faceRight;
        if (faceRight) {
            speed = Mathf.Abs(speed);
            this.transform.localScale = new Vector2(1f, 1f);
        }
        else {
            speed = -Mathf.Abs(speed);
            this.transform.localScale = new Vector2(-1f, 1f);
        }
        // Vertical speed always equals the horizontal magnitude; facing left at speed 120 gives
        // (-120,120), a 45° upward diagonal.
        m_rigidbody2D.velocity = new Vector2(speed, Mathf.Abs(speed));
    }

    protected override void OnEnable() {
        // Base OnEnable is not called; this only restarts the timer and re-arms the one-shot End.
        m_timer = 0f;
        m_isOnce = true;
    }

    protected override void OnDisable() {
        this.transform.position = Vector2.zero;
    }

    #endregion

    #region SpecialCode

    private void _Reset() {
        Reset();
    }

    #endregion
}

/*
 * A tornado projectile that damages an overlapping Player on every physics step unless the player
 * is buffered. Once m_existTime seconds of GameDataCenter time have passed after each enable, it
 * fires its animator's End trigger a single time.
 */
using UnityEngine;

/// <summary>
/// Boss狂风-龙卷
/// </summary>
public class BossBulletStormTornedo : EnemyBullet {

    #region Refer Object

    [SerializeField]
    private Animator m_animator;

    #endregion

    #region Tornedo Attribute

    [SerializeField]
    [Header("Tornedo Attribute")]
    private float m_existTime;
    private float m_existTimer;
    private bool m_isOnceEnd;

    #endregion

    protected override void OnEnable() {
        // Reset on every enable so a reused tornado starts its lifetime again and can end once
        // more.
        m_existTimer = 0f;
        m_isOnceEnd = true;
    }

    protected override void Update() {
        if (this.gameObject.activeInHierarchy) {
            if (m_existTimer < m_existTime) {
                m_existTimer += GameDataCenter.deltaTime;
            }
            else if (m_isOnceEnd) {
                m_isOnceEnd = false;
                m_animator.SetTrigger("End");
            }
        }
    }

    protected override void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    #region SpecialCode

    protected override void Initialize() {
        base.Initialize();
    }

    #endregion
}

/*
 * A sand wave projectile that fires its animator's End trigger once, two seconds of GameDataCenter
 * time after each enable. It damages the player on every physics step they overlap, unless the
 * player is on buffer, and resets itself when it leaves the camera trigger.
 */
using UnityEngine;

/// <summary>
/// Boss力竭子-沙波
/// </summary>
public class BossBulletRikulauSandWave : EnemyBullet {
    #region Additional Reference

    [SerializeField]
    [Header("Additional Reference")]
    private Animator m_animator;

    #endregion

    private float m_existTimer;
    private bool m_isOnceEnd;

    #region General

    protected override void Update() {
        if (m_existTimer < 2f) {
            m_existTimer += GameDataCenter.deltaTime;
        }
        else if (m_isOnceEnd) {
            m_isOnceEnd = false;
            m_animator.SetTrigger("End");
        }
    }

    /// <summary>
    /// Base OnEnable is not called here; this only restarts the two-second timer and re-arms the
    /// one-shot End trigger.
    /// </summary>
    protected override void OnEnable() {
        m_existTimer = 0f;
        m_isOnceEnd = true;
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
    }

    protected override void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    protected override void OnTriggerExit2D(Collider2D other) {
        if (other.CompareTag("MainCamera")) {
            isInScreen = false;
            Reset();
        }
    }

    #endregion
}

/*
 * A lightning rope that damages an overlapping Player on every physics step unless the player is
 * buffered. After each enable its animator stage is 0, and once 0.3 seconds of GameDataCenter time
 * have passed it is set to 1 every frame. Meanwhile spark effects play at both ends every 0.25
 * seconds. ReboundBullet is overridden with an empty body.
 */
using UnityEngine;

/// <summary>
/// Boss雷电-雷电绳
/// </summary>
public class BossBulletThunderRope : EnemyBullet {

    #region Refer Object

    [SerializeField]
    private Animator m_animator;

    #endregion

    #region Reference Object

    [Header("Reference Object")]
    [SerializeField]
    private Transform m_topPosTrans;
    [SerializeField]
    private Transform m_bottomPosTrans;

    #endregion

    #region Attribute

    /// <summary>
    /// Readonly and not serialized, so the spark interval cannot be changed in the inspector.
    /// </summary>
    private readonly float m_scrapRate = 0.25f;

    #endregion

    #region Scrap

    private float m_scrapTimer;
    private float m_stageTimer;

    #endregion

    protected readonly int m_animatorParameterID_Stage = Animator.StringToHash("stage");

    #region General

    protected override void Update() {
        if (this.gameObject.activeInHierarchy) {
            if (m_stageTimer < 0.3f) {
                m_stageTimer += GameDataCenter.deltaTime;
            }
            else {
                // Set again on every frame after 0.3 seconds, not only once.
                m_animator.SetInteger(m_animatorParameterID_Stage, 1);
            }

            UpdateScrapEffect();
        }
    }

    protected override void OnEnable() {
        m_animator.SetInteger(m_animatorParameterID_Stage, 0);
        // The first pair of sparks appears 0.25 seconds after enable.
        m_scrapTimer = GameDataCenter.time;
        m_stageTimer = 0;
    }

    #endregion

    #region SpecialCode

    private void UpdateScrapEffect() {
        if (GameDataCenter.time > m_scrapTimer + m_scrapRate) {
            m_scrapTimer = GameDataCenter.time;

            EffectManager.instance.PlayEffect(EffectType.ThunderScrap, m_topPosTrans.position);
            EffectManager.instance.PlayEffect(EffectType.ThunderScrap, m_bottomPosTrans.position);
        }
    }

    #endregion

    protected override void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    protected override void ReboundBullet() {
    }
}

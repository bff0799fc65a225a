/*
 * A dust-cloud boss projectile whose only addition to EnemyBullet is a dust particle system it can
 * start.
 */
using UnityEngine;

/// <summary>
/// Boss力竭子-沙龙卷
/// </summary>
public class BossBulletRikulauSandTornado : EnemyBullet {

    #region Refer Particle

    [Header("Additional Reference")]
    [SerializeField]
    private ParticleSystem m_particleDust;

    #endregion

    #region SpecialCode

    private void _PlayParticleDust() {
        m_particleDust.Play();
    }

    #endregion
}

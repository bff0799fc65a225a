/*
 * Accumulates Time.deltaTime, rather than GameDataCenter.deltaTime, until m_explodeTime is
 * reached, then clears m_isOnceExplode on the next frame. Update does not touch the four direction
 * objects.
 */
using UnityEngine;

public class EnemyBulletScatter : EnemyBullet
{
    [SerializeField]
    [Tooltip("射擊出後，多久後會散射")]
    private float m_explodeTime;

    [SerializeField]
    private GameObject m_bulletUp;

    [SerializeField]
    private GameObject m_bulletDown;

    [SerializeField]
    private GameObject m_bulletLeft;

    [SerializeField]
    private GameObject m_bulletRight;

    private float m_explodeTimer;

    private bool m_isOnceExplode;

    // Event
    protected override void Update()
    {
        if (m_explodeTimer < m_explodeTime)
        {
            m_explodeTimer += Time.deltaTime;
        }
        else if (m_isOnceExplode)
        {
            m_isOnceExplode = false;
        }
    }
}

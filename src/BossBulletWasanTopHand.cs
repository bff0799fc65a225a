/*
 * A boss hand that trails bubble effects while moving vertically and hurts the player on contact;
 * trigger enter and exit do nothing. Initialize sets gravity, facing, life and the player
 * reference itself and adds the object to the enemy-bullet dictionary by instance ID.
 */
using UnityEngine;

public class BossBulletWasanTopHand : EnemyBullet
{
    private float m_spawnBubbleTimer;

    private float m_spawnBubbleRate = 0.2f;

    // Event
    protected override void Update()
    {
        if (m_rigidbody2D.velocity.y != 0.0f)
        {
            // Runs only while y velocity is nonzero; the timer keeps its value across pauses, and
            // a bubble spawns on the frame after it passes 0.2 s.
            if (m_spawnBubbleTimer < m_spawnBubbleRate)
            {
                m_spawnBubbleTimer += GameDataCenter.deltaTime;
            }
            else
            {
                m_spawnBubbleTimer = 0.0f;
                EffectManager.instance.PlayEffect(EffectType.Bubble, RandomEffectPosition(transform.position));
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer)
        {
            ApplyDamageToPlayer(attackPoint);
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {

    }

    // Method
    /// <summary>
    /// 隨機生成在X方向+-32之間的座標
    /// </summary>
    /// <param name="refPositon"></param>
    /// <returns></returns>
    private Vector2 RandomEffectPosition(Vector2 refPositon)
    {
        // Float Random.Range includes both ends, so a bubble lands anywhere from x-32 to x+32 at
        // the same height.
        var deltaX = Random.Range(-32.0f, 32.0f);
        return new Vector2(refPositon.x + deltaX, refPositon.y);
    }

    protected override void Initialize()
    {
        m_initialGravityScale = m_rigidbody2D.gravityScale;
        isFaceRight = false;
        m_life = lifePoint;
        m_playerMainController = PlayDataCenter.instance.player;
        PlayDataCenter.instance.enemybulletDictionary.Add(transform.GetInstanceID(), this);
    }
}

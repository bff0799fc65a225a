/*
 * A bullet that breaks on landing on ground or on hitting the player. A ground contact counts as
 * landing only if an 8-unit horizontal line at m_bottomPos meets the Ground layer. The break
 * effect plays at most once per activation, guarded by m_isOnceEffect. OnEnable re-arms that flag
 * and clears isDead.
 */
using UnityEngine;

/// <summary>
/// 會判斷本身是否位於完整平面，要是具有破損地面會放破碎特效並自己設為不活躍的子彈類別
/// </summary>
public class EnemyBulletTurtle : EnemyBullet 
{
	[SerializeField]
	[Header("Reference Position")]
	private Transform m_bottomPos;

	private bool m_isOnceEffect = false;

    #region [Private Methods]
    protected override void OnEnable()
    {
        isDead = false;
        m_isOnceEffect = true;
    }

	protected override void OnTriggerEnter2D (Collider2D other)
    {
		if (other.CompareTag("MainCamera")){
            isInScreen = true;
        }
        // Shield contacts on the Enemy layer are ignored, so only non-enemy shields rebound it.
        if (other.CompareTag("Shield") && other.gameObject.layer != Layer.Enemy){
			ReboundBullet();
		}
		else if (other.gameObject.layer == Layer.Ground){
			// The line spans x-4 to x+4 at the bottom point's height. For example, a bottom point
			// at (100,20) tests (96,20) to (104,20).
			bool isLanding = Physics2D.Linecast(new Vector2(m_bottomPos.position.x-4f, m_bottomPos.position.y), new Vector2(m_bottomPos.position.x+4f, m_bottomPos.position.y), 1 << Layer.Ground);
			if (isLanding){
				if (m_isOnceEffect){
					m_isOnceEffect = false;
					EffectManager.instance.PlayEffect(EffectType.ThornBroken, new Vector2(transform.position.x, transform.position.y));
				}
				Reset();
			}
		}
    }

	protected override void OnTriggerStay2D(Collider2D other)
    {
		if (other.CompareTag("Player")){
			if (m_isOnceEffect){
				m_isOnceEffect = false;
				// The blood effect's direction argument is the opposite of the player's facing.
				EffectManager.instance.PlayEffect(EffectType.Blood, m_playerMainController.centerPosition, !m_playerMainController.isFaceRight);
				EffectManager.instance.PlayEffect(EffectType.ThornBroken, new Vector2(transform.position.x, transform.position.y));
			}
            // The effects play even when the player is buffered. Damage and the optional Reset
            // happen only when the player is not.
            if (m_playerMainController.isOnBuffer == false){
                ApplyDamageToPlayer(attackPoint);
				if (disappearAfterHitPlayer){
					Reset();
				}
			}
		}
    }
	#endregion
}

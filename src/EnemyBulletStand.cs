/*
 * A bullet that flies at the horizontalSpeed and verticalSpeed set once on enable. The horizontal
 * sign follows the facing unless ignoreFaceRight keeps the configured sign. With isExplosion on,
 * any non-camera contact plays an explosion effect and grows the circle collider to radius 32.
 * OnEnable restores the radius recorded in Initialize.
 */
using UnityEngine;

/// <summary>
/// 無論如何都會往一個鎖定方向飛行，不會往 MC 方向的子彈類別
/// </summary>
public sealed class EnemyBulletStand : EnemyBullet 
{
    [Tooltip("碰撞後是否會爆炸")]
	public bool isExplosion = false;

    [Tooltip("忽略敵兵的面向，這樣設定水平速度就不會被影響(這個選項是專門給八方向子彈類別使用")]
	public bool ignoreFaceRight = false;   

    [Tooltip("子彈垂直飛行的速度，正值代表往上，負值代表往下")]
    public float verticalSpeed = 0f;

    [Tooltip("子彈水平飛行的速度")]
	public float horizontalSpeed = 150f;

    private CircleCollider2D m_circleCollider2D;
    private float m_iniitalCC2Dradius;

    #region [Private Methods]
    protected override void OnEnable()
    {
        m_circleCollider2D.radius = m_iniitalCC2Dradius;

        if (isFaceRight){
			// With ignoreFaceRight on, a speed of -150 stays -150 even when facing right; only the
			// sprite scale flips.
			if (ignoreFaceRight == false){
				horizontalSpeed = Mathf.Abs(horizontalSpeed);
			}
            transform.localScale = (Vector2)new Vector2(1f, 1f);
		}
		else{
			if (ignoreFaceRight == false){
				horizontalSpeed = -Mathf.Abs(horizontalSpeed);
			}
            transform.localScale = (Vector2)new Vector2(-1f, 1f);
		}

        m_rigidbody2D.velocity = new Vector2(horizontalSpeed, verticalSpeed);
    }

    protected override void OnTriggerEnter2D (Collider2D other)
	{
		// Base handling runs first, then the optional explosion.
		base.OnTriggerEnter2D(other);
		if (isExplosion && !other.CompareTag("MainCamera")){
			EffectManager.instance.PlayEffect(EffectType.DestroyExplode, (Vector2)transform.position);
            m_circleCollider2D.radius = 32f;
		}
	}
	#endregion

	#region [Override Methods]
	/// <summary>
	/// 會初始化子彈大部分的基本參數，並處理特殊的物件參數
	/// </summary>
	protected override void Initialize ()
	{
		base.Initialize();
		m_circleCollider2D = GetComponent<CircleCollider2D>();
		// The radius is read before the object is deactivated, so each later OnEnable can restore
		// it after an explosion.
		m_iniitalCC2Dradius = m_circleCollider2D.radius;
		gameObject.SetActive(false);
	}
	#endregion
}

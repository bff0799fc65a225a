/*
 * A bullet that slides along the ground at horizontalSpeed in its facing direction, while physics
 * keeps its vertical velocity. It breaks with the ice effect and sound when a line check at
 * m_frontPos meets ground, when it touches an unbuffered player who is not above it, or when hit
 * by Light. Flame turns it into smoke and deactivates it. A shield rebounds it and makes
 * m_groundCollider a trigger; OnEnable makes it solid again.
 */
using UnityEngine;

/// <summary>
/// 會在地面閃滑的子彈類別
/// </summary>
public class EnemyBulletSlide : EnemyBullet 
{
	[Header("Reference Object")]
	[SerializeField]
	private Transform m_frontPos;

	[SerializeField]
	private Collider2D m_groundCollider;

    [Header("Basic Attribute")]
	public float horizontalSpeed = 150f;

    /// <summary>
    /// The player counts as above when their center y is greater than this bullet's pivot y.
    /// </summary>
    private bool isPlayerAbove { get { return m_playerMainController.centerPosition.y > transform.position.y; } }
    private bool isHitFront { get { return Physics2D.Linecast(new Vector2(m_frontPos.position.x, m_frontPos.position.y), new Vector2(m_frontPos.position.x, m_frontPos.position.y + 10f), 1 << Layer.Ground); } }

    #region [Private Methods]
    /// <summary>
    /// The sign of the speed is recomputed from isFaceRight every frame. For example, 150 while
    /// facing left becomes -150.
    /// </summary>
    protected override void Update()
    {
        if (isFaceRight){
			horizontalSpeed = Mathf.Abs(horizontalSpeed);
		}
		else{
			horizontalSpeed = -Mathf.Abs(horizontalSpeed);
		}
		m_rigidbody2D.velocity = new Vector2(horizontalSpeed, m_rigidbody2D.velocity.y);
		if (isHitFront){
			DestroyBullet();
            Reset();
		}
    }

    protected override void OnEnable()
    {
        if (isFaceRight){
			horizontalSpeed = Mathf.Abs(horizontalSpeed);
            // The x scale mirrors the sprite to match the facing.
            transform.localScale = (Vector2)new Vector2(1f, 1f);
		}
		else{
			horizontalSpeed = -Mathf.Abs(horizontalSpeed);
            transform.localScale = (Vector2)new Vector2(-1f, 1f);
		}
		
        // Vertical velocity starts at zero on each enable.
        m_rigidbody2D.velocity = new Vector2(horizontalSpeed, 0f);
        m_groundCollider.isTrigger = false;
    }

    /// <summary>
    /// Only shield contacts are handled here, and the base handler is not called.
    /// </summary>
    protected override void OnTriggerEnter2D (Collider2D other)
	{
		if (other.CompareTag("Shield")){
            ReboundBullet();
            m_groundCollider.isTrigger = true;
            return;
        }
	}

	protected override void OnTriggerStay2D (Collider2D other)
	{
		// The player takes no damage from this bullet while above it.
		if (isPlayerAbove){
			return;
		}
        if (other.CompareTag("Player") == true && m_playerMainController.isOnBuffer == false){
            ApplyDamageToPlayer(attackPoint);
			DestroyBullet();
            Reset();
		}
	}
	#endregion

	#region [Public Methods]
	/// <summary>
	/// Ice and Thunder leave the bullet as it is. Flame skips the ice effect and sound, while Light
	/// plays them through DestroyBullet.
	/// </summary>
	public override void ApplyDamage(int damage, WeaponType weaponType)
	{
		switch (weaponType)
		{
		case WeaponType.Flame :
            {
                EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x, transform.position.y));
                Reset();
                gameObject.SetActive(false);
                break;
            }
		case WeaponType.Light :
            {
                DestroyBullet();
                Reset();
                break;
            }
		case WeaponType.Ice :
			break;
		case WeaponType.Thunder :
			break;
		}
	}
	#endregion

    #region [Override Methods]
    /// <summary>
    /// 聲明子彈擊破之後所需要的操作，而實際發生條件可於 ApplyDamage() 或其他地方呼叫
    /// </summary>
    protected override void DestroyBullet()
    {
        // Only the effect and sound play here. Each caller follows this with Reset.
        EffectManager.instance.PlayEffect(EffectType.DestroyIce, new Vector2(transform.position.x, transform.position.y));
        AudioManager.instance.PlaySound(SoundType.FX_IceBroken);
    }
    #endregion
}

/*
 * A homing bullet that steers at constant speed toward a heading skewed left of the player while
 * it is more than 36 units away. Within that distance, or after touching a shield, it stops
 * steering and keeps its last velocity. Touching the player deals damage unless the player is
 * buffered, and then deactivates the bullet. Leaving the camera trigger also deactivates it.
 */
using UnityEngine;

/// <summary>
/// 會產生追蹤主角位置的子彈類別
/// </summary>
public class EnemyBulletTrack : EnemyBullet 
{
	private float m_trackTimer;
	private Vector2 m_targetPos;
	private Vector2 m_bulletPos;
	private Vector2 m_deltaPos;

    [SerializeField]
    private float m_speed = 100f;

    private bool m_isOnceTrack = true;

    #region [Private Methods]
    protected override void Update()
	{
		// m_trackTimer is set only in OnEnable, from GameDataCenter.time, but it is compared
		// against Time.time. Once past that time plus 0.05 seconds, steering runs every frame.
		if (Time.time > m_trackTimer + 0.05f){
			m_bulletPos = transform.position;
			m_targetPos = m_playerMainController.transform.position;
			
			float dist = Vector2.Distance(m_bulletPos, m_targetPos);
			if (dist > 36f && m_isOnceTrack){
				m_deltaPos = (m_targetPos - m_bulletPos).normalized;
                // Subtracting 0.5 from the unit x and renormalizing skews the heading. A target
                // straight up, (0,1), becomes (-0.5,1), which normalizes to about (-0.447,0.894).
                // A target straight right stays (1,0).
                m_deltaPos = new Vector2(m_deltaPos.x += -0.5f, m_deltaPos.y).normalized;
                m_rigidbody2D.velocity = m_deltaPos * Mathf.Abs(m_speed);
			}
			else{
				// Once this is false, only OnEnable re-arms tracking.
				m_isOnceTrack = false;
			}
		}
	}

	protected override void OnEnable()
	{
		m_trackTimer = GameDataCenter.time;
        m_isOnceTrack = true;
	}

	protected override void OnTriggerEnter2D (Collider2D other)
	{
        if (other.CompareTag("Shield")){
            m_isOnceTrack = false;
		}
        base.OnTriggerEnter2D(other);
	}

    protected override void OnTriggerStay2D(Collider2D other)
    {
		if (other.CompareTag("Player")){
			if (m_playerMainController.isOnBuffer == false){
            	ApplyDamageToPlayer(attackPoint);
			}
			// The bullet is removed even when the player is buffered; it just deals no damage.
			Reset();
			gameObject.SetActive(false);
		}
    }

	protected override void OnTriggerExit2D(Collider2D other)
    {
    	if (other.CompareTag("MainCamera")){
    		isInScreen = false;
			Reset();
            gameObject.SetActive(false);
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
		gameObject.SetActive(false);
		// A kinematic body moves only by the velocity set in Update and ignores gravity.
		m_rigidbody2D.isKinematic = true;
	}
	#endregion
}

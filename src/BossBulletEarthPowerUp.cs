/*
 * Runs a boss projectile that flies for a quarter second and then becomes a timed gravity well. At
 * the burst it stops, doubles its trigger radius and shakes the camera. For gravityTime seconds it
 * applies a horizontal force to the player whose sign points back toward the bullet. During that
 * time it fires pooled sub-rock bullets at itself from a point 140 to 160 units to the side of the
 * saved camera centre, and recycles them when they arrive. OnEnable rearms every timer and flag so
 * a pooled instance can be reused, and OnDisable hides the rocks and clears the force.
 */
using UnityEngine;

public class BossBulletEarthPowerUp : EnemyBullet
{
    //Self-Reference Component
    [SerializeField] private Animator m_animator;

    //Base Component
    private bool m_isOnceExplode;
    /// <summary>
    /// Together with m_isOnceExplode this gives three phases: armed (once true, exploding false)
    /// before the blast, active (once false, exploding true) during the window, and spent (both
    /// false) afterwards, when Update does nothing.
    /// </summary>
    private bool m_isExploding;
    private float m_gravityTimer;
    private float m_explodeTimer;
    /// <summary>
    /// Zeroed at each shot, so the firing frame adds no time and each interval runs about one frame
    /// longer than the rate.
    /// </summary>
    private float m_spawnSubRockTimer;
    /// <summary>
    /// Set to 8 on enable and doubled to 16 at the blast.
    /// </summary>
    private float m_circleColliderRadius;
    private CircleCollider2D m_circleCollider2D;
    /// <summary>
    /// Saved on enable; rock spawn points are measured from it, so later camera movement does not
    /// shift them.
    /// </summary>
    private Vector2 m_cameraCenterPosition;
    /// <summary>
    /// Next slot of m_enemybulletSubRockList to reuse, wrapping to 0 at the array length.
    /// </summary>
    private int m_subRockBulletIndex;
    private readonly int m_animatorParameterID_Boom = Animator.StringToHash("Boom");

    //Basic Attribute
    [SerializeField][Header("Basic Attribute")] private float gravityForce = 100.00f;
    [SerializeField] private float gravityTime = 3.00f;
    [SerializeField] private float m_spawnSubRockBulletRate = 0.35f;

    //Additional Reference
    [Header("Addtional Reference")]
    [SerializeField] private EnemyBullet[] m_enemybulletSubRockList = new EnemyBullet[6];

    //Property
    /// <summary>
    /// 与玩家在水平上的位置距离
    /// </summary>
    private float distanceWithPlayerByHorizontal
    {
        get
        {
            return Mathf.Abs(m_playerMainController.transform.position.x - transform.position.x);
        }
    }

    /// <summary>
    /// 玩家为于右侧
    /// </summary>
    private bool isPlayerOnRightside
    {
        get
        {
            return m_playerMainController.centerPosition.x > transform.position.x;
        }
    }

    //Unity Function
    protected override void Update()
    {
        //特殊
        if (m_isExploding)
        {
            // The frame whose accumulated time has reached gravityTime takes the else branch once
            // and ends the phase.
            if (m_gravityTimer < gravityTime)
            {
                m_gravityTimer += GameDataCenter.deltaTime;
                //如果距离大于8米
                if (distanceWithPlayerByHorizontal > 8.0f)
                {
                    //如果玩家再右侧
                    if (isPlayerOnRightside)
                    {
                        // Negative when the player is to the right and positive when to the left,
                        // so the sign points from the player toward the bullet along x; within 8
                        // units no force is applied that frame.
                        m_playerMainController.ApplyForce(-gravityForce, true);
                    }
                    else
                    {
                        m_playerMainController.ApplyForce(gravityForce, true);
                    }
                }

                if (m_spawnSubRockTimer < m_spawnSubRockBulletRate)
                {
                    m_spawnSubRockTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_spawnSubRockTimer = 0.0f;
                    // With the default 0.35 rate and 3-second window, roughly eight rocks are
                    // launched per blast.
                    SpawnSubRockBullet();
                }

                // Rocks are aimed at this bullet, so any active rock within 16 units of it is
                // deactivated on arrival; 16 is the doubled trigger radius.
                for (int i = 0; i < m_enemybulletSubRockList.Length; i++)
                {
                    if (m_enemybulletSubRockList[i].gameObject.activeInHierarchy)
                    {
                        var bossPosition = new Vector2(transform.position.x, transform.position.y);
                        //如果岩石距离爆炸中心小于16米，强制回收
                        if (Vector2.Distance(m_enemybulletSubRockList[i].transform.position, bossPosition) < 16.00f)
                        {
                            m_enemybulletSubRockList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // Passes zero with the false flag when the window ends; OnDisable makes the same
                // call in case the object is put away mid-window.
                m_playerMainController.ApplyForce(0, false);
                m_isExploding = false;
                m_animator.SetBool(m_animatorParameterID_Boom, false);
            }
        }
        else if (m_explodeTimer < 0.25f)
        {
            m_explodeTimer += GameDataCenter.deltaTime;
        }
        else
        {
            // Runs on the first frame after the 0.25-second delay; clearing the latch keeps the
            // blast from repeating once the window ends.
            if (m_isOnceExplode)
            {
                m_animator.SetBool(m_animatorParameterID_Boom, true);
                AudioManager.instance.PlaySound(SoundType.CANO_EarthBulletGravity);
                CameraController.instance.ShakeCamera(CameraShakeType.Vertical, 1, false, 0, gravityTime);
                // Halting keeps the well where it burst while the radius goes from 8 to 16.
                m_rigidbody2D.velocity = Vector2.zero;
                m_circleCollider2D.radius = m_circleColliderRadius * 2.00f;
                m_isOnceExplode = false;
                m_isExploding = true;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        // OnEnable reads this collider, so it depends on Initialize having run first.
        m_circleCollider2D = GetComponent<CircleCollider2D>();

        for (int i = 0; i < m_enemybulletSubRockList.Length; i++)
        {
            m_enemybulletSubRockList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does not call base.OnEnable; it rebuilds this bullet's own state instead.
    /// </summary>
    protected override void OnEnable()
    {
        m_gravityTimer = 0;
        m_explodeTimer = 0;
        m_spawnSubRockTimer = 0;
        m_circleColliderRadius = 8.00f;
        m_circleCollider2D.radius = m_circleColliderRadius;
        m_isExploding = false;
        m_isOnceExplode = true;
        m_cameraCenterPosition = PlayDataCenter.instance.camera.transform.position;
        m_subRockBulletIndex = 0;
        for (int i = 0; i < m_enemybulletSubRockList.Length; i++)
        {
            m_enemybulletSubRockList[i].gameObject.SetActive(false);
        }
    }

    protected override void OnDisable()
    {
        for (int i = 0; i < m_enemybulletSubRockList.Length; i++)
        {
            m_enemybulletSubRockList[i].gameObject.SetActive(false);
        }
        m_playerMainController.ApplyForce(0, false);
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // OnTriggerStay2D repeats this check while the player stays inside, including the
            // enlarged radius during the blast.
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
        else
        {
            // This only fires when m_isOnceExplode is already false, which means after the timed
            // explosion; the flag is left false, so the blast does not fire again.
            if (!m_isOnceExplode && other.gameObject.layer == LayerDataCenter.defaultLayerIndex)
            {
                m_animator.SetBool(m_animatorParameterID_Boom, true);
                AudioManager.instance.PlaySound(SoundType.CANO_EarthBulletGravity);
            }
        }
    }

    protected override void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (!m_playerMainController.isOnBuffer)
            {
                ApplyDamageToPlayer(attackPoint);
            }
        }
    }

    private void SpawnSubRockBullet()
    {
        // Turning the rock off and on restarts it even while in flight, so the slot used longest
        // ago is recycled.
        m_enemybulletSubRockList[m_subRockBulletIndex].gameObject.SetActive(false);

        m_enemybulletSubRockList[m_subRockBulletIndex].gameObject.SetActive(true);

        var offsetX = Random.Range(140.00f, 160.00f);
        var offsetY = -Random.Range(60.00f, 80.00f);
        var bulletPosition = new Vector2(transform.position.x, transform.position.y);
        // Rocks start on the far side of the saved camera centre from the bullet, 60 to 80 units
        // below it. Example: centre x 0, bullet x 50, offsets 150 and 70 give a start at (-150,
        // bulletY - 70). The direction (200, 70) normalises to about (0.944, 0.330), and with
        // gravityForce 100 SetBullet receives about (188.8, 66.1).
        if (m_cameraCenterPosition.x < bulletPosition.x)
        {
            offsetX = -offsetX;
        }

        var rockPosition = new Vector2(m_cameraCenterPosition.x + offsetX,
            bulletPosition.y + offsetY);

        var dir = (bulletPosition - rockPosition).normalized;

        m_enemybulletSubRockList[m_subRockBulletIndex].transform.position = rockPosition;
        m_enemybulletSubRockList[m_subRockBulletIndex].SetBullet(dir.x * gravityForce * 2.00f,
            dir.y * gravityForce * 2.00f);
        // With six slots the seventh shot reuses slot 0.
        m_subRockBulletIndex++;
        if (m_subRockBulletIndex == m_enemybulletSubRockList.Length)
        {
            m_subRockBulletIndex = 0;
        }
    }

    private void _PutBullet()
    {
        // Stops the shake begun at the blast before deactivating, which runs OnDisable.
        CameraController.instance.StopShakeCamera();
        gameObject.SetActive(false);
    }
}

/*
 * A large shadow bullet that, on reaching ground ahead, splits into five reused stand bullets
 * fired in a fan back the way it came, then resets itself. Ground is found each frame by a 12-unit
 * vertical line cast through m_frontHitPos. Initialize instantiates the five children once from a
 * Resources prefab, parents them under the EffectManager and keeps them inactive until a split
 * reuses them.
 */
using UnityEngine;

/// <summary>
/// Boss变化后影子-大弹道
/// </summary>
public class BossBulletVariBig : EnemyBullet {

    private EnemyBullet[] m_enemybulletStandList;

    #region 自定义内嵌属性

    private bool isHitFront {
        get {
            // The segment spans 6 units below to 6 above m_frontHitPos, and the
            // PhysicsLayer.Ground value cast to int is used directly as the layer mask.
            return Physics2D.Linecast(new Vector2(m_frontHitPos.position.x, m_frontHitPos.position.y - 6f),
                                      new Vector2(m_frontHitPos.position.x, m_frontHitPos.position.y + 6f), (int)PhysicsLayer.Ground);
        }
    }

    #endregion

    #region 自定义属性

    [SerializeField]
    [Header("Extra")]
    private Transform m_frontHitPos;

    #endregion

    #region Unity特有方法
    
    protected override void Update() {
        if (isHitFront) {
            m_rigidbody2D.velocity = Vector2.zero;
            for (int i = 0; i < m_enemybulletStandList.Length; i++) {
                // Turning each child off and then on runs its OnDisable and OnEnable, so even a
                // child still in flight restarts its per-enable state.
                m_enemybulletStandList[i].gameObject.SetActive(false);
                m_enemybulletStandList[i].gameObject.SetActive(true);
                m_enemybulletStandList[i].transform.position = this.transform.position;
            }

            // The fan goes back against this bullet's facing, with speeds (160,100), (200,50),
            // (240,0), (200,-50) and (160,-100); moving right, the children all receive faceRight
            // false.
            m_enemybulletStandList[0].SetBullet(!isFaceRight, 160, 100);
            m_enemybulletStandList[1].SetBullet(!isFaceRight, 200, 50);
            m_enemybulletStandList[2].SetBullet(!isFaceRight, 240, 0);
            m_enemybulletStandList[3].SetBullet(!isFaceRight, 200, -50);
            m_enemybulletStandList[4].SetBullet(!isFaceRight, 160, -100);

            // Reset runs in the same frame as the split, so one ground contact gives one fan.
            Reset();
        }
    }

    protected override void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player") && !m_playerMainController.isOnBuffer) {
            //造成伤害
            ApplyDamageToPlayer(attackPoint);
        }
    }
    
    protected override void Initialize() {
        base.Initialize();

        Transform parent = EffectManager.instance.transform;
        //因为此弹道是引导式 故先创建 再动态设置其弹道
        m_enemybulletStandList = new EnemyBullet[5];
        GameObject t_bulletPrefab = Resources.Load("Prefabs/EnemyBullet/BossBulletVariStand") as GameObject;

        // Exactly five children, matching indices 0 to 4 used in Update.
        for (int i = 0; i < 5; i++) {
            GameObject t_bulletObject = Instantiate(t_bulletPrefab) as GameObject;
            // The prefab must carry an EnemyBullet component for SetBullet to be called on it.
            m_enemybulletStandList[i] = t_bulletObject.GetComponent<EnemyBullet>();
            m_enemybulletStandList[i].transform.parent = parent;
            m_enemybulletStandList[i].transform.position = Vector2.zero;
            m_enemybulletStandList[i].gameObject.SetActive(false);
        }
    }

    #endregion
}

/*
 * A charged ice attack that works through a set of pooled spike bullets it owns as children.
 * Initialize creates one spike from the prefab per array slot and parents it here. SetBullet hides
 * this object's own sprite and collider and starts a coroutine that activates and fires the spikes
 * at their spawn points in staggered groups. Update returns the attack to the pool once every
 * spike it checks is inactive, and PutBullet deactivates all spikes, so the spikes live and die
 * with this bullet. Water makes the bullet rise, an enemy takes charged damage, and ground stops
 * it and re-fires the first spike there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletIceCharged : Bullet {

    bool m_isInWater;
    float m_risingSpeed;
    Vector2 m_bottomLeftPos;
    Vector2 m_bottomRightPos;
    [SerializeField] SpriteRenderer m_spriteRenderer;
    public Collider2D m_collider2D;
    [Header ("Additional Reference")]
    [SerializeField] Transform[] m_spawnIceSpikePosList = new Transform[4];
    [SerializeField] Bullet[] m_bulletIceSpikeList = new Bullet[4];
    void Update () {
        if (m_isInWater) {
            if (m_risingSpeed < 100) {
                // Uses the same self-proportional growth as the uncharged shot but with a factor
                // of 1.35: at 20 with a 1/60 s frame it adds 0.45. Only y is overridden, and x
                // keeps its current value.
                m_risingSpeed += m_risingSpeed * GameDataCenter.deltaTime * 1.35f;
            }
            m_rigidbody2D.velocity = new Vector2 (m_rigidbody2D.velocity.x, m_risingSpeed);
        }
        // The spikes deactivate themselves, so once none of the checked spikes is active the whole
        // attack goes back to the pool.
        if (!m_bulletIceSpikeList[0].gameObject.activeInHierarchy &&
            !m_bulletIceSpikeList[1].gameObject.activeInHierarchy &&
            !m_bulletIceSpikeList[2].gameObject.activeInHierarchy &&
            !m_bulletIceSpikeList[3].gameObject.activeInHierarchy &&
            !m_bulletIceSpikeList[4].gameObject.activeInHierarchy) {
            PutBullet ();
        }
    }

    void OnDisable () {
        // Restores the gravity scale because ground contact sets it to 0.
        m_rigidbody2D.gravityScale = 1;
        transform.localPosition = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.CompareTag ("Water")) {
            m_isInWater = true;
        } else if (other.gameObject.layer == Layer.Enemy) {
            int instanceID = other.transform.GetInstanceID ();
            PlayDataCenter.instance.ApplyDamageToEnemy (instanceID, damage, WeaponType.Ice);
            PutBullet ();
        }
        else if (other.gameObject.layer == Layer.Ground) {
            m_rigidbody2D.velocity = Vector2.zero;
            m_rigidbody2D.gravityScale = 0;
            // Builds an 8-unit horizontal segment centred on the bullet at its current height.
            m_bottomLeftPos = new Vector2 (transform.position.x - 4, transform.position.y);
            m_bottomRightPos = new Vector2 (transform.position.x + 4, transform.position.y);
            // The spike is re-fired only if that segment crosses a collider on the Ground layer.
            if (Physics2D.Linecast (m_bottomLeftPos, m_bottomRightPos, 1 << Layer.Ground)) {
                m_bulletIceSpikeList[0].gameObject.SetActive (true);
                m_bulletIceSpikeList[0].transform.position = transform.position;
                // Hides the bullet's own body again so only the spike is seen.
                m_collider2D.enabled = false;
                m_spriteRenderer.enabled = false;
                AudioManager.instance.PlaySound (SoundType.FX_IceBrokenBigger);
            }
        }
    }

    void OnTriggerExit2D (Collider2D other) {
        if (other.CompareTag ("MainCamera")) {
            PutBullet ();
        }
    }

    public override void SetBullet (bool faceright, float xSpeed, float ySpeed) {
        // 置空
        SetAllIceSpikeActive (false);
        if (faceright) {
            transform.localScale = new Vector2 (1f, 1f);
        } else {
            transform.localScale = new Vector2 (-1f, 1f);
        }
        m_risingSpeed = 20;
        // The bullet's own sprite and collider are turned off; what is seen and what hits are the
        // spikes.
        m_collider2D.enabled = false;
        m_spriteRenderer.enabled = false;
        SpawnIceSpike ();
    }

    public override void PutBullet () {
        // Because the spikes are deactivated here, every return to the pool also ends any spike
        // still flying.
        SetAllIceSpikeActive (false);
        m_weaponDataCenter.PutBullet (this, WeaponType.Ice, true);
    }

    void _Broken () {
        GameObject effect = EffectManager.instance.GetEffect (EffectType.IceBroken);
        // Places the effect 24 units above the bullet.
        effect.transform.position = new Vector2 (transform.position.x, transform.position.y + 24f);
        effect.SetActive (true);
        PutBullet ();
        AudioManager.instance.PlaySound (SoundType.FX_IceBroken);
    }

    protected override void Initialize () {
        base.Initialize ();
        damage = m_weaponDataCenter.iceAttribute.chargedDamage;
        // The spike prefab is loaded from Resources, and each array slot gets its own instance.
        GameObject original = Resources.Load ("Prefabs/Bullet/IceSpike") as GameObject;
        for (int i = 0; i < m_bulletIceSpikeList.Length; i++) {
            GameObject bulletGameObject = Object.Instantiate (original) as GameObject;
            m_bulletIceSpikeList[i] = bulletGameObject.GetComponent<Bullet> ();
            // Parented here and zeroed, so each spike starts at this bullet's origin.
            m_bulletIceSpikeList[i].transform.parent = transform;
            m_bulletIceSpikeList[i].transform.localPosition = Vector2.zero;
            m_bulletIceSpikeList[i].gameObject.SetActive (false);
        }
        SetAllIceSpikeActive (false);
        gameObject.SetActive (false);
    }

    void SpawnIceSpike () { // 依次生成五发冰刺
        StartCoroutine (SpawnIceSpikeCoroutine ());
    }

    void SetAllIceSpikeActive (bool active) {
        for (int i = 0; i < m_bulletIceSpikeList.Length; i++) {
            m_bulletIceSpikeList[i].gameObject.SetActive (active);
        }
    }

    IEnumerator SpawnIceSpikeCoroutine () {
        // Turns the spike off and then on so that one already active restarts, running its disable
        // and enable handlers before SetBullet.
        m_bulletIceSpikeList[0].gameObject.SetActive (false);
        m_bulletIceSpikeList[0].gameObject.SetActive (true);
        m_bulletIceSpikeList[0].SetBullet (isFaceRight, 0f, 0f);
        m_bulletIceSpikeList[0].transform.position = m_spawnIceSpikePosList[0].position;

        // Waits 0.05 s of scaled game time between groups: index 0 fires alone, then 1 and 2, then
        // 3 and 4.
        yield return new WaitForSeconds (0.05f);

        m_bulletIceSpikeList[1].gameObject.SetActive (false);
        m_bulletIceSpikeList[1].gameObject.SetActive (true);
        m_bulletIceSpikeList[1].SetBullet (isFaceRight, 0f, 0f);
        m_bulletIceSpikeList[1].transform.position = m_spawnIceSpikePosList[1].position;

        m_bulletIceSpikeList[2].gameObject.SetActive (false);
        m_bulletIceSpikeList[2].gameObject.SetActive (true);
        m_bulletIceSpikeList[2].SetBullet (isFaceRight, 0f, 0f);
        m_bulletIceSpikeList[2].transform.position = m_spawnIceSpikePosList[2].position;

        yield return new WaitForSeconds (0.05f);

        m_bulletIceSpikeList[3].gameObject.SetActive (false);
        m_bulletIceSpikeList[3].gameObject.SetActive (true);
        m_bulletIceSpikeList[3].SetBullet (isFaceRight, 0f, 0f);
        m_bulletIceSpikeList[3].transform.position = m_spawnIceSpikePosList[3].position;

        m_bulletIceSpikeList[4].gameObject.SetActive (false);
        m_bulletIceSpikeList[4].gameObject.SetActive (true);
        m_bulletIceSpikeList[4].SetBullet (isFaceRight, 0f, 0f);
        m_bulletIceSpikeList[4].transform.position = m_spawnIceSpikePosList[4].position;
    }
}

/*
 * Carries a platform along a list of waypoints at a constant speed, looping through them and
 * optionally switching to a reversing mode after each pass. OnUpdate picks MoveAsForward or
 * MoveAsReverse from m_isReversing. Each one steps toward paths[index] and advances the index on
 * arrival. Touching players are either parented so they ride along or, on spike rails, hurt.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlatformRail : Mechanism
{
    [SerializeField] private float speed = 50;
    [Header("Main Attribute")]
    [SerializeField] private bool m_isSpike;
    [SerializeField]
    bool isReverse;
    /// <summary>
    /// Start Postion Index
    /// </summary>
    [SerializeField]
    [Tooltip("Start Postion Index")]
    int index;

    [Header("Reference Paths Position")]
    [SerializeField] Transform[] paths;

    [Header("Reference Object")]
    [SerializeField] SpriteRenderer m_spriteRenderer;

    bool m_isReversing;
    float m_deltaDistance;
    Vector3 m_deltaPos;

    /// <summary>
    /// The starting waypoint is saved by Initialize, so Reset can restore both the position and the
    /// index.
    /// </summary>
    int m_spawnIndex;
    
    protected override void OnUpdate()
    {
        if (m_isReversing)
        {
            MoveAsReverse();
        }
        else
        {
            MoveAsForward();
        }
    }

    void MoveAsReverse()
    {
        // The unit direction toward the current waypoint is recomputed each frame from the current
        // position.
        m_deltaPos = Vector3.Normalize(paths[index].position - transform.transform.position);

        if (index < paths.Length)
        {
            transform.Translate(m_deltaPos * GameDataCenter.deltaTime * speed);
            m_deltaDistance = Vector3.Distance(transform.position, paths[index].position);

            // Arrival is when the remaining distance is under one frame's travel; speed 50 and
            // deltaTime 0.02 give 1 unit. The position then snaps to the waypoint.
            if (m_deltaDistance < GameDataCenter.deltaTime * speed)
            {
                transform.position = paths[index].position;
                index--;
                // The index wraps from below 0 to the last waypoint. Landing on index 0 with
                // isReverse set switches back to forward mode.
                index = index < 0 ? paths.Length - 1 : index;

                if(index == 0 && isReverse == true)
                {
                    //正逆行
                    m_isReversing = false;
                }
            }
        }
    }

    void MoveAsForward()
    {
        m_deltaPos = Vector3.Normalize(paths[index].position - transform.transform.position);

        if (index < paths.Length)
        {
            transform.Translate(m_deltaPos * GameDataCenter.deltaTime * speed);
            m_deltaDistance = Vector3.Distance(transform.position, paths[index].position);

            if (m_deltaDistance < GameDataCenter.deltaTime * speed)
            {
                transform.position = paths[index].position;
                index++;
                // With three waypoints the index runs 0, 1, 2 and then wraps to 0. When isReverse
                // is set, the wrap also switches to reversing mode, whose next target is paths[0]
                // before it steps down to 2 and then 1.
                index = index == paths.Length ? 0 : index;

                if (index == 0 && isReverse == true)
                {
                    //逆行
                    m_isReversing = true;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only players with no parent are handled, so a player already parented elsewhere is
        // ignored.
        if(col.CompareTag("Player") == true && col.transform.parent == null)
        {
            if (m_isSpike == true)
            {
                //若是受傷時，則端掉物體
                if (m_player.isOnBuffer == false)
                {
                    // Damage is applied only while the player's isOnBuffer flag is clear, and
                    // setting it here keeps repeated contacts from stacking damage while it stays
                    // set.
                    m_player.isOnHurt = true;
                    m_player.isOnBuffer = true;
                    m_player.ApplyDamage(8);
                }
            }
            else
            {
                col.transform.parent = transform;
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        // Spike rails never parent the player, so there is nothing to detach.
        if (m_isSpike == true)          //注意: 若是尖刺類物品，則 return;
            return;

        if (col.CompareTag("Player") == true && col.transform.parent == transform)
        {
            col.transform.parent = null;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        // The platform starts on the waypoint chosen by the serialized index.
        transform.position = paths[index].position;
        m_spawnIndex = index;
    }
    public override void Reset()
    {
        base.Reset();
        transform.position = paths[m_spawnIndex].position;
        m_isReversing = false;
        index = m_spawnIndex;
        isEnable = false;
        m_spriteRenderer.enabled = false;
    }
    public override void Spawn()
    {
        base.Spawn();
        isEnable = true;
        m_spriteRenderer.enabled = true;
    }
}

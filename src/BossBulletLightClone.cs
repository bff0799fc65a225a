/*
 * Moves a light clone driven by its animator. In the Jump or Drop state it waits for ground, then
 * switches to Move and is launched in its facing direction at 120. While moving it vanishes when a
 * short vertical line at m_shotPos meets the default layer. Touching the player makes it vanish
 * and freezes it in place instead of damaging the player. OnDisable rebinds the animator and
 * restores gravity so a pooled clone starts fresh.
 */
using UnityEngine;

public class BossBulletLightClone : EnemyBullet
{
    //Refer Component
    [Header("Refer Position")]
    [SerializeField] private Transform m_bottomPos;
    [SerializeField] private Transform m_shotPos;
    public Animator animator;

    //Base Component
    private bool m_isDisppear;
    private AnimatorStateInfo m_animatorStateInfo;
    private readonly int m_animatorParameter_Jump = Animator.StringToHash("Jump");
    private readonly int m_animatorParameter_Move = Animator.StringToHash("Move");
    private readonly int m_animatorParameter_Disppear = Animator.StringToHash("Disppear");

    private readonly string m_animatorStateInfoName_Move = "Move";
    private readonly string m_animatorStateInfoName_Jump = "Jump";
    private readonly string m_animatorStateInfoName_Drop = "Drop";

    //Property

    public bool isOnGround
    {
        get
        {
            // A 20-unit segment across the bottom marker, against the default layer only.
            return Physics2D.Linecast(new Vector2(m_bottomPos.position.x - 10, m_bottomPos.position.y),
                new Vector2(m_bottomPos.position.x + 10, m_bottomPos.position.y),
                1 << LayerDataCenter.defaultLayerIndex);
        }
    }

    protected bool isHitFront
    {
        get
        {
            // A 12-unit vertical segment through m_shotPos, so only geometry at the shot point
            // counts as blocking.
            return Physics2D.Linecast(new Vector2(m_shotPos.position.x, m_shotPos.position.y - 6),
                new Vector2(m_shotPos.position.x, m_shotPos.position.y + 6),
                1 << LayerDataCenter.defaultLayerIndex);
        }
    }

    //Unity Function
    protected override void Update()
    {
        if (m_isDisppear)
        {
            // Once disappearing, state checks stop until OnEnable clears the flag.
            return;
        }
        // The checks below go by the current state name on layer 0, not by parameters set earlier.
        m_animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Move))
        {
            if (isHitFront)
            {
                m_isDisppear = true;
                animator.SetTrigger(m_animatorParameter_Disppear);
            }
        }
        else if (m_animatorStateInfo.IsName(m_animatorStateInfoName_Jump) ||
            m_animatorStateInfo.IsName(m_animatorStateInfoName_Drop))
        {
            if (isOnGround)
            {
                animator.SetBool(m_animatorParameter_Jump, false);
                animator.SetBool(m_animatorParameter_Move, true);
                // The animator changes state on a later update, so this block can run on more than
                // one frame while still in Jump or Drop with ground below.
                SetBullet(isFaceRight, 120);
            }
        }
    }

    protected override void OnEnable()
    {
        m_isDisppear = false;
    }

    protected override void OnDisable()
    {
        animator.Rebind();
        // Undoes the zero gravity set on player contact.
        m_rigidbody2D.gravityScale = 1f;
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            animator.SetTrigger(m_animatorParameter_Disppear);
            m_isDisppear = true;
            // Gravity and velocity are zeroed so the vanishing clone hangs where it touched the
            // player.
            m_rigidbody2D.gravityScale = 0f;
            m_rigidbody2D.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Empty like ReboundBullet below, so overlapping does nothing and shields do not bounce the
    /// clone.
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D other)
    { }

    protected override void ReboundBullet()
    { }

    private void _ResetBullet()
    {
        Reset();
    }
}

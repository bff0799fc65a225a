/*
 * Moves a tadpole enemy along surfaces while on screen by casting two short lines against the
 * Ground layer each frame. One line runs across its bottom to find ground, and one runs vertically
 * in front of it to find a wall. The results pick one of three moves, walking, climbing diagonally
 * or dropping, and set the sprite child's scale and the animator's Vertical flag. Its extra
 * character collider is turned off during the gravity state and back on when that state ends or
 * the enemy resets.
 */
using UnityEngine;

public class EnemyTadpole : Enemy
{
    [Header("Extra Reference Object")]
    [SerializeField]
    private Collider2D m_characterCollider2D;

    [SerializeField]
    [Header("Extra")]
    private float m_moveSpeed = 100f;

    private bool m_isHorizontalMove;

    private Vector2 m_bottomPositionLeft;
    private Vector2 m_bottomPositionRight;

    private Vector2 m_frontPositionUp;
    private Vector2 m_frontPositionDown;

    private bool m_isDetectGround;
    private bool m_isDetectWall;

    private readonly int m_animatorParameterID_Vertical = Animator.StringToHash("Vertical");

    /// <summary>
    /// Applied to the sprite child only, leaving the root transform's scale alone.
    /// </summary>
    private Vector3 m_theScaleOfSpriteRenderer = new Vector3(1f, 1f, 1f);

    protected override void OnNoneState()
    {
        if (isInScreen)
        {
            if (m_theScaleOfSpriteRenderer.y > 0f)
            {
                m_bottomPositionLeft = new Vector2(m_bottomPos.position.x - 8.5f, m_bottomPos.position.y);
                m_bottomPositionRight = new Vector2(m_bottomPos.position.x + 8.5f, m_bottomPos.position.y);
            }
            else
            {
                m_bottomPositionLeft = new Vector2(m_topPos.position.x - 8.5f, m_topPos.position.y);
                m_bottomPositionRight = new Vector2(m_topPos.position.x + 8.5f, m_topPos.position.y);
            }
            
            m_bottomPositionLeft = new Vector2(m_bottomPos.position.x - 8.5f, m_bottomPos.position.y);
            m_bottomPositionRight = new Vector2(m_bottomPos.position.x + 8.5f, m_bottomPos.position.y);

            // Ground probe: a 17-unit horizontal line through m_bottomPos.
            m_isDetectGround = Physics2D.Linecast(m_bottomPositionLeft, m_bottomPositionRight, 1 << Layer.Ground);

            m_frontPositionUp = new Vector2(m_shotPos.position.x, m_shotPos.position.y + 8f);
            m_frontPositionDown = new Vector2(m_shotPos.position.x, m_shotPos.position.y - 8f);
            // Wall probe: a 16-unit vertical line centred on m_shotPos.
            m_isDetectWall = Physics2D.Linecast(m_frontPositionUp, m_frontPositionDown, 1 << Layer.Ground);

            // With no wall and ground below, it walks at m_moveSpeed in the facing direction with
            // normal sprite scale.
            if (!m_isDetectWall && m_isDetectGround)
            {
                m_theScaleOfSpriteRenderer.x = 1f;
                m_theScaleOfSpriteRenderer.y = 1f;

                if (isFaceRight)
                {
                    m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);
                }

                m_animator.SetBool(m_animatorParameterID_Vertical, false);
            }
            else if (m_isDetectWall)
            {
                // A wall ahead takes priority over ground: the tadpole moves forward and up at
                // equal speeds, for example (100, 100) facing right, with the Vertical animation.
                if (isFaceRight)
                {
                    m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_moveSpeed);
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_moveSpeed);
                }

                m_theScaleOfSpriteRenderer.x = 1f;
                m_theScaleOfSpriteRenderer.y = 1f;
                m_animator.SetBool(m_animatorParameterID_Vertical, true);
            }
            else if (!m_isDetectGround)
            {
                // With neither wall nor ground, it falls straight down at m_moveSpeed with the
                // sprite flipped on both axes.
                m_rigidbody2D.velocity = new Vector2(0f, -m_moveSpeed);
                m_theScaleOfSpriteRenderer.y = -1f;
                m_theScaleOfSpriteRenderer.x = -1f;

                m_animator.SetBool(m_animatorParameterID_Vertical, true);
            }

            // Applied every frame, so the branch taken this frame decides the sprite's
            // orientation.
            m_spriteRenderer.transform.localScale = m_theScaleOfSpriteRenderer;
        }
    }

    private void UpdateBehaviour()
    {
    }

    private void BehavourHorizontal()
    {
        if( isFaceRight )
        {
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, 0f);
        }
        else
        {
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, 0f);
        }

        m_frontPositionUp = new Vector2(m_shotPos.position.x, m_bottomPos.position.y + 7.5f);
        m_frontPositionDown = new Vector2(m_shotPos.position.x, m_bottomPos.position.y - 7.5f);
        m_isDetectWall = Physics2D.Linecast(m_frontPositionUp, m_frontPositionDown, 1 << Layer.Ground);
    }

    public override void StartGravityState(Vector2 target, float range)
    {
        base.StartGravityState(target, range);
        // Disabled so the character collider takes no part while the gravity state runs.
        m_characterCollider2D.enabled = false;
    }

    public override void EndGravityState()
    {
        base.EndGravityState();
        m_characterCollider2D.enabled = true;
    }

    public override void Reset()
    {
        base.Reset();
        // Re-enabled in case the enemy was reset during a gravity state.
        m_characterCollider2D.enabled = true;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyTadpole;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyTadpole = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

using UnityEngine;

/// <summary>
/// Enemy rushroom is the enemy behaviour that want to killing player
/// this enemy type has 3 transitions which assets are idle, stand and move
/// </summary>
public class EnemyRushroom : Enemy
{
    /// <summary>
    /// The move timer
    /// </summary>
    private float m_moveTimer;
    /// <summary>
    /// The enemy move speed
    /// </summary>
    [Header("Extra Attribute")]
    [SerializeField]
    private float m_moveSpeed = 80f;
    /// <summary>
    /// The enemy jump speed
    /// </summary>
    [SerializeField]
    private float m_jumpSpeed = 300f;
    /// <summary>
    /// The enemy will just jump or moving, so this will tell how long that enemy will move
    /// </summary>
    [SerializeField]
    private float m_moveTime = 1.5f;
    /// <summary>
    /// The animator state information
    /// </summary>
    private AnimatorStateInfo m_animatorStateInfo;
    /// <summary>
    /// The animator id for "Move" transition parameter
    /// </summary>
    private readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    /// <summary>
    /// The animator id for "Hide" transition parameter
    /// </summary>
    private readonly int m_animatorParameterID_Hide = Animator.StringToHash("Hide");
    /// <summary>
    /// The animator id for "Show" transition paramter
    /// </summary>
    private readonly int m_animatorParameterID_Show = Animator.StringToHash("Show");
    /// <summary>
    /// The animator state information name for "Idle" parameter
    /// </summary>
    private readonly string m_animatorStateInfoName_Idle = "Idle";
    /// <summary>
    /// The animator information for "Stand" parameter
    /// </summary>
    private readonly string m_animatorStateInfoName_Stand = "Stand";
    /// <summary>
    /// The animator information for "Move" parameter
    /// </summary>
    private readonly string m_animatorStateInfoName_Move = "Move";

    #region ENEMY METHOD

    /// <summary>
    /// Called when behaviour type is none
    /// </summary>
    protected override void OnNoneState()
    {
        // The state info is read once per frame from layer 0 and used by every check below.
        m_animatorStateInfo = m_animator.GetCurrentAnimatorStateInfo (0);
        if (distanceWithTargetByRange < m_detectionRange)
        {
            // In Idle the timer counts up to m_moveTime while the player is in range, then the
            // Show trigger makes the mushroom pop up.
            if (m_animatorStateInfo.IsName (m_animatorStateInfoName_Idle))
            {
                if (m_moveTimer < m_moveTime)
                {
                    m_moveTimer += GameDataCenter.deltaTime;
                }
                else
                {
                    m_animator.SetTrigger (m_animatorParameterID_Show);
                    m_moveTimer = 0;
                    // The layer goes to 15 when shown and back to 0 when hidden, so the layer
                    // differs between the surfaced and hidden states.
                    gameObject.layer = Layer.Enemy;
                }
            }
            // While in Stand the upward leap and the Move bool are set again each frame until the
            // animator leaves Stand.
            if (m_animatorStateInfo.IsName (m_animatorStateInfoName_Stand))
            {
                LookToTarget ();
                if (isFaceRight)
                {
                    m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_jumpSpeed);
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_jumpSpeed);
                }
                m_animator.SetBool (m_animatorParameterID_Move, true);
            }
        }

        // The Move branch is outside the range check, so a hop sequence already started finishes
        // even if the player leaves range.
        if (m_animatorStateInfo.IsName (m_animatorStateInfoName_Move))
        {
            if (m_moveTimer < m_moveTime)
            {
                m_moveTimer += GameDataCenter.deltaTime;
                if (isFaceRight)
                {
                    m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
                }
                else
                {
                    m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
                }
                // The ground check runs only while falling or level; when rising isOnGround is
                // forced false so the launch frame does not count as landing.
                if (m_rigidbody2D.velocity.y <= 0)
                {
                    // The linecast runs one unit to the right along the bottom point against layer
                    // mask 256.
                    isOnGround = Physics2D.Linecast(m_bottomPos.position, new Vector2(m_bottomPos.position.x + 1, m_bottomPos.position.y), 1 << Layer.Ground);
                }
                else
                {
                    isOnGround = false;
                }

                // Each landing during the move time triggers a new hop toward the player.
                if (isOnGround)
                {
                    LookToTarget ();
                    if (isFaceRight)
                    {
                        m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_jumpSpeed);
                    }
                    else
                    {
                        m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_jumpSpeed);
                    }
                }
            }
            else
            {
                // After m_moveTime no new hops start; the mushroom waits for the current hop to
                // land before hiding.
                if (m_rigidbody2D.velocity.y <= 0)
                {
                    isOnGround = Physics2D.Linecast(m_bottomPos.position, new Vector2(m_bottomPos.position.x + 1, m_bottomPos.position.y), 1 << Layer.Ground);
                }
                else
                {
                    isOnGround = false;
                }
                if (isOnGround)
                {
                    m_rigidbody2D.velocity = Vector2.zero;
                    m_animator.SetBool (m_animatorParameterID_Move, false);
                    m_animator.SetTrigger (m_animatorParameterID_Hide);
                    gameObject.layer = Layer.Default;
                    // The timer is shared by the Idle wait and the move phase, so it restarts from
                    // 0 here for the next Idle wait.
                    m_moveTimer = 0;
                }
            }
        }
    }
    /// <summary>
    /// Initialize this object on it's first appereance
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
    }
    /// <summary>
    /// Reset this object when it's dead, it will repooled back to enemy manager
    /// so it can be spawn again when player arrive the spawn pos of the enemy
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_animator.Rebind();
        // Starting the timer at m_moveTime lets a reset mushroom pop up on the first in-range Idle
        // frame instead of waiting.
        m_moveTimer = m_moveTime;
    }
    /// <summary>
    /// Spawn the object on screen
    /// </summary>
    public override void Spawn()
    {
        base.Spawn();
        // A spawned mushroom starts on layer 0, the same layer it uses when hidden.
        gameObject.layer = Layer.Default;
    }
    /// <summary>
    /// Initialize the value of m_hasDefeated
    /// </summary>
    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyRushroom;
    }
    /// <summary>
    /// Check this achievemnet and tell the achievement that we completed thyis sectio
    /// </summary>
    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyRushroom = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
    #endregion
}

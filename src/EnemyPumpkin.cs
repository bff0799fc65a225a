using UnityEngine;

/// <summary>
/// ENEMY TYPE : PUMPKIN.
/// </summary>
/// <remarks>
/// 이 적은 처음에 땅 속에 몸을 숨기고 있습니다.<br/>
/// 플레이어가 적의 감지 범위 안에 들어오면 땅에서 몸을 빼고, 잠깐 대기한 후 바라보는 방향으로 점프합니다.<br/>
/// 착지한 다음에는 바라보는 방향으로 계속 달립니다.
/// </remarks>
public class EnemyPumpkin : Enemy
{
    #region Reference Object
    [Header("Reference Object")]
    [SerializeField] Transform m_bottomPos2;                    // 땅에 닿았는지 감지하기 위해 Bottom Position에서 그어지는 선의 끝 지점
    #endregion

    #region Extra Attribute
    [Header("Extra Attribute")]
    [SerializeField] float m_moveSpeed = 100;                   // 적 이동 속도
    [SerializeField] float m_jumpSpeed = 350;                   // 적이 점프하는 Y축 속도
    #endregion

    #region Private
    int m_behaviourIndex;                                       // 호박의 행동지표
    float m_behaviourTimer;                                     // 행동의 변화를 조절하는 타이머
    #endregion

    #region Animator Parameter ID
    readonly int m_animatorParameterID_Spawn = Animator.StringToHash("Spawn");
    readonly int m_animatorParameterID_Jump = Animator.StringToHash("Jump");
    readonly int m_animatorParameterID_Move = Animator.StringToHash("Move");
    #endregion

    #region Override
    /// <summary>
    /// Steps through the behaviours in order from 0 to 4. Any other index does nothing.
    /// </summary>
    protected override void OnNoneState()
    {
        switch (m_behaviourIndex)
        {
            case 0:
                Behaviour0();
                break;
            case 1:
                Behaviour1();
                break;
            case 2:
                Behaviour2();
                break;
            case 3:
                Behaviour3();
                break;
            case 4:
                Behaviour4();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 적이 Player와의 거리를 감지하고 땅에 숨어있기.
    /// </summary>
    private void Behaviour0()
    {
        // Physics sleeps every frame until the player is detected, so the buried pumpkin does not
        // move or fall.
        m_rigidbody2D.Sleep();
        if (distanceWithTargetByRange < m_detectionRange)   // 만약 플레이어와의 거리가 적이 감지하는 범위 내에 있다면
        {
            m_rigidbody2D.WakeUp();                           // 물리 연산 재개
            m_behaviourIndex++;
        }
    }

    /// <summary>
    /// 적이 땅 위에 닿았는지 확인.
    /// </summary>
    private void Behaviour1()
    {
        // Checks for ground along the line from m_bottomPos to m_bottomPos2. Only the layers in
        // mask 256 count.
        isOnGround = Physics2D.Linecast(m_bottomPos.position, m_bottomPos2.position, 1 << Layer.Ground); // 적이 땅 위에 닿았을 시
        if (isOnGround == true)
        {
            m_behaviourIndex++;
        }
    }

    /// <summary>
    /// 적이 땅 위에서 잠깐 대기하다가 점프.
    /// </summary>
    private void Behaviour2()
    {
        // Waits about 0.05 s on the ground before jumping.
        if (m_behaviourTimer < 0.05f)
        {
            m_behaviourTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_behaviourTimer = 0;
            m_behaviourIndex++;

            // The jump velocity uses the facing direction at this moment. It does not turn toward
            // the player.
            m_animator.SetTrigger(m_animatorParameterID_Spawn);
            m_animator.SetBool(m_animatorParameterID_Jump, true);

            // 바라보는 방향으로 점프.
            if (isFaceRight == true)
                m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_jumpSpeed);
            else
                m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_jumpSpeed);
        }
    }

    /// <summary>
    /// 적이 바라보는 방향으로 점프 중.
    /// </summary>
    private void Behaviour3()
    {
        isOnGround = Physics2D.Linecast(m_bottomPos.position, m_bottomPos2.position, 1 << Layer.Ground);
        // Keeps the Jump animation on while airborne and turns it off on landing.
        m_animator.SetBool(m_animatorParameterID_Jump, !isOnGround);
        if (isOnGround == true)
        {
            // After landing the pumpkin runs in one direction with no limit points and never
            // turns.
            m_behaviourIndex++;
        }
    }

    /// <summary>
    /// 적이 바라보는 방향으로 계속 이동.
    /// </summary>
    private void Behaviour4()
    {
        m_animator.SetBool(m_animatorParameterID_Move, true);
        if (isFaceRight == true)
            m_rigidbody2D.velocity = new Vector2(m_moveSpeed, m_rigidbody2D.velocity.y);
        else
            m_rigidbody2D.velocity = new Vector2(-m_moveSpeed, m_rigidbody2D.velocity.y);
    }

    public override void Reset()
    {
        base.Reset();
        m_animator.Rebind();
        // Setting the index back to 0 makes the pumpkin bury itself and wait for detection again.
        m_behaviourIndex = 0;
        m_behaviourTimer = 0;
    }
    #endregion
}

/*
 * Runs a snow fly enemy that waits hidden until the target comes within horizontal detection
 * range. It then shows itself, rises at 180 to a height marker, hovers for 0.5 seconds and dives
 * in a straight line toward the player's center. Reset stops it and sets the behaviour index to 1.
 * A trigger exit from Snow or Quicksand while rising plays a splash on the ground beneath.
 */
using System.Resources;
using UnityEngine;

public class EnemySnowfly : Enemy
{
    [SerializeField]
    [Header("Additional Reference Object")]
    private Transform m_topLimitHeightPos;

    /// <summary>
    /// 1 waiting, 2 rising, 3 hovering, 4 diving launch, 5 diving; OnNoneState does nothing for 0
    /// or 5.
    /// </summary>
    private int m_behaviourIndex;

    [Header("Additional Attribute")]
    [SerializeField]
    private float m_speed = 100f;

    private float m_stayTimer;

    protected override void OnNoneState()
    {
        switch (m_behaviourIndex)
        {
            case 0: break;
            case 1:
                Behaviour1();
                break;
            case 2:
                Behaviour2();
                break;
            case 3: Behaviour3(); break;
            case 4:
                Behaviour4();
                break;
            case 5: break;
        }
    }

    private void Behaviour0()
    {

    }

    private void Behaviour1()
    {
        // Uses only the horizontal distance, so the height difference does not matter; until the
        // target is in range, isVisible is set false every frame.
        if (distanceWithTargetByHorizontal < m_detectionRange)
        {
            isVisible = true;
            LookToTarget();
            AudioManager.instance.PlaySound(SoundType.ENEMY_MechantFly);
            m_behaviourIndex = 2;
        }
        else
        {
            isVisible = false;
        }
    }

    private void Behaviour2()
    {
        // Compares the transform's y, not the center, with the marker.
        if (transform.position.y < m_topLimitHeightPos.position.y)
        {
            m_rigidbody2D.velocity = new Vector2(0f, 180f);
        }
        else
        {
            m_rigidbody2D.velocity = Vector2.zero;
            m_behaviourIndex = 3;
        }
    }

    private void Behaviour3()
    {
        if (m_stayTimer < 0.5f)
        {
            m_stayTimer += GameDataCenter.deltaTime;
        }
        else
        {
            m_stayTimer = 0f;
            m_behaviourIndex = 4;
        }
    }

    private void Behaviour4()
    {
        LookToTarget();
        AudioManager.instance.PlaySound(SoundType.ENEMY_Geroge);
        m_animator.SetTrigger("Attack");
        // The direction is computed once. In state 5 the velocity is not reapplied, so the dive
        // keeps heading where the player's center was at this moment.
        Vector2 direction = (m_playerMainController.centerPosition - centerPosition).normalized;
        m_rigidbody2D.velocity = direction * m_speed;
        m_behaviourIndex = 5;
    }

    private void Behaviour5()
    {
        if (centerPosition.y < m_spawnPos.y)
        {
            Reset();
        }
    }

    /// <summary>
    /// Empty override, so the base class's enter handling does not run for this enemy.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D other)
    {
        
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Snow"))
        {
            // Splashes only when leaving the surface while moving upward faster than 1.
            if (m_rigidbody2D.velocity.y > 1f)
            {
                var posTarget = Vector2.zero;
                // Casts from the center toward the spawn point against the Ground layer. The
                // splash goes at the hit y under the current x, and nothing plays when the line
                // hits no ground.
                var result = Physics2D.Linecast(centerPosition, m_spawnPos, 1 << Layer.Ground);
                {
                    if (result)
                    {
                        posTarget = new Vector2(centerPosition.x, result.point.y);
                        EffectManager.instance.PlayEffect(EffectType.SnowSplash, posTarget);
                    }
                }
            }
        }
        else if (other.CompareTag("Quicksand"))
        {
            if (m_rigidbody2D.velocity.y > 1f)
            {
                var posTarget = Vector2.zero;
                var result = Physics2D.Linecast(centerPosition, m_spawnPos, 1 << Layer.Ground);
                {
                    if (result)
                    {
                        posTarget = new Vector2(centerPosition.x, result.point.y);
                        EffectManager.instance.PlayEffect(EffectType.SandSplash, posTarget);
                    }
                }
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
        m_rigidbody2D.velocity = Vector2.zero;
        m_behaviourIndex = 1;

        m_animator.Rebind();

        // Clearing the hover timer gives the next cycle the full 0.5 hover.
        m_stayTimer = 0f;
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemySnowfly;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemySnowfly = true;
        AchievementHandler.instance.SaveAchievementStats();
        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
}

/*
 * Hides on the ground until the target comes within horizontal detection range, then hops straight
 * up again each time it lands. OnNoneState switches every frame between a hidden pose tagged
 * Shield and an exposed, hopping pose. ApplyDamage reads that tag, so while the mushroom is hidden
 * only Light weapons get through. Reset puts it back in the hidden animation, and a first defeat
 * feeds the shared all-enemy-types achievement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ENEMY TYPE : MUSHROOM.
/// </summary>
/// <remarks>
/// 이 적은 평소 버섯같은 껍데기로 위장하여 바닥에 드러누워 있지만, 자신의 근처에 플레이어가 다가오면 껍데기를 펼치며 튀어 오릅니다.<br/>
/// 숨어 있는 동안에는 Shield 태그가 붙으며, 이때는 Light 무기 이외의 다른 무기로는 데미지를 입히지 못합니다.<br/>
/// </remarks>
public class EnemyMushroom : Enemy
{
    #region Reference Object

    #endregion

    #region Attribute
    /// <summary>
    /// Used in only two places: it skips the landing splash effect, and it makes Reset lower
    /// gravityScale to 0.5.
    /// </summary>
    [SerializeField] bool m_isInWaterMode;                      // Player본채가 물에 잠긴상태로 스테이지에 입장하는지 여부
    #endregion

    #region Private
    [SerializeField] float m_jumpSpeed = 300f;                  // 버섯이 점프하는 속도
    #endregion

    #region Animator Parameter ID
    readonly int m_animatorParameterID_Hide = Animator.StringToHash("Hide");
    readonly int m_animatorParameterID_vSpeed = Animator.StringToHash("vSpeed");
    #endregion

    #region Enemy Abstract Method
    protected override void OnNoneState()
    {
        Vector2 lineStart = m_bottomPos.position;
        Vector2 lineEnd = new Vector2(m_bottomPos.position.x + 1, m_bottomPos.position.y);

        // Only horizontal distance is tested, so a target directly above or below still triggers
        // hopping. Once the target leaves range, the next frame restores the hidden pose and the
        // Shield tag.
        if (distanceWithTargetByHorizontal < m_detectionRange)
        {
            m_animator.SetBool(m_animatorParameterID_Hide, false);
            tag = "Untagged";

            // Ground is probed only while falling or at rest. Just after a jump, the short line
            // from the bottom point can still touch ground, and testing then would re-apply the
            // jump on the following frames.
            if (m_rigidbody2D.velocity.y <= 0)
                isOnGround = Physics2D.Linecast(lineStart, lineEnd, 1 << Layer.Ground);
            else
                isOnGround = false;

            if (isOnGround == true)
            {
                // X velocity is set to 0, so each landing gives a purely vertical hop at
                // m_jumpSpeed.
                m_rigidbody2D.velocity = new Vector2(0, m_jumpSpeed);

                if (m_isInWaterMode == false)
                    EffectManager.instance.PlayEffect(EffectType.LandingSplashSmall, bottomPosition);
            }
            LookToTarget();
        }
        else
        {
            m_animator.SetBool(m_animatorParameterID_Hide, true);
            tag = "Shield";
        }

        m_animator.SetFloat(m_animatorParameterID_vSpeed, m_rigidbody2D.velocity.y);
    }
    #endregion

    #region Override
    public override void ApplyDamage(int damage, WeaponType weapon)
    {
        // 버섯의 Shield 태그가 붙어있는 상태에서 Light 무기가 아니면 공격 무효
        if (CompareTag("Shield") && weapon != WeaponType.Light)
            return;

        base.ApplyDamage(damage, weapon);
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Reset()
    {
        // In water mode gravity is lowered to 0.5 before base.Reset runs, so the same jump speed
        // carries the mushroom higher. Both branches then force the hidden animation.
        if(m_isInWaterMode)
        {
            m_rigidbody2D.gravityScale = 0.5f;
            base.Reset();
            m_animator.SetBool(m_animatorParameterID_Hide, true);
        }
        else
        {
            base.Reset();
            m_animator.SetBool(m_animatorParameterID_Hide, true);
        }
    }

    /// <summary>
    /// 피격 시 깜빡임 이펙트
    /// </summary>
    protected override IEnumerator HitEffectCoroutine()
    {
        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 1);
        m_renderer.SetPropertyBlock(m_materialPropertyBlock);

        yield return new WaitForSeconds(0.05f);

        m_materialPropertyBlock.SetFloat(m_propertyID_ColorOverlay, 0);
        m_renderer.SetPropertyBlock(m_materialPropertyBlock);
    }

    protected override void InitializeAchievementDefeatStats()
    {
        m_hasDefeated = AchievementHandler.instance.achievementStats.isDefeatEnemyMushroom;
    }

    protected override void CheckAchievement_HasDefeated()
    {
        AchievementHandler.instance.achievementStats.isDefeatEnemyMushroom = true;
        AchievementHandler.instance.SaveAchievementStats();

        AchievementHandler.instance.HandleAchievement_23_DefeatAllTypeOfEnemy();
    }
    #endregion
}

/*
 * Acts as a one-time hazard: when the player touches it, it grants the step-on achievement, sets
 * the player's hurt and buffer flags, shows an effect beside the player, and deactivates.
 */
using UnityEngine;

/// <summary>成就 - 踩到便便用的腳本</summary>
public class ItemShit : MonoBehaviour 
{
    #region Value
    [Header("Basic Reference")]
    [SerializeField] private Rigidbody2D m_rigidbody2D;

    private PlayerMainController m_player;
    #endregion

    #region UnityMethod
    private void Awake()
    {
        Initialize();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            CheckAchievement_StepOnShit();
            m_player.isOnHurt = true;
            m_player.isOnBuffer = true;

            if (m_player.isFaceRight)
            {
                // Example: with the player's center at (100, 50) facing right, the effect plays at
                // (116, 66); facing left, it plays at (84, 66).
                EffectManager.instance.PlayEffect(EffectType.OhShit, new Vector2(m_player.centerPosition.x + 16f, m_player.centerPosition.y + 16f));
            }
            else
            {
                EffectManager.instance.PlayEffect(EffectType.OhShit, new Vector2(m_player.centerPosition.x - 16f, m_player.centerPosition.y + 16f));
            }

            // Deactivating makes the hit happen only once until the object is enabled again.
            gameObject.SetActive(false);
        }
    }
    #endregion

    #region ClassMethod
    private void Initialize()
    {
        m_player = PlayDataCenter.instance.player;
    }

    /// <summary>當玩家踩到便便是給予成就</summary>
    private void CheckAchievement_StepOnShit()
    {
        AchievementHandler.instance.HandleAchievement_43_StepOnShit();
    }
    #endregion

}// class_end

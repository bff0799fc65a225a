/*
 * Makes a thin box act as ground only while the player is above it. Each frame it becomes a solid
 * collider on the Ground layer when the player's y plus 2 exceeds this object's y; otherwise it
 * becomes a trigger on the Default layer.
 */
using UnityEngine;

/// <summary>
/// 會產生一個地面觸發器作為來回換層用的類別
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public sealed class GroundTrigger2D : MonoBehaviour 
{
    private BoxCollider2D m_boxCollider2D;
    private Transform m_transform;
    private Transform m_playerTrans;

    /// <summary>
    /// Example: player y 98 and this y 100. Since 98 + 2 is not greater than 100, the box stays a
    /// pass-through trigger.
    /// </summary>
    private bool isPlayerAbove { get { return m_playerTrans.position.y + 2f > m_transform.position.y; } }

    private void Start()
    {
        Initialize();
    }

    private void Update()
    {
        if (isPlayerAbove){
            m_boxCollider2D.isTrigger = false;
            gameObject.layer = Layer.Ground;
        }
        else{
            m_boxCollider2D.isTrigger = true;
            gameObject.layer = Layer.Default;
        }
    }

    private void Initialize()
    {
        m_transform = transform;
        // The player reference is read once, so PlayDataCenter must hold the player before this
        // Start runs.
        m_playerTrans = PlayDataCenter.instance.player.transform;
        m_boxCollider2D = GetComponent<BoxCollider2D>();
        // Size (16,4) centered at (8,-2) spans x 0 to 16 and y -4 to 0, relative to the pivot,
        // just below it.
        m_boxCollider2D.size = new Vector2(16f, 4f); //基本設定長 16 寬 4 起始於裡面
        m_boxCollider2D.center = new Vector2(8f, -2f);
    }
}

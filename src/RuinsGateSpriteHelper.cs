/*
 * Swaps the sprite on every collected SpriteRenderer between the ordinary and the broken gate
 * sprite.
 */
using UnityEngine;

/// <summary>
/// 遺跡大門 Sprite 換圖的輔助工具
/// </summary>
public class RuinsGateSpriteHelper : MonoBehaviour 
{
	[SerializeField]
	private Sprite m_ordinaryBossGateSprite;
	[SerializeField]
	private Sprite m_brokenBossGateSprite;

	[SerializeField]
	private SpriteRenderer[] m_spriteRendererList;

	private void Awake()
	{
		// Replaces any Inspector-assigned list with the active SpriteRenderers on this object and
		// its children. Renderers that are inactive at Awake are never swapped.
		m_spriteRendererList = GetComponentsInChildren<SpriteRenderer>();
	}
    
    /// <summary>
    /// 轉換成大門破碎之場景圖片
    /// </summary>
    public void SwitchToBrokenGateSprite()
    {
    	for (int i=0; i<m_spriteRendererList.Length; i++){
    		m_spriteRendererList[i].sprite = m_brokenBossGateSprite;
    	}
    }

    /// <summary>
    /// 轉換成大門正常之場景圖片
    /// </summary>
    public void RevertToOrdinaryGateSprite()
    {
    	for (int i=0; i<m_spriteRendererList.Length; i++){
    		m_spriteRendererList[i].sprite = m_ordinaryBossGateSprite;
    	}
    }
}

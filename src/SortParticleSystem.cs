/*
 * Sets a particle system's renderer sorting layer and order once in Start, mapping the
 * SortingLayerType field to a layer name with the same text. ExecuteInEditMode makes this also run
 * in the editor.
 */
using UnityEngine;

/// <summary>
/// 拿來設粒子必要的 SortingLayer 而掛的輔助類別
/// </summary>
[ExecuteInEditMode]
public class SortParticleSystem : MonoBehaviour 
{
	[SerializeField]
	private ParticleSystem m_particleSystem;

	[SerializeField]
	private SortingLayerType m_sortingLayer;

	private string m_sortingLayerName;

	[SerializeField]
	private int m_sortingOrder = 1;

	private void Start()
	{
		switch (m_sortingLayer)
	    {
	        case SortingLayerType.Baseground :
				m_sortingLayerName = "Baseground";
	            break;
	        case SortingLayerType.Background :
				m_sortingLayerName = "Background";
	            break;
	        case SortingLayerType.Foreground :
				m_sortingLayerName = "Foreground";
	            break;
	        case SortingLayerType.Closeground :
				m_sortingLayerName = "Closeground";
	            break;
	        case SortingLayerType.FX :
				m_sortingLayerName = "FX";
	            break;
	        case SortingLayerType.UI :
				m_sortingLayerName = "UI";
	            break;
	        case SortingLayerType.Ambience :
				m_sortingLayerName = "Ambience";
	            break;
	        // Unlisted values fall back to the "Default" sorting layer.
	        default :
				m_sortingLayerName = "Default";
                break;
	    }

	    // The layer name and order set on the particle renderer decide its draw order against
	    // sprites and other renderers.
	    m_particleSystem.renderer.sortingLayerName = m_sortingLayerName;
	    m_particleSystem.renderer.sortingOrder = m_sortingOrder;
	}
}

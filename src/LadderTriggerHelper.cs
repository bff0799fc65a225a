/*
 * Collects edge colliders on one chosen layer that overlap this object's trigger, and lets callers
 * check for or fetch them. The list is emptied every LateUpdate, so it holds only colliders
 * reported since the previous LateUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 會依照捕抓到的 EdgeCollider2D 層級自動切換最終類型和支援階級判斷的類別
/// </summary>
public class LadderTriggerHelper : MonoBehaviour 
{
	private static Dictionary<string, int> dn;

	[SerializeField]
	private string catchLayerName = "Default";

	private int m_catchLayer;
	private List<Collider2D> triggerColliders = new List<Collider2D>();

	/// <summary>
	/// Returns the first collected collider of type T, or null if there are none.
	/// </summary>
	public T GetTriggerCollider <T>() where T : Collider2D
	{
		var cols = triggerColliders.OfType<T>();
		if (cols.Count() > 0){
			return cols.First();
		}
		else{
			return null;
		}
	}


	public bool isInTrigger()
	{
		return triggerColliders.Count() > 0;
	}

	private void Awake()
	{
		// Layer numbers are fixed here instead of looked up by name, so they must match the
		// project's ladder layers. Any other name selects layer 0.
		switch (catchLayerName)
		{
			case "LadderSpines" :
				m_catchLayer = 11;
				break;
			case "LadderTops" :
				m_catchLayer = 10;
				break;
			case "LadderBottoms" :
				m_catchLayer = 12;
				break;
			default :
				m_catchLayer = 0;
				break;
		}
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (!triggerColliders.Contains(collider) && collider is EdgeCollider2D && collider.gameObject.layer == m_catchLayer){
			triggerColliders.Add(collider);
		}
	}

	private void OnTriggerStay2D(Collider2D collider)
	{
		// Stay repeats the add because the list is cleared each LateUpdate. Contains stops
		// duplicates when enter and stay both report the same collider.
		if (!triggerColliders.Contains(collider) && collider is EdgeCollider2D && collider.gameObject.layer == m_catchLayer){
			triggerColliders.Add(collider);
		}
	}

	private void LateUpdate()
	{
		triggerColliders.Clear();
	}
}

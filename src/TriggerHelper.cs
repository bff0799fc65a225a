/*
 * Calls OnPlayerEnterTrigger whenever a Player-tagged collider enters this trigger, if a handler
 * is attached.
 */
using System;
using UnityEngine;

public class TriggerHelper : MonoBehaviour
{
	public Action OnPlayerEnterTrigger;

	private void OnTriggerEnter2D (Collider2D other)
	{
		if (other.CompareTag (Tag.Player) && OnPlayerEnterTrigger != null) 
		{
			OnPlayerEnterTrigger ();
		}
	}
}

/*
 * Tracks whether this object is inside a MainCamera-tagged trigger. When that changes, it raises
 * OnCameraTriggerEnter or OnCameraTriggerExit for listeners.
 */
using System;
using UnityEngine;

public class EnemyTriggerHelper : MonoBehaviour 
{
	/// <summary>
	/// MainCamera 觸發器進入觸發事件
	/// </summary>
	public Action OnCameraTriggerEnter;

	/// <summary>
	/// MainCamera 觸發器退出觸發事件
	/// </summary>
	public Action OnCameraTriggerExit;

	/// <summary>
	/// 是否在 Camera 有效範圍內
	/// </summary>
	public bool isInTrigger { get; private set; }

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("MainCamera")){
			isInTrigger = true;

			if (OnCameraTriggerEnter != null){
				OnCameraTriggerEnter();
			}
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("MainCamera")){
			isInTrigger = false;

			if (OnCameraTriggerExit != null){
				OnCameraTriggerExit();
			}
		}
	}

	/// <summary>
	/// Clears the flag without raising OnCameraTriggerExit.
	/// </summary>
	public void Reset()
	{
		isInTrigger = false;
	}
}

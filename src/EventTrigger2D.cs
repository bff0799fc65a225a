/*
 * Relays 2D trigger enter, stay and exit callbacks to subscribers, but only for colliders whose
 * tag matches the one chosen in Awake from the serialized EnvironmentType. The three events are
 * declared with event, so only this class can raise them.
 */
using UnityEngine;

public class EventTrigger2D : MonoBehaviour
{
	[SerializeField]
	[Tooltip("選擇事件觸發器要觸發的環境類型是哪一種")]
	EnvironmentType type;

	/// <summary>
	/// This is set once in Awake, so changing type at runtime has no effect.
	/// </summary>
	private string environmentTag;


	/// <summary>
	/// On trigger handler2 d.
	/// </summary>
	public delegate void OnTriggerHandler2D(Collider2D collider);

	/// <summary>
	/// On trigger enter2 d event.
	/// </summary>
	public event OnTriggerHandler2D OnTriggerEnter2DEvent;

	/// <summary>
	/// On trigger stay2 d event.
	/// </summary>
	public event OnTriggerHandler2D OnTriggerStay2DEvent;

	/// <summary>
	/// On trigger exit2 d event.
	/// </summary>
	public event OnTriggerHandler2D OnTriggerExit2DEvent;

	private void Awake()
	{
		SetEventTag(type);
	}
	
	public void OnTriggerEnter2D(Collider2D other)
	{
		// A matching collider with no subscriber does nothing.
		if (other.CompareTag(environmentTag) && OnTriggerEnter2DEvent != null){
			OnTriggerEnter2DEvent(other);
		}
	}

	public void OnTriggerStay2D(Collider2D other)
	{
		if (other.CompareTag(environmentTag) && OnTriggerStay2DEvent != null){
			OnTriggerStay2DEvent(other);
		}
	}

	public void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag(environmentTag) && OnTriggerExit2DEvent != null){
			OnTriggerExit2DEvent(other);
		}
	}

	/// <summary>
	/// Each case maps the enum member to a tag with the same text; for example, Quicksand maps to
	/// "Quicksand". An unlisted value leaves environmentTag unchanged.
	/// </summary>
	private void SetEventTag(EnvironmentType ev)
	{
		switch (ev)
		{
			case EnvironmentType.Water :
				environmentTag = "Water";
				break;
			case EnvironmentType.Ice :
				environmentTag = "Ice";
				break;
			case EnvironmentType.Storm :
				environmentTag = "Storm";
				break;
			case EnvironmentType.Snow :
				environmentTag = "Snow";
				break;
			case EnvironmentType.Quicksand :
				environmentTag = "Quicksand";
				break;
			case EnvironmentType.Waterfall :
				environmentTag = "Waterfall";
				break;
			case EnvironmentType.Tornado :
				environmentTag = "Tornado";
				break;
			case EnvironmentType.Airflow :
				environmentTag = "Airflow";
				break;
			case EnvironmentType.Wet :
				environmentTag = "Wet";
				break;
			case EnvironmentType.Magma :
				environmentTag = "Magma";
				break;
			case EnvironmentType.Rapid :
				environmentTag = "Rapid";
				break;
		}
	}
}

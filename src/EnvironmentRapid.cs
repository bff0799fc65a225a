/*
 * A current zone that pushes the living player with a constant force while they are inside its
 * trigger, and sets the force to zero when they leave. Awake stores the player and gives the force
 * a sign from the direction.
 */
using UnityEngine;

public class EnvironmentRapid : MonoBehaviour 
{
	#region 詳細資料

	private enum Direction
	{
		Left = 0,
		Right
	}

	#endregion

	#region 主程式 - 滑行前後端

	[SerializeField] 
	private Direction direction;

	[SerializeField] 
	private float force;

	#endregion
	
	private PlayerMainController m_player;

	// 初始化
	private void Awake()
	{ 
		Initialize ();
	}

	// 必須處於觸發狀態
	private void OnTriggerEnter2D (Collider2D col)
	{
		if (col.CompareTag (Tag.Player) && !m_player.isDead)
		{
			m_player.ApplyForce (force, true);
		}
	}

	private void OnTriggerStay2D (Collider2D col)
	{
		if (col.CompareTag (Tag.Player) && !m_player.isDead)
		{
			m_player.ApplyForce (force, true);
		}
	}

	private void OnTriggerExit2D (Collider2D col)
	{
		if (col.CompareTag (Tag.Player))
		{
			m_player.ApplyForce (0f, false);
		}
	}

	// 初始化 - 滑行前後端
	private void Initialize()
	{
		m_player = PlayDataCenter.instance.player;
		
		// Left negates the inspector value, so a force of 5 becomes -5; Right keeps it at 5.
		force = (int)direction == 0 ? -force : force;
	}
}

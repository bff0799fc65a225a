/*
 * A parent bullet holding three child bullets. On enable it copies its facing to each child and
 * activates them. Each frame it deactivates itself once all three are inactive. Initialize starts
 * the children inactive, and disabling the parent moves it to the world origin.
 */
using UnityEngine;

/// <summary>
/// 一次派出三發子彈的子彈類別
/// </summary>
public class EnemyBulletTriple : EnemyBullet 
{
	[SerializeField]
	private GameObject upBullet;

	[SerializeField]
	private GameObject midBullet;

	[SerializeField]
	private GameObject downBullet;

	protected override void Update ()
	{
		// The parent stays active as long as any one child is still active.
		if (!upBullet.activeInHierarchy && !midBullet.activeInHierarchy && !downBullet.activeInHierarchy){
			gameObject.SetActive(false);
		}
	}

	protected override void OnEnable()
	{
		// Both branches do the same thing. Facing is copied before SetActive, so it is already set
		// when each child's own OnEnable runs.
		if (upBullet != null && midBullet != null && downBullet != null){
			if (isFaceRight){
				upBullet.GetComponent<EnemyBullet>().isFaceRight = isFaceRight;
				midBullet.GetComponent<EnemyBullet>().isFaceRight = isFaceRight;
				downBullet.GetComponent<EnemyBullet>().isFaceRight = isFaceRight;

				upBullet.SetActive(true);
				midBullet.SetActive(true);
				downBullet.SetActive(true);
			}
			else{
				upBullet.GetComponent<EnemyBullet>().isFaceRight = isFaceRight;
				midBullet.GetComponent<EnemyBullet>().isFaceRight = isFaceRight;
				downBullet.GetComponent<EnemyBullet>().isFaceRight = isFaceRight;	

				upBullet.SetActive(true);
				midBullet.SetActive(true);
				downBullet.SetActive(true);			
			}
		}
	}

	protected override void OnDisable()
	{
		transform.position = Vector2.zero;
	}

	#region [Override Methods]
	/// <summary>
	/// 會初始化子彈大部分的基本參數，並處理特殊的物件參數
	/// </summary>
	protected override void Initialize ()
	{
		base.Initialize();
		if (upBullet != null && midBullet != null && downBullet != null){
			upBullet.SetActive(false);
			midBullet.SetActive(false);
			downBullet.SetActive(false);
		}
	}
	#endregion
}

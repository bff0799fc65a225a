/*
 * A breakable block with a small life count. ApplyDamage lowers life, and once life is zero or
 * below, Destroy plays a destroy effect, hides the sprite, disables the collider and marks the
 * block broken. The trigger callbacks track whether the main camera's collider overlaps it.
 * Initialize saves the starting life and adds the block to the shared block dictionary, keyed by
 * its transform's instance ID. Reset hides the block and restores its life, Spawn shows it only
 * inside the current area, and both do nothing when isResettable is false.
 */
using UnityEngine;
using System;

public class BarrierBlock : Mechanism 
{
	#region Attribute

	public bool isBroken { get; private set; }
	public bool isInScreen { get; private set; }

	#endregion

	#region Reference Objects

	[SerializeField, Header ("Reference Object")] 
	private Collider2D m_collider2D;

	[SerializeField] 
	private SpriteRenderer m_SpriteRenderer;

	#endregion

	#region Main Attribute
	[SerializeField, Header ("Main Attribute")]
	[Range (1, 3)]
	private int m_life = 2;

	private int m_initialLife;

	#endregion

	public bool isResettable = true;

	#region Function

	public void ApplyDamage (int damage)
	{
		// Life is only lowered while it is positive. With life 2, two hits of 1 reach 0 and call
		// Destroy; one hit of 3 leaves -1, which also counts as destroyed.
		if (m_life > 0)
		{
			m_life -= damage;
		}

		if (m_life <= 0)
		{
			Destroy ();
		}

		// Damage of exactly 28 sets isBroken from the remaining life, so it matches the
		// block's visible state.
		if (damage == 28)
		{
			isBroken = m_life <= 0;
		}
	}

	// 破壞
	private void Destroy ()
	{
		EffectManager.instance.PlayEffect (EffectType.DestroyStand, new Vector2 (transform.position.x, transform.position.y));
		m_SpriteRenderer.enabled = false;
		m_collider2D.enabled = false;
		isBroken = true;
	}

	#endregion

	#region Trigger Behaviour

	private void OnTriggerEnter2D (Collider2D collision)
	{
		if (collision.CompareTag (Tag.MainCamera)) 
		{
			isInScreen = true;
		}
	}

	private void OnTriggerExit2D (Collider2D collision)
	{
		if (collision.CompareTag (Tag.MainCamera)) 
		{
			isInScreen = false;
		}
	}

	#endregion

	// 初始化
	protected override void Initialize()
	{
		base.Initialize ();
		tag = Tag.Block;

		// The life is saved before any damage so that Reset can restore the inspector value.
		m_initialLife = m_life;

		// 加入地圖阻礙物字典
		PlayDataCenter.instance.blockDictionary.Add (transform.GetInstanceID (), this);
	}

	// 重置
	public override void Reset()
	{
		if (isResettable) 
		{
			m_SpriteRenderer.enabled = false;
			m_collider2D.enabled = false;

			m_life = m_initialLife;
			isBroken = false;
		}
	}

	// 發生
	public override void Spawn()
	{
		if (isResettable) 
		{
			isInArea = CheckIsInCurrentArea ();

			if (isInArea) 
			{
				m_SpriteRenderer.enabled = true;
				m_collider2D.enabled = true;
			}
		}
	}
}

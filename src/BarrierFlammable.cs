/*
 * A flammable barrier that starts counting time each Update once StartBurnning is called. After
 * m_burningTime it lights each neighbour in sideBarrierFlammableList that is not already burning,
 * so fire spreads along these links one step at a time. After 1.5 seconds it hides its sprite and
 * turns off its collider. The two once-flags let each of these steps run a single time, until
 * Reset clears them along with the timer.
 */
using UnityEngine;

public class BarrierFlammable : Mechanism 
{
	#region Attribute

	public bool isBurning { get; private set; }

	#endregion

	#region Reference Object

	[Header ("Reference Object")]
	public BarrierFlammable[] sideBarrierFlammableList;

	#endregion

	#region Timer

	private float m_burningTimer;

	#endregion

	#region References

	private SpriteRenderer m_spriteRenderer;

	#endregion

	#region Main Attribute

	[SerializeField, Header ("Main Attribute")] 
	private float m_burningTime = 0.55f;

	private bool m_isOnceDestroy = true;
	private bool m_isOnceSideBurn = true;

	#endregion

	protected override void Update()
	{
		if (isBurning) 
		{
			m_burningTimer += Time.deltaTime;

			// With the default of 0.55, neighbours catch fire on the first frame after 0.55 s,
			// about 0.95 s before this barrier disappears.
			if (m_isOnceSideBurn && m_burningTimer > m_burningTime) 
			{
				foreach (BarrierFlammable tmpBarrier in sideBarrierFlammableList) 
				{
					if (!tmpBarrier.isBurning) 
					{
						tmpBarrier.StartBurnning ();
					}
				}

				m_isOnceSideBurn = false;
			}

			// Burning ends by hiding the barrier 1.5 seconds after it starts. The timer is
			// cleared on reset.
			if (m_burningTimer > 1.5f && m_isOnceDestroy) 
			{
				m_isOnceDestroy = false;
				_Destroy ();	
			}
		}
	}

	private void _Destroy()
	{
		m_spriteRenderer.enabled = false;
		collider2D.enabled = false;
	}

	// 初始化
	protected override void Initialize()
	{
		base.Initialize ();
		tag = Tag.Flammable;

		m_isOnceDestroy = true;
		isBurning = false;

		m_spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	// 重置
	public override void Reset()
	{
		// The renderer and collider are re-enabled here, so a burnt barrier shows again after
		// reset.
		isBurning = false;
		m_isOnceDestroy = true;
		m_isOnceSideBurn = true;
		m_burningTimer = 0f;
		m_spriteRenderer.enabled = true;
		collider2D.enabled = true;
	}

	// 發生
	public override void Spawn()
	{
	}

	public void StartBurnning()
	{
		isBurning = true;
	}
}

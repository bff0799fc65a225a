/*
 * A mechanism with a breakable flag set in the inspector; its lifecycle overrides only pass
 * through to the base class.
 */
using UnityEngine;

public class BarrierCrusher : Mechanism 
{
	[SerializeField, Header ("Main Attribute")] 
	private bool m_isBreakable;

	protected override void Initialize ()
	{
		base.Initialize ();
	}

	public override void Reset ()
	{
		base.Reset ();
	}

	public override void Spawn ()
	{
		base.Spawn ();
	}
}

/// <summary>
/// Uncharge is 0, so the state before the first reset reads as uncharged. Nothing sets Hide.
/// </summary>
public enum WeaponChargeState
{
	Uncharge,
	Charging,
	Charged,
	Hide
}

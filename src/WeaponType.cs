/// <summary>
/// Stand is 0 and Ice to Light are 1 to 8, the order of UIWeaponSwitcher's slots, which
/// PlayerWeaponController casts straight to this enum.
/// </summary>
public enum WeaponType
{
	Stand,
	Ice,
	Acid,
	Flame,
	Storm,
	Thunder,
	Earth,
	Soundwave,
	Light
}

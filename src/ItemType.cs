/// <summary>
/// Item kinds; LittleRecover is zero, so it is the default value.
/// </summary>
public enum ItemType
{
	LittleRecover,
	MoreRecover,
	FullRecover,
	Life,
	Zon,
}

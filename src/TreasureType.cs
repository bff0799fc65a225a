/// <summary>
/// Treasure kinds; None is last at 8, so a default value is Passage, not None.
/// </summary>
public enum TreasureType
{
	Passage,
	Pants,
	Bone,
	GoldBone,
	Pad,
	LittleRecovery,
	MoreRecovery,
	FullRecovery,
	None,
}

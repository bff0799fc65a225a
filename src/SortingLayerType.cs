/// <summary>
/// Sorting layer kinds in declaration order, with Default at zero.
/// </summary>
public enum SortingLayerType
{
	Default,
	Baseground,
	Background,
	Foreground,
	FX,
	Closeground,
	UI,
	Ambience,
}

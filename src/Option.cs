/// <summary>
/// Both enums are saved as ints in system.sav, and menus cast their row index to them, so the
/// order must match the menu rows top to bottom.
/// </summary>
public static class Option
{
	public enum Language
	{
		English,
		Japanese,
		ChineseTraditional,
		ChineseSimplified
	}

	public enum ScreenSize
	{
		Original,
		Double,
		Triple,
		FullScreen
	}
}

/// <summary>
/// Each value must match a parameter name in the animator controller exactly, including case.
/// </summary>
public static class AnimatorParameter
{
	public const string Bounce = "Bounce";
	public const string Spawn = "Spawn";
}

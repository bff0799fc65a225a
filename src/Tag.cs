/// <summary>
/// Keeps tag names as constants so code can compare against Unity tags without retyping strings.
/// Each value must match a tag defined in the project exactly, case included. Every EnvironmentType
/// member name also appears here.
/// </summary>
public static class Tag
{
    /// <summary>
    /// Untagged and MainCamera are Unity's built-in tags.
    /// </summary>
    public const string Untagged = "Untagged";
    public const string MainCamera = "MainCamera";
    public const string Player = "Player";
    public const string Water = "Water";
    public const string Ice = "Ice";
    public const string Storm = "Storm";
    public const string Snow = "Snow";
    public const string Quicksand = "Quicksand";
    public const string Waterfall = "Waterfall";
    public const string Bullet = "Bullet";
    public const string Tornado = "Tornado";
    public const string Airflow = "Airflow";
    public const string Shield = "Shield";
    public const string Dog = "Dog";
    public const string Spike = "Spike";
    public const string Block = "Block";
    public const string Flammable = "Flammable";
    public const string Wet = "Wet";
    public const string Ema = "Ema";
    public const string Magma = "Magma";
    public const string Boss = "Boss";
    public const string Rain = "Rain";
    public const string Rapid = "Rapid";
}

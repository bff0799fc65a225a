/// <summary>
/// Thirteen stages numbered 0 to 12, with Prototype first and Mystery last.
/// </summary>
public enum StageType
{
    Prototype,
    IceField,
    Wetland,
    Volcano,
    Wildness,
    Temple,
    Canyon,
    Cave,
    Jungle,
    Lake,
    Desert,
    Ruins,
    Mystery
}

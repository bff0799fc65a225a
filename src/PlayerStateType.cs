/// <summary>
/// Player status effects; None is zero, so a default value is None.
/// </summary>
public enum PlayerStateType
{
    None,
    Freeze,
    Palsy,
    Blind,
    Burn
}

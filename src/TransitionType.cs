/// <summary>
/// Transition kinds, with Move at zero and Jump at one.
/// </summary>
public enum TransitionType
{
    Move,
    Jump
}

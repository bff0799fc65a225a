/// <summary>
/// Transition state; None is zero, so it is the default value.
/// </summary>
public enum TransitionStage
{
    None,
    InTransition
}

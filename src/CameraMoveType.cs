/// <summary>
/// Camera movement modes; MoveTransition is zero, so it is the default value.
/// </summary>
public enum CameraMoveType
{
	MoveTransition,
	JumpTransition,
	FollowTarget
}

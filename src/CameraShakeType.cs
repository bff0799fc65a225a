/// <summary>
/// Camera shake directions; Circle is zero, so it is the default value.
/// </summary>
public enum CameraShakeType
{
    Circle,
	Vertical,
	Horizontal
}

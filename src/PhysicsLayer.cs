/// <summary>
/// Values are layer masks, not layer numbers: Ground is 1 &lt;&lt; 8 = 256.
/// </summary>
public enum PhysicsLayer
{
	Ground = 1 << Layer.Ground
}

/// <summary>
/// Layer numbers for boss bullets: the default layer they land on is Ground (8), and shields on
/// the reflect layer, Enemy (15), leave them intact.
/// </summary>
public static class LayerDataCenter
{
	public const int defaultLayerIndex = Layer.Ground;
	public const int reflectIndex = Layer.Enemy;
}

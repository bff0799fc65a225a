/// <summary>
/// Layer masks for the player's line casts, built from Layer. Ground_Indicate_Layer is 1 &lt;&lt; 8 =
/// 256.
/// </summary>
public static class RayCastLayerType
{
	public const int Ground_Indicate_Layer = 1 << Layer.Ground;
	public const int Ground_MapPlatform_Layer = 1 << Layer.Platform;
	public const int Ground_Layer = Ground_Indicate_Layer | Ground_MapPlatform_Layer;
	public const int Ground_MapWaterTopIndicate_Layer = 1 << Layer.WaterTop;
	public const int Player_Ladder_Layer = 1 << Layer.LadderTops;
}

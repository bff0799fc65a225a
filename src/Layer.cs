/// <summary>
/// These values must match the project's physics layer slots, 0 to 31. As a mask, Player is 1
/// &lt;&lt; 14 = 16384.
/// </summary>
public static class Layer
{
    public const int Default = 0;
    public const int Water = 4;
    public const int Ground = 8;
    public const int Ladders = 9;
    public const int LadderTops = 10;
    public const int LadderSpines = 11;
    public const int LadderBottoms = 12;
    public const int Environment = 13;
    public const int Player = 14;
    public const int Enemy = 15;
    public const int Platform = 16;
    public const int Bullet = 17;
    public const int Character = 18;
    public const int Item = 19;
    public const int Camera = 20;
    public const int LiquidCollider = 21;
    public const int WaterTop = 22;
    public const int Trigger = 23;
    public const int EnemyBullet = 24;
    public const int Board = 25;
    public const int Treasure = 26;
    // Other names the game uses for layers above: walls are ground, a shield that does not push
    // bullets back sits on the enemy layer, and the player's (mascot's) shots are bullets.
    public const int Wall = Ground;
    public const int UnWallPushableShield = Enemy;
    public const int MascotBullet = Bullet;
    public const int MainCamera = Camera;
}

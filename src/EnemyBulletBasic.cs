/// <summary>
/// Adds nothing, so all its behavior is inherited from EnemyBullet.
/// </summary>
public class EnemyBulletBasic : EnemyBullet {}

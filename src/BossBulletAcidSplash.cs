/// <summary>
/// Adds nothing to EnemyBullet; all behaviour is inherited.
/// </summary>
public class BossBulletAcidSplash : EnemyBullet
{
}

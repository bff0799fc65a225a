using UnityEngine;

/// <summary>
/// Boss力竭子-沙浪
/// </summary>
public class BossBulletRikulauSandsplash : EnemyBullet {
}

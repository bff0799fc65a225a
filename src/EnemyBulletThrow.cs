/*
 * A bullet type that adds only a configurable throw force to EnemyBullet.
 */
using UnityEngine;

/// <summary>
/// 會產生向上需要經過力量計算的拋物線類別
/// </summary>
public class EnemyBulletThrow : EnemyBullet 
{
    [Tooltip("子彈投射的力道")]
	public float force = 300f;
}

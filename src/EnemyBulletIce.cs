/*
 * An ice bullet that melts to smoke under Flame, breaks through DestroyBullet under Light, and
 * ignores Ice, Thunder and any other weapon type.
 */
using UnityEngine;

public class EnemyBulletIce : EnemyBullet
{
    public override void ApplyDamage(int damage, WeaponType weaponType)
    {
        switch (weaponType)
        {
            // 火焰毀滅
            case WeaponType.Flame:
                EffectManager.instance.PlayEffect(EffectType.Smoke, new Vector2(transform.position.x, transform.position.y));
                Reset();
                gameObject.SetActive(false);
                break;

            // 光短毀滅
            case WeaponType.Light:
                DestroyBullet();
                Reset();
                break;

            // 冰雷無效
            case WeaponType.Ice:
            case WeaponType.Thunder:
                break;
        }
    }
}

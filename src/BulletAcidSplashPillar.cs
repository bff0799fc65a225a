/*
 * Damages each enemy and enemy bullet entering its trigger with the uncharged acid damage read in
 * Initialize. It stays active until _DisablePillar deactivates it; its PutBullet override does
 * nothing, so it never returns itself through m_weaponDataCenter.
 */
using UnityEngine;

public class BulletAcidSplashPillar : Bullet
{
    #region UnityCallBacks
    private void OnDisable()
    {
        transform.localPosition = Vector2.zero;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Layer.Enemy)
        {
            var enemyId = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToEnemy(enemyId, damage, WeaponType.Acid);
        }
        if (other.gameObject.layer == Layer.EnemyBullet)
        {
            var enemybulletId = other.transform.GetInstanceID();
            PlayDataCenter.instance.ApplyDamageToEnemybullet(enemybulletId, damage, WeaponType.Acid);
        }
    }
    #endregion
    #region Method
    void _DisablePillar()
    {
        gameObject.SetActive(false);
    }
    protected override void Initialize()
    {
        base.Initialize();
        damage = m_weaponDataCenter.acidAttribute.unchargeDamage;
    }
    public override void PutBullet()
    { }
    #endregion
}

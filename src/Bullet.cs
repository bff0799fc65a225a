using UnityEngine;

/// <summary>
/// Bullet type.
/// Inherit this type means this class is a bullet type.
/// </summary>
public abstract class Bullet : MonoBehaviour
{
    [SerializeField, Header("Basic Reference")]
    protected Rigidbody2D m_rigidbody2D;

    [HideInInspector]
    public bool isFaceRight;

    protected bool isInScreen;

    /// <summary>
    /// Determines if current bullet can rebound how type of force.
    /// </summary>
    protected bool isInRebound;

    /// <summary>
    /// Every bullet deals 1 damage unless a subclass changes it.
    /// </summary>
    protected int damage = 1;

    protected WeaponDataCenter m_weaponDataCenter;

    protected virtual void Awake()
    {
        Initialize();
    }

    protected virtual void Initialize()
    {
        // The shared instance is cached in Awake, so it must already exist before any bullet
        // wakes.
        m_weaponDataCenter = WeaponDataCenter.instance;
    }

    protected virtual void ApplyDamageToEnemy(int id, int damage, WeaponType weaponType)
    {
        PlayDataCenter.instance.ApplyDamageToEnemy(id, damage, weaponType);
    }
    public abstract void PutBullet();
    /// <summary>
    /// The base version ignores its arguments. Bullets that need direction or speed override it.
    /// </summary>
    public virtual void SetBullet(bool faceright, float xSpeed, float ySpeed)
    {
        return;
    }

}

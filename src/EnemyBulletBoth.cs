/*
 * Holds two child bullets: enabling it reactivates both, and Update hides the container once
 * neither is active in the hierarchy. Initialize hides the children so they only appear through
 * OnEnable, and OnDisable returns the container to the origin.
 */
using UnityEngine;

/// <summary>
/// 雙方向子彈
/// </summary>
public sealed class EnemyBulletBoth : EnemyBullet
{
    [SerializeField]
    private GameObject bulletA;
    [SerializeField]
    private GameObject bulletB;
    
    // Event
    protected override void Update()
    {
        // 兩個子彈物件都消滅，則本身消滅
        if (!bulletA.activeInHierarchy && !bulletB.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }
    
    protected override void OnEnable()
    {
        if (bulletA != null && bulletB != null)
        {
            bulletA.SetActive(true);
            bulletB.SetActive(true);
        }
    }

    protected override void OnDisable()
    {
        transform.position = Vector2.zero;
    }
    
    protected override void Initialize()
    {
        base.Initialize();
        if (bulletA != null && bulletB != null)
        {
            bulletA.SetActive(false);
            bulletB.SetActive(false);
        }
    }
}

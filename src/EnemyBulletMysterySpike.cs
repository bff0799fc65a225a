/// <summary>
/// Enemy bullet that, when it touches a ground-layer collider, stops moving and fires the Splash
/// animator trigger, then runs the base trigger handling; destroying it only deactivates its
/// GameObject.
/// </summary>
public class EnemyBulletMysterySpike : EnemyBullet
{
    [UnityEngine.SerializeField]
    private UnityEngine.Animator m_animator;
    /// <summary>
    /// Hashed once per instance so SetTrigger takes an int ID instead of looking up the string on
    /// each ground hit.
    /// </summary>
    private readonly int m_animatorParameterID_Splash = UnityEngine.Animator.StringToHash("Splash");

    protected override void OnTriggerEnter2D(UnityEngine.Collider2D other)
    {
        if (other.gameObject.layer == Layer.Ground)
        {
            m_rigidbody2D.velocity = UnityEngine.Vector2.zero;
            m_animator.SetTrigger(m_animatorParameterID_Splash);
        }

        base.OnTriggerEnter2D(other);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void DestroyBullet()
    {
        gameObject.SetActive(false);
    }
}

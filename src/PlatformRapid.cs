/*
 * Pushes the player horizontally with a fixed force whenever it enters or leaves the trigger.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlatformRapid : Mechanism
{
    [Tooltip("力道的方向")]
    public bool isForceRight = false;                   //力道的方向
    public float force = 0;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") == true)
        {
            m_player.ApplyForce(force, true);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") == true)
        {
            m_player.ApplyForce(force, true);
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        // Only the sign of force comes from isForceRight; force 5 with isForceRight false becomes
        // -5.
        force = (isForceRight == true) ? Mathf.Abs(force) : -Mathf.Abs(force);
    }
}

/*
 * A platform carried around a pivot. Each OnUpdate advances an angle and applies it as the z
 * rotation of m_rootGameObject, which Initialize makes this object's parent, so the platform
 * orbits the pivot. The platform's own world rotation is then reset so it stays level while
 * orbiting. Players that touch it are parented to it and ride along.
 */
using UnityEngine;

public class PlatformWheel : Mechanism
{
    [Tooltip("旋轉速度")]
    [SerializeField] private float m_rotateSpeed = 30;

    [Header("Main Attribute"), SerializeField, Tooltip("要轉的方向")]
    private bool isRotateToRight;

    [Header("Reference Object"), Tooltip("旋轉的軸心參考")]
    [SerializeField] private GameObject m_rootGameObject;
    [SerializeField] private SpriteRenderer m_spriteRenderer;

    /// <summary>
    /// Current z angle in degrees, kept between 0 and 360. Initialize and Reset start it at 360
    /// when turning right and at 0 otherwise, so the first frames move away from the wrap point.
    /// </summary>
    private float m_degree;
    private float m_radius;

    protected override void OnUpdate()
    {
        // 設定轉的角度
        if (isRotateToRight)
        {
            // Turning right counts down, which is clockwise for a z rotation in Unity 2D. On
            // reaching 0 the angle is clamped, then set to 360 on the next frame, which is the
            // same orientation.
            if (m_degree > 0)
            {
                m_degree -= (GameDataCenter.deltaTime * m_rotateSpeed);
                m_degree = m_degree < 0 ? 0 : m_degree;
            }
            else
            {
                m_degree = 360;
            }
        }
        else
        {
            if (m_degree < 360)
            {
                m_degree += (GameDataCenter.deltaTime * m_rotateSpeed);
                m_degree = m_degree > 360 ? 360 : m_degree;
            }
            else
            {
                m_degree = 0;
            }
        }

        m_rootGameObject.transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, m_degree);
        // Cancels the rotation inherited from the rotating root so the platform surface stays
        // horizontal.
        this.transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, 0);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // Only an unparented player is attached, and exit releases it only from this platform.
            if (col.transform.parent == null)
            {
                col.transform.parent = this.transform;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            if (col.transform.parent == this.transform)
            {
                col.transform.parent = null;
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        if (m_rootGameObject != null)
        {
            if (isRotateToRight)
            {
                m_degree = 360;
            }
            else
            {
                m_degree = 0;
            }
            // Parenting to the rotated root is what makes this object orbit; without a root there
            // is no pivot, so the object is detached and an error is logged.
            this.transform.parent = m_rootGameObject.transform;
        }
        else
        {
            this.transform.parent = null;
            Debug.LogError("Please specify a root object!");
        }
    }

    public override void Reset()
    {
        m_spriteRenderer.enabled = false;
        this.isEnable = false;

        if (isRotateToRight)
        {
            m_degree = 360;
        }
        else
        {
            m_degree = 0;
        }
    }

    public override void Spawn()
    {
        base.Spawn();
        m_spriteRenderer.enabled = true;
        this.isEnable = true;
    }
}

/*
 * A charged light projectile whose animation pose matches the player's state and whose path
 * follows the stick at the moment of firing. SetBullet picks the pose, records the start time and
 * sets the velocity. Update fires the End trigger once the lifetime has passed, and leaving the
 * camera returns the projectile to the pool.
 */
using UnityEngine;

public class BulletLightCharged : Bullet {

    [SerializeField] Animator m_animator;
    float m_existTimer;

    [SerializeField] [Header ("Additional Attribute")] float m_speed = 100;
    [SerializeField] float m_existTimeLength = 3; // 存在时间长度
    readonly int m_animatorParameterID_End = Animator.StringToHash ("End");
    readonly int m_animatorParameterID_Pose = Animator.StringToHash ("Pose");

    void Update () {
        // Once m_existTimeLength (3 s) has passed since SetBullet, the trigger is set again on
        // every frame until the object is disabled.
        if (GameDataCenter.time > m_existTimer + m_existTimeLength) {
            m_animator.SetTrigger (m_animatorParameterID_End);
        }
    }
    void OnDisable () {
        transform.localPosition = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
    }

    void OnTriggerExit2D (Collider2D other) {
        if (other.CompareTag ("MainCamera")) {
            PutBullet ();
            // Deactivated explicitly after the pool call.
            gameObject.SetActive (false);
        }
    }

    public override void SetBullet (bool faceright, float xSpeed, float ySpeed) {
        // The states are checked in order, so a jumping player gets pose 3 whatever else is true.
        if (PlayDataCenter.instance.player.isOnJump) {
            m_animator.SetInteger (m_animatorParameterID_Pose, 3);
        } else if (PlayDataCenter.instance.player.isOnSlide) {
            m_animator.SetInteger (m_animatorParameterID_Pose, 2);
        } else if (PlayDataCenter.instance.player.isOnRun || PlayDataCenter.instance.player.isOnClimb) {
            m_animator.SetInteger (m_animatorParameterID_Pose, 1);
        } else {
            m_animator.SetInteger (m_animatorParameterID_Pose, 0);
        }

        m_existTimer = GameDataCenter.time;
        if (faceright) {
            // The sign of m_speed is rewritten on each shot to match the facing, so the branches
            // below can use it directly.
            m_speed = Mathf.Abs (m_speed);
            // Without horizontal input the projectile stays where it was fired.
            if (InputController.horizontalInput != 0) {
                if (InputController.verticalInput > 0) {
                    // The vertical part is 30% of the speed: with m_speed 100 and up held the
                    // velocity is (100, 30), and facing left with down held it is (-100, -30).
                    m_rigidbody2D.velocity = new Vector2 (m_speed, Mathf.Abs (m_speed * 0.3f));
                } else if (InputController.verticalInput < 0) {
                    m_rigidbody2D.velocity = new Vector2 (m_speed, -Mathf.Abs (m_speed * 0.3f));
                } else {
                    m_rigidbody2D.velocity = new Vector2 (m_speed, 0);
                }
            } else {
                m_rigidbody2D.velocity = Vector2.zero;
            }
            transform.localScale = new Vector2 (1f, 1f);
        } else {
            m_speed = -Mathf.Abs (m_speed);
            if (InputController.horizontalInput != 0) {
                if (InputController.verticalInput > 0) {
                    m_rigidbody2D.velocity = new Vector2 (m_speed, Mathf.Abs (m_speed * 0.3f));
                } else if (InputController.verticalInput < 0) {
                    
                    m_rigidbody2D.velocity = new Vector2 (m_speed, -Mathf.Abs (m_speed * 0.3f));
                } else {
                    m_rigidbody2D.velocity = new Vector2 (m_speed, 0);
                }
            } else {
                m_rigidbody2D.velocity = Vector2.zero;
            }
            transform.localScale = new Vector2 (-1f, 1f);
        }
    }

    public override void PutBullet () {
        m_weaponDataCenter.PutBullet (this, WeaponType.Light, true);
    }

    void _PutBullet () {
        PutBullet ();
    }

    protected override void Initialize () {
        base.Initialize ();
        // Registers this object as fakePlayerGameObject on the WeaponDataCenter singleton, not
        // through m_weaponDataCenter.
        WeaponDataCenter.instance.fakePlayerGameObject = this.gameObject;
        gameObject.SetActive (false);
    }
}

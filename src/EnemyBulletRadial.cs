/*
 * Holds eight child bullets: enabling it activates every child, and Update hides the container
 * once all eight are inactive. It starts hidden after Initialize and returns to the origin when
 * disabled.
 */
using UnityEngine;

public class EnemyBulletRadial : EnemyBullet
{
    [SerializeField]
    [Tooltip("八個子彈物件")]
    private GameObject[] bullets = new GameObject[8];
    
    // Event
    protected override void Update()
    {
        // 八個子彈物件都消滅，則本身消滅
        if (
            !bullets[0].activeInHierarchy &&
            !bullets[1].activeInHierarchy &&
            !bullets[2].activeInHierarchy &&
            !bullets[3].activeInHierarchy &&
            !bullets[4].activeInHierarchy &&
            !bullets[5].activeInHierarchy &&
            !bullets[6].activeInHierarchy &&
            !bullets[7].activeInHierarchy
        )
        {
            gameObject.SetActive(false);
        }
    }
    
    protected override void OnEnable()
    {
        // OnEnable walks the whole array, while Update reads exactly indices 0 to 7.
        for (int i = 0; i < bullets.Length; i++)
        {
            bullets[i].SetActive(true);
        }
    }

    protected override void OnDisable()
    {
        transform.position = Vector2.zero;
    }

    protected override void Initialize()
    {
        base.Initialize();
        gameObject.SetActive(false);
    }
}

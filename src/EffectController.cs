using UnityEngine;

/// <summary>
/// Belongs to one pool, picked by effectType.
/// </summary>
public class EffectController : MonoBehaviour
{
    [Tooltip("根據選擇回存至指定的特效集合中")]
    public EffectType effectType;          //effect type selection

    [Tooltip("使用計時方式銷毀並存回特效物件的集合中(時間一到就會存回物件)")]
    public bool useTimeDestroy;           //use time Destroy effect
    private float m_destroyTimer;          //to count time destroy

    [Tooltip("特效物件多久後會銷毀並存回特效物件的集合中")]
    public float destroyTime = 0.25f;      //effect object destroy time

    //Update is called once per frame
    void Update()
    {
        //function - time destroy
        if (useTimeDestroy && Time.time > m_destroyTimer + destroyTime)
        {
            EffectManager.instance.PutEffect(gameObject, effectType);
            // Deactivating fires OnDisable, which moves the object to the origin, so the next time
            // it is taken from the pool it starts at zero until placed again.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// object active
    /// </summary>
    void OnEnable()
    {
        // The countdown starts again each time the pooled object is switched on, so a reused
        // effect gets its full destroyTime again.
        m_destroyTimer = Time.time;         //update destroy timer to reset time
    }

    /// <summary>
    /// object inactive
    /// </summary>
    void OnDisable()
    {
        transform.position = Vector2.zero;  //reset position
    }

    /// <summary>
    /// Event Call - close effect object and back to effectManager list
    /// </summary>
    public void PutEffect()         //return effect object to effectList
    {
        EffectManager.instance.PutEffect(gameObject, effectType);
        gameObject.SetActive(false);
    }
}

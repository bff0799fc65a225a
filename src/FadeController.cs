using UnityEngine;
using System.Collections;

/// <summary>
/// The screen fade in/out controller.
/// </summary>
public class FadeController : MonoBehaviour
{

    /// <summary>
    /// FIELDS
    /// </summary>

    // Texture of fading motion
    [SerializeField]
    private Texture2D image;

    // Singleton instance
    public static FadeController instance;

    public Color color = Color.black;

    // fade interval
    [Tooltip("淡入淡出的時間")]
    public float time = 1f;

    private float m_fadeSpeed = 1f;

    /// <summary>
    /// PROPERTIES
    /// </summary>

    /// <summary>
    /// Is doing fading motion.
    /// </summary>
    public static bool isFading {
        get; private set;
    }


    /// <summary>
    /// METHODS
    /// </summary>

    private void Awake()
    {
        if (instance == null) {
            // If the instance is not defind.
            instance = this;

            DontDestroyOnLoad(gameObject);
            isFading = false;
        }
        else if (instance != this) {
            // If the instance is defind already, destory self.
            Destroy(gameObject);
        }
    }

    private void OnGUI()
    {
        // A depth of 1 draws this overlay behind GUI elements with lower depth values.
        GUI.depth = 1;

        GUI.color = color;

        // The texture is drawn only while some alpha remains, so a finished fade-in costs no draw
        // call.
        if (color.a > 0f)
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), image); 
    }

    /// <summary>
    /// Set the alpha value of the fade.
    /// </summary>
    /// <param name="alpha"> value range: 0-1</param>
    public void SetAlpha(float alpha)
    {
        color = new Color(color.r, color.g, color.b, alpha);
        // Setting GUI.color outside OnGUI has no lasting effect; the color field set above is what
        // OnGUI uses next frame.
        GUI.color = color;
    }

    /// <summary>
    /// Set the color of the fade.
    /// </summary>
    /// <param name="color">The color.</param>
    public void SetColor(Color color)
    {
        // The color field is what OnGUI uses next frame.
        this.color = color;
        GUI.color = color;
    }

    /// <summary>
    /// Fade in the screen.
    /// </summary>
    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(FadeInCoroutine());
    }

    /// <summary>
    /// Fade out the screen.
    /// </summary>
    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(FadeOutCoroutine());
    }

    /// <summary>
    /// Fade out by flash motion.
    /// </summary>
    public void FlashFadeOut()
    {
        StartCoroutine(FlashFadeOutCoroutine());
    }

    /// <summary>
    /// Fade out by flash motion.
    /// </summary>
    public void FlashFadeOut(float second)
    {
        StartCoroutine(FlashFadeOutCoroutine(second));
    }

    /// <summary>
    /// Flash the screen.
    /// </summary>
    public void FlashScreen()
    {
        StartCoroutine(FlashScreenCoroutine());
    }

    /// <summary>
    /// Fade in the screen.
    /// </summary>
    private IEnumerator FadeInCoroutine()
    {
        color = Color.black;

        // With a time of 0 the speed becomes infinity, which ends the fade after one frame.
        time = Mathf.Abs(time);

        m_fadeSpeed = 1f / time;
        isFading = true;

        color.a = 1f;
        while (color.a > 0f)
        {
            // The fade uses scaled Time.deltaTime, so with timeScale 0 it never finishes and
            // isFading stays true.
            color.a -= m_fadeSpeed * Time.deltaTime;
            yield return null;
        }
        
        // The loop overshoots below zero, so alpha is snapped back to exactly 0.
        color.a = 0f;
        isFading = false;
    }

    /// <summary>
    /// Fade out the screen.
    /// </summary>
    private IEnumerator FadeOutCoroutine()
    {
        color = Color.black;

        time = Mathf.Abs(time);

        m_fadeSpeed = 1f / time;
        isFading = true;

        color.a = 0f;
        while (color.a < 1f)
        {
            color.a += m_fadeSpeed * Time.deltaTime;
            yield return null;
        }

        color.a = 1f;
        isFading = false;
    }

    /// <summary>
    /// Fade out by flash motion.
    /// </summary>
    private IEnumerator FlashFadeOutCoroutine()
    {
        // 3.3333333 per second makes the flash fade over about 0.3 s.
        m_fadeSpeed = 3.3333333f;
        isFading = true;

        color = Color.white;
        color.a = 1f;

        while (color.a > 0f)
        {
            color.a -= m_fadeSpeed * Time.deltaTime;
            yield return null;
        }

        color.a = 0f;
        isFading = false;
    }

    /// <summary>
    /// Flash the screen.
    /// </summary>
    private IEnumerator FlashScreenCoroutine()
    {
        color = Color.white;
        color.a = 1f;

        // WaitForSeconds uses scaled time, so slow motion lengthens the flash.
        yield return new WaitForSeconds(0.05f);

        color.a = 0f;
    }

    /// <summary>
    /// Fade out by flash motion.
    /// </summary>
    private IEnumerator FlashFadeOutCoroutine(float second)
    {
        second = Mathf.Abs(second);

        m_fadeSpeed    = 3.3333333f;
        isFading       = true;

        color = Color.white;
        color.a = 1f;

        yield return new WaitForSeconds(second);

        while (color.a > 0f)
        {
            color.a -= m_fadeSpeed * Time.deltaTime;
            yield return null;
        }

        color.a = 0f;
        isFading = false;
    }
}

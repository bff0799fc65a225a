using UnityEngine;
using System.Collections;
using XInputDotNetPure;

/// <summary>
/// Rumble of the first pad. While enableVibration is off the pad stays still.
/// </summary>
public sealed class VibrationController : MonoBehaviour
{
    // How long a one-shot pulse lasts, in real seconds.
    private const float OneShotTime = 0.3f;

    private bool m_enableVibration;
    private IEnumerator m_oneShot;

    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static VibrationController instance { get; private set; }

    /// <summary>
    /// Set by GameDataCenter from the options. Turning it off stops any rumble.
    /// </summary>
    public bool enableVibration
    {
        get { return m_enableVibration; }
        set
        {
            m_enableVibration = value;
            if (!value)
                StopVibration();
        }
    }

    private void Awake()
    {
        // The first instance persists across scenes; any later copy destroys its GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Rumbles the left and right motors (0 to 1) until StopVibration or the next call.
    /// </summary>
    public void SetVibration(float left, float right)
    {
        StopOneShot();
        if (m_enableVibration)
            GamePad.SetVibration(PlayerIndex.One, left, right);
    }

    /// <summary>
    /// A short pulse of the left and right motors (0 to 1) that stops by itself.
    /// </summary>
    public void SetVibrationOneShot(float left = 0.5f, float right = 0.5f)
    {
        SetVibration(left, right);
        if (m_enableVibration)
        {
            m_oneShot = OneShot();
            StartCoroutine(m_oneShot);
        }
    }

    public void StopVibration()
    {
        StopOneShot();
        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
    }

    // Counted in real time, so a pause or slow motion does not hold the pulse.
    private IEnumerator OneShot()
    {
        float endTime = Time.realtimeSinceStartup + OneShotTime;
        while (Time.realtimeSinceStartup < endTime)
            yield return null;

        m_oneShot = null;
        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
    }

    private void StopOneShot()
    {
        if (m_oneShot != null)
        {
            StopCoroutine(m_oneShot);
            m_oneShot = null;
        }
    }
}

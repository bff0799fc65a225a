// Stand-in for the NGUI widgets the game uses (global namespace, NGUI's names). A UILabel
// "renders" as text: it prints "[label <object name>] <text>" when its text changes.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    private string m_text = "";

    public UIFont bitmapFont;
    public int fontSize = 16;

    public string text
    {
        get { return m_text; }
        set
        {
            if (value == m_text) return;
            m_text = value;
            Engine.Print("[label " + gameObject.name + "] " + value);
        }
    }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIFont : MonoBehaviour
{
}

public class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;

    /// <summary>Puts the tween back at its start; nothing animates here.</summary>
    public void ResetToBeginning() { }
}

public class TweenPosition : UITweener
{
}

using UnityEngine;

/// <summary>
/// Base for level mechanisms whose OnUpdate runs only while the player is in their area and the
/// mechanism is enabled.
/// </summary>
public abstract class Mechanism : MonoBehaviour
{
    //Direction mode
    public enum Direction
    {
        Up=0,
        Down,
        Left,
        Right,
        Horizontal,
        Vertical
    }

    //Helper color mode
    public enum HelperColor
    { 
        Blue = 0,
        Green,
        Red,
        White,
        Yellow
    }

    //Mechanism Base Parameters
    [Header("Base Parameters")]
    [SerializeField] protected int areaIndex = 0;

    //The tile of helper parameter
    [Header("Helper Attribute")]
    //Determine the mechanism now is enable or disable
    public bool isEnable = false;

    //Base reference
    [SerializeField] protected PlayerMainController m_player = null;

    //Check player is in current area or not
    protected bool isInArea = false;

    //Awake funcion
    protected virtual void Awake()
    {
        //Run initialize mechanism
        Initialize();
    }

    //Mechanism initialize
    protected virtual void Initialize()
    {
        //Get player
        m_player = PlayDataCenter.instance.player;
    }

    /// <summary>
    /// isInArea changes only in Spawn, so a mechanism never runs until Spawn is called for the
    /// current area.
    /// </summary>
    protected virtual void Update()
    {
        //Is mechanism in current area and mechanism is enabled 
        if (isInArea && isEnable)
        {
            //Update mechanism
            OnUpdate();
        }
    }

    //Update mechanism
    protected virtual void OnUpdate()
    {
    }

    //Reset function
    public virtual void Reset()
    {
    }

    //Spawn function
    public virtual void Spawn()
    {
        //Check mechanism is in current area
        isInArea = CheckIsInCurrentArea();
    }

    //Check mechanism is in current area
    protected bool CheckIsInCurrentArea()
    {
        //Is mechanism area equal to current area
        return areaIndex == CameraController.instance.currentAreaIndex;
    }

    //Draw multi line for easy editor
    protected void DrawLine(Transform[] line)
    {
        //Change gizmo color to yellow
        Gizmos.color = Color.yellow;

        //Draw line
        if (line.Length > 0)
        {
            //Draw line from fisrt to relevent next one
            for (int i = 0; i < line.Length - 1; i++)
            {
                // Closed loop: after the n-1 segments the last point is joined back to the first,
                // e.g. four points give four sides. A single point draws a zero-length line.
                Gizmos.DrawLine(line[i].position, line[i + 1].position);
            }
            //Connect last one to first one
            Gizmos.DrawLine(line[0].position, line[line.Length - 1].position);
        }

    }

    //Draw multi line for easy editor
    protected void DrawLine(Transform[] line, Color color)
    {
        //Change gizmo color to given color
        Gizmos.color = color;

        //Draw line
        if (line.Length > 0)
        {
            //Draw line from fisrt to relevent next one
            for (int i = 0; i < line.Length - 1; i++)
            {
                // Same closed loop as the yellow overload, but the colour is supplied by the
                // caller, for example from WhichColor.
                Gizmos.DrawLine(line[i].position, line[i + 1].position);
            }
            //Connect last one to first one
            Gizmos.DrawLine(line[0].position, line[line.Length - 1].position);
        }

    }

    //Set color for line
    protected Color WhichColor(
        Mechanism.HelperColor pathcolor)
    {
        //Deffine output number
        Color number;

        //Cheak which pathcolor is
        switch (pathcolor)
        {
            case Mechanism.HelperColor.Blue:
                number = Color.blue;
                break;

            case Mechanism.HelperColor.Green:
                number = Color.green;
                break;

            case Mechanism.HelperColor.Red:
                number = Color.red;
                break;

            case Mechanism.HelperColor.White:
                number = Color.white;
                break;

            case Mechanism.HelperColor.Yellow:
                number = Color.yellow;
                break;

            // Values outside the enum fall back to blue, as in Helper.WhichColor.
            default:
                number = Color.blue;
                break;
        }

        //Output the result
        return number;
    }

}

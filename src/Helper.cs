using UnityEngine;

/// <summary>
/// Base for editor helpers that draw coloured gizmo lines between transforms.
/// </summary>
public abstract class Helper : MonoBehaviour 
{
    //The list for pathcolor
    public enum HelperColor
    {
        Blue = 0,
        Green,
        Red,
        White,
        Yellow
    }

    //The enum for pathcolor
    public HelperColor color;

    //Detemine draw helper or not
    public bool drawHelper;
    
    //Change pathcolor from enum to Unity color class
    protected Color WhichColor(Helper.HelperColor helperColor)
    {
        //Deffine output number
        Color number;

        //Cheak which pathcolor is
        switch (helperColor)
        {
            case Helper.HelperColor.Blue:
                number = Color.blue;
                break;

            case Helper.HelperColor.Green:
                number = Color.green;
                break;

            case Helper.HelperColor.Red:
                number = Color.red;
                break;

            case Helper.HelperColor.White:
                number = Color.white;
                break;

            case Helper.HelperColor.Yellow:
                number = Color.yellow;
                break;

            // Any value outside the enum, such as one cast from an int, falls back to blue.
            default:
                number = Color.blue;
                break;
        }

        //Output the result
        return number;
    }

    //Draw single line
    protected void DrawLine(
        Transform startPos, 
        Transform endPos)
    {
        //Draw line
        Gizmos.DrawLine(
            startPos.position, 
            endPos.position);
    }

    //Draw mulit-line
    protected void DrawPath(Transform[] line)
    {
        //Draw line
        if (line.Length > 0)
        {
            //Draw line from fisrt to relevent next one
            for (int i = 0; i < line.Length - 1; i++)
            {
                // Open path: n points give n-1 segments, and a single point draws nothing.
                // Gizmos.color is not set here, so the caller must set it first.
                Gizmos.DrawLine(line[i].position, line[i + 1].position);
            }
        }
    }
}

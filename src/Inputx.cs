using UnityEngine;

/// <summary>
/// Mappings and utility functions for input
/// </summary>
public static class Inputx
{
    /// <summary>
    /// Gets the cursor position across platforms in screen space
    /// </summary>
    /// <value>The cursor position, which ranges between (0,0) and (Screen.width, Screen.height)</value>
    public static Vector2 cursorPosition
    {
        // The Vector2 conversion drops the z of Input.mousePosition.
        get
        {
            return Input.mousePosition;
        }
    }
}

using UnityEngine;

/// <summary>
/// A line (or lines) of text on the 2D interface, on the objects under Font.
/// </summary>
public class FontControl : MonoBehaviour
{
    private GUITextObj textObject = new GUITextObj();

    public void SetText(string text)
    {
        textObject.Text = text;
    }

    public GUITextObj GetTextObject()
    {
        return textObject;
    }
}

/// <summary>
/// The drawn text: Position is the top-left corner of its first line in screen pixels (origin
/// at the bottom left); Location is the same anchor under the name the layout tools use.
/// </summary>
public class GUITextObj
{
    public string Text = string.Empty;
    public Vector2 Position;
    public Color FontColor = new Color(1f, 1f, 1f, 1f);
    public bool Enabled = true;

    public Vector2 Location
    {
        get { return Position; }
        set { Position = value; }
    }
}

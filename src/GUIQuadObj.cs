using UnityEngine;

/// <summary>
/// A screen quad of the 2D interface, in screen pixels with the origin at the bottom left:
/// Location is its centre, Width and Height its size before Scale, UV the corner of its image in
/// the atlas.
/// </summary>
public class GUIQuadObj : MonoBehaviour
{
    public bool Visible = true;
    public Color Tint = new Color(1f, 1f, 1f, 1f);
    public Vector2 Scale = new Vector2(1f, 1f);
    public int Width;
    public int Height;
    public Vector2 Location;
    public Vector2 UV;

    /// <summary>
    /// Places the quad by its bottom-left corner.
    /// </summary>
    public void SetPos(Vector2 pos)
    {
        Location = new Vector2(pos.x + Width * Scale.x / 2f, pos.y + Height * Scale.y / 2f);
    }

    public Rect ScreenRect
    {
        get
        {
            float w = Width * Scale.x;
            float h = Height * Scale.y;
            return new Rect(Location.x - w / 2f, Location.y - h / 2f, w, h);
        }
    }
}

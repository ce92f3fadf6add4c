using UnityEngine;

/// <summary>
/// On each board indicator: what the cell shows and which list it belongs to.
/// </summary>
public class GridInfo : MonoBehaviour
{
    public enum GridIndex
    {
        Grid,
        TempGrid,
        MoveRange,
        AttackGrid
    }

    private GridIndex index;
    private SceneManager.GridColor indicatorType;

    public void InitIndicator(GridIndex _index, SceneManager.GridColor type, Vector3 pos)
    {
        index = _index;
        indicatorType = type;
    }

    public SceneManager.GridColor GetIndicatorType()
    {
        return indicatorType;
    }

    public GridIndex GetIndex()
    {
        return index;
    }

    public void SetIndex(GridIndex _index)
    {
        index = _index;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Added at run time to the objects that hold board indicators. Combining bakes the indicators
/// under it into one mesh, so they stay drawn after the indicators themselves are gone.
/// </summary>
public class CombineChildren : MonoBehaviour
{
    // The combined mesh: each baked indicator's position and colour.
    private Dictionary<Vector2, SceneManager.GridColor> combined = new Dictionary<Vector2, SceneManager.GridColor>();

    public void StartCombinChildren()
    {
        foreach (Component c in gameObject.GetComponentsInChildren(typeof(GridInfo)))
        {
            if (c.gameObject.renderer && c.gameObject.renderer.enabled)
            {
                Vector3 p = c.transform.position;
                combined[new Vector2(p.x, p.z)] = ((GridInfo)c).GetIndicatorType();
            }
        }
    }

    public void ClearCombinChildren()
    {
        ClearCombinChildren(true);
    }

    /// <summary>
    /// Destroys the indicators under this object; clearMesh false keeps what was baked.
    /// </summary>
    public void ClearCombinChildren(bool clearMesh)
    {
        foreach (Transform child in transform)
        {
            Object.DestroyImmediate(child.gameObject);
        }
        if (clearMesh)
        {
            combined.Clear();
        }
    }

    public Dictionary<Vector2, SceneManager.GridColor> GetCombined()
    {
        return combined;
    }
}

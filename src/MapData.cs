using UnityEngine;

/// <summary>
/// Rocks of each stage's map, marked with 6 on both boards: ships cannot be placed on them, and
/// a shot on one is stored but not drawn.
/// </summary>
public class MapData : MonoBehaviour
{
    public const int ROCK = 6;

    // Rock cells per map index (1 to 3), counted from the board's corner.
    private static int[][] rocks = new int[][]
    {
        new int[] { 0, 0, 7, 7 },
        new int[] { 0, 11, 11, 0, 5, 6 },
        new int[] { 0, 0, 15, 15, 7, 8, 8, 7 },
    };

    public void InitMap()
    {
        SceneManager scene = SceneManager.GetInstance();
        int[] cells = rocks[scene.GetCurrentStage() % 3];
        for (int p = 0; p < 2; ++p)
        {
            Rect world = scene.GetWorldSize((SceneManager.Phase)p);
            for (int i = 0; i < cells.Length; i += 2)
            {
                scene.CheckGridCell((SceneManager.Phase)p, new Vector2(world.x + cells[i], world.y + cells[i + 1]), SceneManager.CheckAction.AddGrid, ROCK);
            }
        }
    }
}

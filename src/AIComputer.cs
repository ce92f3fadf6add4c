using System.Collections;
using UnityEngine;

/// <summary>
/// The computer's side in single mode: each turn one of its ships still afloat drops a bomb on a
/// cell of player 1's board that it has not fired at yet, next to an earlier hit when it can.
/// </summary>
public class AIComputer
{
    private ArrayList fired;
    private ArrayList hits;

    public void initAICom()
    {
        fired = new ArrayList();
        hits = new ArrayList();
    }

    public void ActiveAI()
    {
        SceneManager scene = SceneManager.GetInstance();
        ArrayList ships = new ArrayList();
        foreach (GameObject ship in GameObject.FindGameObjectsWithTag("Player2Ship"))
        {
            if (((ShipController)ship.GetComponent(typeof(ShipController))).GetState() != ShipController.ShipState.ShipSink)
            {
                ships.Add(ship);
            }
        }
        Vector2 target = PickTarget(scene);
        GameObject shooter = (GameObject)ships[Mathf.Min(ships.Count - 1, Mathf.FloorToInt(scene.PseudoRandom() * ships.Count))];
        ShipController controller = (ShipController)shooter.GetComponent(typeof(ShipController));

        fired.Add(target);
        int cell = scene.CheckGridCell(SceneManager.Phase.Player1, target, SceneManager.CheckAction.CheckGrid);
        if (cell > 0 && cell < MapData.ROCK)
        {
            hits.Add(target);
        }

        scene.SetTargetShip(shooter);
        controller.SetUpWeapon((int)ShipController.MineWeapon.Bomb);
        controller.SetAttackPos(new Vector3(target.x, 0, target.y));
        scene.SetGameState(SceneManager.GameState.BombFlying);
        ((TouchController)GameObject.Find("GameScript").GetComponent(typeof(TouchController))).enabled = false;
        controller.ShipFire();
    }

    private Vector2 PickTarget(SceneManager scene)
    {
        Vector2[] around = new Vector2[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) };
        // The latest hit first.
        for (int i = hits.Count - 1; i >= 0; --i)
        {
            foreach (Vector2 step in around)
            {
                if (Open(scene, (Vector2)hits[i] + step))
                {
                    return (Vector2)hits[i] + step;
                }
            }
        }
        Rect world = scene.GetWorldSize(SceneManager.Phase.Player1);
        ArrayList open = new ArrayList();
        for (float x = world.x; x < world.x + world.width; ++x)
        {
            for (float y = world.y; y < world.y + world.height; ++y)
            {
                if (Open(scene, new Vector2(x, y)))
                {
                    open.Add(new Vector2(x, y));
                }
            }
        }
        return (Vector2)open[Mathf.Min(open.Count - 1, Mathf.FloorToInt(scene.PseudoRandom() * open.Count))];
    }

    /// <summary>
    /// A cell on player 1's board, not fired at yet.
    /// </summary>
    private bool Open(SceneManager scene, Vector2 cell)
    {
        return !fired.Contains(cell) && scene.CheckGridCell(SceneManager.Phase.Player1, cell, SceneManager.CheckAction.CheckGrid) >= 0;
    }
}

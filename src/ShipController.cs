using System.Collections;
using UnityEngine;

/// <summary>
/// On each ship. A ship stands on whole cells: its position is its first cell and its heading
/// (0, 90, 180 or 270) the way the rest of it lies. It keeps its hits, moves on its own board,
/// and fires its weapon at the enemy board.
/// </summary>
public class ShipController : MonoBehaviour
{
    public enum ShipState
    {
        Normal,
        ShipSink
    }

    public enum MineWeapon
    {
        Bomb = 0,
        Special = 1
    }

    public const float FLIGHT_TIME = 1f;
    public const float SINK_TIME = 1.5f;
    // How many cells a move may take a ship past the cells it stood on.
    public const int MOVE_RANGE = 2;

    // Cells of each type's own weapon around the aim, as many as the ship's size.
    private static Vector2[][] attackRange = new Vector2[][]
    {
        new Vector2[] { new Vector2(0, 0), new Vector2(1, 0) },
        new Vector2[] { new Vector2(0, -1), new Vector2(0, 0), new Vector2(0, 1) },
        new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
        new Vector2[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0) },
        new Vector2[] { new Vector2(0, 0), new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(0, 1) },
    };

    public int shipType;

    private SceneManager.Phase phase;
    private int shipSize;
    private Vector2 direction;
    private ArrayList shipHit = new ArrayList();
    private ShipState state = ShipState.Normal;
    private MineWeapon weapon = MineWeapon.Bomb;
    private Vector3 attackPos;
    private Vector3 storedPosition;
    private Vector3 storedRotation;
    private Vector2 storedMin;
    private Vector2 storedMax;
    private float fireTime = -1f;
    private float sinkTime = -1f;
    private bool burning;
    private ShipData shipData;

    void Awake()
    {
        shipHit = new ArrayList();
        shipData = (ShipData)GameObject.Find("ShipData").GetComponent(typeof(ShipData));
    }

    void Update()
    {
        if (fireTime >= 0 && Time.time - fireTime >= FLIGHT_TIME)
        {
            fireTime = -1f;
            Land();
        }
        if (sinkTime >= 0)
        {
            float t = (Time.time - sinkTime) / SINK_TIME;
            transform.position = new Vector3(transform.position.x, -Mathf.Clamp01(t), transform.position.z);
            if (t >= 1f)
            {
                sinkTime = -1f;
                SceneManager scene = SceneManager.GetInstance();
                scene.ShowEndGame();
                // A sinking by player 1 in single mode leaves the match waiting here.
                if (scene.inGameState == SceneManager.GameState.ShipSinkEnd)
                {
                    scene.BackGeneralView(SceneManager.GameState.AttackShip);
                }
            }
        }
    }

    private SceneManager Scene
    {
        get { return SceneManager.GetInstance(); }
    }

    private SceneManager.Phase Enemy
    {
        get { return (SceneManager.Phase)(((int)phase + 1) % 2); }
    }

    public void InitShip(int type, SceneManager.Phase _phase)
    {
        shipType = type;
        phase = _phase;
        shipSize = shipData.GetShipSize(type);
        shipHit = new ArrayList();
        state = ShipState.Normal;
        UpdateDirection();
    }

    public void UpdateDirection()
    {
        switch (Mathf.RoundToInt(transform.eulerAngles.y / 90f) % 4)
        {
            case 0: direction = new Vector2(0, 1); break;
            case 1: direction = new Vector2(1, 0); break;
            case 2: direction = new Vector2(0, -1); break;
            default: direction = new Vector2(-1, 0); break;
        }
    }

    /// <summary>
    /// Corner 0 (min) or 1 (max) of the cells the ship covers at pos, half-open along the ship;
    /// across it the span has zero width, which the callers widen.
    /// </summary>
    public Vector2 GetShipMinMaxPosition(int corner, Vector3 pos)
    {
        Vector2 first = new Vector2(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.z));
        Vector2 last = first + direction * (shipSize - 1);
        if (corner == 0)
        {
            return new Vector2(Mathf.Min(first.x, last.x), Mathf.Min(first.y, last.y));
        }
        Vector2 max = new Vector2(Mathf.Max(first.x, last.x), Mathf.Max(first.y, last.y));
        if (direction.x != 0)
        {
            max.x += 1;
        }
        else
        {
            max.y += 1;
        }
        return max;
    }

    public Vector2 EqualPlusOne(Vector2 min, Vector2 max)
    {
        if (min.x == max.x)
        {
            max.x += 1;
        }
        if (min.y == max.y)
        {
            max.y += 1;
        }
        return max;
    }

    private ArrayList Cells(Vector3 pos)
    {
        ArrayList cells = new ArrayList();
        Vector2 min = GetShipMinMaxPosition(0, pos);
        Vector2 max = EqualPlusOne(min, GetShipMinMaxPosition(1, pos));
        for (float x = min.x; x < max.x; ++x)
        {
            for (float y = min.y; y < max.y; ++y)
            {
                cells.Add(new Vector2(x, y));
            }
        }
        return cells;
    }

    public ArrayList GetShipHit()
    {
        return shipHit;
    }

    /// <summary>
    /// True when the cell is one of this ship's and was not hit before. The last cell sinks it.
    /// </summary>
    public bool setHit(Vector2 cell)
    {
        if (!Cells(transform.position).Contains(cell) || shipHit.Contains(cell))
        {
            return false;
        }
        shipHit.Add(cell);
        if (shipHit.Count >= shipSize)
        {
            state = ShipState.ShipSink;
            SceneManager scene = Scene;
            scene.SetShipCount(scene.GetCurrentPhase(), shipType, 0);
            scene.SetGameState(SceneManager.GameState.ShipSinking);
            sinkTime = Time.time;
        }
        return true;
    }

    public ShipState GetState()
    {
        return state;
    }

    public void SetUpWeapon(int _weapon)
    {
        weapon = (MineWeapon)_weapon;
        ShowAim();
    }

    public MineWeapon GetCurrentWeapon()
    {
        return weapon;
    }

    /// <summary>
    /// The aim starts at the centre of the enemy board.
    /// </summary>
    public void ResetAttackPos()
    {
        Rect world = Scene.GetWorldSize(Enemy);
        attackPos = new Vector3(world.x + Mathf.FloorToInt(world.width / 2), 0, world.y + Mathf.FloorToInt(world.height / 2));
        ShowAim();
    }

    /// <summary>
    /// Aims at the cell under pos, kept on the enemy board.
    /// </summary>
    public void SetAttackPos(Vector3 pos)
    {
        Rect world = Scene.GetWorldSize(Enemy);
        int x = Mathf.Clamp(Mathf.FloorToInt(pos.x), (int)world.x, (int)(world.x + world.width) - 1);
        int z = Mathf.Clamp(Mathf.FloorToInt(pos.z), (int)world.y, (int)(world.y + world.height) - 1);
        attackPos = new Vector3(x, 0, z);
        ShowAim();
    }

    public Vector3 GetAttackPos()
    {
        return attackPos;
    }

    public Vector2[] GetAttackRange()
    {
        return attackRange[shipType];
    }

    private Vector2[] WeaponCells()
    {
        if (weapon == MineWeapon.Bomb)
        {
            return new Vector2[] { Vector2.zero };
        }
        return GetAttackRange();
    }

    /// <summary>
    /// What the enemy board holds under each cell of the weapon: -1 off the board, 0 sea, 1 to 5
    /// a ship type plus one, 6 a rock.
    /// </summary>
    public int[] GetAttackResult()
    {
        Vector2[] cells = WeaponCells();
        int[] result = new int[cells.Length];
        for (int i = 0; i < cells.Length; ++i)
        {
            result[i] = Scene.CheckGridCell(Enemy, new Vector2(attackPos.x + cells[i].x, attackPos.z + cells[i].y), SceneManager.CheckAction.CheckGrid);
        }
        return result;
    }

    private void ShowAim()
    {
        SceneManager scene = Scene;
        if (scene.inGameState != SceneManager.GameState.AttackShip)
        {
            return;
        }
        scene.Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
        foreach (Vector2 c in WeaponCells())
        {
            scene.Create3DIndicator(GridInfo.GridIndex.TempGrid, SceneManager.GridColor.Aim, 0, new Vector3(attackPos.x + c.x, 0, attackPos.z + c.y));
        }
    }

    /// <summary>
    /// The shot flies for FLIGHT_TIME, then lands.
    /// </summary>
    public void ShipFire()
    {
        fireTime = Time.time;
    }

    private void Land()
    {
        SceneManager scene = Scene;
        int[] result = GetAttackResult();
        bool hit = false;
        foreach (int r in result)
        {
            hit = hit || (r > 0 && r < MapData.ROCK);
        }
        if (hit)
        {
            scene.AddChain(1);
        }
        scene.UpdateAttack();
        scene.ShowAttackRecord(scene.GetCurrentPhase(), scene.GetTurnLimit());
        string record = scene.GetCurrentPhase() == SceneManager.Phase.Player1 ? "player1Record" : "player2Record";
        ((CombineChildren)GameObject.Find(record).GetComponent(typeof(CombineChildren))).StartCombinChildren();
        foreach (int r in result)
        {
            if (r > 0 && r < MapData.ROCK)
            {
                scene.ShowFire(r - 1);
            }
        }
        SoundManager.GetInstance().PlayTrack(hit ? SoundManager.Track.Bomb : SoundManager.Track.Splash02);
        scene.SetBombFinish(true);
        ((TouchController)GameObject.Find("GameScript").GetComponent(typeof(TouchController))).enabled = true;
        if (scene.inGameState == SceneManager.GameState.BombFlying)
        {
            if (scene.GetPlayMode() == SceneManager.Mode.Single && scene.GetCurrentPhase() == SceneManager.Phase.Player2)
            {
                scene.SwapPlayer();
            }
            else
            {
                scene.BackGeneralView(SceneManager.GameState.AttackShip);
            }
        }
    }

    /// <summary>
    /// Moves the ship; store puts it back on the water and its cells back on the board.
    /// </summary>
    public void ShipMove(Vector3 pos, bool store)
    {
        transform.position = pos;
        if (store)
        {
            transform.position = new Vector3(pos.x, SceneManager.GET_SHIP_POS_Y_FOR_IDLE, pos.z);
            Scene.ShipGridUpdate(SceneManager.CheckAction.AddGrid);
        }
    }

    public void StoreCurrentPosition()
    {
        storedPosition = transform.position;
        storedRotation = transform.eulerAngles;
        storedMin = GetShipMinMaxPosition(0, storedPosition);
        storedMax = EqualPlusOne(storedMin, GetShipMinMaxPosition(1, storedPosition));
    }

    public Vector3 GetStoredPosition()
    {
        return storedPosition;
    }

    public Vector3 GetStoredRotation()
    {
        return storedRotation;
    }

    private bool InMoveRange(Vector2 cell)
    {
        return cell.x >= storedMin.x - MOVE_RANGE && cell.x < storedMax.x + MOVE_RANGE
            && cell.y >= storedMin.y - MOVE_RANGE && cell.y < storedMax.y + MOVE_RANGE;
    }

    /// <summary>
    /// A sunk or hit ship cannot move. While moving, it can be dropped only where every cell is
    /// free and, after set-up, within its move range.
    /// </summary>
    public bool GetMoveReady()
    {
        SceneManager scene = Scene;
        if (state == ShipState.ShipSink || shipHit.Count > 0)
        {
            return false;
        }
        if (scene.inGameState != SceneManager.GameState.MoveShip)
        {
            return true;
        }
        foreach (Vector2 cell in Cells(transform.position))
        {
            if (scene.CheckGridCell(phase, cell, SceneManager.CheckAction.CheckGrid) != 0)
            {
                return false;
            }
            if (scene.GetFinishSetup() && !InMoveRange(cell))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Shows the cells under the ship, red where taken and green where free.
    /// </summary>
    public void ShipInGrid()
    {
        foreach (Vector2 cell in Cells(transform.position))
        {
            Scene.Create3DIndicator(GridInfo.GridIndex.TempGrid, SceneManager.GridColor.Nil, 0, new Vector3(cell.x, 0, cell.y));
        }
    }

    public void ShowMoveRange(bool show)
    {
        SceneManager scene = Scene;
        if (!show)
        {
            scene.Destroy3DIndicator();
            return;
        }
        for (float x = storedMin.x - MOVE_RANGE; x < storedMax.x + MOVE_RANGE; ++x)
        {
            for (float y = storedMin.y - MOVE_RANGE; y < storedMax.y + MOVE_RANGE; ++y)
            {
                scene.Create3DIndicator(GridInfo.GridIndex.MoveRange, SceneManager.GridColor.Blue, 0, new Vector3(x, 0, y));
            }
        }
        scene.StartCombinChildren();
    }

    public bool GetRotateOutBound()
    {
        Rect world = Scene.GetWorldSize(phase);
        foreach (Vector2 cell in Cells(transform.position))
        {
            if (!world.Contains(cell))
            {
                return true;
            }
        }
        return false;
    }

    public void ShowShip(bool show)
    {
        foreach (Component mesh in gameObject.GetComponentsInChildren(typeof(MeshRenderer)))
        {
            ((MeshRenderer)mesh).enabled = show;
        }
    }

    /// <summary>
    /// Lights the fire on the ship's "Fire" child.
    /// </summary>
    public void ShipShowBurning()
    {
        burning = true;
        foreach (Transform child in transform)
        {
            if (child.gameObject.name == "Fire")
            {
                child.gameObject.renderer.enabled = true;
            }
        }
    }

    /// <summary>
    /// Draws the ship's hit cells with the attack records.
    /// </summary>
    public void AddHitGrid()
    {
        foreach (Vector2 cell in shipHit)
        {
            Scene.Create3DIndicator(GridInfo.GridIndex.AttackGrid, SceneManager.GridColor.Hit, 0, new Vector3(cell.x, 0, cell.y));
        }
    }

    private string Key(SceneManager.Phase _phase)
    {
        return "player" + ((int)_phase + 1) + "Ship" + (shipType + 1);
    }

    public void SaveState(SceneManager.Phase _phase)
    {
        PlayerProfile profile = PlayerProfile.GetInstance();
        string key = Key(_phase);
        profile.SaveInt(key + "X", Mathf.FloorToInt(transform.position.x));
        profile.SaveInt(key + "Z", Mathf.FloorToInt(transform.position.z));
        profile.SaveInt(key + "Rotation", Mathf.RoundToInt(transform.eulerAngles.y));
        profile.SaveInt(key + "State", (int)state);
        profile.SaveInt(key + "Burning", burning ? 1 : 0);
        profile.SaveInt(key + "Hits", shipHit.Count);
        for (int i = 0; i < shipHit.Count; ++i)
        {
            Vector2 cell = (Vector2)shipHit[i];
            profile.SaveInt(key + "Hit" + i + "X", (int)cell.x);
            profile.SaveInt(key + "Hit" + i + "Z", (int)cell.y);
        }
    }

    /// <summary>
    /// Takes the saved place, heading, hits and state, moving the ship's cells on the board.
    /// </summary>
    public void LoadState(SceneManager.Phase _phase)
    {
        PlayerProfile profile = PlayerProfile.GetInstance();
        SceneManager scene = Scene;
        string key = Key(_phase);
        // Only cells still marked as this ship's are freed: another ship may already stand there.
        foreach (Vector2 cell in Cells(transform.position))
        {
            if (scene.CheckGridCell(phase, cell, SceneManager.CheckAction.CheckGrid) == shipType + 1)
            {
                scene.CheckGridCell(phase, cell, SceneManager.CheckAction.RemoveGrid, shipType + 1);
            }
        }
        transform.position = new Vector3(profile.LoadInt(key + "X"), SceneManager.GET_SHIP_POS_Y_FOR_IDLE, profile.LoadInt(key + "Z"));
        transform.eulerAngles = new Vector3(0, profile.LoadInt(key + "Rotation"), 0);
        UpdateDirection();
        foreach (Vector2 cell in Cells(transform.position))
        {
            scene.CheckGridCell(phase, cell, SceneManager.CheckAction.AddGrid, shipType + 1);
        }
        state = (ShipState)profile.LoadInt(key + "State");
        shipHit = new ArrayList();
        int hits = profile.LoadInt(key + "Hits");
        for (int i = 0; i < hits; ++i)
        {
            shipHit.Add(new Vector2(profile.LoadInt(key + "Hit" + i + "X"), profile.LoadInt(key + "Hit" + i + "Z")));
        }
        if (profile.LoadInt(key + "Burning") == 1)
        {
            ShipShowBurning();
        }
    }
}

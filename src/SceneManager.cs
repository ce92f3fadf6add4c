/*
 * Runs one match of a two-board grid naval game as a lazily created singleton. SetUpScene picks
 * the map from the stage, sizes both boards, places each side's ships at seeded pseudo-random free
 * spots and records them in per-cell occupancy grids; LoadGame, if used, must follow it because it
 * writes into the ships it creates. Commands arrive through DoActionCammond, which branches on
 * inGameState and calls SetGameState; SetGameState applies side effects and can call itself again
 * (ShipSinkEnd to GameEnd, Playing to WaitSwapPlayer). Many helpers read the shared field
 * shipController as the ship to measure or act on, so SetTargetShip or AddShip must point it at
 * the right ship first. SaveGame and LoadGame carry scores, turns, medals and ship state through
 * PlayerProfile under matching keys.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This script manages all the objects in scene
/// </summary>
public class SceneManager
{
    /// <summary>
    /// The one shared manager. GetInstance creates it on first use, which runs the constructor's
    /// scene lookups and Init; RemoveInstance drops it so the next GetInstance builds a fresh one
    /// against the scene then loaded.
    /// </summary>
    private static SceneManager instance;

    /// <summary>
    /// States of the match. Within this class, SetGameState and LoadGame write inGameState; once
    /// GameEnd is reached, SetGameState accepts only InputName.
    /// </summary>
    public enum GameState
    {
        WaitLoading,
        WaitSetUp,
        SetUp,
        FirstPlaying,
        PlayingMsg,
        Playing,
        TargetShipMove,
        TargetShipFull,
        MoveShip,
        SelectWeapon,
        AttackShip,
        BombFlying,
        ShipSinking,
        ShipSinkEnd,
        WaitSwapPlayer,
        AIPhase,
        SwapPlayer,
        GameEnd,
        PauseGame,
        InputName,
        ShowRanking
    }

    /// <summary>
    /// The integer values are relied on: SwapPlayer flips sides with (phase + 1) % 2 and SaveGame
    /// casts i - 1 to a Phase, so Player1 must stay 0 and Player2 1. UnknownPlayer marks that no
    /// winner is set, or that the game ended because the rounds ran out.
    /// </summary>
    public enum Phase
    {
        Player1 = 0,
        Player2 = 1,
        UnknownPlayer = 2,
    }

    public enum Mode
    {
        Single,
        Battle
    }

    /// <summary>
    /// Values 0 to 5 index colorGridCell, which Init fills in this order. Nil has no template;
    /// passed to Create3DIndicator it means choose Red or Green from the cell's occupancy.
    /// </summary>
    public enum GridColor
    {
        Red = 0,
        Green = 1,
        Blue = 2,
        Hit = 3,
        Miss = 4,
        Aim = 5,
        Nil = 6,
    }

    /// <summary>
    /// How CheckGridCell treats a cell: read it only, overwrite it with a value, or subtract a
    /// value with the result kept at zero or above.
    /// </summary>
    public enum CheckAction
    {
        CheckGrid = 0,
        AddGrid = 1,
        RemoveGrid = 2,
    }

    /// <summary>
    /// Height a ship sits at when it rests; the Back command puts a moved ship down at this height.
    /// </summary>
    private const float SHIP_POS_Y_FOR_IDLE = 0;
    public static float GET_SHIP_POS_Y_FOR_IDLE
    {
        get { return SHIP_POS_Y_FOR_IDLE; }
    }
    /// <summary>
    /// Height a ship is lifted to while the player moves it in MoveShip state.
    /// </summary>
    private const float SHIP_POS_Y_FOR_MOVING = 2;
    public static float GET_SHIP_POS_Y_FOR_MOVING
    {
        get { return SHIP_POS_Y_FOR_MOVING; }
    }

    /* PUBLIC Fields */
    public GameState inGameState;

    /* PRIVATE Fields */
    private float randomSeed = 1;
    //-------  storage  -------
    private int[] medalList;
    /// <summary>
    /// Running scores, each raised by AddScore for whichever side currentPhase names when it is
    /// called.
    /// </summary>
    private int player1Score;
    private int player2Score;
    /// <summary>
    /// Each side's chain while the other side plays; SwapPlayer in Battle mode stores chainTurn
    /// into the leaving side's slot and loads the arriving side's slot.
    /// </summary>
    private int player1Chain;
    private int player2Chain;
    /// <summary>
    /// Single or Battle; decides whether Player2 is driven by the AI and which attack records
    /// ShowAttackRecord draws.
    /// </summary>
    private Mode playMode;
    private int currentStage;
    /// <summary>
    /// Side length in cells of both boards, copied from mapSize in SetUpScene; all board, wall and
    /// collider sizing uses it.
    /// </summary>
    private int currentMapSize;
    /// <summary>
    /// World x and z of cell (0, 0) of Player1's board; enemyZonePosition is the same for Player2.
    /// Both are set in SetUpScene and subtracted in CheckGridCell to turn world positions into cell
    /// indexes.
    /// </summary>
    private Vector2 playerZonePosition = new Vector2(0, 0);
    private Vector2 enemyZonePosition = new Vector2(0, 0);
    /// <summary>
    /// Chain counter of the side on turn. AddChain caps it at chainMax and UpdateAttack sets it to
    /// zero on a miss; Init replaces the initial 5 with player1Chain, which is 0 in a new instance.
    /// </summary>
    private int chainTurn = 5;
    private int chainMax = 5;
    /// <summary>
    /// True until the first attack result is handled; the first confirmed hit earns 100 points and
    /// clears it, and a miss clears it too.
    /// </summary>
    private bool firstblood = true;
    /// <summary>
    /// Set by CheckWinLose; stays UnknownPlayer while the game runs and after the rounds run out.
    /// </summary>
    private Phase winPlayer = Phase.UnknownPlayer;
    /// <summary>
    /// Ship the player has picked. SetTargetShip sets it together with shipController; it is null
    /// between selections.
    /// </summary>
    private GameObject targetShip;
    /// <summary>
    /// maxTurn is the number of rounds and turnLimit the rounds left. maxTurn - turnLimit is the
    /// current round's index in the attack record lists: with maxTurn 20 and turnLimit 17 the index
    /// is 3.
    /// </summary>
    private int maxTurn = 20;
    private int turnLimit = 20;
    /// <summary>
    /// False while a shot is in flight, from the fire command until SetBombFinish(true); the
    /// ShipSinkEnd state in Battle mode only returns to the general view when it is true.
    /// </summary>
    private bool bombFinish = true;

    //----------------

    public int allShip;
    /// <summary>
    /// One entry per ship type, 1 while that ship of Player2 is afloat and 0 once sunk;
    /// playerShipCount is the same for Player1. AddShip sets the 1s and SetShipCount the 0s.
    /// </summary>
    private int[] enemyShipCount = new int[5];
    private int[] playerShipCount = new int[5];

    /// <summary>
    /// Side whose turn it is. Ship visibility, score crediting, record lists and the attack plane
    /// all follow it.
    /// </summary>
    public Phase currentPhase;
    /// <summary>
    /// Default size, replaced in SetUpScene by the size of the chosen map.
    /// </summary>
    private int mapSize = 10;
    /// <summary>
    /// Only its Length, 5, is read: it is the ship count in the full version.
    /// </summary>
    private int[] shipLimit = new int[5] { 1, 1, 1, 1, 1 };

    //----------------

    private int actionPoint;
    /// <summary>
    /// Points a side gets each turn. After set-up a move costs 1, a shot with weapon 0 costs 1 and
    /// a shot with weapon 1 costs the ship's size; Playing with no points left prompts the swap.
    /// </summary>
    private int maxActionPoint = 5;
    /// <summary>
    /// Counts steps of the current action: the Back command that starts a move raises it and Select
    /// or confirming a move resets it to 0; GetStateStep exposes it.
    /// </summary>
    private int stateStep;

    //-----------------
    private bool finishSetUp;
    /// <summary>
    /// Keeps Playing from prompting WaitSwapPlayer more than once per turn; entering SwapPlayer
    /// state clears it.
    /// </summary>
    private bool showSwapOnce;
    /// <summary>
    /// Latch so the last-ship music starts only once; saved and loaded so a resumed game restarts
    /// the music.
    /// </summary>
    private bool playLastShipMusic;

    //----------------------
    private ShipController[] player1ShipsController;
    /// <summary>
    /// Both arrays are filled in SetUpScene at each controller's shipType, so index i is ship type
    /// i and loops over them stop at allShip.
    /// </summary>
    private ShipController[] player2ShipsController;
    private GameObject gameMap;
    private GameObject gameMapElement;
    private GameObject worldBoundary;
    private GameObject enemyBoundary;
    /// <summary>
    /// Colliders of the two GridBoard objects; every ship ignores collisions with both so ships are
    /// not pushed by the board surfaces.
    /// </summary>
    private BoxCollider player1GridCollider;
    private BoxCollider player2GridCollider;
    /// <summary>
    /// Collider plane moved by SetUpAttackPlane over the board the side on turn attacks.
    /// </summary>
    private GameObject attackZone;
    private int gridCreateIndex = 0;
    /// <summary>
    /// Parent of Grid and MoveRange indicators; its CombineChildren is cleared when Grid indicators
    /// are destroyed.
    /// </summary>
    private GameObject combineObject;
    private CombineChildren combineChildren;
    /// <summary>
    /// Parent of AttackGrid indicators drawn during Player1's phase, with a CombineChildren that
    /// SwapPlayer and BackGeneralView clear and rebuild; player2Record does the same for Player2.
    /// </summary>
    private GameObject player1Record;
    private CombineChildren player1RecordChild;
    private GameObject player2Record;
    private CombineChildren player2RecordChild;
    /// <summary>
    /// One list per round, each holding Vector3(x, z, result) entries added by PushAttackRecord and
    /// read by ShowAttackRecord at index maxTurn - turn.
    /// </summary>
    private ArrayList player1AttackRecord;
    private ArrayList player2AttackRecord;
    private GameObject redGrid;
    private GameObject greenGrid;
    private GameObject blueGrid;
    /// <summary>
    /// Occupancy of Player1's board as currentMapSize lists of currentMapSize ints indexed [x][y]
    /// from the zone origin: 0 is empty and a ship's cells hold its type + 1. enemyGridCell is the
    /// same for Player2.
    /// </summary>
    private ArrayList playerGridCell;
    private ArrayList enemyGridCell;
    /// <summary>
    /// Indicator templates found in Init, indexed by GridColor; Create3DIndicator clones from it.
    /// </summary>
    private ArrayList colorGridCell;

    //--------------
    private GameCanvas gameCanvas;
    private PlayerProfile playerProfile;
    public InGamePanel inGamePanel;
    private CameraController cameraController;
    private ShipController shipController;
    private ShipData shipData;
    private MapData mapData;
    private SoundManager soundManager;
    private TouchController touchController;
    private AIComputer computerAI;
    /// <summary>
    /// Bounds of the footprint last measured by UpdateShipMinMaxPosition or RestricInWorld, read as
    /// the half-open range min to max on each axis; AddShip, ShipGridUpdate and UpdateAttack read
    /// them right after measuring.
    /// </summary>
    private Vector2 shipMinPosition;
    private Vector2 shipMaxPosition;

    /// <summary>
    /// Looks up the scene components this class drives, then calls Init. inGamePanel and mapData
    /// are fetched only when lastScene is at least 2 and bufferScene at most 5; otherwise they stay
    /// null here and SetUpScene fetches mapData itself. A Find that returns null makes the
    /// following GetComponent call throw.
    /// </summary>
    private SceneManager()
    {
        Debug.Log("SceneManager constructor");
        gameCanvas = (GameCanvas)GameObject.Find("GameScript").GetComponent(typeof(GameCanvas));
        playerProfile = PlayerProfile.GetInstance();
        if ((int)GameCanvas.lastScene >= 2 && (int)GameCanvas.bufferScene <= 5)
        {
            inGamePanel = (InGamePanel)GameObject.Find("InGameUI").GetComponent(typeof(InGamePanel));
            mapData = (MapData)GameObject.Find("GameScript/MapData").GetComponent(typeof(MapData));
        }
        cameraController = (CameraController)GameObject.Find("GameScript/Camera").GetComponent(typeof(CameraController));
        shipData = (ShipData)GameObject.Find("ShipData").GetComponent(typeof(ShipData));
        soundManager = SoundManager.GetInstance();
        touchController = (TouchController)GameObject.Find("GameScript").GetComponent(typeof(TouchController));
        computerAI = new AIComputer();
        Init();
    }

    /// <summary>
    /// The first call builds the manager, so it must come after the scene objects the constructor
    /// and Init look up exist.
    /// </summary>
    public static SceneManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SceneManager();
        }
        return instance;
    }

    /// <summary>
    /// Only the static reference is dropped; ships and indicators already built stay in the scene
    /// until Release or a scene switch removes them.
    /// </summary>
    public static void RemoveInstance()
    {
        instance = null;
    }

#region public method

    /// <summary>
    /// Resets to WaitLoading, Player1 on turn and full action points, attaches a CombineChildren to
    /// the three grouping objects, creates Player1's first round record and loads the indicator
    /// templates.
    /// </summary>
    private void Init()
    {
        finishSetUp = false;
        inGameState = GameState.WaitLoading;
        currentPhase = Phase.Player1;
        actionPoint = maxActionPoint;
        combineObject = GameObject.Find("CombineObject");
        combineObject.AddComponent(typeof(CombineChildren));
        combineChildren = (CombineChildren)combineObject.GetComponent(typeof(CombineChildren));

        player1Record = GameObject.Find("player1Record");
        player1Record.AddComponent(typeof(CombineChildren));
        player1RecordChild = (CombineChildren)player1Record.GetComponent(typeof(CombineChildren));

        player2Record = GameObject.Find("player2Record");
        player2Record.AddComponent(typeof(CombineChildren));
        player2RecordChild = (CombineChildren)player2Record.GetComponent(typeof(CombineChildren));

        player1AttackRecord = new ArrayList();
        player2AttackRecord = new ArrayList();
        // Player1 starts with a record list for round index 0; Player2's first list is added when
        // its turn begins, in SwapPlayer or in the Single-mode hand-over to the AI.
        player1AttackRecord.Add(new ArrayList());
 
        colorGridCell = new ArrayList();
        GameObject gridCell = null;
        // Built in GridColor order so that colorGridCell[(int)color] gives the template. Nil has no
        // entry.
        for (int i = 0; i < (int)GridColor.Nil; ++i)
        {
            switch ((SceneManager.GridColor)i)
            {
                case SceneManager.GridColor.Red:
                    gridCell = GameObject.Find("3DIndicator/" + "grid_1unit_red");
                    break;
                case SceneManager.GridColor.Green:
                    gridCell = GameObject.Find("3DIndicator/" + "grid_1unit_green");
                    break;
                case SceneManager.GridColor.Blue:
                    gridCell = GameObject.Find("3DIndicator/" + "grid_1unit_blue");
                    break;
                case SceneManager.GridColor.Hit:
                    gridCell = GameObject.Find("3DIndicator/" + "grid_1unit_hit");
                    break;
                case SceneManager.GridColor.Miss:
                    gridCell = GameObject.Find("3DIndicator/" + "grid_1unit_miss");
                    break;
                case SceneManager.GridColor.Aim:
                    gridCell = GameObject.Find("3DIndicator/" + "grid_1unit_aim");
                    break;
            }
            colorGridCell.Add(gridCell);
        }

        // In a new instance player1Chain is still 0, so the chain starts at 0 rather than the
        // field's initial 5.
        chainTurn = player1Chain;

        // Three medals, each 0 or 1: index 0 is set in CheckWinLose when ship index 3 survives a
        // win, index 1 in UpdateAttack on first blood, index 2 in CheckWinLose when two or fewer
        // ships survive a win.
        medalList = new int[3];
        for (int i = 0; i < 3; ++i)
        {
            medalList[i] = 0;
        }
    }

    /// <summary>
    /// Stops sound and hides score and turn display before handing over to GameCanvas; inGamePanel
    /// must have been found, which the constructor does only for the scenes its condition allows.
    /// </summary>
    public void SwitchScene(GameCanvas.SCENE_INDEX index)
    {
        soundManager.Release();
        gameCanvas.PrintLoadInfo();
        inGamePanel.ShowScore(false);
        inGamePanel.ShowTurn(false);
        gameCanvas.SwitchScene(index);
     }

    /// <summary>
    /// Builds the match. Zone positions must be set before SetUpWorldBoundary and CreateShip,
    /// because both place objects and cells from them; ships must exist before their controllers
    /// are gathered by tag, and both sides must be created before the ship templates are destroyed.
    /// </summary>
    public void SetUpScene(Mode _playMode, int level, int turn)
    {
        // The full version takes the caller's mode, stage and turn count; otherwise the match is
        // fixed at 3 ships, Single mode, stage 3 and 20 turns.
        if (Version.IS_FULL_VERSION)
        {
            allShip = shipLimit.Length;
            this.playMode = _playMode;
            currentStage = level;
            maxTurn = turn;
            turnLimit = turn;
        }
        else
        {
            allShip = 3;
            this.playMode = Mode.Single;
            currentStage = 3;
            maxTurn = 20;
            turnLimit = 20;
        }
        
        // currentStage / 3 is integer division, so FloorToInt has nothing left to round. Stage 4
        // gives theme 2, map 2; stage 3 gives theme 2, map 1; stage 0 gives theme 1, map 1. The
        // non-full version then forces theme 1 and map 4.
        int themeIndex = Mathf.FloorToInt(currentStage / 3) + 1;
        int mapIndex = ((currentStage) % 3) + 1;
        if (!Version.IS_FULL_VERSION)
        {
            themeIndex = 1;
            mapIndex = 4;
        }
        
        // set up current map
        string name = "MainSea_theme0" + themeIndex;
        gameMap = GameObject.Find(name);
       
        // The map number sets the board size and destroys the CombineSea objects of the other
        // sizes. Map 1 is 8 cells wide for themes below 4 and 12 otherwise, map 2 is 12, map 3 is
        // 16, and map 4, reached only in the non-full version, is 6.
        switch (mapIndex)
        {
            case 1:
                if (themeIndex < 4)
                {
                    mapSize = 8;
                    Object.Destroy(GameObject.Find("CombineSea12"));
                    Object.Destroy(GameObject.Find("CombineSea16"));
                }
                else
                {
                    mapSize = 12;
                    Object.Destroy(GameObject.Find("CombineSea8"));
                    Object.Destroy(GameObject.Find("CombineSea16"));
                }
                break;
            case 2:
                mapSize = 12;
                Object.Destroy(GameObject.Find("CombineSea8"));
                Object.Destroy(GameObject.Find("CombineSea16"));
                break;
            case 3:
                mapSize = 16;
                Object.Destroy(GameObject.Find("CombineSea8"));
                Object.Destroy(GameObject.Find("CombineSea12"));
                break;
            case 4:
                mapSize = 6;
                Object.Destroy(GameObject.Find("CombineSea8"));
                Object.Destroy(GameObject.Find("CombineSea12"));
                Object.Destroy(GameObject.Find("CombineSea16"));
                break;
        }
        // In the full version theme 1 removes the 6-cell sea as well, since map 4 is never chosen
        // there.
        if (themeIndex == 1 && Version.IS_FULL_VERSION)
        {
            Object.Destroy(GameObject.Find("CombineSea6"));
        }
        currentMapSize = mapSize;

        // Destory other map
        for (int i = 1; i < 4; ++i)
        {
            for (int j = 1; j < 4; ++j)
            {
                // Every Theme0iScene0j object with i and j from 1 to 3 is destroyed except the
                // chosen one; in the non-full version all nine are destroyed, since map 4 lies
                // outside this range.
                if (i == themeIndex && j == mapIndex && Version.IS_FULL_VERSION)
                {
                    continue;
                }
                else
                {
                    name = "Theme0" + i + "Scene0" + j;
                    gameMapElement = GameObject.Find(name);
                    Object.Destroy(gameMapElement);
                }
            }
        }

        // The kept map element; Release destroys it with the rest of the map.
        name = "Theme0" + themeIndex + "Scene0" + mapIndex;
        gameMapElement = GameObject.Find(name);
        // Integer arithmetic. For size 8: player origin x = -4, z = 2 + 4 + (20 - 16) / 2 = 8, so
        // Player1's board covers x -4..3, z 8..15; the enemy origin z = -(2 + 8) - 4 - 2 = -16,
        // covering z -16..-9. For sizes 6, 8, 12 and 16 the two boards never overlap in z, which
        // Create3DIndicator relies on.
        playerZonePosition = new Vector2(-currentMapSize / 2, 2 + currentMapSize / 2 + (20 - currentMapSize * 2) / 2);
        enemyZonePosition = new Vector2(-currentMapSize / 2, -(2 + currentMapSize) - currentMapSize / 2 - (20 - currentMapSize * 2) / 2);
        playerGridCell = new ArrayList();
        enemyGridCell = new ArrayList();
        // Builds currentMapSize x currentMapSize boards of zeros, indexed [x][y].
        for (int i = 0; i < currentMapSize; ++i)
        {
            ArrayList player1ZoneCells = new ArrayList();
            ArrayList player2ZoneCells = new ArrayList();
            for (int j = 0; j < currentMapSize; ++j)
            {
                player1ZoneCells.Add(0);
                player2ZoneCells.Add(0);
            }

            playerGridCell.Add(player1ZoneCells);
            enemyGridCell.Add(player2ZoneCells);
        }

        // Only the full version sets up MapData, fetching it here when the constructor's condition
        // skipped it.
        if (Version.IS_FULL_VERSION)
        {
            if (!mapData)
            {
                mapData = (MapData)GameObject.Find("GameScript/MapData").GetComponent(typeof(MapData));
            }
            mapData.InitMap();
        }
        // Must run before CreateShip: AddShip tells each ship to ignore the two grid colliders
        // found here.
        SetUpWorldBoundary();
        // Player1 is placed first; the pseudo-random sequence carries on, so Player2's layout
        // follows from where Player1's draws left it.
        CreateShip(Phase.Player1);
        CreateShip(Phase.Player2);
        // clean up for fast memory
        for (int i = 1; i < 6; ++i)
        {
            // The five ship templates are removed once both sides are cloned from them; AddShip
            // finds templates by these names, so it cannot place ships after this.
            Object.Destroy(GameObject.Find("Resource/Ship/ship" + i + "_prefab"));
        }

        player1ShipsController = new ShipController[5];
        // Controllers are stored at their shipType, not in find order; slots whose type was not
        // created stay null.
        GameObject[] player1Ships = GameObject.FindGameObjectsWithTag("Player1Ship");
        foreach (GameObject ship in player1Ships)
        {
            ShipController sc = (ShipController)ship.GetComponent(typeof(ShipController));
            player1ShipsController[sc.shipType] = sc;
        }
        player2ShipsController = new ShipController[5];
        GameObject[] player2Ships = GameObject.FindGameObjectsWithTag("Player2Ship");
        foreach (GameObject ship in player2Ships)
        {
            ShipController sc = (ShipController)ship.GetComponent(typeof(ShipController));
            player2ShipsController[sc.shipType] = sc;
        }
        // The AI is set up only after both fleets exist.
        computerAI.initAICom();

        soundManager.InitSound();
        soundManager.PlayBackGound(currentStage);
        soundManager.LoadBombSound();
    }

    /// <summary>
    /// Restores a saved match into a scene SetUpScene already built: it overwrites scalar state and
    /// loads each ship's state into the existing controllers. The keys match those SaveGame writes;
    /// enum fields are cast straight from the stored ints.
    /// </summary>
    public void LoadGame()
    {
        inGameState = (GameState)playerProfile.LoadInt("inGameState");
        player1Score = playerProfile.LoadInt("player1Score");
        player2Score = playerProfile.LoadInt("player2Score");
        player1Chain = playerProfile.LoadInt("player1Chain");
        player2Chain = playerProfile.LoadInt("player2Chain");
        chainTurn = playerProfile.LoadInt("chainTurn");
        if (playerProfile.LoadInt("firstblood") == 1)
        {
            firstblood = true;
        }
        else
        {
            firstblood = false;
        }
        playMode = (Mode)playerProfile.LoadInt("playMode");
        finishSetUp = playerProfile.LoadInt("finishSetUp") == 1;
        maxTurn = playerProfile.LoadInt("maxTurn");
        turnLimit = playerProfile.LoadInt("turnLimit");
        // Attack records are not saved: each side gets an empty record for every turn up to the
        // current one, since PushAttackRecord and ShowAttackRecord index them by turn.
        while (player1AttackRecord.Count <= maxTurn - turnLimit)
        {
            player1AttackRecord.Add(new ArrayList());
        }
        while (player2AttackRecord.Count <= maxTurn - turnLimit)
        {
            player2AttackRecord.Add(new ArrayList());
        }
        currentStage = playerProfile.LoadInt("currentStage");
        currentPhase = (Phase)playerProfile.LoadInt("currentPhase");
        actionPoint = playerProfile.LoadInt("actionPoint");
        // A saved game in which the last-ship music was playing restarts it here, and the latch
        // keeps PlayLastShipMusic from starting it again.
        if (playerProfile.LoadInt("playLastShipMusic") == 1)
        {
            playLastShipMusic = true;
            soundManager.PlayLastShip();
        }
        else
        {
            playLastShipMusic = false;
        }
        medalList[0] = playerProfile.LoadInt("medal01");
        medalList[1] = playerProfile.LoadInt("medal02");
        medalList[2] = playerProfile.LoadInt("medal03");
        // Ships must already exist, as SetUpScene creates them, before their state is loaded.
        for (int i = 1; i < 3; ++i)
        {
            // Keys use 1-based side and ship numbers, matching SaveGame: i = 2, j = 3 reads
            // player2Ship3Count into enemyShipCount[2] after loading the state of
            // player2ShipsController[2].
            for (int j = 1; j < allShip + 1; ++j)
            {
                if (i == 1)
                {
                    player1ShipsController[j - 1].LoadState(Phase.Player1);
                    playerShipCount[j - 1] = playerProfile.LoadInt("player" + i + "Ship" + j + "Count");
                }
                else
                {
                    player2ShipsController[j - 1].LoadState(Phase.Player2);
                    enemyShipCount[j - 1] = playerProfile.LoadInt("player" + i + "Ship" + j + "Count");
                }
            }
        }
    }

    /// <summary>
    /// Positions Player1's boundary, walls and grid board, clones the boundary once as EnemyZone
    /// for Player2, sizes both grid colliders to the board, and aims the attack plane for Player1,
    /// who moves first.
    /// </summary>
    public void SetUpWorldBoundary()
    {
        worldBoundary = GameObject.Find("WorldBoundary");
        Transform world = worldBoundary.transform;
        // x is the board's middle column and z its near edge: for size 8 with origin (-4, 8) the
        // boundary goes to x 0, z 8.
        world.position = new Vector3(playerZonePosition.x + currentMapSize / 2, world.position.y, playerZonePosition.y);
        SetUpWall(Phase.Player1);

        Transform gridBoard = GameObject.Find("GridBoard").transform;
        // The grid board sits at the board's centre, (0, 12) for the size-8 example, with a
        // collider the board's width and depth and zero height.
        gridBoard.position = new Vector3(playerZonePosition.x + currentMapSize / 2, gridBoard.position.y, playerZonePosition.y + currentMapSize / 2);
        player1GridCollider = (BoxCollider)GameObject.Find("GridBoard").GetComponent(typeof(BoxCollider));
        player1GridCollider.size = new Vector3(currentMapSize, 0, currentMapSize);

        // Instantiate copies the whole hierarchy, walls and GridBoard included; renaming it
        // EnemyZone lets SetUpWall and the lookup below reach its children by path. Later calls
        // reuse the clone.
        if (enemyBoundary == null)
        {
            enemyBoundary = (GameObject)Object.Instantiate(worldBoundary);
            enemyBoundary.transform.parent = worldBoundary.transform.parent;
            enemyBoundary.name = "EnemyZone";
        }
        enemyBoundary.transform.position = new Vector3(enemyZonePosition.x + currentMapSize / 2, enemyBoundary.transform.position.y, enemyZonePosition.y);
        SetUpWall(Phase.Player2);
        player2GridCollider = (BoxCollider)GameObject.Find(enemyBoundary.name + "/GridBoard").GetComponent(typeof(BoxCollider));
        // Only the y of this assignment survives: the next line replaces x and z with the board
        // size.
        player2GridCollider.size = new Vector3(enemyZonePosition.x + currentMapSize / 2, player2GridCollider.gameObject.transform.position.y, enemyZonePosition.y + currentMapSize / 2);
        player2GridCollider.size = new Vector3(currentMapSize, player2GridCollider.size.y, currentMapSize);

        attackZone = GameObject.Find("Map/AttackZone");
        // Player1 attacks first, so the plane starts over Player2's board.
        SetUpAttackPlane(Phase.Player1);
    }

    /// <summary>
    /// Places the four walls Wall0 to Wall3 of one side's boundary: each starts at the boundary
    /// position with its collider length set to the board size, Wall0 moves to the far edge, Wall1
    /// stays on the near edge, and Wall2 and Wall3 turn 90 degrees to the left and right edges at
    /// mid depth. For size 8 and boundary (0, 8): Wall0 at z 16, Wall2 at x -4, z 12, Wall3 at x 4,
    /// z 12.
    /// </summary>
    public void SetUpWall(Phase phase)
    {
        GameObject boundary;
        string wallName;
        if (phase == Phase.Player1)
        {
            boundary = worldBoundary;
            wallName = "WorldBoundary/Wall";
        }
        else
        {
            boundary = enemyBoundary;
            wallName = "EnemyZone/Wall";
        }

        for (int i = 0; i < 4; ++i)//wall
        {
            GameObject temp = GameObject.Find(wallName + i);
            temp.transform.position = boundary.transform.position;
            BoxCollider boxCollider = (BoxCollider)temp.GetComponent(typeof(BoxCollider));
            boxCollider.size = new Vector3(currentMapSize, boxCollider.size.y, boxCollider.size.z);
            temp.transform.position = boundary.transform.position;
            switch (i)
            {
                case 0:
                    temp.transform.position += new Vector3(0, 0, currentMapSize);
                    break;
                case 1:
                    break;
                case 2:
                    temp.transform.position += new Vector3(-currentMapSize / 2, 0, currentMapSize / 2);
                    temp.transform.eulerAngles = new Vector3(0, 90, 0);
                    break;
                case 3:
                    temp.transform.position += new Vector3(currentMapSize / 2, 0, currentMapSize / 2);
                    temp.transform.eulerAngles = new Vector3(0, 90, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a Green Grid indicator over every cell of one side's board; the stored occupancy does
    /// not change the colour, since both branches pass Green.
    /// </summary>
    public void CreateBaseGrid(Phase phase)
    {
        ArrayList cell;
        Vector2 zone;
        if (phase == Phase.Player1)
        {
            cell = playerGridCell;
            zone = playerZonePosition;
        }
        else
        {
            cell = enemyGridCell;
            zone = enemyZonePosition;
        }
        for (int i = 0; i < cell.Count; ++i)
        {
            for (int j = 0; j < ((ArrayList)cell[i]).Count; ++j)
            {
                int cellValue = (int)((ArrayList)cell[i])[j];
                if (cellValue > 0)
                {
                    Create3DIndicator(GridColor.Green, 0, new Vector3(zone.x + i, 0.09f, zone.y + j));
                }
                else
                {
                    Create3DIndicator(GridColor.Green, 0, new Vector3(zone.x + i, 0.09f, zone.y + j));
                }
            }

        }
    }

    /// <summary>
    /// Moves the shared attack plane over the board the given side attacks and sets its collider to
    /// four cells more than the board on each horizontal axis. Only local z is recomputed, to the
    /// board's middle row: for Player1 on size 8, -16 + 4 = -12.
    /// </summary>
    public void SetUpAttackPlane(Phase phase)
    {
        BoxCollider box = (BoxCollider)attackZone.GetComponent(typeof(BoxCollider));
        if (phase == Phase.Player1)
        {
            attackZone.transform.position = enemyBoundary.transform.position;
            attackZone.transform.localPosition = new Vector3(attackZone.transform.localPosition.x, attackZone.transform.localPosition.y, enemyZonePosition.y + currentMapSize / 2);
            box.size = new Vector3(currentMapSize + 4, 0, currentMapSize + 4);
        }
        else
        {
            attackZone.transform.position = worldBoundary.transform.position;
            attackZone.transform.localPosition = new Vector3(attackZone.transform.localPosition.x, attackZone.transform.localPosition.y, playerZonePosition.y + currentMapSize / 2);
            box.size = new Vector3(currentMapSize + 4, 0, currentMapSize + 4);
        }

    }

    /// <summary>
    /// Clones allShip ships for one side, then disables collisions between each pair of them,
    /// allShip * (allShip - 1) / 2 pairs, 10 for five ships.
    /// </summary>
    public void CreateShip(Phase phase)
    {
        GameObject[] shipList = new GameObject[allShip];
        for (int i = 0; i < allShip; ++i)
        {
            shipList[i] = AddShip("ship" + (i + 1), i, phase);
        }
        for (int i = 0; i < allShip; ++i)
        {
            for (int j = i + 1; j < allShip; ++j)
            {
                Physics.IgnoreCollision(shipList[i].collider, shipList[j].collider);
            }
        }
    }

    /// <summary>
    /// Clones one ship template, names and tags it for its side, marks it afloat, hides it unless
    /// its side is on turn, then retries random placement until the footprint is free and writes
    /// type + 1 into the cells it covers. It leaves shipController on this ship and shipMinPosition
    /// and shipMaxPosition on its footprint.
    /// </summary>
    public GameObject AddShip(string shipName, int type, Phase phase)
    {
        GameObject go;
        bool validPosition = false;
        {
            go = (GameObject)Object.Instantiate(GameObject.Find("Resource/Ship/" + shipName + "_prefab"));
            Vector2 phasePosition;
            if (phase == Phase.Player1)
            {
                phasePosition = playerZonePosition;
                go.name = shipName + "_player1_" + type;
                go.tag = "Player1Ship";
                // 1 marks the ship afloat; CheckWinLose and PlayLastShipMusic count the zeros that
                // SetShipCount writes.
                playerShipCount[type] = 1;
            }
            else
            {
                phasePosition = enemyZonePosition;
                go.name = shipName + "_player2_" + type;
                go.tag = "Player2Ship";
                enemyShipCount[type] = 1;
            }

            if (Setting.SHOW_ALL_SHIP_ON_THE_BEGINNING)
            {
            }
            else
            {
                // Ships of the side not on turn have every mesh renderer turned off, so during
                // set-up Player1 does not see Player2's fleet.
                if (currentPhase != phase)
                {
                    Component[] meshs = go.GetComponentsInChildren(typeof(MeshRenderer));
                    foreach (Component mesh in meshs)
                    {
                        ((MeshRenderer)mesh).enabled = false;
                    }
                }
            }

            while (!validPosition)
            {
                // Each axis gets the origin plus RoundToInt(r * size), r from 0 to under 1, giving
                // 0 to size: for size 8, r = 0.97 rounds to 8, one past the board. ValidPosition
                // then sees -1 from CheckGridCell and the loop tries again.
                go.transform.position = new Vector3(phasePosition.x + Mathf.RoundToInt(PseudoRandom() * currentMapSize), go.transform.position.y, phasePosition.y + Mathf.RoundToInt(PseudoRandom() * currentMapSize));
                shipController = (ShipController)go.GetComponent(typeof(ShipController));

                if (phase == Phase.Player1)
                {
                    // RoundToInt(r * 4) * 90 gives 0, 90, 180, 270 or 360 degrees; Player1 maps
                    // 180 to 0 and Player2 below maps 0 to 180, so the two sides draw from
                    // different sets of headings.
                    int randInt = Mathf.RoundToInt(PseudoRandom() * 4) * 90;
                    if (randInt == 180)
                    {
                        randInt = 0;
                    }
                    go.transform.eulerAngles = new Vector3(0, randInt, 0);
                }
                else
                {
                    int randInt = Mathf.RoundToInt(PseudoRandom() * 4) * 90;
                    if (randInt == 0)
                    {
                        randInt = 180;
                    }
                    go.transform.eulerAngles = new Vector3(0, randInt, 0);
                }
                // The ship is set up for its type and side before measuring, so the footprint
                // reflects the new heading.
                shipController.InitShip(type, phase);
                UpdateShipMinMaxPosition(go);
                validPosition = ValidPosition(shipMinPosition, shipMaxPosition, phase);
            }
            
            // Stamps the ship's value on every cell of its footprint: a type-2 ship writes 3.
            // Cells off the board are skipped by CheckGridCell.
            for (float i = shipMinPosition.x; i < shipMaxPosition.x; ++i)
            {
                for (float j = shipMinPosition.y; j < shipMaxPosition.y; ++j)
                {
                    CheckGridCell(phase, new Vector2(i, j), SceneManager.CheckAction.AddGrid, type + 1);
                }
            }

            // Prevent grid collision
            Physics.IgnoreCollision(go.collider, player1GridCollider);
            Physics.IgnoreCollision(go.collider, player2GridCollider);

            return go;
        }
    }

    /// <summary>
    /// True only if every cell in the range reads 0; an occupied cell or one off the board, which
    /// reads -1, fails at once. The upper bound passes through the current shipController's
    /// EqualPlusOne first; if the range holds no cell the result stays false.
    /// </summary>
    public bool ValidPosition(Vector2 minPosition, Vector2 maxPosition, Phase phase)
    {
        bool validPosition = false;
        maxPosition = shipController.EqualPlusOne(minPosition, maxPosition);
        for (float i = minPosition.x; i < maxPosition.x; ++i)
        {
            for (float j = minPosition.y; j < maxPosition.y; ++j)
            {
                if (CheckGridCell(phase, new Vector2(i, j), SceneManager.CheckAction.CheckGrid) != 0)
                {
                    validPosition = false;
                    break;
                }
                validPosition = true;
            }
            if (!validPosition)
            {
                break;
            }
        }
        return validPosition;
    }

    /// <summary>
    /// Same as the four-argument form with a value of 0, which is all CheckGrid needs.
    /// </summary>
    public int CheckGridCell(Phase phase, Vector2 gridIndex, SceneManager.CheckAction action)
    {
        return CheckGridCell(phase, gridIndex, action, 0);
    }

    /// <summary>
    /// Turns a world x and z into a cell of one side's board by subtracting that side's origin,
    /// applies the action and returns the value the cell held before it, or -1 when the point is
    /// off the board. Fractions are cut by the int casts after the range test. Size 8, origin (-4,
    /// 8): world (0, 10) reads cell [4][2]; world (-5, 10) returns -1.
    /// </summary>
    public int CheckGridCell(Phase phase, Vector2 gridIndex, SceneManager.CheckAction action, int addValue)
    {

        ArrayList cell;
        if (phase == Phase.Player1)
        {
            gridIndex -= playerZonePosition;
            cell = playerGridCell;
        }
        else 
        {
            gridIndex -= enemyZonePosition;
            cell = enemyGridCell;
        }

        if ((gridIndex.x >= 0 && gridIndex.x < currentMapSize) && (gridIndex.y >= 0 && gridIndex.y < currentMapSize))
        {
            int tempCell = (int)((ArrayList)cell[(int)gridIndex.x])[(int)gridIndex.y];
            if (action == SceneManager.CheckAction.AddGrid)
            {
                ((ArrayList)cell[(int)gridIndex.x])[(int)gridIndex.y] = addValue;
            }
            else if (action == SceneManager.CheckAction.RemoveGrid)
            {
                ((ArrayList)cell[(int)gridIndex.x])[(int)gridIndex.y] = Mathf.Max(0, tempCell - addValue);
            }

            if (phase == Phase.Player1)
            {
                playerGridCell = cell;
            }
            else
            {
                enemyGridCell = cell;
            }
            return tempCell;
        }
        return -1; //out of bound or null
    }

    /// <summary>
    /// Puts a Red Grid indicator on each occupied cell of one side's board, showing the occupancy
    /// grid in the scene.
    /// </summary>
    public void PrintGridCell(Phase phase)
    {
        ArrayList cell;
        Vector2 zone;
        if (phase == Phase.Player1)
        {
            cell = playerGridCell;
            zone = playerZonePosition;
        }
        else
        {
            cell = enemyGridCell;
            zone = enemyZonePosition;
        }
        for (int i = 0; i < cell.Count; ++i)
        {
            for (int j = 0; j < ((ArrayList)cell[i]).Count; ++j)
            {
                int cellValue = (int)((ArrayList)cell[i])[j];
                if (cellValue > 0)
                {
                    Create3DIndicator(GridColor.Red, 0, new Vector3(zone.x + i, 0.09f, zone.y + j));
                }
            }
        }
    }

    /// <summary>
    /// Draws a plain Grid indicator of the given colour.
    /// </summary>
    public void Create3DIndicator(GridColor type, int size, Vector3 position)
    {
        Create3DIndicator(GridInfo.GridIndex.Grid, type, size, position);
    }

    /// <summary>
    /// Draws or reuses the indicator for one cell. The point must lie on one of the two boards, and
    /// MoveRange indicators are drawn only on the board of the side on turn. The indicator is found
    /// by a name built from the cell, parented by kind, tagged, placed and handed to its GridInfo.
    /// </summary>
    public void Create3DIndicator(GridInfo.GridIndex gridIndex, GridColor type, int size, Vector3 position)
    {
        GameObject gp;
        GridColor indicatorType;
        Vector2 testPosition = new Vector2(position.x, position.z);
        int player1result = CheckGridCell(Phase.Player1, testPosition, SceneManager.CheckAction.CheckGrid);
        int player2result = CheckGridCell(Phase.Player2, testPosition, SceneManager.CheckAction.CheckGrid);
   
        // Player1's board is tested first; as the boards never overlap, at most one of the two
        // results is 0 or more.
        if (player1result >= 0)
        {
            if (gridIndex == GridInfo.GridIndex.MoveRange && currentPhase != Phase.Player1)
            {
                return;
            }
        }
        else if(player2result >= 0)
        {
            if (gridIndex == GridInfo.GridIndex.MoveRange && currentPhase != Phase.Player2)
            {
                return;
            }
             
        }
        else
        {
            return;
        }
        indicatorType = type;     
        if (type == GridColor.Nil)
        {
                // With Nil the side off the board returned -1, so the choice rests on the other
                // result: a ship value above 0 gives Red and 0 gives Green.
                if (player1result > 0 || player2result > 0)
                {
                    // Occupied
                    indicatorType = GridColor.Red;
                }
                else if (player1result == 0 || player2result == 0)
                {
                    // Green place
                    indicatorType = GridColor.Green;
                }
                else
                {
                    return;
                }
            }

        // An indicator already drawn at this cell has this name, so a second call for the same
        // cell can reuse it.
        gp = GameObject.Find("Grid" + position.x + position.z);
        if (gp)
        {
            GridInfo tempInfo = (GridInfo)gp.GetComponent(typeof(GridInfo));
            // The existing object is reused when its colour matches or it is a TempGrid; otherwise
            // a new clone of the colour's template is made and the old one stays as it is.
            if (tempInfo.GetIndicatorType() != indicatorType && tempInfo.GetIndex() != GridInfo.GridIndex.TempGrid)
            {
                gp = (GameObject)Object.Instantiate((GameObject)colorGridCell[(int)indicatorType]);
            }
        }
        else
        {
            gp = (GameObject)Object.Instantiate((GameObject)colorGridCell[(int)indicatorType]);
        }

        // TempGrid indicators keep whatever parent they had; Grid and MoveRange group under
        // combineObject, and AttackGrid under the record object of the side on turn.
        if (gridIndex == GridInfo.GridIndex.Grid || gridIndex == GridInfo.GridIndex.MoveRange)
        {
            gp.transform.parent = combineObject.transform;
        }
        else if (gridIndex == GridInfo.GridIndex.AttackGrid)
        {
            if (currentPhase == Phase.Player1)
            {
                gp.transform.parent = player1RecordChild.transform;
            }
            else
            {
                gp.transform.parent = player2RecordChild.transform;
            }
        }
        gp.name = "Grid" + position.x + position.z;
        if (gridIndex == GridInfo.GridIndex.Grid)
        {
            gp.tag = "Grid";
        }
        else if (gridIndex == GridInfo.GridIndex.TempGrid)
        {
            gp.tag = "TempGrid";
        }
        else if (gridIndex == GridInfo.GridIndex.MoveRange)
        {
            gp.tag = "MoveRange";
        }
        else if (gridIndex == GridInfo.GridIndex.AttackGrid)
        {
            gp.tag = "AttackGrid";
        }
        // Placed at the cell's x and z plus 0.95 on each, at height 0, whatever y the caller
        // passed.
        gp.transform.position = new Vector3(position.x + 0.95f, 0f, position.z + 0.95f);
        GridInfo gridInfo = (GridInfo)gp.GetComponent(typeof(GridInfo));
        gridInfo.InitIndicator(gridIndex, indicatorType, gp.transform.position);
        gp.renderer.enabled = true;
        gridCreateIndex++;
    }

    public void Destroy3DIndicator()
    {
        Destroy3DIndicator(GridInfo.GridIndex.Grid);
    }

    /// <summary>
    /// TempGrid and AttackGrid indicators are destroyed by tag. For Grid, MoveRange indicators are
    /// not destroyed but marked as Grid again, and the combined grid mesh is cleared.
    /// DestroyImmediate removes objects at once, so a Find by name later in the same frame, as in
    /// Create3DIndicator, no longer returns them.
    /// </summary>
    public void Destroy3DIndicator(GridInfo.GridIndex gridIndex)
    {
        gridCreateIndex = 0;
        if (gridIndex == GridInfo.GridIndex.TempGrid)
        {
            GameObject[] tempGrid = GameObject.FindGameObjectsWithTag("TempGrid");
            foreach (GameObject tmpGrid in tempGrid)
            {
                Object.DestroyImmediate(tmpGrid);
            }
        }
        if (gridIndex == GridInfo.GridIndex.AttackGrid)
        {
            GameObject[] attackGrid = GameObject.FindGameObjectsWithTag("AttackGrid");
            foreach (GameObject aGrid in attackGrid)
            {
                Object.DestroyImmediate(aGrid);
            }
        }
        if (gridIndex == GridInfo.GridIndex.Grid)
        {

            GameObject[] moveRanges = GameObject.FindGameObjectsWithTag("MoveRange");
            foreach (GameObject moveRange in moveRanges)
            {
                GridInfo temp = (GridInfo)moveRange.GetComponent(typeof(GridInfo));
                temp.SetIndex(GridInfo.GridIndex.Grid);
            }
            combineChildren.ClearCombinChildren();
        }
    }

    /// <summary>
    /// Rebuilds the combined mesh of the Grid and MoveRange indicators parented under
    /// combineObject.
    /// </summary>
    public void StartCombinChildren()
    {
        combineChildren.StartCombinChildren();
    }

    /// <summary>
    /// Maps a world position to a cell on Player1's board only, since it always subtracts
    /// playerZonePosition. x is also shifted by half the board before both axes are taken modulo
    /// the size. Size 8, origin (-4, 8): (2, 11) becomes (6, 3), then x = 6 - 4 = 2, giving (2, 3).
    /// A negative remainder keeps its sign, so -5 % 8 is -5.
    /// </summary>
    public Vector2 GetGrid(Vector2 currentPosition)
    {
        // remove origin
        Vector2 targetPosition = currentPosition - playerZonePosition;
        // convert to local map position
        targetPosition.x = targetPosition.x - currentMapSize / 2;

        Vector2 gridIndex;
        gridIndex.x = Mathf.FloorToInt(targetPosition.x % currentMapSize);
        gridIndex.y = Mathf.FloorToInt(targetPosition.y % currentMapSize);
        return gridIndex;
    }

    /// <summary>
    /// Applies the action with the target ship's value, shipType + 1, over every cell of its
    /// footprint on the board of the side on turn. It needs targetShip and shipController on the
    /// same ship, as SetTargetShip leaves them; the Back command uses RemoveGrid so a lifted ship
    /// does not block its own new position.
    /// </summary>
    public void ShipGridUpdate(SceneManager.CheckAction action)
    {
        UpdateShipMinMaxPosition(targetShip);
        for (float x = shipMinPosition.x; x < shipMaxPosition.x; ++x)
        {
            for (float y = shipMinPosition.y; y < shipMaxPosition.y; ++y)
            {
                CheckGridCell(currentPhase, new Vector2(x, y), action, shipController.shipType + 1);
            }
        }
    }

    /// <summary>
    /// Measures the current ship's footprint at a candidate position, widening any one-cell axis by
    /// one, then shifts the position so the footprint lies within the board of the side on turn. On
    /// a board spanning x -4 to 4, a maximum x of 6 moves the position 2 cells down in x. Per axis
    /// only one edge is corrected, the far edge first. shipMinPosition and shipMaxPosition are left
    /// at the uncorrected footprint.
    /// </summary>
    public Vector2 RestricInWorld(Vector2 oldPos)
    {
        Rect worldSize = GetWorldSize(currentPhase);
        Vector2 tempPos = oldPos;
        shipMinPosition = shipController.GetShipMinMaxPosition(0, new Vector3(tempPos.x, 0, tempPos.y));
        shipMaxPosition = shipController.GetShipMinMaxPosition(1, new Vector3(tempPos.x, 0, tempPos.y));
        
        if (shipMinPosition.x == shipMaxPosition.x)
        {
            shipMaxPosition.x += 1;
        }
        if (shipMinPosition.y == shipMaxPosition.y)
        {
            shipMaxPosition.y += 1;
        }

        if (shipMaxPosition.x > worldSize.x + worldSize.width)
        {
            tempPos.x += worldSize.x + worldSize.width - shipMaxPosition.x;
        }
        else if (shipMinPosition.x < worldSize.x)
        {
            tempPos.x += worldSize.x - shipMinPosition.x;
        }
        if (shipMaxPosition.y > worldSize.y + worldSize.height)
        {
            tempPos.y += worldSize.y + worldSize.height - shipMaxPosition.y;
        }
        else if (shipMinPosition.y < worldSize.y)
        {
            tempPos.y += worldSize.y - shipMinPosition.y;
        }
 
        return tempPos;
    }

    /// <summary>
    /// Board of one side as a rectangle from its origin, currentMapSize wide and deep.
    /// </summary>
    public Rect GetWorldSize(Phase phase)
    {
        if (phase == Phase.Player1)
        {
            return new Rect(playerZonePosition.x, playerZonePosition.y, currentMapSize, currentMapSize);
        }
        else
        {
            return new Rect(enemyZonePosition.x, enemyZonePosition.y, currentMapSize, currentMapSize);
        }
    }

    /// <summary>
    /// Passing null clears targetShip but leaves shipController on the previous ship, which the
    /// Back command's checks still read.
    /// </summary>
    public void SetTargetShip(GameObject _targetShip)
    {
        targetShip = _targetShip;
        if (targetShip)
        {
            shipController = (ShipController)targetShip.GetComponent(typeof(ShipController));
        }
    }

    public GameObject GetTargetShip()
    {
        return targetShip;
    }

    public int[] GetAttackResult()
    {
        return shipController.GetAttackResult();
    }

    /// <summary>
    /// shipIndex is 1-based here: ship index 1 reads controller slot 0.
    /// </summary>
    public ShipController.ShipState GetShipState(Phase checkPhase, int shipIndex)
    {
        if (checkPhase == Phase.Player1)
        {
            return player1ShipsController[shipIndex - 1].GetState();
        }
        else
        {
            return player2ShipsController[shipIndex - 1].GetState();
        }
    }

    /// <summary>
    /// shipIndex is 0-based here, and the burning ship belongs to the side not on turn.
    /// </summary>
    public void ShowFire(int shipIndex)
    {
        if (currentPhase == Phase.Player1)
        {
            player2ShipsController[shipIndex].ShipShowBurning();
        }
        else
        {
            player1ShipsController[shipIndex].ShipShowBurning();
        }
    }

    /// <summary>
    /// Applies the shot of the ship in shipController to every ship of the side not on turn: for
    /// each it measures the footprint, records each attack cell with its result, and marks a hit
    /// where a positive result falls inside the footprint. A miss resets the chain; after all
    /// ships, a confirmed hit earns the chain bonus.
    /// </summary>
    public void UpdateAttack()
    {
        int[] attackResult = shipController.GetAttackResult();
        Vector3 attackPos = shipController.GetAttackPos();
        Vector2[] range = shipController.GetAttackRange();
        // Weapon 0 fires at one cell, so its offsets are replaced by a single zero offset; results
        // and offsets are read with the same index, so the result array must not be longer than
        // the offset array.
        if (shipController.GetCurrentWeapon() == 0)
        {
            range = new Vector2[1];
            range[0] = Vector2.zero;
        }
        ShipController[] targetShips;
        if (currentPhase == Phase.Player1)
        {
            targetShips = player2ShipsController;
        }
        else
        {
            targetShips = player1ShipsController;
        }

        // The loop points shipController at each defending ship, since UpdateShipMinMaxPosition
        // measures through it; the attacker is restored at the end so callers still see it.
        ShipController tempShipController = shipController;
        bool firstAttackSpot = false;
        for (int i = 0; i < this.allShip; ++i)
        {
            shipController = targetShips[i];
            UpdateShipMinMaxPosition(shipController.gameObject);
            for (int index = 0; index < attackResult.Length; ++index)
            {
                // Attack cell is the aim position plus the offset: aim (3, -12) with offset (1, 0)
                // gives (4, -12).
                Vector2 attackGrid = new Vector2(attackPos.x + range[index].x, attackPos.z + range[index].y);
                PushAttackRecord(attackGrid, attackResult[index]);
                if (attackResult[index] > 0)
                {
                    for (float x = shipMinPosition.x; x < shipMaxPosition.x; ++x)
                    {
                        for (float y = shipMinPosition.y; y < shipMaxPosition.y; ++y)
                        {
                            // Cell coordinates are whole numbers, so exact float comparison
                            // matches the one footprint cell under the shot.
                            if (x == attackGrid.x && y == attackGrid.y)
                            {
                                bool setHited = shipController.setHit(new Vector2(x, y));  // Check the ship was shotted
                                if (setHited)
                                {
                                    firstAttackSpot = true;
                                    if (firstblood)
                                    {
                                        AddScore(100);
                                        firstblood = false;
                                        if (shipController.GetCurrentWeapon() == 0)
                                        {
                                            medalList[1] = 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    chainTurn = 0;
                    firstblood = false;
                }
            }

        }
        // With a chain of 4 and at least one hit, the bonus is (4 - 1) * 50 = 150; a chain of 0 or
        // 1 earns nothing.
        if (chainTurn > 1)
        {
            if (firstAttackSpot)
            {
                AddScore((chainTurn - 1) * 50);
            }
        }
        shipController = tempShipController;
    }

    /// <summary>
    /// Appends (x, z, result) to the current round's list of the side on turn; the list at index
    /// maxTurn - turnLimit must already exist, which Init, SwapPlayer, the hand-over to the AI and
    /// LoadGame provide.
    /// </summary>
    public void PushAttackRecord(Vector2 pos, int result)
    {
        if (currentPhase == Phase.Player1)
        {
            ((ArrayList)player1AttackRecord[maxTurn - turnLimit]).Add(new Vector3(pos.x, pos.y, result));
        }
        else
        {
            ((ArrayList)player2AttackRecord[maxTurn - turnLimit]).Add(new Vector3(pos.x, pos.y, result));
        }
    }

    /// <summary>
    /// In single-player mode, hits (result 1 to 5) and misses are drawn, but a rock is stored and
    /// not drawn. In battle mode only misses, meaning non-positive results or rocks, are shown.
    /// </summary>
    public void ShowAttackRecord(Phase phase, int turn)
    {
        ArrayList attackRecord;
        if (phase == Phase.Player1)
        {
            attackRecord = player1AttackRecord;
        }
        else
        {
            attackRecord = player2AttackRecord;
        }
        // turn counts rounds left, so the list index is maxTurn - turn: maxTurn 20 and turn 18
        // read list 2.
        int count = ((ArrayList)attackRecord[maxTurn-turn]).Count;
        for (int i = 0; i < count; ++i)
        {
            Vector3 record = (Vector3)((ArrayList)attackRecord[maxTurn - turn])[i];
            if (GetPlayMode() == Mode.Single)
            {
                if (record.z > 0 && record.z < MapData.ROCK) // Hit
                {
                    Create3DIndicator(GridInfo.GridIndex.AttackGrid, GridColor.Hit, 0, new Vector3(record.x, 0, record.y));
                }
                else if (record.z != MapData.ROCK)  // miss; a rock is not shown, but the attack position is stored
                {
                    Create3DIndicator(GridInfo.GridIndex.AttackGrid, GridColor.Miss, 0, new Vector3(record.x, 0, record.y));
                }
            }
            else
            {
                if (record.z <= 0 || record.z >= MapData.ROCK) // miss
                {
                    Create3DIndicator(GridInfo.GridIndex.AttackGrid, GridColor.Miss, 0, new Vector3(record.x, 0, record.y));
                }
            }
        }
    }

    /// <summary>
    /// Cleared when a shot is fired and read on ShipSinkEnd in Battle mode.
    /// </summary>
    public void SetBombFinish(bool enable)
    {
        bombFinish = enable;
    }

    public bool GetBombFinish()
    {
        return bombFinish;
    }

    /// <summary>
    /// Takes the ship's shape from shipController and its position from the argument, so
    /// shipController must belong to that ship. A ship one cell wide has equal bounds on that axis,
    /// and widening by one makes the half-open range cover it: min (2, 5) and max (2, 8) become max
    /// (3, 8), the cells x 2, y 5 to 7.
    /// </summary>
    public void UpdateShipMinMaxPosition(GameObject ship)
    {
        shipMinPosition = shipController.GetShipMinMaxPosition(0, ship.transform.position);
        shipMaxPosition = shipController.GetShipMinMaxPosition(1, ship.transform.position);
        if (shipMinPosition.x == shipMaxPosition.x)
        {
            shipMaxPosition.x += 1;
        }
        if (shipMinPosition.y == shipMaxPosition.y)
        {
            shipMaxPosition.y += 1;
        }
    }

    /// <summary>
    /// phase is the side that sank the ship: Player2 updates Player1's counts and Player1 updates
    /// Player2's. A change from afloat to 0 scores ship size * 50 through AddScore, which credits
    /// the side on turn; size 4 gives 200. Any 0 then checks whether phase has won.
    /// </summary>
    public void SetShipCount(Phase phase, int type, int no)
    {
        if (phase == Phase.Player2)
        {
            if (playerShipCount[type] != no && no == 0)
            {
                AddScore(shipData.GetShipSize(type) * 50);
            }
            playerShipCount[type] = no;
        }
        else
        {
            if (enemyShipCount[type] != no && no == 0)
            {
                AddScore(shipData.GetShipSize(type) * 50);
            }
            enemyShipCount[type] = no;
        }
        if (no == 0)
        {
            CheckWinLose(phase);
        }
    }

    /// <summary>
    /// Shows or hides every ship of the side on turn; entering WaitSwapPlayer hides them before the
    /// other side looks.
    /// </summary>
    public void WaitSwapPlayer(bool showShip)
    {
        ShipController[] targetShips;
        if (currentPhase == Phase.Player1)
        {
            targetShips = player1ShipsController;
        }
        else
        {
            targetShips = player2ShipsController;
        }

        for (int i = 0; i < this.allShip; ++i)
        {
            targetShips[i].ShowShip(showShip);
        }
    }

    /// <summary>
    /// Hands the turn over. Battle mode saves the chain, opens the incoming side's record list,
    /// redraws and recombines the outgoing side's records, flips the phase, refills action points
    /// and counts a round when play returns to Player1. Single mode always returns to Player1 and
    /// redraws all its past records; after set-up it also counts the round and checks for an AI
    /// win. Both end by checking for the last-ship music.
    /// </summary>
    public void SwapPlayer()
    {

        ShipController[] targetShips;
        int i = 0;
        ArrayList attackRecord = new ArrayList();
        if (playMode == Mode.Battle)
        {
            if (currentPhase == Phase.Player1)
            {
                player1Chain = chainTurn;
                chainTurn = player2Chain;
                targetShips = player2ShipsController;
                player2AttackRecord.Add(attackRecord);
                player1RecordChild.ClearCombinChildren();
            }
            else
            {
                player2Chain = chainTurn;
                chainTurn = player1Chain;
                targetShips = player1ShipsController;
                player1AttackRecord.Add(attackRecord);
                player2RecordChild.ClearCombinChildren();
            }
            // currentPhase is still the outgoing side here, so its records for the current round
            // are drawn; Mathf.Min(maxTurn, turnLimit) is turnLimit unless turnLimit exceeds
            // maxTurn.
            ShowAttackRecord(currentPhase, Mathf.Min(maxTurn, turnLimit)); // show last attack result
            for (i = 0; i < this.allShip; ++i)
            {
                player1ShipsController[i].AddHitGrid();
                player2ShipsController[i].AddHitGrid();
            }
            if (currentPhase == Phase.Player1)
            {
                player1RecordChild.StartCombinChildren();
            }
            else
            {
                player2RecordChild.StartCombinChildren();
            }
            Destroy3DIndicator(GridInfo.GridIndex.AttackGrid);
            // Flips 0 and 1 between the two sides.
            currentPhase = (Phase)(((int)currentPhase + 1) % 2);
            actionPoint = maxActionPoint;
            SetGameState(GameState.SwapPlayer);
            SetTargetShip(null);
            SetUpAttackPlane(currentPhase);
           
            // A round ends only when play comes back to Player1 after set-up: turnLimit goes from
            // 20 to 19 once both sides have moved.
            if (currentPhase == Phase.Player1 && finishSetUp)
            {
                turnLimit -= 1;   // New round
            }
            // Checks whether the incoming side has sunk every ship of the other side or the rounds
            // have run out.
            CheckWinLose(currentPhase);
            inGamePanel.MapInt(false, turnLimit);
            // SetGameState refuses most states after GameEnd, so this sees whether CheckWinLose
            // just ended the game.
            if (inGameState != SceneManager.GameState.GameEnd)
            {
                cameraController.SwapPlayerCamera(currentPhase);
                for (i = 0; i < this.allShip; ++i)
                {
                    targetShips[i].ShowShip(true);
                }
            }
            
            inGamePanel.MapInt(true, GetScore(currentPhase));
        }
        else
        {
            // Before set-up ends the swap only returns control to Player1 without counting a
            // round.
            if (finishSetUp)
            {
                SetGameState(GameState.SwapPlayer);
                turnLimit -= 1;   // New round
                CheckWinLose(Phase.Player2);     
            }
            SetTargetShip(null);
            currentPhase = Phase.Player1;
            actionPoint = maxActionPoint;
            if (inGameState != SceneManager.GameState.GameEnd)
            {
                for (i = 0; i < this.allShip; ++i)
                {
                    player1ShipsController[i].ShowShip(true);
                }
                player1AttackRecord.Add(attackRecord);
                // Redraws every finished round for Player1: maxTurn 20 and turnLimit 17 draw turns
                // 18, 19 and 20, which are lists 2, 1 and 0.
                for (i = turnLimit + 1; i <= maxTurn; ++i)
                {
                    ShowAttackRecord(currentPhase, Mathf.Min(maxTurn, i)); // show last attack result
                }
                if (currentPhase == Phase.Player1)
                {
                    player1RecordChild.StartCombinChildren();
                }
                else
                {
                    player2RecordChild.StartCombinChildren();
                }
                player1RecordChild.ClearCombinChildren(false);
                Destroy3DIndicator(GridInfo.GridIndex.AttackGrid);
                cameraController.SwapPlayerCamera(currentPhase);
                inGamePanel.MapInt(true, GetScore(currentPhase));
                inGamePanel.MapInt(false, turnLimit);
            }
        }
        // Runs after every swap, so the music starts on the first swap after a fleet is down to
        // one ship.
        PlayLastShipMusic();
    }

    public bool GetFinishSetup()
    {
        return finishSetUp;
    }

    public Mode GetPlayMode()
    {
        return playMode;
    }

    public int GetCurrentStage()
    {
        return currentStage;
    }

    public Phase GetCurrentPhase()
    {
        return currentPhase;
    }

    public int GetActionPoint()
    {
        return actionPoint;
    }

    public int[] GetMedalList()
    {
        return medalList;
    }

    /// <summary>
    /// Counts medals that are set; at most 3.
    /// </summary>
    public int GetMedalCount()
    {
        int count = 0;
        for (int i = 0; i < 3; ++i)
        {
            if (medalList[i] > 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Maps the raw input through shipData to one of four commands, 0 Select, 1 Back, 2 Rotate Up
    /// and 3 Rotate Down, and lets the current state decide what each does. Most branches change
    /// state through SetGameState and act on targetShip and shipController, so a ship must have
    /// been targeted for the ship branches.
    /// </summary>
    public void DoActionCammond(int _action)
    {
        int action = shipData.getActionCommandIndex(_action);

        // Every command plays the arrow sound except while choosing a weapon.
        if (inGameState != GameState.SelectWeapon)
        {
            soundManager.PlayTrack(SoundManager.Track.UIArrow);
        }
        switch (action)
        {
            case 0:
                {
                    // Select
                    stateStep = 0;
                    // Any Select resets the step count and clears temporary indicators before the
                    // state is handled.
                    Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                    switch (inGameState)
                    {
                        case GameState.WaitSetUp:
                            {
                                if (finishSetUp)
                                {
                                    SetGameState(GameState.Playing);
                                }
                                else
                                {
                                    SetGameState(GameState.SetUp);
                                }
                            }
                            break;
                        case GameState.WaitSwapPlayer:
                            {
                                // Ignored while the camera is still moving.
                                if (cameraController.GetLerping())
                                {
                                    return;
                                }
                                // In Single mode after set-up, Player2 is the AI: Player1's ships
                                // are shown, Player2 gets a fresh record list for the round, old
                                // attack indicators are cleared and the AI starts instead of a
                                // normal swap.
                                if (playMode == Mode.Single && finishSetUp)
                                {
                                    for (int i = 0; i < this.allShip; ++i)
                                    {
                                        player1ShipsController[i].ShowShip(true);
                                    }
                                    currentPhase = Phase.Player2;
                                    ArrayList attackRecord = new ArrayList();
                                    player2AttackRecord.Add(attackRecord);
                                    Destroy3DIndicator(GridInfo.GridIndex.AttackGrid);
                                    player2RecordChild.ClearCombinChildren();
                                    
                                    SetGameState(GameState.AIPhase);
                                    computerAI.ActiveAI();
                                }
                                else
                                {
                                    // A swap that lands back on Player1 during set-up ends it:
                                    // Single mode goes straight to Playing and Battle mode to
                                    // FirstPlaying. Single mode always returns to Player1, so its
                                    // set-up ends at the first swap; Battle ends after Player2 has
                                    // placed too.
                                    SwapPlayer();
                                    if (currentPhase == Phase.Player1 && !finishSetUp)
                                    {
                                        if (playMode == Mode.Single)
                                        {
                                            SetGameState(GameState.Playing);
                                        }
                                        else
                                        {
                                            SetGameState(GameState.FirstPlaying);
                                        }
                                        finishSetUp = true;
                                    }
                                }
                            }
                            break;
                        case GameState.TargetShipMove:
                        case GameState.TargetShipFull:
                            {
                                SetTargetShip(null);
                                if (finishSetUp)
                                {
                                    SetGameState(GameState.Playing);
                                }
                                else
                                {
                                    SetGameState(GameState.SetUp);
                                }
                                cameraController.SetLookAtTarget(null);
                                cameraController.restoreShipCam();
                            }
                            break;
                        // Cancelling a move removes move indicators and puts the ship back at its
                        // stored heading and position, returning to Playing or SetUp.
                        case GameState.MoveShip:
                            {
                                Destroy3DIndicator();
                                Debug.Log("finishSetUp: " + finishSetUp);
                                if (finishSetUp)
                                {
                                    SetGameState(GameState.Playing);
                                }
                                else
                                {
                                    SetGameState(GameState.SetUp);
                                }
                                targetShip.transform.eulerAngles = shipController.GetStoredRotation();
                                shipController.UpdateDirection();
                                UpdateShipMinMaxPosition(targetShip);
                                cameraController.SetLookAtTarget(null);
                                cameraController.restoreShipCam();
                                shipController.ShipMove(shipController.GetStoredPosition(), true);
                            }
                            break;
                        case GameState.SelectWeapon:
                            {
                                SetGameState(GameState.TargetShipFull);
                            }
                            break;
                        case GameState.AttackShip:
                            {
                                Destroy3DIndicator();
                                SetGameState(GameState.TargetShipFull);
                                cameraController.SetShipCam(targetShip, false);
                                shipController.ResetAttackPos();
                            }
                            break;
                        // A Single-mode win by Player1 records the finished stage and medals and
                        // enters the score in the ranking; a ranking place in the full version
                        // leads to name input, anything else returns to the main menu.
                        case GameState.GameEnd:
                            {
                                if (winPlayer == Phase.Player1 && playMode == Mode.Single)
                                {
                                    playerProfile.SetFinishStage(currentStage);
                                    playerProfile.saveMedalList(currentStage, medalList);
                                    int getRank = playerProfile.UpdateRanking(GetScore(winPlayer));
                                    if (getRank != -1 && Version.IS_FULL_VERSION)
                                    {
                                        SetGameState(GameState.InputName);
                                    }
                                    else
                                    {
                                        SwitchScene(GameCanvas.SCENE_INDEX.MAINMENU);
                                    }
                                }
                                else
                                {
                                    SwitchScene(GameCanvas.SCENE_INDEX.MAINMENU);
                                }

                            }
                            break;
                    }
                }
                break;
            case 1:
                {
                    // Back
                    if (actionPoint <= 0 || shipController.GetState() == ShipController.ShipState.ShipSink)
                    {
                        if (inGameState != SceneManager.GameState.WaitSwapPlayer)
                            return;
                    }
                    switch (inGameState)
                    {
                        // Cancels the swap prompt: the ships hidden on entering WaitSwapPlayer are
                        // shown again and play resumes.
                        case GameState.WaitSwapPlayer:
                            SetTargetShip(null);
                            if (finishSetUp)
                            {
                                SetGameState(GameState.Playing);
                            }
                            else
                            {
                                SetGameState(GameState.SetUp);
                            }
                            cameraController.SetLookAtTarget(null);
                            WaitSwapPlayer(true);
                            break;
                        case GameState.TargetShipMove:
                        case GameState.TargetShipFull:
                            {
                                if (shipController.GetState() == ShipController.ShipState.ShipSink)
                                {
                                    return;
                                }
                                // Starts a move: clears the combined grid, removes the ship's
                                // cells from its board so it does not block itself, lifts it to
                                // moving height and stores its position; the move range is shown
                                // only after set-up.
                                if (shipController.GetMoveReady())
                                {
                                    combineChildren.ClearCombinChildren();
                                    stateStep++;
                                    SetGameState(GameState.MoveShip);
                                    ShipGridUpdate(SceneManager.CheckAction.RemoveGrid); // Remove grid availability, store grid
                                    cameraController.SetShipCam(targetShip, false);
                                    shipController.ShipMove(new Vector3(targetShip.transform.position.x, SHIP_POS_Y_FOR_MOVING, targetShip.transform.position.z), false);
               
                                    shipController.StoreCurrentPosition();
                                    if (finishSetUp)
                                    {
                                        shipController.ShowMoveRange(true);
                                    }
                                    shipController.StoreCurrentPosition();
                                    shipController.ShipInGrid();
                                    soundManager.PlayTrack(SoundManager.Track.Splash02);
                                }
                            }
                            break;
                        case GameState.MoveShip:
                            {
                                // Confirms a move where the ship can stand: after set-up it costs
                                // one point, and play goes back to Playing or SetUp while points
                                // remain; the ship is set down at idle height and its position
                                // stored. A place it cannot stand only plays the refusal sound.
                                if (shipController.GetMoveReady())
                                {
                                    Destroy3DIndicator();
                                    Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                                    if (finishSetUp)
                                    {
                                        actionPoint -= 1;
                                    }
                                    if (actionPoint > 0)
                                    {
                                        if (finishSetUp)
                                        {
                                            SetGameState(GameState.Playing);
                                        }
                                        else
                                        {
                                            SetGameState(GameState.SetUp);
                                        }
                                    }
                                    stateStep = 0;
                                    cameraController.SetLookAtTarget(null);
                                    cameraController.restoreShipCam();
                                    shipController.ShipMove(new Vector3(targetShip.transform.position.x, SHIP_POS_Y_FOR_IDLE, targetShip.transform.position.z), true);//store position
                                }
                                else
                                {
                                    soundManager.PlayTrack(SoundManager.Track.GridNo);
                                }
                            }
                            break;
                        case GameState.SelectWeapon:
                            {
                            }
                            break;
                        // Fires the aimed shot unless the camera is still moving. Weapon 0 costs 1
                        // point and weapon 1 the ship's size; the top-of-case check guarantees at
                        // least 1 point, and Rotate Down refuses weapon 1 when the size exceeds
                        // the points, so the count does not drop below 0. Touch input is off until
                        // the shot is resolved.
                        case GameState.AttackShip:
                            {
                                if (cameraController.GetLerping())
                                {
                                    return;
                                }
                                Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                                if (Setting.INFINITE_ACTION_POINT)
                                {
                                }
                                else if (shipController.GetCurrentWeapon() == 0)
                                {
                                    actionPoint -= 1;
                                }
                                else
                                {
                                    actionPoint -= shipData.GetShipSize(shipController.shipType);
                                }

                                SetGameState(GameState.BombFlying);
                                SetBombFinish(false);
                                cameraController.SwitchCamera(CameraController.CameraList.MainCamera);
                                cameraController.StoreCameraPos();
                                cameraController.SetLookAtTarget(null);
                                shipController.ShipFire();

                                touchController.enabled = false;
                            }
                            break;
                    }
                }
                break;
            case 2:
                {
                    // Rotate Up
                    if (actionPoint <= 0)
                    {
                        break;
                    }
                    switch (inGameState)
                    {
                        // From a targeted ship, enters aiming with weapon 0 and moves the camera
                        // to the shooting view.
                        case GameState.TargetShipFull:
                            {
                                if (shipController.GetState() == ShipController.ShipState.ShipSink)
                                {
                                    return;
                                }
                                shipController.ResetAttackPos();
                                SetGameState(GameState.AttackShip);
                                shipController.ResetAttackPos();
                                shipController.SetUpWeapon(0);
                                cameraController.SetLerpAtTarget(cameraController.GetShootingPos(), cameraController.GetShootingRotation(), 1);
                                cameraController.CastAttack(cameraController.GetCamera(CameraController.CameraList.SlideCamera));
                                inGamePanel.SetPoint();
                            }
                            break;
                        case GameState.MoveShip:
                            {
                                // Each side may turn only within its allowed headings; after
                                // turning, the footprint is remeasured and if the ship now lies
                                // out of bounds the turn is undone and remeasured again.
                                if (currentPhase == Phase.Player1)
                                {
                                    if (targetShip.transform.eulerAngles.y < 90f ||
                                        (targetShip.transform.eulerAngles.y > 180f && targetShip.transform.eulerAngles.y <= 270f))
                                    {
                                        Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                                        targetShip.transform.Rotate(Vector3.up, 90);
                                        shipController.UpdateDirection();
                                        UpdateShipMinMaxPosition(targetShip);
                                        shipController.ShipInGrid();
                                        if (shipController.GetRotateOutBound())
                                        {
                                            targetShip.transform.Rotate(Vector3.up, -90);
                                            shipController.UpdateDirection();
                                            UpdateShipMinMaxPosition(targetShip);
                                            shipController.ShipInGrid();
                                        }
                                    }
                                }
                                else if (currentPhase == Phase.Player2)
                                {
                                    if (targetShip.transform.eulerAngles.y < 270f)
                                    {
                                        Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                                        targetShip.transform.Rotate(Vector3.up, 90);
                                        shipController.UpdateDirection();
                                        UpdateShipMinMaxPosition(targetShip);
                                        shipController.ShipInGrid();
                                        if (shipController.GetRotateOutBound())
                                        {
                                            targetShip.transform.Rotate(Vector3.up, -90);
                                            shipController.UpdateDirection();
                                            UpdateShipMinMaxPosition(targetShip);
                                            shipController.ShipInGrid();
                                        }
                                    }
                                }
                            }
                            break;
                        case GameState.SelectWeapon:
                            {
                            }
                            break;
                        case GameState.AttackShip:
                            {
                                shipController.SetUpWeapon(0);
                                inGamePanel.SetPoint();
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                }
                break;
            case 3:
                {
                    // Rotate Down
                    switch (inGameState)
                    {
                        case GameState.MoveShip:
                            {
                                if (currentPhase == Phase.Player1)
                                {
                                    if (targetShip.transform.eulerAngles.y > 270f ||
                                        (targetShip.transform.eulerAngles.y >= 0 && targetShip.transform.eulerAngles.y < 180f))
                                    {
                                        Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                                        targetShip.transform.Rotate(Vector3.up, -90);
                                        shipController.UpdateDirection();
                                        UpdateShipMinMaxPosition(targetShip);
                                        shipController.ShipInGrid();
                                        if (shipController.GetRotateOutBound())
                                        {
                                            targetShip.transform.Rotate(Vector3.up, 90);
                                            shipController.UpdateDirection();
                                            UpdateShipMinMaxPosition(targetShip);
                                            shipController.ShipInGrid();
                                        }
                                    }
                                }
                                else
                                {
                                    // Player2 may turn back only from exactly 0 degrees or from
                                    // above 91.
                                    if (targetShip.transform.eulerAngles.y == 0 ||
                                        targetShip.transform.eulerAngles.y > 91f)
                                    {
                                        Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                                        targetShip.transform.Rotate(Vector3.up, -90);
                                        shipController.UpdateDirection();
                                        UpdateShipMinMaxPosition(targetShip);
                                        shipController.ShipInGrid();
                                        if (shipController.GetRotateOutBound())
                                        {
                                            targetShip.transform.Rotate(Vector3.up, 90);
                                            shipController.UpdateDirection();
                                            UpdateShipMinMaxPosition(targetShip);
                                            shipController.ShipInGrid();
                                        }
                                    }
                                }
                            }
                            break;
                        case GameState.AttackShip:
                            {
                                // Weapon 1 costs the ship's size, so a size-3 ship with 2 points
                                // left cannot select it; it is also refused while the camera
                                // moves.
                                if (actionPoint - shipData.GetShipSize(shipController.shipType) < 0
                                    || cameraController.GetLerping())
                                {
                                    return;
                                }

                                shipController.SetUpWeapon(1);
                                inGamePanel.SetPoint();
                            }
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Drops the target and returns to Playing or SetUp unless a swap prompt is showing. Coming
    /// from a move switches to the main camera; otherwise the attack record mesh of the side on
    /// turn is rebuilt and the ship camera restored.
    /// </summary>
    public void BackGeneralView(GameState fromState)
    {
        SetTargetShip(null);
       
        if (inGameState != SceneManager.GameState.WaitSwapPlayer)
        {
            if (finishSetUp)
            {
                SetGameState(GameState.Playing);
            }
            else
            {
                SetGameState(GameState.SetUp);
            }
        }     
        if (fromState == GameState.MoveShip)
        {
            cameraController.SwitchCamera(CameraController.CameraList.MainCamera);
        }
        else
        {
            if (currentPhase == Phase.Player1)
            {
                player1RecordChild.StartCombinChildren();
            }
            else
            {
                player2RecordChild.StartCombinChildren();
            }
            cameraController.restoreShipCam();
        }
    }

    public int GetStateStep()
    {
        return stateStep;
    }

    /// <summary>
    /// Sets the state, updates the panel except for GameEnd and WaitLoading, and runs the state's
    /// side effects. After GameEnd only InputName is accepted. ShipSinkEnd and Playing can call
    /// this method again, so one call may end in a different state than requested.
    /// </summary>
    public void SetGameState(GameState newState)
    {
        GameState oldState = inGameState;
        if (inGameState == GameState.GameEnd)
        {
            if (newState != SceneManager.GameState.InputName)
            {
                return;
            }
        }
        

        inGameState = newState;
        if (inGameState != SceneManager.GameState.GameEnd && inGameState != SceneManager.GameState.WaitLoading)
        {
            inGamePanel.SetInGameInterface(inGameState);
        }

        switch (inGameState)
        {
            case GameState.ShipSinking:
                {
                    soundManager.PlayTrack(SoundManager.Track.MissSplash03);
                }
                break;
            case GameState.ShipSinkEnd:
                {
                    // After a sinking: a winner ends the game; in Single mode, when it is not
                    // Player1's turn, play returns to Player1; in Battle mode the view returns to
                    // general once the shot is finished.
                    if (GetWinPlayer() != Phase.UnknownPlayer)
                    {
                        SetGameState(GameState.GameEnd);
                        ShowEndGame();
                    }
                    else if (playMode == Mode.Single)
                    {
                        if (currentPhase != Phase.Player1)
                        {
                            SwapPlayer();
                        }

                    }
                    else if (playMode == Mode.Battle && bombFinish)
                    {
                        BackGeneralView(GameState.AttackShip);
                    }
                }
                break;
            case GameState.WaitSwapPlayer:
                {
                    soundManager.PlayTrack(SoundManager.Track.UIArrow);
                    WaitSwapPlayer(false);
                }
                break;
            case GameState.SwapPlayer:
                {
                    showSwapOnce = false;
                }
                break;
            case GameState.AIPhase:
                {

                }
                break;
            case GameState.Playing:
                {
                    // With no points left, the first Playing of a turn prompts the swap and sets
                    // showSwapOnce; later Playing calls in the same turn do not, except right
                    // after a sinking, since ShipSinkEnd may pass through.
                    if (actionPoint <= 0)
                    {
                        if (!showSwapOnce || oldState == GameState.ShipSinkEnd)
                        {
                            SetGameState(GameState.WaitSwapPlayer);
                            showSwapOnce = true;
                        }
                    }
                }
                break;
            case GameState.GameEnd:
                {

                }
                break;
        }
    }

    /// <summary>
    /// The chain never exceeds chainMax: 4 plus 3 gives 5.
    /// </summary>
    public void AddChain(int _chain)
    {
        chainTurn += _chain;
        chainTurn = Mathf.Min(chainTurn, chainMax);
    }

    /// <summary>
    /// Credits the side on turn; Player2's score is shown only in Battle mode, since in Single mode
    /// that side is the AI.
    /// </summary>
    public void AddScore(int _score)
    {
        if (currentPhase == Phase.Player1)
        {
            player1Score += _score;
            inGamePanel.MapInt(true, player1Score);
        }
        else
        {
            player2Score += _score;
            if (playMode == Mode.Battle)
            {
                inGamePanel.MapInt(true, player2Score);
            }
        }
    }

    /// <summary>
    /// UnknownPlayer has no score and gets 0.
    /// </summary>
    public int GetScore(Phase phase)
    {
        if (phase == Phase.Player1)
        {
            return player1Score;
        }
        else if (phase == Phase.Player2)
        {
            return player2Score;
        }
        
        return 0;
    }

    public int GetTurnLimit()
    {
        return turnLimit;
    }

    public Phase GetWinPlayer()
    {
        return winPlayer;
    }

    /// <summary>
    /// Checks whether phase has won: Player1 looks at Player2's counts and Player2 at Player1's.
    /// All of the opponent's ships sunk is a win for phase, with 100 points per surviving ship of
    /// the side on turn and medals. Rounds run out, with turnLimit below 0, ends the game with no
    /// winner and turnLimit set to 0.
    /// </summary>
    public void CheckWinLose(Phase phase)
    {
        bool win = false;
        int[] playerShip;
        int currentShipCount = allShip;
        if (phase == Phase.Player1)
        {
            playerShip = enemyShipCount;
        }
        else
        {
            playerShip = playerShipCount;
        }

        for (int i = 0; i < this.allShip; ++i)
        {
            if (playerShip[i] == 0)
            {
                currentShipCount -= 1;
            }
        }

        if (turnLimit < 0)
        {
            win = true;
        }
        if (currentShipCount == 0)
        {
            win = true;
        }

        if (win)
        {
            if (turnLimit >= 0)
            {
                winPlayer = phase;
                int tempShipCount = 0;
                ShipController[] tempShipStatus;
                
                // Survivors are counted on the side on turn, which is the attacking side when
                // reached from SetShipCount.
                if (currentPhase == Phase.Player1)
                {
                    tempShipStatus = player1ShipsController;
                }
                else
                {
                    tempShipStatus = player2ShipsController;
                }
                for (int i = 0; i < allShip; ++i)
                {
                    
                    // A ship survives while its hit list is shorter than its size: a size-3 ship
                    // with 2 hits earns 100.
                    if (tempShipStatus[i].GetShipHit().Count < shipData.GetShipSize(tempShipStatus[i].shipType))
                    {
                        AddScore(100);
                        tempShipCount++;
                        // Ship index 3 surviving a win earns 500 more and medal 0, once only.
                        if (i == 3 && medalList[0] == 0)
                        {
                            AddScore(500);
                            medalList[0] = 1;
                        }
                    }
                }
                // With five ships and two survivors the win earns 200 and medal 2.
                if (tempShipCount <= 2)
                {
                    medalList[2] = 1;
                }


                // In Single mode an AI win ends the game at once and skips the Setting flags
                // below.
                if (winPlayer == Phase.Player2 && playMode == Mode.Single)
                {
                    SetGameState(GameState.GameEnd);
                    return;
                }
            }
            else
            {
                winPlayer = Phase.UnknownPlayer;
                turnLimit = 0;
                SetGameState(GameState.GameEnd);
                ShowEndGame();
            }
        }
        // When set, these Setting flags act on every call: one grants all three medals, the other
        // declares Player1 the winner and ends the game.
        if (Setting.SHOW_RANK_WITH_MEDAL)
        {
            for (int i = 0; i < 3; ++i)
            {
                medalList[i] = 1;
            }
        }

        if (Setting.IS_SHOW_RANK)
        {
            winPlayer = Phase.Player1;
            SetGameState(GameState.GameEnd);
            ShowEndGame();
        }
    }

    /// <summary>
    /// Counts down from allShip the sunk ships of a side; when one is left the music starts. It
    /// checks the enemy side first, then the player side. playLastShipMusic latches so the music
    /// starts only once.
    /// </summary>
    public void PlayLastShipMusic()
    {
        if (playLastShipMusic)
        {
            return;
        }
        int currentShipCount;
        int[] enemyShip;
        currentShipCount = allShip;
        enemyShip = enemyShipCount;
        for (int i = 0; i < this.allShip; ++i)
        {
            if (enemyShip[i] == 0)
            {
                currentShipCount -= 1;
            }
        }
        // Only an exact count of one starts the music: five ships with four sunk does, but a side
        // going from two afloat to none in one step never does.
        if (currentShipCount == 1)
        {
            playLastShipMusic = true;
            soundManager.PlayLastShip();
            return;
        }
        currentShipCount = allShip;
        enemyShip = playerShipCount;
        for (int i = 0; i < this.allShip; ++i)
        {
            if (enemyShip[i] == 0)
            {
                currentShipCount -= 1;
            }
        }
        if (currentShipCount == 1)
        {
            playLastShipMusic = true;
            soundManager.PlayLastShip();
            return;
        }
    }
    /// <summary>
    /// SetGameState skips the panel for GameEnd, so the end screen is drawn here; in any other
    /// state this moves to ShipSinkEnd, which may itself lead to GameEnd.
    /// </summary>
    public void ShowEndGame()
    {
        if (inGameState == GameState.GameEnd)
        {
            inGamePanel.SetInGameInterface(inGameState);
        }
        else
        {
            SetGameState(GameState.ShipSinkEnd);
        }

    }

    /// <summary>
    /// Destroys both fleets immediately, then the map's mesh objects and the map objects
    /// themselves; it needs the controller arrays, gameMap and gameMapElement that SetUpScene sets.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < allShip; ++i)
        {
            Debug.Log(player1ShipsController[i].gameObject.name);
            Debug.Log(player2ShipsController[i].gameObject.name);
            Object.DestroyImmediate(player1ShipsController[i].gameObject);
            Object.DestroyImmediate(player2ShipsController[i].gameObject);
        }

        Component[] meshes = gameMap.GetComponentsInChildren(typeof(MeshRenderer));
        foreach (Component mesh in meshes)
        {
            if (mesh)
            {
                Debug.Log(mesh.gameObject.name);
                Object.Destroy(mesh.gameObject);
            }

        }
        Object.DestroyImmediate(gameMap);

        Debug.Log(gameMapElement.name);
        meshes = gameMapElement.GetComponentsInChildren(typeof(MeshRenderer));
        foreach (Component mesh in meshes)
        {
            if (mesh)
            {
                Debug.Log(mesh.gameObject.name);
                Object.Destroy(mesh.gameObject);
            }
        }
        Object.DestroyImmediate(gameMapElement);
    }

    /// <summary>
    /// Seeds from seconds since start-up, so the layout depends on when this is called.
    /// </summary>
    public void SetPseudoRandomSeedWithCurrentTime()
    {
        SetPseudoRandomSeed(Time.time);
    }

    /// <summary>
    /// Maps any seed into 0 to under 1: seed 12.34 gives 1234 % 2000 = 1234, and 1234 / 2000 =
    /// 0.617.
    /// </summary>
    public void SetPseudoRandomSeed(float _seed)
    {
        //Normalize
        randomSeed = ((_seed*100) % 2000) / 2000;
    }

    /// <summary>
    /// Each call advances the shared seed, so the order of calls fixes the ship layout. From the
    /// initial seed 1 the step gives 9301 + 49297 = 58598, and the value returned is 58598 /
    /// 233280, about 0.251.
    /// </summary>
    public float PseudoRandom()
    {
        // The step is taken in double: in float the product rounds, and the sequence falls into
        // cycles of a few values that can keep AddShip from ever finding a free place.
        randomSeed = (float)((randomSeed * 9301.0 + 49297) % 233280.0);
        return randomSeed / 233280.0f;
    }

    /// <summary>
    /// The class derives from nothing, so this runs only when another component calls it; it shows
    /// the pause panel.
    /// </summary>
    public void OnApplicationPause()
    {
        inGamePanel.DrawPause(true);
    }

    public void StopPause()
    {
        inGamePanel.DrawPause(false);
    }
    public PlayerProfile GetPlayerProfile()
    {
        return playerProfile;
    }

    /// <summary>
    /// Writes the keys LoadGame reads: booleans as 1 or 0, enums as ints, then each ship's state
    /// and afloat count under 1-based keys. Attack records are not saved; LoadGame recreates them
    /// empty.
    /// </summary>
    public void SaveGame()
    {
        playerProfile.SaveInt("inGameState", (int)inGameState);
        playerProfile.SaveInt("player1Score", player1Score);
        playerProfile.SaveInt("player2Score", player2Score);
        playerProfile.SaveInt("player1Chain", player1Chain);
        playerProfile.SaveInt("player2Chain", player2Chain);
        playerProfile.SaveInt("chainTurn", chainTurn);
        if (firstblood)
        {
            playerProfile.SaveInt("firstblood", 1);
        }
        else
        {
            playerProfile.SaveInt("firstblood", 0);
        }
        playerProfile.SaveInt("playMode", (int)playMode);
        playerProfile.SaveInt("finishSetUp", finishSetUp ? 1 : 0);
        playerProfile.SaveInt("maxTurn", maxTurn);
        playerProfile.SaveInt("turnLimit", turnLimit);
        playerProfile.SaveInt("currentStage", currentStage);
        playerProfile.SaveInt("currentPhase", (int)currentPhase);
        playerProfile.SaveInt("actionPoint", actionPoint);
        if (playLastShipMusic)
        {
            playerProfile.SaveInt("playLastShipMusic", 1);
        }
        else
        {
            playerProfile.SaveInt("playLastShipMusic", 0);
        }
        playerProfile.SaveInt("medal01", medalList[0]);
        playerProfile.SaveInt("medal02", medalList[1]);
        playerProfile.SaveInt("medal03", medalList[2]);
        for (int i = 1; i < 3; ++i)
        {
            ShipController[] tempShipController;
            int[] tempShipCount;
            if (i == 1)
            {
                tempShipController = player1ShipsController;
                tempShipCount = playerShipCount;
            }
            else
            {
                tempShipController = player2ShipsController;
                tempShipCount = enemyShipCount;
            }
            for (int j = 1; j < allShip + 1; ++j)
            {
                // i - 1 turns side number 1 into Player1 and 2 into Player2.
                tempShipController[j - 1].SaveState((Phase)(i - 1));   // Saving ship state
                playerProfile.SaveInt("player" + i + "Ship" + j + "Count", tempShipCount[j - 1]); // Saving shp count
            }
        }
    }
#endregion

}

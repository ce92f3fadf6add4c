/*
 * Touches are checked in a fixed order of precedence. While paused, a touch only lifts the pause.
 * Otherwise a touch-down on a visible button goes to that button, and anything left over goes to
 * TouchMatch by match state, but only when the match panel exists. Two fields carry state from one
 * touch to the next: the previous touch position, which turns a drag into a delta, and the aim
 * point, which those deltas move.
 */
using UnityEngine;

/// <summary>
/// On GameScript. Each frame hands the host's touches to the visible button under them, else to
/// the board, the sliders, the keyboard or the ranking, as the match state asks.
/// </summary>
public class TouchController : MonoBehaviour
{
    // Width and height of one key of the name-entry keyboard, in screen pixels.
    public const int KEY_WIDTH = 32;
    public const int KEY_HEIGHT = 30;

    /// <summary>
    /// Looked up once in Start. It stays null in a scene without an InGameUI object, and then only
    /// buttons react to touches.
    /// </summary>
    private InGamePanel inGamePanel;
    /// <summary>
    /// Screen position of the previous handled touch, shared by all fingers; the pause branch does
    /// not update it.
    /// </summary>
    private Vector2 lastTouchPosition;
    private Vector3 aim;

    void Start()
    {
        GameObject ui = GameObject.Find("InGameUI");
        if (ui)
        {
            inGamePanel = (InGamePanel)ui.GetComponent(typeof(InGamePanel));
        }
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            HandleTouch(Input.GetTouch(i));
        }
    }

    private void HandleTouch(Touch touch)
    {
        // While paused, a touch-down ends the pause and is consumed. Moves and releases are
        // dropped, so nothing under the finger reacts.
        if (inGamePanel && inGamePanel.GetPause())
        {
            if (touch.phase == TouchPhase.Began)
            {
                SceneManager.GetInstance().StopPause();
            }
            return;
        }
        // Only a touch-down can hit a button. A button that takes it ends handling, so the board
        // does not react to the same touch.
        if (touch.phase == TouchPhase.Began && TouchButton(touch))
        {
            lastTouchPosition = touch.position;
            return;
        }
        if (inGamePanel)
        {
            TouchMatch(touch);
        }
        // Recorded after TouchMatch so that the next drag step measures from this touch.
        lastTouchPosition = touch.position;
    }

    /// <summary>
    /// The topmost visible button under the touch gets it.
    /// </summary>
    private bool TouchButton(Touch touch)
    {
        // hit is overwritten on every match, so among overlapping visible buttons the one
        // enumerated last gets the touch. Each ButtonControl or AboutButtonControl must carry a
        // GUIQuadObj on the same object.
        MonoBehaviour hit = null;
        foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            if (!(o is ButtonControl) && !(o is AboutButtonControl))
            {
                continue;
            }
            GUIQuadObj quad = (GUIQuadObj)((Component)o).gameObject.GetComponent(typeof(GUIQuadObj));
            if (quad.Visible && quad.ScreenRect.Contains(touch.position))
            {
                hit = (MonoBehaviour)o;
            }
        }
        if (hit is ButtonControl)
        {
            ((ButtonControl)hit).onGUIDown(touch);
        }
        else if (hit is AboutButtonControl)
        {
            ((AboutButtonControl)hit).onGUIDown(touch);
        }
        return hit != null;
    }

    private void TouchMatch(Touch touch)
    {
        SceneManager scene = SceneManager.GetInstance();
        // With the options open, a touch-down that missed every button is dropped. Moves, holds
        // and releases go to the panel with no button index, so a slider also sees the release.
        if (inGamePanel.GetOptionEnable() != 0)
        {
            // A slider grabbed on touch-down keeps following the finger.
            if (touch.phase != TouchPhase.Began)
            {
                inGamePanel.TouchOnOption(InGamePanel.ButtonIndex.None, touch);
            }
            return;
        }
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            return;
        }
        switch (scene.inGameState)
        {
            case SceneManager.GameState.SetUp:
            case SceneManager.GameState.Playing:
            case SceneManager.GameState.TargetShipMove:
            case SceneManager.GameState.TargetShipFull:
                if (touch.phase == TouchPhase.Began)
                {
                    SelectShip(scene, BoardPoint(touch.position));
                }
                break;
            case SceneManager.GameState.MoveShip:
                {
                    Vector3 p = BoardPoint(touch.position);
                    // The board point is floored to whole cells, x from world x and y from world
                    // z, then kept inside the world. For example, (3.7, 5.2) becomes cell (3, 5)
                    // before RestricInWorld.
                    Vector2 pos = scene.RestricInWorld(new Vector2(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.z)));
                    GameObject ship = scene.GetTargetShip();
                    ship.transform.position = new Vector3(pos.x, SceneManager.GET_SHIP_POS_Y_FOR_MOVING, pos.y);
                    scene.Destroy3DIndicator(GridInfo.GridIndex.TempGrid);
                    ((ShipController)ship.GetComponent(typeof(ShipController))).ShipInGrid();
                }
                break;
            case SceneManager.GameState.AttackShip:
                {
                    ShipController ship = (ShipController)scene.GetTargetShip().GetComponent(typeof(ShipController));
                    if (touch.phase == TouchPhase.Began)
                    {
                        aim = BoardPoint(touch.position);
                    }
                    else
                    {
                        // A drag moves the aim by the finger's way, scaled by the sensitivity
                        // setting (50 moves it one to one).
                        float sen = PlayerProfile.GetInstance().GetGameSetting(PlayerProfile.GAME_SETTING_FIELD.Sen) / 50f;
                        // Example: a setting of 100 gives sen 2, so a finger that crosses 1.5
                        // board units moves the aim 3. A setting of 0 freezes the aim after
                        // touch-down.
                        aim = aim + (BoardPoint(touch.position) - BoardPoint(lastTouchPosition)) * sen;
                    }
                    ship.SetAttackPos(aim);
                }
                break;
            case SceneManager.GameState.InputName:
                if (touch.phase == TouchPhase.Began)
                {
                    TouchKey(touch.position);
                }
                break;
            case SceneManager.GameState.ShowRanking:
                if (touch.phase == TouchPhase.Began)
                {
                    inGamePanel.TouchRank(0, touch);
                }
                break;
        }
    }

    private Vector3 BoardPoint(Vector2 screen)
    {
        // Camera.main must exist; callers read the result's x and z as board coordinates.
        return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
    }

    /// <summary>
    /// Selects the current side's ship that covers the touched cell.
    /// </summary>
    private void SelectShip(SceneManager scene, Vector3 point)
    {
        string tag = scene.GetCurrentPhase() == SceneManager.Phase.Player1 ? "Player1Ship" : "Player2Ship";
        foreach (GameObject ship in GameObject.FindGameObjectsWithTag(tag))
        {
            ShipController sc = (ShipController)ship.GetComponent(typeof(ShipController));
            Vector2 min = sc.GetShipMinMaxPosition(0, ship.transform.position);
            Vector2 max = sc.EqualPlusOne(min, sc.GetShipMinMaxPosition(1, ship.transform.position));
            // The box is half-open, with min inclusive and max exclusive, so a point on a ship's
            // far edge does not select it. The first ship found that contains the point is taken,
            // and a miss changes nothing.
            if (point.x >= min.x && point.x < max.x && point.z >= min.y && point.z < max.y)
            {
                scene.SetTargetShip(ship);
                scene.SetGameState(scene.GetFinishSetup() ? SceneManager.GameState.TargetShipFull : SceneManager.GameState.TargetShipMove);
                CameraController camera = (CameraController)GameObject.Find("GameScript/Camera").GetComponent(typeof(CameraController));
                camera.SetShipCam(ship, true);
                return;
            }
        }
    }

    /// <summary>
    /// A touch on a letter of the shown keyboard rows adds it, upper or lower case as shift says.
    /// </summary>
    private void TouchKey(Vector2 pos)
    {
        for (int row = 0; row < 4; ++row)
        {
            TextBuilder.TEXT_STRING lower = TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW1 + row;
            TextBuilder.TEXT_STRING upper = TextBuilder.TEXT_STRING.KEYBOARD_UPPER_ROW1 + row;
            string keys = TextBuilder.GetText(inGamePanel.GetCap() ? upper : lower);
            // Both cases take the lower row's position, because GetTextPos has no case for the
            // upper rows.
            Vector2 start = TextBuilder.GetTextPos(lower);
            // Example: x 150 on row 1 (start 80) gives floor(70/32) = 2, the key "3"; on row 3
            // (start 96) it gives floor(54/32) = 1, "s" or "S".
            int key = Mathf.FloorToInt((pos.x - start.x) / KEY_WIDTH);
            // A row's band runs from its top y down 30 pixels. The x test refuses touches left of
            // the row, which would give a negative index. key < keys.Length refuses touches past
            // the last key, so row 3 ends at x 96 + 9 × 32 = 384.
            if (pos.y <= start.y && pos.y > start.y - KEY_HEIGHT && pos.x >= start.x && key < keys.Length)
            {
                inGamePanel.AddString(keys.Substring(key, 1));
                return;
            }
        }
    }
}

// Plays the host for the game: starts at the main-menu scene, then reads one command a line from
// standard input (tap, tapcell, touch, move, release, wait, pause, resume, screen, play, about)
// until the input ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
    // "battle" as the argument plays the part of the main menu's mode choice: matches are then
    // two-player.
    public static void Main(string[] args)
    {
        // Registration runs before the first Host.LoadScene call below.
        Scenes.Register();
        if (args.Length > 0 && args[0] == "battle")
        {
            // The play mode is set before the first scene loads, so that scene starts with it
            // already in place.
            GameCanvas.playMode = SceneManager.Mode.Battle;
        }
        Host.LoadScene((int)GameCanvas.lastScene);
        // The game runs for one second before the first command is read.
        Host.Wait(1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Only spaces separate words, and runs of spaces count as one, so "tapcell  3 4" gives
            // three words. Tabs are not separators.
            string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines are skipped. So is any line whose first word begins with "#", which lets
            // a script carry comments.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                // A command with too few words fails at its w[1] or w[2] as an
                // IndexOutOfRangeException. For example, "wait" alone prints "? wait (...)" and
                // reading goes on. Any exception type outside the three listed ends the program.
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line + " (" + e.Message + ")");
            }
            // Reading stops after any command that leaves the application quitting, even if more
            // input is waiting.
            if (Application.isQuitting) break;
        }
        // Preferences are saved once, whether the input ran out or the game quit.
        PlayerPrefs.Save();
    }

    private static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same on every machine. "0,5" throws a
        // FormatException, which Main reports and then skips.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Run(string[] w)
    {
        switch (w[0])
        {
            case "tap":
                {
                    // The word is an object path passed to GameObject.Find, such as a name under
                    // UI.
                    Vector2 p = ScreenPointOf(w[1]);
                    Host.Tap(p.x, p.y);
                    Host.Wait(0.25f);
                }
                break;
            case "tapcell":
                {
                    if (!Camera.main) throw new ArgumentException("no board in this scene");
                    // Cell (x, z) is aimed at its centre on the ground plane, so "tapcell 3 4"
                    // taps the screen point of world (3.5, 0, 4.5) as the main camera sees it.
                    Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(Number(w[1]) + 0.5f, 0, Number(w[2]) + 0.5f));
                    Host.Tap(s.x, s.y);
                    Host.Wait(0.25f);
                }
                break;
            case "touch":
            case "move":
            case "release":
                {
                    // "touch" maps to Began and "move" to Moved. Any other word reaching here,
                    // which can only be "release", maps to Ended. The two numbers are screen
                    // coordinates used as given.
                    TouchPhase phase = w[0] == "touch" ? TouchPhase.Began : (w[0] == "move" ? TouchPhase.Moved : TouchPhase.Ended);
                    Host.Touch(Number(w[1]), Number(w[2]), phase);
                    // Only one frame runs, so a drag can be stepped phase by phase with separate
                    // commands.
                    Host.RunFrames(1);
                }
                break;
            case "wait":
                Host.Wait(Number(w[1]));
                break;
            case "pause":
                // One frame is run after the pause changes, before the next command is read.
                Host.Pause(true);
                Host.RunFrames(1);
                break;
            case "resume":
                Host.Pause(false);
                Host.RunFrames(1);
                break;
            case "screen":
                // Write rather than WriteLine, because Screen already ends each of its lines.
                Console.Write(Screen());
                break;
            // The main menu's own choices are not part of this code: these two stand in for them.
            case "play":
                {
                    MainMenuPanel menu = MainMenu();
                    // The level number is optional and defaults to 0. It is stored before
                    // SwitchScene is called, so it is already in place when the switch begins.
                    GameCanvas.nextLevel = w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 0;
                    menu.SwitchScene(GameCanvas.SCENE_INDEX.INGAME_01);
                    Host.Wait(1f);
                }
                break;
            case "about":
                // Fails with "no main menu in this scene" outside the main menu, since MainMenu
                // checks the loaded scene first.
                MainMenu().SetUI(MainMenuPanel.UI.About);
                Host.Wait(0.25f);
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    private static MainMenuPanel MainMenu()
    {
        if (Host.loadedScene != (int)GameCanvas.SCENE_INDEX.MAINMENU) throw new ArgumentException("no main menu in this scene");
        // This is the same object that AboutPanel caches as its main menu.
        return (MainMenuPanel)GameObject.Find("UI/MainMenu").GetComponent(typeof(MainMenuPanel));
    }

    // The centre of a visible quad, or of a 3D object's first cell through the active camera.
    private static Vector2 ScreenPointOf(string name)
    {
        // A name that matches no object raises an ArgumentException, which Main reports.
        GameObject go = GameObject.Find(name);
        if (!go) throw new ArgumentException("no object " + name);
        GUIQuadObj quad = (GUIQuadObj)go.GetComponent(typeof(GUIQuadObj));
        // A screen quad's own Location is returned as it is, with no camera involved.
        if (quad) return quad.Location;
        if (!Camera.main) throw new ArgumentException("no board in this scene");
        Vector3 p = go.transform.position;
        // Both coordinates are floored and then centred. A ship at (2.7, 0, 5.2) is tapped at
        // world (2.5, 0, 5.5).
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(Mathf.FloorToInt(p.x) + 0.5f, 0, Mathf.FloorToInt(p.z) + 0.5f));
        return new Vector2(s.x, s.y);
    }

    /// <summary>
    /// Builds a text snapshot in a fixed order: scene, visible texts, visible buttons, other
    /// visible quads, match details when in game, and the last opened URL. The order within each
    /// section follows FindObjectsOfType.
    /// </summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene: " + (GameCanvas.SCENE_INDEX)Host.loadedScene);
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(FontControl)))
        {
            FontControl f = (FontControl)o;
            GUITextObj t = f.GetTextObject();
            // A text is listed only if it is enabled, not empty and not fully transparent. Its
            // newlines become " | " so that each text stays on one line.
            if (t.Enabled && t.Text.Length > 0 && t.FontColor.a > 0)
            {
                sb.AppendLine("text [" + f.name + "] (" + t.Position.x + "," + t.Position.y + "): " + t.Text.Replace("\n", " | "));
            }
        }
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            // Two separate button types are scanned, so every MonoBehaviour is checked and the
            // rest are skipped.
            if (!(o is ButtonControl) && !(o is AboutButtonControl)) continue;
            GUIQuadObj q = (GUIQuadObj)((Component)o).gameObject.GetComponent(typeof(GUIQuadObj));
            // Hidden buttons are skipped, and so are the action point quads, which Points reports
            // instead.
            if (!q.Visible || ((Component)o).name == "ActionPoint(Clone)") continue;
            Rect r = q.ScreenRect;
            // A button whose tint alpha is below 1 reads " dimmed". This includes a blinking
            // button caught partway through its fade.
            sb.AppendLine("button " + ((Component)o).gameObject.Path + " (" + r.x + "," + r.y + " " + r.width + "x" + r.height + ")" + (q.Tint.a < 1 ? " dimmed" : ""));
        }
        string shown = string.Empty;
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GUIQuadObj)))
        {
            GUIQuadObj q = (GUIQuadObj)o;
            // Buttons are left out here, and so are HUD digit quads named Score0… or Turn0…, which
            // Digits decodes instead.
            if (q.Visible && !q.gameObject.GetComponent(typeof(ButtonControl)) && !q.gameObject.GetComponent(typeof(AboutButtonControl))
                && !q.name.StartsWith("Score0") && !q.name.StartsWith("Turn0"))
            {
                // Each name is added with a leading space, so the line reads "shown: A B".
                shown += " " + q.name;
            }
        }
        if (shown.Length > 0) sb.AppendLine("shown:" + shown);
        // Match details are written only in the in-game scene, whose objects Match looks up.
        if (Host.loadedScene == (int)GameCanvas.SCENE_INDEX.INGAME_01)
        {
            Match(sb);
        }
        if (Application.lastOpenedURL != null) sb.AppendLine("last URL opened: " + Application.lastOpenedURL);
        return sb.ToString();
    }

    private static void Match(StringBuilder sb)
    {
        SceneManager scene = SceneManager.GetInstance();
        SoundManager sound = SoundManager.GetInstance();
        InGamePanel panel = (InGamePanel)GameObject.Find("InGameUI").GetComponent(typeof(InGamePanel));
        // The options count appears only when GetOptionEnable is not 0.
        sb.AppendLine("state: " + scene.inGameState + "  phase: " + scene.GetCurrentPhase() + "  mode: " + scene.GetPlayMode()
            + "  points: " + scene.GetActionPoint() + "  turns left: " + scene.GetTurnLimit()
            + "  scores: " + scene.GetScore(SceneManager.Phase.Player1) + "/" + scene.GetScore(SceneManager.Phase.Player2)
            + (panel.GetOptionEnable() != 0 ? "  options: " + panel.GetOptionEnable() : ""));
        sb.AppendLine("black layer alpha " + Alpha("InGameUI/BlackPlane") + "  pause plane alpha " + Alpha("InGameUI/PausePlane") + (panel.GetPause() ? "  PAUSED" : ""));
        sb.AppendLine("music: " + sound.GetMusic() + "  volumes sfx " + sound.GetMasterVolume(SoundManager.SoundType.SFX).ToString("0.00")
            + " music " + sound.GetMasterVolume(SoundManager.SoundType.BGMusic).ToString("0.00"));
        sb.AppendLine("HUD score: " + Digits("GUI/Score0", 4) + "  turns: " + Digits("GUI/Turn0", 2) + "  action points: " + Points());
        // Phase values 0 and 1 are the two sides, the same pair CameraController flips with (phase
        // + 1) % 2.
        for (int p = 0; p < 2; ++p)
        {
            Board(sb, scene, (SceneManager.Phase)p);
        }
        sb.AppendLine("legend: 1-5 ship, # rock, m move range, g/r free/taken under a moving ship, + aim, X hit, o miss");
    }

    private static string Alpha(string path)
    {
        return ((GUITexture)GameObject.Find(path).GetComponent(typeof(GUITexture))).color.a.ToString("0.0");
    }

    private static string Digits(string prefix, int count)
    {
        string s = string.Empty;
        float uv0 = InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_DIGIT_CHAR_INIT_UV).x;
        for (int i = 1; i <= count; ++i)
        {
            GUIQuadObj q = (GUIQuadObj)GameObject.Find(prefix + i).GetComponent(typeof(GUIQuadObj));
            // Each digit quad shows one glyph of a strip, so the UV offset from the first glyph
            // divided by the quad's Width gives the digit. With uv0 0.1, UV.x 0.4 and Width 0.1,
            // it reads 3. A hidden quad reads "-". The quads are found as prefix plus 1..count,
            // for example "GUI/Score01".
            s += q.Visible ? Mathf.RoundToInt((q.UV.x - uv0) / q.Width).ToString() : "-";
        }
        return s;
    }

    // P for a point shown, b for a point shown blinking.
    private static string Points()
    {
        string s = string.Empty;
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GUIQuadObj)))
        {
            GUIQuadObj q = (GUIQuadObj)o;
            // The result tells only how many points there are and which ones blink. The order of
            // the letters follows FindObjectsOfType.
            if (q.name == "ActionPoint(Clone)" && q.Visible) s += q.Tint.a < 1 ? "b" : "P";
        }
        return s.Length == 0 ? "none" : s;
    }

    private static void Board(StringBuilder sb, SceneManager scene, SceneManager.Phase phase)
    {
        Rect w = scene.GetWorldSize(phase);
        // The board is taken as square: its width sets both dimensions of the grid.
        int size = (int)w.width;
        char[,] cells = new char[size, size];
        for (int x = 0; x < size; ++x)
        {
            for (int z = 0; z < size; ++z)
            {
                // Only rocks are marked from the grid. Every other cell starts as '.', so a hidden
                // ship does not show on the board.
                cells[x, z] = scene.CheckGridCell(phase, new Vector2(w.x + x, w.y + z), SceneManager.CheckAction.CheckGrid) == MapData.ROCK ? '#' : '.';
            }
        }
        List<string> ships = new List<string>();
        foreach (GameObject ship in GameObject.FindGameObjectsWithTag(phase == SceneManager.Phase.Player1 ? "Player1Ship" : "Player2Ship"))
        {
            ShipController sc = (ShipController)ship.GetComponent(typeof(ShipController));
            // Whether the first MeshRenderer among the ship's children is enabled decides if the
            // ship is drawn.
            bool shown = ((MeshRenderer)ship.GetComponentsInChildren(typeof(MeshRenderer))[0]).enabled;
            Vector2 min = sc.GetShipMinMaxPosition(0, ship.transform.position);
            Vector2 max = sc.EqualPlusOne(min, sc.GetShipMinMaxPosition(1, ship.transform.position));
            if (shown)
            {
                // The cells filled run from min up to, but not including, the bound given by
                // EqualPlusOne. shipType 0 writes '1' and shipType 4 writes '5'.
                for (float x = min.x; x < max.x; ++x)
                {
                    for (float z = min.y; z < max.y; ++z)
                    {
                        Put(cells, w, x, z, (char)('1' + sc.shipType));
                    }
                }
            }
            bool burning = GameObject.Find(ship.name + "/Fire").renderer.enabled;
            // Hidden ships are still listed, with their hit count and any sunk or burning state.
            ships.Add(ship.name + (shown ? " at (" + min.x + "," + min.y + ") heading " + ship.transform.eulerAngles.y : " hidden")
                + " hits " + sc.GetShipHit().Count + (sc.GetState() == ShipController.ShipState.ShipSink ? " SUNK" : "") + (burning ? " burning" : ""));
        }
        Dictionary<Vector2, SceneManager.GridColor> marks = new Dictionary<Vector2, SceneManager.GridColor>();
        foreach (string holder in new string[] { "CombineObject", "player1Record", "player2Record" })
        {
            foreach (KeyValuePair<Vector2, SceneManager.GridColor> kv in ((CombineChildren)GameObject.Find(holder).GetComponent(typeof(CombineChildren))).GetCombined())
            {
                // When two holders mark the same cell, the later holder in this list wins.
                marks[kv.Key] = kv.Value;
            }
        }
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GridInfo)))
        {
            GridInfo g = (GridInfo)o;
            if (g.gameObject.renderer.enabled)
            {
                // A live indicator whose renderer is enabled overrides any baked mark at the same
                // position.
                marks[new Vector2(g.transform.position.x, g.transform.position.z)] = g.GetIndicatorType();
            }
        }
        foreach (KeyValuePair<Vector2, SceneManager.GridColor> kv in marks)
        {
            // A mark at 3.5 rounds to cell 3, and so does one at 4.0 (3.05 rounds to 3). The
            // character comes from "rgmXo+", picked by the GridColor's integer value.
            Put(cells, w, Mathf.RoundToInt(kv.Key.x - 0.95f), Mathf.RoundToInt(kv.Key.y - 0.95f), "rgmXo+"[(int)kv.Value]);
        }
        sb.AppendLine("board " + phase + ": x " + w.x + ".." + (w.x + size - 1) + " (left to right), z " + (w.y + size - 1) + ".." + w.y + " (top to bottom)");
        // Rows run from the highest z down, each labelled with its z padded to four characters. A
        // board with w.y 0 and size 10 prints rows 9 down to 0.
        for (int z = size - 1; z >= 0; --z)
        {
            StringBuilder row = new StringBuilder(((int)w.y + z).ToString().PadLeft(4) + " ");
            for (int x = 0; x < size; ++x) row.Append(cells[x, z]).Append(' ');
            sb.AppendLine(row.ToString().TrimEnd());
        }
        foreach (string s in ships) sb.AppendLine("  " + s);
    }

    private static void Put(char[,] cells, Rect w, float x, float z, char c)
    {
        // Truncating toward zero maps a value just under the board's edge, such as -0.5, to index
        // 0. Anything else outside the board is dropped silently.
        int i = (int)(x - w.x);
        int j = (int)(z - w.y);
        if (i >= 0 && j >= 0 && i < cells.GetLength(0) && j < cells.GetLength(1)) cells[i, j] = c;
    }
}

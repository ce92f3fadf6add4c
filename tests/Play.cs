using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host does: fresh saved data, the main-menu scene, frames and touches.
/// </summary>
public static class Play
{
    static Play()
    {
        Scenes.Register();
    }

    /// <summary>
    /// Starts the program with no saved data (or with the data kept by the last start when keep).
    /// </summary>
    public static void StartProgram(bool keep = false)
    {
        string prefs = Path.Combine(Path.GetTempPath(), "navalbattle-test-prefs.txt");
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
        if (!keep)
        {
            PlayerPrefs.DeleteAll();
        }
        SceneManager.RemoveInstance();
        GameCanvas.lastScene = GameCanvas.SCENE_INDEX.MAINMENU;
        GameCanvas.playMode = SceneManager.Mode.Single;
        GameCanvas.nextLevel = 0;
        Host.LoadScene((int)GameCanvas.SCENE_INDEX.MAINMENU);
        Host.Wait(0.5f);
    }

    /// <summary>
    /// Enters the match as the main menu does, up to the loading screen.
    /// </summary>
    public static SceneManager EnterMatch(SceneManager.Mode mode = SceneManager.Mode.Single)
    {
        GameCanvas.playMode = mode;
        ((GameCanvas)GameObject.Find("GameScript").GetComponent(typeof(GameCanvas))).SwitchScene(GameCanvas.SCENE_INDEX.INGAME_01);
        Host.Wait(0.5f);
        return SceneManager.GetInstance();
    }

    /// <summary>
    /// Enters the match, taps through the loading screen and waits for ship placement.
    /// </summary>
    public static SceneManager StartSetUp(SceneManager.Mode mode = SceneManager.Mode.Single)
    {
        StartProgram();
        SceneManager scene = EnterMatch(mode);
        Tap("TapToStart");
        Host.Wait(4f);
        return scene;
    }

    /// <summary>
    /// Enters a match and taps through the loading screen, leaving the set-up message up.
    /// </summary>
    public static SceneManager ShowSetUpMessage()
    {
        StartProgram();
        SceneManager scene = EnterMatch();
        Tap("TapToStart");
        return scene;
    }

    /// <summary>
    /// Ends single-mode set-up and waits for play.
    /// </summary>
    public static SceneManager StartPlaying()
    {
        SceneManager scene = StartSetUp();
        Tap("GUI/EndTurn");
        Tap("GUI/StartButton");
        Host.Wait(1.5f);
        return scene;
    }

    public static void Tap(string name)
    {
        GameObject go = GameObject.Find(name);
        GUIQuadObj quad = (GUIQuadObj)go.GetComponent(typeof(GUIQuadObj));
        if (quad)
        {
            Host.Tap(quad.Location.x, quad.Location.y);
        }
        else
        {
            TapCell(go.transform.position.x, go.transform.position.z);
        }
        Host.Wait(0.25f);
    }

    public static void TapCell(float x, float z)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(Mathf.FloorToInt(x) + 0.5f, 0, Mathf.FloorToInt(z) + 0.5f));
        Host.Tap(s.x, s.y);
        Host.Wait(0.25f);
    }

    public static T Get<T>(string name) where T : Component
    {
        return (T)GameObject.Find(name).GetComponent(typeof(T));
    }

    public static bool Shown(string name)
    {
        return Get<GUIQuadObj>(name).Visible;
    }

    public static string Text(string font)
    {
        GUITextObj t = Get<FontControl>("Font/" + font).GetTextObject();
        return t.Enabled ? t.Text : string.Empty;
    }

    public static ShipController Ship(int player, int type)
    {
        return Get<ShipController>("ship" + (type + 1) + "_player" + player + "_" + type);
    }

    /// <summary>
    /// The number the HUD digits show.
    /// </summary>
    public static int Digits(string prefix, int count)
    {
        int n = 0;
        float uv0 = InterfaceBuilder.GetUIPos(InterfaceBuilder.UI_INDEX.INGAME_DIGIT_CHAR_INIT_UV).x;
        for (int i = 1; i <= count; ++i)
        {
            GUIQuadObj q = Get<GUIQuadObj>(prefix + i);
            n = n * 10 + Mathf.RoundToInt((q.UV.x - uv0) / q.Width);
        }
        return n;
    }

    public static int PointsShown()
    {
        int n = 0;
        foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GUIQuadObj)))
        {
            if (((GUIQuadObj)o).name == "ActionPoint(Clone)" && ((GUIQuadObj)o).Visible) n++;
        }
        return n;
    }

    public static List<Vector2> Cells(ShipController ship)
    {
        List<Vector2> cells = new List<Vector2>();
        Vector2 min = ship.GetShipMinMaxPosition(0, ship.transform.position);
        Vector2 max = ship.EqualPlusOne(min, ship.GetShipMinMaxPosition(1, ship.transform.position));
        for (float x = min.x; x < max.x; ++x)
            for (float z = min.y; z < max.y; ++z)
                cells.Add(new Vector2(x, z));
        return cells;
    }

    public static void WaitWhile(Func<bool> busy)
    {
        for (int i = 0; i < 100 && busy(); ++i) Host.Wait(0.2f);
    }

    /// <summary>
    /// The side that plays selects a ship afloat, attacks with the weapon at the cell and fires,
    /// then waits for the shot and any sinking to end.
    /// </summary>
    public static void FireAt(Vector2 cell, int weapon = 0, int shooterType = -1)
    {
        SceneManager scene = SceneManager.GetInstance();
        int player = (int)scene.GetCurrentPhase() + 1;
        ShipController shooter = null;
        for (int t = 4; t >= 0; --t)
        {
            if ((shooterType < 0 || t == shooterType) && Ship(player, t).GetState() != ShipController.ShipState.ShipSink) shooter = Ship(player, t);
        }
        Tap(shooter.name);
        Tap("GUI/AttackButton");
        Host.Wait(1.1f);
        if (weapon == 1) Tap("GUI/Weapon02");
        TapCell(cell.x, cell.y);
        Tap("GUI/FireButton");
        WaitWhile(() => scene.inGameState == SceneManager.GameState.BombFlying || scene.inGameState == SceneManager.GameState.ShipSinking);
    }

    /// <summary>
    /// Start on the end-of-turn message, then the computer's turn, up to player 1's play.
    /// </summary>
    public static void ComputerTurn()
    {
        SceneManager scene = SceneManager.GetInstance();
        Tap("GUI/StartButton");
        WaitWhile(() => scene.inGameState != SceneManager.GameState.Playing && scene.inGameState != SceneManager.GameState.GameEnd);
    }

    /// <summary>
    /// Starts a match with the given number of turns, up to ship placement.
    /// </summary>
    public static SceneManager StartWithTurns(int turns, SceneManager.Mode mode = SceneManager.Mode.Single)
    {
        StartProgram();
        GameCanvas.turnLimit = turns;
        SceneManager scene = EnterMatch(mode);
        GameCanvas.turnLimit = 20;
        Tap("TapToStart");
        Host.Wait(4f);
        return scene;
    }

    /// <summary>
    /// Player 1 bombs every cell of the first enemy ships, letting the computer play between
    /// turns.
    /// </summary>
    public static void SinkEnemyShips(int count)
    {
        SceneManager scene = SceneManager.GetInstance();
        List<Vector2> targets = new List<Vector2>();
        for (int t = 0; t < count; ++t) targets.AddRange(Cells(Ship(2, t)));
        foreach (Vector2 cell in targets)
        {
            if (scene.inGameState == SceneManager.GameState.WaitSwapPlayer) ComputerTurn();
            FireAt(cell);
        }
    }
}

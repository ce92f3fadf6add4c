/*
 * Plays the battle phase through simulated taps: choosing a ship, aiming and firing weapons, then
 * checking aim cells, action-point costs, scoring, sinking and the win screen. Each test starts
 * from Play.StartPlaying. Play.Ship(player, index) picks a ship, with index 4 the carrier and 0
 * the patrol boat, as the tests use them. The helpers count aim markers and blinking cost markers,
 * and find an empty enemy cell to miss on.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AttackTests
{
    /// <summary>
    /// Counts the grid markers tagged TempGrid that show the Aim colour, which is the number of
    /// cells the selected weapon covers.
    /// </summary>
    private static int AimCells()
    {
        int n = 0;
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("TempGrid"))
            if (((GridInfo)g.GetComponent(typeof(GridInfo))).GetIndicatorType() == SceneManager.GridColor.Aim) n++;
        return n;
    }

    /// <summary>
    /// Counts the action-point markers (clones of ActionPoint) that are visible and dimmed at this
    /// moment. Blinking is read as alpha below 1, so the result depends on when it is taken, and
    /// the tests wait before reading it.
    /// </summary>
    private static int Blinking()
    {
        int n = 0;
        foreach (Object o in Object.FindObjectsOfType(typeof(GUIQuadObj)))
            if (((GUIQuadObj)o).name == "ActionPoint(Clone)" && ((GUIQuadObj)o).Visible && ((GUIQuadObj)o).Tint.a < 1f) n++;
        return n;
    }

    // A sea cell of the enemy board.
    internal static Vector2 Sea(SceneManager scene)
    {
        Rect w = scene.GetWorldSize(SceneManager.Phase.Player2);
        // Scans the enemy board column by column from its corner and returns the first cell that
        // CheckGridCell reports as 0, read here as sea. The x loop has no end condition, so
        // callers need the board to hold at least one sea cell.
        for (float x = w.x; ; ++x)
            for (float z = w.y; z < w.y + w.height; ++z)
                if (scene.CheckGridCell(SceneManager.Phase.Player2, new Vector2(x, z), SceneManager.CheckAction.CheckGrid) == 0) return new Vector2(x, z);
    }

    [Fact]
    public void AttackAimsOnTheEnemyBoardBlinksTheCostAndRefusesAnUnaffordableWeapon()
    {
        SceneManager scene = Play.StartPlaying();
        ShipController carrier = Play.Ship(1, 4);
        Play.Tap(carrier.name);
        Play.Tap("GUI/AttackButton");
        // The move into AttackShip takes time, so the test waits 1.1 s before checking the state.
        Host.Wait(1.1f);
        Assert.Equal(SceneManager.GameState.AttackShip, scene.inGameState);
        Assert.True(Play.Shown("GUI/BackButton") && Play.Shown("GUI/FireButton") && Play.Shown("GUI/Weapon01") && Play.Shown("GUI/Weapon02"));
        Assert.Equal(1, AimCells());
        Rect enemy = scene.GetWorldSize(SceneManager.Phase.Player2);
        Assert.True(enemy.Contains(new Vector2(carrier.GetAttackPos().x, carrier.GetAttackPos().z)));
        // The tapped cell becomes the attack position on the board plane, with y 0, and the bomb
        // blinks one cost marker.
        Play.TapCell(enemy.x + 1, enemy.y + 2);
        Assert.Equal(new Vector3(enemy.x + 1, 0, enemy.y + 2), carrier.GetAttackPos());
        Assert.Equal(1, Blinking());

        Play.Tap("GUI/Weapon02");
        Assert.Equal(ShipController.MineWeapon.Special, carrier.GetCurrentWeapon());
        // The special weapon covers 5 cells, and after 0.1 s it blinks 5 cost markers.
        Assert.Equal(5, AimCells());
        Host.Wait(0.1f);
        Assert.Equal(5, Blinking());

        // With 4 points left the carrier's own weapon (5) is dimmed and refused.
        Play.Tap("GUI/Weapon01");
        Play.Tap("GUI/FireButton");
        // Waits until the bomb has landed. From 5 points, the one-point bomb leaves the 4 asserted
        // next.
        Play.WaitWhile(() => scene.inGameState == SceneManager.GameState.BombFlying);
        Assert.Equal(4, scene.GetActionPoint());
        Play.Tap(carrier.name);
        Play.Tap("GUI/AttackButton");
        Host.Wait(1.1f);
        Assert.True(Play.Get<GUIQuadObj>("GUI/Weapon02").Tint.a < 1f);
        // Tapping the dimmed weapon changes nothing, and the bomb stays selected.
        Play.Tap("GUI/Weapon02");
        Assert.Equal(ShipController.MineWeapon.Bomb, carrier.GetCurrentWeapon());
    }

    [Fact]
    public void ShotsScoreFirstBloodAndChainsAndAMissResetsTheChain()
    {
        SceneManager scene = Play.StartPlaying();
        List<Vector2> carrier = Play.Cells(Play.Ship(2, 4));
        // Worked scoring: the first hit scores first blood, 100; a chain of 2 adds 50 (150); a
        // chain of 3 adds 100 (250). The miss breaks the chain, and the next hit adds nothing, so
        // 250 stays.
        Play.FireAt(carrier[0]);
        Assert.Equal(100, scene.GetScore(SceneManager.Phase.Player1));
        Play.FireAt(carrier[1]);
        Assert.Equal(150, scene.GetScore(SceneManager.Phase.Player1));
        Play.FireAt(carrier[2]);
        Assert.Equal(250, scene.GetScore(SceneManager.Phase.Player1));
        Play.FireAt(Sea(scene));
        Play.FireAt(carrier[3]);
        Assert.Equal(250, scene.GetScore(SceneManager.Phase.Player1));
        Assert.Equal(250, Play.Digits("GUI/Score0", 4));
        Assert.Equal(4, Play.Ship(2, 4).GetShipHit().Count);
        // Five one-point shots use all 5 points, and play waits to swap players.
        Assert.Equal(0, scene.GetActionPoint());
        Assert.Equal(SceneManager.GameState.WaitSwapPlayer, scene.inGameState);
    }

    [Fact]
    public void TheOwnWeaponCostsTheShipSizeAndHitsItsPattern()
    {
        SceneManager scene = Play.StartPlaying();
        List<Vector2> carrier = Play.Cells(Play.Ship(2, 4));
        // Fired with the carrier's own weapon, whose cost is the carrier's size, 5, so every point
        // is spent.
        Play.FireAt(carrier[2], 1, 4);
        Assert.Equal(0, scene.GetActionPoint());
        // The plus pattern covers the cell and both neighbours along the enemy carrier.
        Assert.True(Play.Ship(2, 4).GetShipHit().Count >= 3);
    }

    [Fact]
    public void TheLastCellSinksAShipWhichBurnsThenPlayGoesOn()
    {
        SceneManager scene = Play.StartPlaying();
        ShipController patrol = Play.Ship(2, 0);
        List<Vector2> cells = Play.Cells(patrol);
        Play.FireAt(cells[0]);
        // A single hit sets the patrol boat's Fire child burning, but the boat is not sunk yet.
        Assert.True(GameObject.Find(patrol.name + "/Fire").renderer.enabled);
        Assert.Equal(ShipController.ShipState.Normal, patrol.GetState());
        int splash = SoundManager.GetInstance().GetPlayed().FindAll(t => t == SoundManager.Track.MissSplash03).Count;

        // The shot is fired by hand rather than through FireAt, so the state can be read while the
        // ship is still sinking.
        Play.Tap(Play.Ship(1, 4).name);
        Play.Tap("GUI/AttackButton");
        Host.Wait(1.1f);
        Play.TapCell(cells[1].x, cells[1].y);
        Play.Tap("GUI/FireButton");
        Host.Wait(1.1f);
        Assert.Equal(SceneManager.GameState.ShipSinking, scene.inGameState);
        Assert.Equal(ShipController.ShipState.ShipSink, patrol.GetState());
        // Sinking plays MissSplash03 exactly once, counted against the baseline taken before the
        // shot.
        Assert.Equal(splash + 1, SoundManager.GetInstance().GetPlayed().FindAll(t => t == SoundManager.Track.MissSplash03).Count);
        Host.Wait(1.6f);
        Assert.Equal(SceneManager.GameState.Playing, scene.inGameState);
        // First blood 100, chain 2 adds 50, a sunk patrol boat 2 * 50.
        Assert.Equal(250, scene.GetScore(SceneManager.Phase.Player1));
    }

    [Fact]
    public void SinkingTheWholeEnemyFleetWinsWithMedalsAndThePaddedScore()
    {
        SceneManager scene = Play.StartPlaying();
        int medalSounds = SoundManager.GetInstance().GetPlayed().FindAll(t => t == SoundManager.Track.Medal).Count;
        Play.SinkEnemyShips(5);
        Assert.Equal(SceneManager.GameState.GameEnd, scene.inGameState);
        Assert.Equal(SceneManager.Phase.Player1, scene.GetWinPlayer());
        Assert.Equal("You Win", Play.Text("Text27"));
        // The score is padded to four digits: for example, 250 is shown as "0250".
        Assert.Equal("Player 1 score: " + scene.GetScore(SceneManager.Phase.Player1).ToString("d4"), Play.Text("Player1Score"));
        for (int k = 0; k < 3; ++k)
        {
            // Each of the three medals shows its own image when its entry in the medal list is 1,
            // and its Back image otherwise.
            Assert.True(Play.Shown(scene.GetMedalList()[k] == 1 ? "GUI/Medal0" + (k + 1) : "GUI/Medal0" + (k + 1) + "Back"));
        }
        Assert.True(Play.Shown("GUI/StartButton"));
        // The Medal sound plays once if any medal was won, and not at all otherwise.
        Assert.Equal(scene.GetMedalCount() > 0 ? medalSounds + 1 : medalSounds, SoundManager.GetInstance().GetPlayed().FindAll(t => t == SoundManager.Track.Medal).Count);
    }
}

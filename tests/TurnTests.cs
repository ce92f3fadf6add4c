/*
 * Drives whole turns of the game through simulated taps and timed waits, checking phase, game
 * state, on-screen text and shot records after each step. The helpers read a player's shot record
 * and run one computer turn starting from the end-of-turn message. Tests pass the turn by tapping
 * EndTurn and then StartButton, and they wait fixed times for the timed state changes. They cover
 * the computer's shots and hunting, draws when the turn limit runs out, Battle mode set-up and
 * turn swaps, and the last-ship music.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TurnTests
{
    /// <summary>
    /// Each player's record object merges its children into one map from cell key to grid color.
    /// Player 1's record holds player 1's shots, and player 2's holds the shots fired at player 1.
    /// </summary>
    private static Dictionary<Vector2, SceneManager.GridColor> Record(int player)
    {
        return Play.Get<CombineChildren>("player" + player + "Record").GetCombined();
    }

    private static bool Drawn(int player, Vector2 cell)
    {
        // Keys are stored offset by 0.95 on each axis, so cell (3, 4) is looked up as (3.95,
        // 4.95).
        return Record(player).ContainsKey(new Vector2(cell.x + 0.95f, cell.y + 0.95f));
    }

    // Start on the end-of-turn message; returns the cell the computer fires at.
    private static Vector2 ComputerShot(SceneManager scene)
    {
        Play.Tap("GUI/StartButton");
        Assert.Equal(SceneManager.Phase.Player2, scene.GetCurrentPhase());
        // The aim is read right after the tap, before the wait lets the turn finish. Its x and z
        // become the returned grid cell.
        Vector3 aim = ((ShipController)scene.GetTargetShip().GetComponent(typeof(ShipController))).GetAttackPos();
        // GameEnd also ends the wait, so the last shot of a game can still be returned.
        Play.WaitWhile(() => scene.inGameState != SceneManager.GameState.Playing && scene.inGameState != SceneManager.GameState.GameEnd);
        return new Vector2(aim.x, aim.z);
    }

    [Fact]
    public void TheComputerFiresOnceThenPlayer1PlaysANewTurn()
    {
        SceneManager scene = Play.StartPlaying();
        Vector2 own = Play.Cells(Play.Ship(2, 4))[0];
        Play.FireAt(own);
        Play.Tap("GUI/EndTurn");
        Vector2 shot = ComputerShot(scene);
        Assert.Equal(SceneManager.GameState.Playing, scene.inGameState);
        Assert.Equal(SceneManager.Phase.Player1, scene.GetCurrentPhase());
        Assert.True(scene.GetWorldSize(SceneManager.Phase.Player1).Contains(shot));
        // A shot on a ROCK cell passes even when player 2's record holds no mark for it.
        Assert.True(Drawn(2, shot) || scene.CheckGridCell(SceneManager.Phase.Player1, shot, SceneManager.CheckAction.CheckGrid) == MapData.ROCK);
        Assert.Equal(5, scene.GetActionPoint());
        Assert.Equal(5, Play.PointsShown());
        // The two-digit turn counter must read 19 after this one round.
        Assert.Equal(19, Play.Digits("GUI/Turn0", 2));
        Assert.True(Drawn(1, own));
    }

    [Fact]
    public void TheComputerNeverFiresTwiceAtACellHuntsAroundHitsAndWinsInTheEnd()
    {
        SceneManager scene = Play.StartWithTurns(70);
        Play.Tap("GUI/EndTurn");
        Play.Tap("GUI/StartButton");
        Host.Wait(1.5f);

        // Add returns false for a repeated cell. lastHit keeps the previous shot if it struck a
        // ship and otherwise holds the sentinel (-100, -100).
        HashSet<Vector2> fired = new HashSet<Vector2>();
        Vector2 lastHit = new Vector2(-100, -100);
        while (scene.inGameState != SceneManager.GameState.GameEnd)
        {
            Play.Tap("GUI/EndTurn");
            Vector2 shot = ComputerShot(scene);
            Assert.True(fired.Add(shot));
            // This is the hunting rule. After a hit, if any orthogonal neighbour is unfired and
            // inside player 1's world, the next shot must be one step away. For example, a hit at
            // (3, 4) with (4, 4) still open requires one of (4, 4), (2, 4), (3, 5) or (3, 3).
            if (lastHit.x > -100)
            {
                bool open = false;
                foreach (Vector2 step in new Vector2[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) })
                    open = open || (!fired.Contains(lastHit + step) && scene.GetWorldSize(SceneManager.Phase.Player1).Contains(lastHit + step));
                if (open) Assert.Equal(1f, Mathf.Abs(shot.x - lastHit.x) + Mathf.Abs(shot.y - lastHit.y));
            }
            int cell = scene.CheckGridCell(SceneManager.Phase.Player1, shot, SceneManager.CheckAction.CheckGrid);
            // Values above zero and below ROCK count as ship hits. Zero, ROCK or higher values
            // reset the hunt.
            lastHit = cell > 0 && cell < MapData.ROCK ? shot : new Vector2(-100, -100);
        }
        Assert.Equal(SceneManager.Phase.Player2, scene.GetWinPlayer());
        // The end screen comes once the last ship has sunk.
        Host.Wait(2f);
        Assert.Equal("You Lose", Play.Text("Text27"));
        // The hit counts across player 1's five ships must total 17.
        Assert.Equal(17, Play.Ship(1, 0).GetShipHit().Count + Play.Ship(1, 1).GetShipHit().Count + Play.Ship(1, 2).GetShipHit().Count
            + Play.Ship(1, 3).GetShipHit().Count + Play.Ship(1, 4).GetShipHit().Count);
        // A loss goes back to the main menu.
        Play.Tap("GUI/StartButton");
        Host.RunFrames(1);
        Assert.Equal((int)GameCanvas.SCENE_INDEX.MAINMENU, Host.loadedScene);
    }

    [Fact]
    public void RunningOutOfTurnsIsADraw()
    {
        SceneManager scene = Play.StartWithTurns(2);
        Play.Tap("GUI/EndTurn");
        Play.Tap("GUI/StartButton");
        Host.Wait(1.5f);
        // Three more rounds of end turn and computer shot use up the two-turn limit with no
        // winner.
        for (int i = 0; i < 3; ++i)
        {
            Play.Tap("GUI/EndTurn");
            ComputerShot(scene);
        }
        Assert.Equal(SceneManager.GameState.GameEnd, scene.inGameState);
        // UnknownPlayer as the winner marks the draw.
        Assert.Equal(SceneManager.Phase.UnknownPlayer, scene.GetWinPlayer());
        Assert.Equal("Draw Game", Play.Text("Text27"));
    }

    [Fact]
    public void BattleSetUpGoesToPlayer2ThenTheBannerAndPlayForPlayer1()
    {
        SceneManager scene = Play.StartSetUp(SceneManager.Mode.Battle);
        Play.Tap("GUI/EndTurn");
        Assert.Equal(TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_BATTLE_PLAYER2_TURN), Play.Text("Text16"));
        // Player 1's fleet stays hidden while the device passes to player 2.
        Assert.False(GameObject.Find("ship1_player1_0/ship1_Partol_ship").renderer.enabled);
        Play.Tap("GUI/StartButton");
        Host.Wait(1.2f);
        Assert.Equal(SceneManager.GameState.WaitSetUp, scene.inGameState);
        Assert.Equal(SceneManager.Phase.Player2, scene.GetCurrentPhase());
        Assert.Equal("Player 2, place your fleet", Play.Text("Text16"));
        Host.Wait(4f);
        // Four more seconds move player 2 from the waiting banner into set-up, where only player
        // 2's ships are shown.
        Assert.Equal(SceneManager.GameState.SetUp, scene.inGameState);
        Assert.True(GameObject.Find("ship1_player2_0/ship1_Partol_ship").renderer.enabled);
        Assert.False(GameObject.Find("ship1_player1_0/ship1_Partol_ship").renderer.enabled);
        // Tapping one of player 2's ships enters move mode, and BackButton leaves it before set-up
        // ends.
        Play.Tap(Play.Ship(2, 0).name);
        Assert.Equal(SceneManager.GameState.TargetShipMove, scene.inGameState);
        Play.Tap("GUI/BackButton");

        Play.Tap("GUI/EndTurn");
        Play.Tap("GUI/StartButton");
        // Play starts in FirstPlaying, moves to PlayingMsg with the banner after about a second,
        // and reaches Playing after another wait.
        Assert.Equal(SceneManager.GameState.FirstPlaying, scene.inGameState);
        Host.Wait(1.1f);
        Assert.Equal(SceneManager.GameState.PlayingMsg, scene.inGameState);
        Assert.Equal("Your Turn", Play.Text("Text27"));
        Host.Wait(1.2f);
        Assert.Equal(SceneManager.GameState.Playing, scene.inGameState);
        Assert.Equal(SceneManager.Phase.Player1, scene.GetCurrentPhase());
    }

    [Fact]
    public void BattleTurnsSwapWithScoresRecordsAndHitsAndEndInADrawWhenTurnsRunOut()
    {
        SceneManager scene = Play.StartWithTurns(1, SceneManager.Mode.Battle);
        Play.Tap("GUI/EndTurn");
        Play.Tap("GUI/StartButton");
        // These are two pass-the-device steps: the longer wait covers player 2's set-up banner,
        // and the second step enters play.
        Host.Wait(5.5f);
        Play.Tap("GUI/EndTurn");
        Play.Tap("GUI/StartButton");
        Host.Wait(2.5f);

        Vector2 hit = Play.Cells(Play.Ship(2, 4))[0];
        Vector2 miss = AttackTests.Sea(scene);
        Play.FireAt(hit);
        Play.FireAt(miss);
        // One hit plus one miss leaves player 1 at 100.
        Assert.Equal(100, scene.GetScore(SceneManager.Phase.Player1));
        Play.Tap("GUI/EndTurn");
        Assert.Equal("Player 1's turn is over. Pass the device to player 2", Play.Text("Text16"));
        Play.Tap("GUI/StartButton");
        Host.Wait(2.5f);
        Assert.Equal(SceneManager.GameState.Playing, scene.inGameState);
        Assert.Equal(SceneManager.Phase.Player2, scene.GetCurrentPhase());
        // The score and turn displays follow the player whose turn it is. Player 2 sees score 0
        // and turn counter 1, while player 1 later sees 100 and 0.
        Assert.Equal(0, Play.Digits("GUI/Score0", 4));
        Assert.True(Drawn(1, miss) && Drawn(1, hit));
        Assert.Equal(1, Play.Digits("GUI/Turn0", 2));

        Play.Tap("GUI/EndTurn");
        Play.Tap("GUI/StartButton");
        Host.Wait(2.5f);
        Assert.Equal(SceneManager.Phase.Player1, scene.GetCurrentPhase());
        Assert.Equal(100, Play.Digits("GUI/Score0", 4));
        Assert.Equal(0, Play.Digits("GUI/Turn0", 2));
        // Two more swaps pass the one-turn limit and end the game in a draw.
        for (int i = 0; i < 2; ++i)
        {
            Play.Tap("GUI/EndTurn");
            Play.Tap("GUI/StartButton");
            Host.Wait(2.5f);
        }
        Assert.Equal(SceneManager.GameState.GameEnd, scene.inGameState);
        Assert.Equal("Draw Game", Play.Text("Text27"));
        Play.Tap("GUI/StartButton");
        Host.RunFrames(1);
        Assert.Equal((int)GameCanvas.SCENE_INDEX.MAINMENU, Host.loadedScene);
    }

    [Fact]
    public void TheLastShipMusicStartsWhenASideIsDownToOneShip()
    {
        SceneManager scene = Play.StartPlaying();
        Assert.Equal("Theme01", SoundManager.GetInstance().GetMusic());
        Play.SinkEnemyShips(4);
        // Sinking the fourth enemy ship does not switch the music by itself. The music changes
        // only after the computer's turn has run.
        Assert.Equal("Theme01", SoundManager.GetInstance().GetMusic());
        Play.Tap("GUI/EndTurn");
        Play.ComputerTurn();
        Assert.Equal("LastShip", SoundManager.GetInstance().GetMusic());
    }
}

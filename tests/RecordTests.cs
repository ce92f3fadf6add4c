/*
 * Checks the end of a won match, the high-score ranking with name entry, and saving and loading a
 * match. Win plays a single match to GameEnd by sinking every enemy ship. It can first fill the
 * ranking with ten high scores so that the win cannot rank. The save and load tests keep the prefs
 * file across StartProgram(true) and compare the loaded match with values read before saving.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RecordTests
{
    private static SceneManager Win(bool fullRanking = false)
    {
        SceneManager scene = Play.StartPlaying();
        // Ten scores of 99999 fill every ranking place, so the win's score does not enter the
        // ranking.
        for (int i = 0; fullRanking && i < 10; ++i) PlayerProfile.GetInstance().UpdateRanking(99999);
        Play.SinkEnemyShips(5);
        Assert.Equal(SceneManager.GameState.GameEnd, scene.inGameState);
        return scene;
    }

    private static void Key(int row, int key)
    {
        Vector2 start = TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.KEYBOARD_LOWER_ROW1 + row);
        // Taps the key-th key of the given row, stepping KEY_WIDTH per key from the row's text
        // position; row 0 is KEYBOARD_LOWER_ROW1.
        Host.Tap(start.x + TouchController.KEY_WIDTH * key + 10, start.y - 10);
    }

    [Fact]
    public void ARankingWinEntersANameThenShowsTheRankingKeptAcrossStarts()
    {
        SceneManager scene = Win();
        int score = scene.GetScore(SceneManager.Phase.Player1);
        Play.Tap("GUI/StartButton");
        Assert.Equal(SceneManager.GameState.InputName, scene.inGameState);
        Assert.True(Play.Shown("InGameUI/Loading_Option/NameBox") && Play.Shown("GUI/DeleteButton") && Play.Shown("GUI/ShiftButton") && Play.Shown("GUI/StartButton"));
        Assert.Equal("QWERTYUIOP", Play.Text("KeyBoard02"));

        // Ten taps on the letter row leave only eight letters, so the name stops at 8 characters.
        for (int i = 0; i < 10; ++i) Key(1, i);
        Assert.Equal("QWERTYUI", Play.Text("Name"));
        Play.Tap("GUI/DeleteButton");
        Play.Tap("GUI/DeleteButton");
        // Two deletes leave QWERTY, and Shift switches the shown row to lower case.
        Play.Tap("GUI/ShiftButton");
        Assert.Equal("qwertyuiop", Play.Text("KeyBoard02"));
        Key(2, 0);
        Key(0, 9);
        // After Shift, row 2's first key gives a lower-case a and row 0's last key adds 0.
        Assert.Equal("QWERTYa0", Play.Text("Name"));

        Play.Tap("GUI/StartButton");
        Assert.Equal(SceneManager.GameState.ShowRanking, scene.inGameState);
        // Each ranking text holds five lines; empty places show --- with score 0, and Rank10 holds
        // the labels for places 6 to 10.
        Assert.Equal("QWERTYa0\n---\n---\n---\n---\n", Play.Text("Rank5Name"));
        Assert.Equal(score + "\n0\n0\n0\n0\n", Play.Text("Rank5Score"));
        Assert.Equal("6.\n7.\n8.\n9.\n10.\n", Play.Text("Rank10"));
        Host.Tap(240, 250);
        Host.RunFrames(1);
        Assert.Equal((int)GameCanvas.SCENE_INDEX.MAINMENU, Host.loadedScene);
        // Leaving the ranking also stores stage 0 as finished, along with its third medal, in
        // player prefs.
        Assert.Equal(1, PlayerPrefs.GetInt("Stage0Finish"));
        Assert.Equal(scene.GetMedalList()[2], PlayerPrefs.GetInt("Stage0Medal3"));

        Play.StartProgram(true);
        Assert.Equal("QWERTYa0", PlayerProfile.GetInstance().GetRanking(0).name);
        Assert.Equal(score, PlayerProfile.GetInstance().GetRanking(0).score);
    }

    [Fact]
    public void RankingKeepsTheTenHighestFirstAndRefusesALowerScore()
    {
        Play.StartProgram();
        PlayerProfile profile = PlayerProfile.GetInstance();
        // Each higher score goes to place 0, so all ten inserts return 0, leaving scores from 1000
        // down to 100.
        for (int i = 1; i <= 10; ++i) Assert.Equal(0, profile.UpdateRanking(i * 100));
        // 950 lands at place 1, and SetupName names that place. The 100 drops out, so 150 is below
        // the lowest score of 200 and is refused with -1.
        Assert.Equal(1, profile.UpdateRanking(950));
        profile.SetupName("NEW");
        Assert.Equal(-1, profile.UpdateRanking(150));
        Assert.Equal(1000, profile.GetRanking(0).score);
        Assert.Equal("NEW", profile.GetRanking(1).name);
        Assert.Equal(200, profile.GetRanking(9).score);
    }

    [Fact]
    public void AWinThatDoesNotRankGoesStraightToTheMainMenu()
    {
        Win(true);
        Play.Tap("GUI/StartButton");
        Host.RunFrames(1);
        Assert.Equal((int)GameCanvas.SCENE_INDEX.MAINMENU, Host.loadedScene);
    }

    [Fact]
    public void SaveThenLoadInANewMatchRestoresTheMatch()
    {
        SceneManager scene = Play.StartPlaying();
        List<Vector2> patrol = Play.Cells(Play.Ship(2, 0));
        Play.FireAt(patrol[0]);
        Play.FireAt(patrol[1]);
        scene.SaveGame();
        // Ten slots, indexed (p - 1) * 5 + t, record each ship's place and heading before loading.
        Vector3[] places = new Vector3[10];
        float[] headings = new float[10];
        for (int p = 1; p <= 2; ++p)
        {
            for (int t = 0; t < 5; ++t)
            {
                places[(p - 1) * 5 + t] = Play.Ship(p, t).transform.position;
                headings[(p - 1) * 5 + t] = Play.Ship(p, t).transform.eulerAngles.y;
            }
        }

        Play.StartProgram(true);
        SceneManager loaded = Play.EnterMatch();
        // LoadGame runs on a match still at the loading screen.
        loaded.LoadGame();
        Assert.Equal(SceneManager.GameState.Playing, loaded.inGameState);
        // Each of the two shots used a point, so 3 of the 5 remain.
        Assert.Equal(250, loaded.GetScore(SceneManager.Phase.Player1));
        Assert.Equal(3, loaded.GetActionPoint());
        Assert.Equal(20, loaded.GetTurnLimit());
        Assert.Equal(SceneManager.Mode.Single, loaded.GetPlayMode());
        Assert.Equal(SceneManager.Phase.Player1, loaded.GetCurrentPhase());
        for (int p = 1; p <= 2; ++p)
        {
            for (int t = 0; t < 5; ++t)
            {
                Assert.Equal(places[(p - 1) * 5 + t].x, Play.Ship(p, t).transform.position.x);
                Assert.Equal(places[(p - 1) * 5 + t].z, Play.Ship(p, t).transform.position.z);
                Assert.Equal(headings[(p - 1) * 5 + t], Play.Ship(p, t).transform.eulerAngles.y);
                // Loaded ships mark their cells with type plus one on their own board.
                foreach (Vector2 c in Play.Cells(Play.Ship(p, t)))
                    Assert.Equal(t + 1, loaded.CheckGridCell((SceneManager.Phase)(p - 1), c, SceneManager.CheckAction.CheckGrid));
            }
        }
        Assert.Equal(2, Play.Ship(2, 0).GetShipHit().Count);
        Assert.Equal(ShipController.ShipState.ShipSink, Play.Ship(2, 0).GetState());
    }

    [Fact]
    public void AMatchSavedRoundsInKeepsItsChainAndTakesShotsAfterLoading()
    {
        SceneManager scene = Play.StartPlaying();
        for (int round = 0; round < 2; ++round)
        {
            Play.Tap("GUI/EndTurn");
            Play.ComputerTurn();
        }
        List<Vector2> carrier = Play.Cells(Play.Ship(2, 4));
        Play.FireAt(AttackTests.Sea(scene));
        Play.FireAt(carrier[0]);
        int score = scene.GetScore(SceneManager.Phase.Player1);
        scene.SaveGame();

        Play.StartProgram(true);
        SceneManager loaded = Play.EnterMatch();
        Play.Tap("TapToStart");
        loaded.LoadGame();
        loaded.SetGameState(loaded.inGameState);
        // Two full rounds took the turn limit from 20 to 18, and the load keeps it.
        Assert.Equal(18, loaded.GetTurnLimit());
        Play.FireAt(carrier[1]);
        Assert.Equal(SceneManager.GameState.Playing, loaded.inGameState);
        Assert.Equal(2, Play.Ship(2, 4).GetShipHit().Count);
        // The shot after loading carries on against the carrier: it now has 2 hits, the score is
        // 50 higher, and this third shot of the turn leaves 2 points.
        Assert.Equal(score + 50, loaded.GetScore(SceneManager.Phase.Player1));
        Assert.Equal(2, loaded.GetActionPoint());
        Play.Tap("GUI/EndTurn");
        Play.ComputerTurn();
        // The next round lowers the turn counter shown in the HUD to 17.
        Assert.Equal(17, Play.Digits("GUI/Turn0", 2));
    }
}

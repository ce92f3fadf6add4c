/*
 * Checks the start of the program and of a level-0 single match: the main-menu scene, the loading
 * screen, the timed change from the set-up message to placement, and the boards and fleets built
 * for both players.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainMenuSceneLoadsAndRuns()
    {
        Play.StartProgram();
        Host.Wait(1f);
        Assert.Equal((int)GameCanvas.SCENE_INDEX.MAINMENU, Host.loadedScene);
        Assert.NotNull(GameObject.Find("UI/MainMenu"));
    }

    [Fact]
    public void LoadingScreenTapShowsHudThenSetUpMessageFadesIntoPlacement()
    {
        Play.StartProgram();
        SceneManager scene = Play.EnterMatch();
        Assert.Equal(SceneManager.GameState.WaitLoading, scene.inGameState);
        Assert.True(Play.Shown("InGameUI/Loading_Option/Loading"));
        Assert.True(Play.Shown("InGameUI/Loading_Option/TapToStart"));

        Play.Tap("TapToStart");
        Assert.False(Play.Shown("InGameUI/Loading_Option/Loading"));
        // The tap hides the loading screen, shows the HUD with score 0, 20 turns and 5 points, and
        // starts the set-up message.
        Assert.Equal(SceneManager.GameState.WaitSetUp, scene.inGameState);
        Assert.True(Play.Shown("GUI/Pause") && Play.Shown("GUI/EndTurn") && Play.Shown("GUI/Score01") && Play.Shown("GUI/Turn01"));
        Assert.Equal(0, Play.Digits("GUI/Score0", 4));
        Assert.Equal(20, Play.Digits("GUI/Turn0", 2));
        Assert.Equal(5, Play.PointsShown());
        Assert.Equal(TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_SETUP_BEGIN_MSG1), Play.Text("Text16"));

        // Counting Tap's own 0.25 s wait, the state is still WaitSetUp 3.25 s after the tap and
        // has become SetUp by 3.85 s.
        Host.Wait(3f);
        Assert.Equal(SceneManager.GameState.WaitSetUp, scene.inGameState);
        Host.Wait(0.6f);
        Assert.Equal(SceneManager.GameState.SetUp, scene.inGameState);
    }

    [Fact]
    public void SetUpBuildsBoardsAndPlacesBothFleetsApartOnTheirBoards()
    {
        Play.StartProgram();
        SceneManager scene = Play.EnterMatch();
        // Level 0 builds only the 8-wide sea and the Theme01 scene.
        Assert.Null(GameObject.Find("CombineSea12"));
        Assert.Null(GameObject.Find("CombineSea16"));
        Assert.NotNull(GameObject.Find("CombineSea8"));
        Assert.NotNull(GameObject.Find("Theme01Scene01"));
        Assert.Null(GameObject.Find("Theme02Scene01"));
        for (int p = 0; p < 2; ++p)
        {
            SceneManager.Phase phase = (SceneManager.Phase)p;
            Rect world = scene.GetWorldSize(phase);
            Assert.Equal(8, world.width);
            int cells = 0;
            int rocks = 0;
            // Walks all 64 cells of the board, starting from the world rect's corner.
            for (int x = 0; x < 8; ++x)
            {
                for (int z = 0; z < 8; ++z)
                {
                    int v = scene.CheckGridCell(phase, new Vector2(world.x + x, world.y + z), SceneManager.CheckAction.CheckGrid);
                    // Rocks are checked before the positive test, so only ship cells add to the
                    // cell count.
                    if (v == MapData.ROCK) rocks++;
                    else if (v > 0) cells++;
                }
            }
            // 2 + 3 + 4 + 3 + 5 cells, each marked once: no overlap and none off the board.
            Assert.Equal(17, cells);
            Assert.Equal(2, rocks);
            // Each ship's covered rectangle must hold its type plus one on its own player's board.
            for (int t = 0; t < 5; ++t)
            {
                ShipController ship = Play.Ship(p + 1, t);
                Vector2 min = ship.GetShipMinMaxPosition(0, ship.transform.position);
                Vector2 max = ship.EqualPlusOne(min, ship.GetShipMinMaxPosition(1, ship.transform.position));
                for (float x = min.x; x < max.x; ++x)
                {
                    for (float z = min.y; z < max.y; ++z)
                    {
                        Assert.Equal(t + 1, scene.CheckGridCell(phase, new Vector2(x, z), SceneManager.CheckAction.CheckGrid));
                    }
                }
            }
        }
    }
}

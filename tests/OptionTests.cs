/*
 * Drives the in-game options panel through simulated taps and drags, then checks the saved
 * settings, sound volumes, pause overlay, quit question and stage music. Each test builds its own
 * match through Play, and prefs carry over only where StartProgram(true) is called. As the asserts
 * show, the panel's GetOptionEnable reads 1 while options are open, 2 while the quit question is
 * up and 0 when closed.
 */
using UnityEngine;
using Xunit;

public class OptionTests
{
    private static void Drag(InGamePanel.ButtonIndex bar, float fromX, float toX)
    {
        // Bar01 maps to BarSFX, Bar02 to BarMusic, and any other value to BarSen; the drag keeps
        // that bar's y while only x moves.
        float y = Play.Get<GUIQuadObj>("GUI/" + (bar == InGamePanel.ButtonIndex.Bar01 ? "BarSFX" : bar == InGamePanel.ButtonIndex.Bar02 ? "BarMusic" : "BarSen")).Location.y;
        Host.Touch(fromX, y, TouchPhase.Began);
        Host.Touch(toX, y, TouchPhase.Moved);
        Host.Touch(toX, y, TouchPhase.Ended);
        // Three frames let the panel handle the whole touch sequence before the caller reads
        // volumes or settings.
        Host.RunFrames(3);
    }

    [Fact]
    public void PauseOpensOptionsAndClosingSavesTheSliderWidths()
    {
        SceneManager scene = Play.StartPlaying();
        InGamePanel panel = Play.Get<InGamePanel>("InGameUI");
        Play.Tap("GUI/Pause");
        Assert.Equal(1, panel.GetOptionEnable());
        Assert.True(Play.Shown("GUI/BG") && Play.Shown("GUI/BarSFX") && Play.Shown("InGameUI/GUI/Bar01") && Play.Shown("GUI/MainButton") && Play.Shown("GUI/OptionBack"));
        // Opening options dims the game with the black plane at alpha 0.4.
        Assert.Equal(0.4f, Play.Get<GUITexture>("InGameUI/BlackPlane").color.a);

        // A single Began touch with no drag is enough for the SFX bar: after the panel closes, the
        // stored SFX setting reads 50.
        Host.Touch(203 + 75, 210, TouchPhase.Began);
        Host.RunFrames(1);
        Play.Tap("GUI/Pause");
        Assert.Equal(0, panel.GetOptionEnable());
        Assert.False(Play.Shown("GUI/BG"));
        Assert.Equal(50, PlayerProfile.GetInstance().GetGameSetting(PlayerProfile.GAME_SETTING_FIELD.SFX));

        Play.Tap("GUI/Pause");
        // OptionBack closes the panel just as Pause does.
        Play.Tap("GUI/OptionBack");
        Assert.Equal(0, panel.GetOptionEnable());
    }

    [Fact]
    public void SlidersSetTheVolumesWhichTheNextStartRestores()
    {
        Play.StartPlaying();
        Play.Tap("GUI/Pause");
        Drag(InGamePanel.ButtonIndex.Bar01, 230, 248);
        Assert.Equal(0.3f, SoundManager.GetInstance().GetMasterVolume(SoundManager.SoundType.SFX), 3);
        // The grabbed slider follows the finger off the bar.
        Drag(InGamePanel.ButtonIndex.Bar02, 210, 203 + 120);
        Assert.Equal(0.8f, SoundManager.GetInstance().GetMasterVolume(SoundManager.SoundType.BGMusic), 3);
        Play.Tap("GUI/Pause");

        // Restarts while keeping the prefs file, so the widths and volumes must come back from it.
        // The asserted widths are 150 times the asserted volumes: 0.3 gives 45 and 0.8 gives 120.
        Play.StartProgram(true);
        Play.EnterMatch();
        Play.Tap("TapToStart");
        Assert.Equal(45, Play.Get<GUIQuadObj>("InGameUI/GUI/Bar01").Width);
        Assert.Equal(120, Play.Get<GUIQuadObj>("InGameUI/GUI/Bar02").Width);
        Assert.Equal(0.3f, SoundManager.GetInstance().GetMasterVolume(SoundManager.SoundType.SFX), 3);
        Assert.Equal(0.8f, SoundManager.GetInstance().GetMasterVolume(SoundManager.SoundType.BGMusic), 3);
    }

    [Fact]
    public void SensitivityScalesADragOfTheAim()
    {
        SceneManager scene = Play.StartPlaying();
        Play.Tap("GUI/Pause");
        // Dragging the sensitivity bar to 203 + 150 stores the setting 100, which is read after
        // the panel closes.
        Drag(InGamePanel.ButtonIndex.Bar03, 210, 203 + 150);
        Play.Tap("GUI/Pause");
        Assert.Equal(100, PlayerProfile.GetInstance().GetGameSetting(PlayerProfile.GAME_SETTING_FIELD.Sen));

        ShipController carrier = Play.Ship(1, 4);
        Play.Tap(carrier.name);
        Play.Tap("GUI/AttackButton");
        Host.Wait(1.1f);
        // The rect's y is used as z on the enemy board; the drag runs from the centre of cell x +
        // 1 to that of x + 3 in the same row.
        Rect enemy = scene.GetWorldSize(SceneManager.Phase.Player2);
        Vector3 from = Camera.main.WorldToScreenPoint(new Vector3(enemy.x + 1.5f, 0, enemy.y + 1.5f));
        Vector3 to = Camera.main.WorldToScreenPoint(new Vector3(enemy.x + 3.5f, 0, enemy.y + 1.5f));
        Host.Touch(from.x, from.y, TouchPhase.Began);
        Host.Touch(to.x, to.y, TouchPhase.Moved);
        Host.RunFrames(2);
        // Two cells of finger movement move the aim four cells at sensitivity 100.
        Assert.Equal(enemy.x + 5, carrier.GetAttackPos().x);
    }

    [Fact]
    public void QuittingAsksFirstAndTheNextMatchStartsFresh()
    {
        SceneManager scene = Play.StartPlaying();
        // Hitting the enemy carrier before quitting lets the last assert show that the next match
        // does not keep the hit.
        Play.FireAt(Play.Cells(Play.Ship(2, 4))[0]);
        InGamePanel panel = Play.Get<InGamePanel>("InGameUI");
        Play.Tap("GUI/Pause");
        Play.Tap("GUI/MainButton");
        // MainButton asks first: the panel goes to state 2 with the quit message instead of
        // leaving.
        Assert.Equal(2, panel.GetOptionEnable());
        Assert.Equal(TextBuilder.GetText(TextBuilder.TEXT_STRING.BACK_MENU_QUIT_GAME_MSG), Play.Text("Text16"));
        Play.Tap("GUI/OptionBack");
        Assert.Equal(1, panel.GetOptionEnable());
        Play.Tap("GUI/MainButton");
        // StartButton confirms the quit, and the main-menu scene is loaded one frame later.
        Play.Tap("GUI/StartButton");
        Host.RunFrames(1);
        Assert.Equal((int)GameCanvas.SCENE_INDEX.MAINMENU, Host.loadedScene);

        // No StartProgram call comes first, so the zero score, turn limit of 20, loading state and
        // unhit carrier all come from the new SceneManager itself.
        SceneManager next = Play.EnterMatch();
        Assert.NotSame(scene, next);
        Assert.Equal(0, next.GetScore(SceneManager.Phase.Player1));
        Assert.Equal(20, next.GetTurnLimit());
        Assert.Equal(SceneManager.GameState.WaitLoading, next.inGameState);
        Assert.Empty(Play.Ship(2, 4).GetShipHit());
    }

    [Fact]
    public void TheAppGoingToTheBackgroundPausesAndATapResumes()
    {
        Play.StartPlaying();
        // Host.Pause(true) stands for the app going to the background; one frame later the pause
        // text and an opaque pause plane are showing.
        Host.Pause(true);
        Host.RunFrames(1);
        Assert.Equal(TextBuilder.GetText(TextBuilder.TEXT_STRING.PAUSE), Play.Text("Pause"));
        Assert.Equal(1f, Play.Get<GUITexture>("InGameUI/PausePlane").color.a);
        Host.Pause(false);
        // Any tap after resuming clears the text and the plane; Play.Text returns an empty string
        // for a disabled text object.
        Host.Tap(240, 160);
        Assert.Equal(string.Empty, Play.Text("Pause"));
        Assert.Equal(0f, Play.Get<GUITexture>("InGameUI/PausePlane").color.a);
        Assert.False(Play.Get<InGamePanel>("InGameUI").GetPause());
    }

    [Fact]
    public void TheStagesMusicAndTheMoveSplashPlay()
    {
        Play.StartProgram();
        // This must come after StartProgram, which resets nextLevel to 0; level 4 gives the
        // Theme02 music and a 12-wide board.
        GameCanvas.nextLevel = 4;
        SceneManager scene = Play.EnterMatch();
        Assert.Equal("Theme02", SoundManager.GetInstance().GetMusic());
        Assert.Equal(12, scene.GetWorldSize(SceneManager.Phase.Player1).width);
        Play.Tap("TapToStart");
        Host.Wait(4f);
        Play.Tap(Play.Ship(1, 0).name);
        Play.Tap("GUI/MoveButton");
        // The last entry in the played list after tapping Move must be Splash02.
        Assert.Equal(SoundManager.Track.Splash02, SoundManager.GetInstance().GetPlayed()[SoundManager.GetInstance().GetPlayed().Count - 1]);
    }
}

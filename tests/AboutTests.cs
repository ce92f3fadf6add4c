/*
 * Drives the About panel through simulated taps and checks its tabs, paging arrows, link buttons,
 * confirm and back buttons, and the sound and pulse each tap gives. Every test calls
 * Play.StartProgram first, which opens straight on the About panel (BGRed shown). The panel and
 * its text are looked up by path on every read, so they follow the objects of the latest start.
 */
using UnityEngine;
using Xunit;

public class AboutTests
{
    /// <summary>
    /// A getter rather than a cached field, so each read finds the panel of the current run, even
    /// after Play.StartProgram is called again.
    /// </summary>
    private static AboutPanel Panel { get { return Play.Get<AboutPanel>("UI/About"); } }

    private static string AboutText { get { return Play.Get<FontControl>("UI/About/Text").GetTextObject().Text; } }

    [Fact]
    public void TabsShowTheirText()
    {
        Play.StartProgram();
        // A fresh start lands on the About tab, whose background is BGRed.
        Assert.True(Play.Shown("UI/About/BGRed"));
        Play.Tap("UI/About/BGYellow");
        Assert.Equal(AboutPanel.AboutTab.Fleet, Panel.GetTab());
        Assert.StartsWith("Patrol Boat", AboutText);
        Play.Tap("UI/About/BGBlue");
        Assert.Equal(AboutPanel.AboutTab.Tutorial, Panel.GetTab());
        Assert.StartsWith("1.", AboutText);
        Play.Tap("UI/About/BGRed");
        Assert.Equal(TextBuilder.GetText(TextBuilder.TEXT_STRING.ABOUT_INFO), AboutText);
    }

    [Fact]
    public void ArrowsPageShipsOnFleetAndTutorialElsewhereWithinTheEnds()
    {
        Play.StartProgram();
        Play.Tap("UI/About/BGYellow");
        // The first ship is the patrol boat and one tap reaches the submarine, as the last test
        // shows. Six taps end on the carrier, and one tap back gives the destroyer, so the arrows
        // stop at the last ship rather than wrapping.
        for (int i = 0; i < 6; ++i) Play.Tap("UI/About/RightButton");
        Assert.Equal("Aircraft Carrier\nSize: 5", AboutText);
        Play.Tap("UI/About/LeftButton");
        Assert.Equal("Destroyer\nSize: 3", AboutText);

        Play.Tap("UI/About/BGBlue");
        // A left tap on the first tutorial page stays on page 1, and five right taps stop on page
        // 4: the pages are clamped at both ends.
        Play.Tap("UI/About/LeftButton");
        Assert.StartsWith("1.", AboutText);
        for (int i = 0; i < 5; ++i) Play.Tap("UI/About/RightButton");
        Assert.StartsWith("4.", AboutText);
        // Confirm pulses on the tutorial.
        GUIQuadObj confirm = Play.Get<GUIQuadObj>("UI/About/ConfirmButton");
        // 0.3 s gives the pulse time to grow the confirm button past scale 1.
        Host.Wait(0.3f);
        Assert.True(confirm.Scale.x > 1f);
    }

    [Fact]
    public void LinksOpenTheMoreGamesTabConfirmOpensThemAndBackReturns()
    {
        Play.StartProgram();
        foreach (string button in new string[] { "MoreGame", "Facebook", "Twitter" })
        {
            Play.Tap("UI/About/" + button);
            Assert.Equal(AboutPanel.AboutTab.MoreGame, Panel.GetTab());
            // A link tap dims the confirm button (alpha below 1), but a tap on it still opens the
            // link.
            Assert.True(Play.Get<GUIQuadObj>("UI/About/ConfirmButton").Tint.a < 1f);
            string link = Panel.Link;
            Assert.Contains(link, AboutText);
            Play.Tap("UI/About/ConfirmButton");
            Assert.Equal(link, Application.lastOpenedURL);
            // The loaded scene stays the main menu, so confirm here opens the link and starts no
            // game.
            Assert.Equal((int)GameCanvas.SCENE_INDEX.MAINMENU, Host.loadedScene);
            Play.Tap("UI/About/BackButton");
            Assert.Equal(AboutPanel.AboutTab.About, Panel.GetTab());
            Assert.Equal(1f, Play.Get<GUIQuadObj>("UI/About/ConfirmButton").Tint.a);
            Assert.True(Play.Shown("UI/About/BGRed"));
        }
    }

    [Fact]
    public void BackLeavesToTheMainMenuAndResetsTheTutorial()
    {
        Play.StartProgram();
        Play.Tap("UI/About/BGBlue");
        Play.Tap("UI/About/RightButton");
        Play.Tap("UI/About/BackButton");
        Assert.False(Play.Shown("UI/About/BGRed"));
        Assert.Equal("Main Menu", Play.Get<FontControl>("UI/MainMenu/Title").GetTextObject().Text);
        // Reopening the About panel and its tutorial tab shows page 1 again, so the earlier right
        // tap was undone when Back left the panel.
        Play.Get<MainMenuPanel>("UI/MainMenu").SetUI(MainMenuPanel.UI.About);
        Play.Tap("UI/About/BGBlue");
        Assert.StartsWith("1.", AboutText);
    }

    [Fact]
    public void ConfirmStartsTheGameAndClearsFirstPlay()
    {
        Play.StartProgram();
        Play.Tap("UI/About/ConfirmButton");
        // On the About tab, confirm loads the first game scene and shows its loading screen.
        Assert.Equal((int)GameCanvas.SCENE_INDEX.INGAME_01, Host.loadedScene);
        Assert.True(Play.Shown("InGameUI/Loading_Option/Loading"));

        Play.StartProgram(true);
        // On the second start the About panel no longer opens by itself and the main menu shows
        // instead, the first-play case the test name ties to the earlier confirm.
        Assert.False(Play.Shown("UI/About/BGRed"));
        Assert.Equal("Main Menu", Play.Get<FontControl>("UI/MainMenu/Title").GetTextObject().Text);
    }

    [Fact]
    public void TapsPlayUIArrowDropASecondTapWithinAFifthOfASecondAndPulse()
    {
        Play.StartProgram();
        // The baseline holds any sounds played during start-up, so only the taps of this test are
        // counted.
        int played = SoundManager.GetInstance().GetPlayed().Count;
        GUIQuadObj right = Play.Get<GUIQuadObj>("UI/About/RightButton");
        Play.Tap("UI/About/BGYellow");
        Assert.Equal(played + 1, SoundManager.GetInstance().GetPlayed().Count);
        Assert.Equal(SoundManager.Track.UIArrow, SoundManager.GetInstance().GetPlayed()[played]);

        // Host.Tap at the button's own location, with only 0.05 s between the taps. The second tap
        // falls inside the 0.2 s window and is dropped, so the page turns once (patrol boat to
        // submarine) and one sound is added, played + 2 in all.
        Host.Tap(right.Location.x, right.Location.y);
        Host.Wait(0.05f);
        Assert.True(right.Scale.x > 1f);
        Host.Tap(right.Location.x, right.Location.y);
        Host.Wait(0.3f);
        Assert.Equal("Submarine\nSize: 3", AboutText);
        Assert.Equal(played + 2, SoundManager.GetInstance().GetPlayed().Count);
    }
}

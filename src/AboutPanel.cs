/*
 * Runs the About screen of the main menu. Awake caches, for each About value, the quad and button
 * control of the object named after it under UI/About, along with the text, the main menu panel
 * and the ship data. SetUI redraws: for any other UI it hides everything, and for About it shows
 * all quads and then hides the arrows and the more-games and social buttons the current tab does
 * not use, before filling the text from TextBuilder by tab and page. SetTab and the page setters
 * only change state, so nothing changes on screen until SetUI is called again.
 */
using UnityEngine;

/// <summary>
/// On UI/About in the main-menu scene: the About screen's tabs (about, fleet, tutorial, more
/// games), its buttons and its text. The buttons are found by their About names under UI/About.
/// </summary>
public class AboutPanel : MonoBehaviour
{
    public enum About
    {
        BackButton,
        BGRed,
        BGYellow,
        BGBlue,
        RightButton,
        LeftButton,
        MoreGame,
        ConfirmButton,
        Facebook,
        Twitter
    }

    public enum AboutTab
    {
        About,
        Fleet,
        Tutorial,
        MoreGame
    }

    /// <summary>
    /// These counts bound the page clamps: fleet pages run 0..4 and tutorial pages 0..3.
    /// </summary>
    public const int SHIP_PAGES = 5;
    public const int TUTORIAL_PAGES = 4;

    /// <summary>
    /// Replaces "%1" in the more-games text.
    /// </summary>
    public string Link = string.Empty;

    private AboutTab tab = AboutTab.About;
    /// <summary>
    /// Tracks the confirm button's current blinking, so SetAlphaChange is called only when the tab
    /// change alters it.
    /// </summary>
    private bool confirmBlinks;
    private int shipPage;
    private int tutPage;
    private GUIQuadObj[] quads;
    private AboutButtonControl[] buttons;
    private FontControl text;
    private MainMenuPanel mainMenu;
    private ShipData shipData;

    void Awake()
    {
        // Counts all About values. The loop relies on them being 0..count-1, so that (About)i
        // names each button, as in "UI/About/BGRed".
        int count = System.Enum.GetValues(typeof(About)).Length;
        quads = new GUIQuadObj[count];
        buttons = new AboutButtonControl[count];
        for (int i = 0; i < count; ++i)
        {
            GameObject button = GameObject.Find("UI/About/" + (About)i);
            quads[i] = (GUIQuadObj)button.GetComponent(typeof(GUIQuadObj));
            buttons[i] = (AboutButtonControl)button.GetComponent(typeof(AboutButtonControl));
            buttons[i].SetButtonIndex((About)i);
        }
        text = (FontControl)GameObject.Find("UI/About/Text").GetComponent(typeof(FontControl));
        mainMenu = (MainMenuPanel)GameObject.Find("UI/MainMenu").GetComponent(typeof(MainMenuPanel));
        shipData = (ShipData)GameObject.Find("ShipData").GetComponent(typeof(ShipData));
    }

    public AboutTab GetTab()
    {
        return tab;
    }

    public void SetTab(AboutTab _tab)
    {
        tab = _tab;
    }

    public MainMenuPanel GetMainMenu()
    {
        return mainMenu;
    }

    /// <summary>
    /// Draws the current tab: its text and the buttons it uses.
    /// </summary>
    public void SetUI(MainMenuPanel.UI ui)
    {
        // Every quad is shown first; the steps below then hide only what the tab does not use.
        AllVisible(ui == MainMenuPanel.UI.About);
        if (ui != MainMenuPanel.UI.About)
        {
            return;
        }
        bool arrows = tab == AboutTab.Fleet || tab == AboutTab.Tutorial;
        quads[(int)About.LeftButton].Visible = arrows;
        quads[(int)About.RightButton].Visible = arrows;
        quads[(int)About.MoreGame].Visible = tab == AboutTab.About;
        quads[(int)About.Facebook].Visible = tab == AboutTab.About;
        quads[(int)About.Twitter].Visible = tab == AboutTab.About;

        string body;
        switch (tab)
        {
            case AboutTab.Fleet:
                // The page is added to the first ship entry, so shipPage 2 reads ABOUT_SHIP1 + 2.
                // The size line replaces "%1" with that same page's ship size.
                body = TextBuilder.GetText(TextBuilder.TEXT_STRING.ABOUT_SHIP1 + shipPage) + "\n"
                    + TextBuilder.GetText(TextBuilder.TEXT_STRING.ABOUT_SHIP_SIZE).Replace("%1", string.Empty + shipData.GetShipSize(shipPage));
                break;
            case AboutTab.Tutorial:
                body = TextBuilder.GetText(TextBuilder.TEXT_STRING.ABOUT_TUTORIAL1 + tutPage);
                // The confirm button's scale change is called with the tutorial page as its second
                // argument.
                buttons[(int)About.ConfirmButton].SetScaleChange(true, tutPage);
                break;
            case AboutTab.MoreGame:
                body = TextBuilder.GetText(TextBuilder.TEXT_STRING.ABOUT_MOREGAME).Replace("%1", Link);
                break;
            default:
                body = TextBuilder.GetText(TextBuilder.TEXT_STRING.ABOUT_INFO);
                break;
        }
        // Confirm blinks while it would open a link.
        if (confirmBlinks != (tab == AboutTab.MoreGame))
        {
            confirmBlinks = tab == AboutTab.MoreGame;
            buttons[(int)About.ConfirmButton].SetAlphaChange(confirmBlinks);
        }
        text.SetText(body);
        // The text is always placed at ABOUT_INFO's position, whichever tab is showing.
        text.GetTextObject().Position = TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.ABOUT_INFO);
    }

    public void AllVisible(bool visible)
    {
        foreach (GUIQuadObj quad in quads)
        {
            quad.Visible = visible;
        }
        text.GetTextObject().Enabled = visible;
    }

    public void SetTutPage(int page)
    {
        // Unlike the bool overload, this sets the page without clamping.
        tutPage = page;
    }

    public void SetTutPage(bool next)
    {
        // Stepping past either end stays put: from page 3, "next" clamps 4 back to 3.
        tutPage = Mathf.Clamp(tutPage + (next ? 1 : -1), 0, TUTORIAL_PAGES - 1);
    }

    public void SetShip(bool next)
    {
        shipPage = Mathf.Clamp(shipPage + (next ? 1 : -1), 0, SHIP_PAGES - 1);
    }

    public void PlayTrack(SoundManager.Track track)
    {
        SoundManager.GetInstance().PlayTrack(track);
    }
}

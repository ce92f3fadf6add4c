/*
 * Drives the main-menu scene: Awake finds the About panel, the title text and the GameCanvas by
 * object path, and Start loads the sounds and picks the first screen from the saved first-play
 * flag.
 */
using UnityEngine;

/// <summary>
/// On UI/MainMenu in the main-menu scene: shows the main menu or the About screen, which opens by
/// itself on first play, and leaves for other scenes.
/// </summary>
public class MainMenuPanel : MonoBehaviour
{
    public enum UI
    {
        MainMenu,
        About
    }

    private AboutPanel aboutPanel;
    private FontControl title;
    private GameCanvas gameCanvas;

    void Awake()
    {
        aboutPanel = (AboutPanel)GameObject.Find("UI/About").GetComponent(typeof(AboutPanel));
        title = (FontControl)GameObject.Find("UI/MainMenu/Title").GetComponent(typeof(FontControl));
        gameCanvas = (GameCanvas)GameObject.Find("GameScript").GetComponent(typeof(GameCanvas));
    }

    void Start()
    {
        SoundManager.GetInstance().InitSound();
        SetUI(GetFirstPlay() ? UI.About : UI.MainMenu);
    }

    public void SetUI(UI ui)
    {
        // On the About screen the title is blanked rather than hidden, and its position is set
        // either way.
        title.SetText(ui == UI.MainMenu ? TextBuilder.GetText(TextBuilder.TEXT_STRING.MAINMENU_TITLE) : string.Empty);
        title.GetTextObject().Position = TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.MAINMENU_TITLE);
        if (ui == UI.About)
        {
            aboutPanel.SetTab(AboutPanel.AboutTab.About);
            aboutPanel.SetUI(UI.About);
        }
        else
        {
            aboutPanel.AllVisible(false);
        }
    }

    public bool GetFirstPlay()
    {
        // PlayerPrefs.GetInt gives 0 for a missing key, so on a fresh install this reads as a
        // first play and the About screen opens.
        return PlayerProfile.GetInstance().LoadInt("FirstPlayDone") == 0;
    }

    public void SetFirstPlay(bool firstPlay)
    {
        // The flag is stored inverted: true writes 0, the value GetFirstPlay reads as a first
        // play.
        PlayerProfile.GetInstance().SaveInt("FirstPlayDone", firstPlay ? 0 : 1);
    }

    public void SwitchScene(GameCanvas.SCENE_INDEX index)
    {
        gameCanvas.SwitchScene(index);
    }
}

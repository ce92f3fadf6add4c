using UnityEngine;

/// <summary>
/// The in-game twin of AboutButtonControl: on the in-game buttons, TapToStart and the action point
/// quads. Blinks (SetAlphaChange), pulses (SetScaleChange) and hands a touch to the handler of
/// its ButtonIndex.
/// </summary>
public class ButtonControl : MonoBehaviour
{
    private GUIQuadObj quadObject;
    // Buttons the panel does not register keep None; the only such button is TapToStart.
    private InGamePanel.ButtonIndex index = InGamePanel.ButtonIndex.None;

    private bool alphaChange = false;
    private bool fadeDir = false;
    private bool scaleChange = false;
    private bool scaleLoop = false;
    private bool scaleDown = false;
    private float fadeSpeed = 0.15f;
    private float changeSpeed = 0.02f;
    private Vector2 scaleOriginal = new Vector2(1, 1);

    void Awake()
    {
        useGUILayout = false;
        quadObject = (GUIQuadObj)gameObject.GetComponent(typeof(GUIQuadObj));
        scaleOriginal = quadObject.Scale;
    }

    void Update()
    {
        if (alphaChange)
        {
            Color c = quadObject.Tint;
            c.a += fadeDir ? -fadeSpeed : fadeSpeed;
            if (c.a <= 0 || c.a >= 1)
            {
                c.a = Mathf.Clamp01(c.a);
                fadeDir = !fadeDir;
            }
            quadObject.Tint = c;
        }
        else if (scaleChange)
        {
            // Grows to 1.25 times the original size and shrinks back; a looping pulse starts over.
            Vector2 s = quadObject.Scale + scaleOriginal * (scaleDown ? -changeSpeed : changeSpeed);
            if (s.x >= scaleOriginal.x * 1.25f)
            {
                s = scaleOriginal * 1.25f;
                scaleDown = true;
            }
            else if (s.x <= scaleOriginal.x)
            {
                s = scaleOriginal;
                scaleDown = false;
                scaleChange = scaleLoop;
            }
            quadObject.Scale = s;
        }
    }

    public void SetButtonIndex(int _index)
    {
        index = (InGamePanel.ButtonIndex)_index;
    }

    public void SetAlphaChange(bool enable)
    {
        alphaChange = enable;
        Color c = quadObject.Tint;
        c.a = 1;
        quadObject.Tint = c;
    }

    /// <summary>
    /// Starts a pulse, once or looping; disabling it puts the button back to its size.
    /// </summary>
    public void SetScaleChange(bool enable, bool loop)
    {
        scaleChange = enable;
        scaleLoop = enable && loop;
        scaleDown = false;
        quadObject.Scale = scaleOriginal;
    }

    public void onGUIDown(Touch pTouch)
    {
        InGamePanel panel = (InGamePanel)GameObject.Find("InGameUI").GetComponent(typeof(InGamePanel));
        SceneManager scene = SceneManager.GetInstance();
        // Pause and End Turn are dimmed, and do nothing, outside the states that allow them.
        if ((index == InGamePanel.ButtonIndex.Pause || index == InGamePanel.ButtonIndex.EndTurn) && !panel.GetPauseEndValid())
        {
            return;
        }
        if (index == InGamePanel.ButtonIndex.None)
        {
            if (scene.inGameState == SceneManager.GameState.WaitLoading)
            {
                panel.TapLoading();
                panel.SetStaticUI();
                panel.MapInt(true, scene.GetScore(scene.GetCurrentPhase()));
                panel.MapInt(false, scene.GetTurnLimit());
                scene.SetGameState(SceneManager.GameState.WaitSetUp);
            }
            return;
        }
        switch (index)
        {
            case InGamePanel.ButtonIndex.Pause:
            case InGamePanel.ButtonIndex.OptionMain:
            case InGamePanel.ButtonIndex.OptionBack:
            case InGamePanel.ButtonIndex.Bar01:
            case InGamePanel.ButtonIndex.Bar02:
            case InGamePanel.ButtonIndex.Bar03:
                panel.TouchOnOption(index, pTouch);
                return;
            case InGamePanel.ButtonIndex.DeleteButton:
            case InGamePanel.ButtonIndex.ShiftButton:
                panel.TouchInputName(index, pTouch);
                return;
            case InGamePanel.ButtonIndex.EndTurn:
            case InGamePanel.ButtonIndex.PopupEndTurn:
                scene.SetGameState(SceneManager.GameState.WaitSwapPlayer);
                return;
        }
        if (index == InGamePanel.ButtonIndex.StartButton)
        {
            if (panel.GetOptionEnable() != 0)
            {
                panel.TouchOnOption(index, pTouch);
                return;
            }
            if (scene.inGameState == SceneManager.GameState.InputName)
            {
                panel.TouchInputName(index, pTouch);
                return;
            }
            if (scene.inGameState == SceneManager.GameState.ShowRanking)
            {
                panel.TouchRank((int)index, pTouch);
                return;
            }
        }
        // An action button does the command of its place in the current action list.
        System.Collections.ArrayList area = panel.GetButtonArea();
        for (int i = 0; i < area.Count; ++i)
        {
            if (((InGamePanel.ActionButton)area[i]).actionButton == gameObject)
            {
                scene.DoActionCammond(i);
                return;
            }
        }
    }
}

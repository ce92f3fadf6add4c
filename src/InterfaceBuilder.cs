using UnityEngine;

/// <summary>
/// Where the in-game interface puts its quads on the 480x320 screen: the bottom-left corner that
/// GUIQuadObj.SetPos takes, origin at the bottom left.
/// </summary>
public static class InterfaceBuilder
{
    /// <summary>
    /// 0 to 4 are the five action point slots, 6 to 9 the score digits and 10 to 11 the turn
    /// digits, as InGamePanel counts them.
    /// </summary>
    public enum UI_INDEX
    {
        INGAME_POINT01 = 0,
        INGAME_POINT02,
        INGAME_POINT03,
        INGAME_POINT04,
        INGAME_POINT05,
        INGAME_ACTION_PT,
        INGAME_SCORE01 = 6,
        INGAME_SCORE02,
        INGAME_SCORE03,
        INGAME_SCORE04,
        INGAME_TURN01 = 10,
        INGAME_TURN02,
        INGAME_OPTION_RETURN_BUTTON,
        INGAME_OPTION_SFX_TOUCH,
        INGAME_OPTION_MUSIC_TOUCH,
        INGAME_OPTION_SEN_TOUCH,
        INGAME_RANK_BUTTON,
        INGAME_BACK_BUTTON,
        INGAME_END_TURN,
        INGAME_ACTION_BACK,
        INGAME_ACTION_WEAPON,
        INGAME_ACTION_MOVE,
        INGAME_INPUT_BUTTON,
        INGAME_DIGIT_CHAR_INIT_UV,
    }

    public static Vector2 GetUIPos(UI_INDEX index)
    {
        int i = (int)index;
        if (i <= (int)UI_INDEX.INGAME_ACTION_PT)
        {
            return new Vector2(330 + 22 * Mathf.Min(i, 4), 290);
        }
        if (i <= (int)UI_INDEX.INGAME_SCORE04)
        {
            return new Vector2(45 + 14 * (i - (int)UI_INDEX.INGAME_SCORE01), 292);
        }
        if (i <= (int)UI_INDEX.INGAME_TURN02)
        {
            return new Vector2(230 + 14 * (i - (int)UI_INDEX.INGAME_TURN01), 292);
        }
        switch (index)
        {
            case UI_INDEX.INGAME_OPTION_RETURN_BUTTON: return new Vector2(165, 60);
            case UI_INDEX.INGAME_OPTION_SFX_TOUCH: return new Vector2(203, 200);
            case UI_INDEX.INGAME_OPTION_MUSIC_TOUCH: return new Vector2(203, 160);
            case UI_INDEX.INGAME_OPTION_SEN_TOUCH: return new Vector2(203, 120);
            case UI_INDEX.INGAME_RANK_BUTTON: return new Vector2(190, 40);
            case UI_INDEX.INGAME_BACK_BUTTON: return new Vector2(190, 55);
            case UI_INDEX.INGAME_END_TURN: return new Vector2(380, 60);
            case UI_INDEX.INGAME_ACTION_BACK: return new Vector2(10, 5);
            case UI_INDEX.INGAME_ACTION_WEAPON: return new Vector2(210, 5);
            case UI_INDEX.INGAME_ACTION_MOVE: return new Vector2(110, 5);
            case UI_INDEX.INGAME_INPUT_BUTTON: return new Vector2(190, 35);
        }
        // INGAME_DIGIT_CHAR_INIT_UV: the "0" of the digit strip in the atlas.
        return new Vector2(0, 480);
    }
}

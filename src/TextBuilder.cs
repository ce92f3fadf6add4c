/*
 * Keeps the game's English text and a screen spot for it, both looked up by one enum. GetText and
 * GetTextPos are separate switches over the same keys. A key can therefore have text but no
 * position of its own, and it then falls to the message area. A key can also have a position but
 * no text, and GetText then gives string.Empty. Neither method keeps any state.
 */
using UnityEngine;

/// <summary>
/// Every text of the game and where it is drawn on the 480x320 screen. "%1" and "%2" are filled
/// in by the callers. Positions are the top-left corner of the text, origin at the bottom left.
/// </summary>
public static class TextBuilder
{
    /// <summary>
    /// The members take implicit values from 0 in this order. TouchController.TouchKey adds a row
    /// number to KEYBOARD_LOWER_ROW1 and to KEYBOARD_UPPER_ROW1, so each group of four rows must
    /// stay consecutive. Inserting a member inside a group would shift every row after it.
    /// </summary>
    public enum TEXT_STRING
    {
        LOADING,
        LOADING_MAINMENU,
        PAUSE,
        OPTION_CHOICES,
        OPTION_RETURN_BUTTON,
        BACK_MENU_CONFIRM,
        BACK_MENU_QUIT_GAME_MSG,
        BACK_MENU_RETURN_BUTTON,
        RANKING,
        /// <summary>
        /// The six INGAME_RANK keys and the two INGAME_BATTLE_PLAYER score keys have no case in
        /// GetText, so their text is string.Empty; only GetTextPos gives them a place.
        /// </summary>
        INGAME_RANK_NUM1,
        INGAME_RANK_NAME1,
        INGAME_RANK_SCORE1,
        INGAME_RANK_NUM2,
        INGAME_RANK_NAME2,
        INGAME_RANK_SCORE2,
        KEY_NAME,
        /// <summary>
        /// Upper and lower rows hold the same characters, and row 1 is the same digits in both.
        /// GetTextPos has cases only for the lower rows, and TouchController uses those positions
        /// for both cases.
        /// </summary>
        KEYBOARD_UPPER_ROW1,
        KEYBOARD_UPPER_ROW2,
        KEYBOARD_UPPER_ROW3,
        KEYBOARD_UPPER_ROW4,
        KEYBOARD_LOWER_ROW1,
        KEYBOARD_LOWER_ROW2,
        KEYBOARD_LOWER_ROW3,
        KEYBOARD_LOWER_ROW4,
        INGAME_SETUP_BEGIN_MSG1,
        INGAME_SETUP_BEGIN_MSG2,
        INGAME_SETUP_END_MSG,
        INGAME_BATTLE_SETUP_BEGIN_MSG1,
        INGAME_BATTLE_SETUP_BEGIN_MSG2,
        INGAME_BATTLE_SETUP_END_MSG,
        INGAME_BATTLE_PLAYER1_TURN,
        INGAME_BATTLE_PLAYER2_TURN,
        INGAME_TURN_OVER_MSG,
        INGAME_END_TURN,
        INGAME_COMP_TURN,
        INGAME_TURN_BUTTON,
        INGAME_YOUR_TURN,
        INGAME_END_GAME_BUTTON,
        INGAME_INPUT_BUTTON,
        INGAME_CONGRATULATION,
        INGAME_YOU_HAVE_WON,
        INGAME_SINGLE_MEDAL,
        INGAME_MULTI_MEDAL,
        INGAME_NO_MEDAL,
        INGAME_YOU_WIN,
        INGAME_YOU_LOSE,
        INGAME_DRAW_GAME,
        INGAME_PLAYER_WIN,
        INGAME_PLAYER_DRAW,
        INGAME_PLAYER_SCORE,
        INGAME_BATTLE_PLAYER1_SCORE,
        INGAME_BATTLE_PLAYER2_SCORE,
        INGAME_PLAYER1_NAME,
        INGAME_PLAYER2_NAME,
        INGAME_COMP_NAME,
        MAINMENU_TITLE,
        ABOUT_INFO,
        ABOUT_SHIP1,
        ABOUT_SHIP2,
        ABOUT_SHIP3,
        ABOUT_SHIP4,
        ABOUT_SHIP5,
        ABOUT_SHIP_SIZE,
        ABOUT_TUTORIAL1,
        ABOUT_TUTORIAL2,
        ABOUT_TUTORIAL3,
        ABOUT_TUTORIAL4,
        ABOUT_MOREGAME,
    }

    /// <summary>
    /// Returns the fixed English string for a key. A key with no case, or any int cast to the enum
    /// outside its range, falls out of the switch to string.Empty. Placeholders such as "%1" come
    /// back unchanged.
    /// </summary>
    public static string GetText(TEXT_STRING text)
    {
        switch (text)
        {
            case TEXT_STRING.LOADING: return "Loading...";
            case TEXT_STRING.LOADING_MAINMENU: return "Loading main menu...";
            case TEXT_STRING.PAUSE: return "Paused - tap to resume";
            // Three labels in one string; the line breaks stack them downward from the single spot
            // GetTextPos gives this key, (60, 218).
            case TEXT_STRING.OPTION_CHOICES: return "Sound\nMusic\nSensitivity";
            case TEXT_STRING.OPTION_RETURN_BUTTON: return "Main Menu";
            case TEXT_STRING.BACK_MENU_CONFIRM: return "Quit";
            case TEXT_STRING.BACK_MENU_QUIT_GAME_MSG: return "Quit this game and return to the main menu?";
            case TEXT_STRING.BACK_MENU_RETURN_BUTTON: return "Main Menu";
            case TEXT_STRING.RANKING: return "Ranking";
            case TEXT_STRING.KEY_NAME: return "Name";
            case TEXT_STRING.KEYBOARD_UPPER_ROW1: return "1234567890";
            case TEXT_STRING.KEYBOARD_UPPER_ROW2: return "QWERTYUIOP";
            case TEXT_STRING.KEYBOARD_UPPER_ROW3: return "ASDFGHJKL";
            case TEXT_STRING.KEYBOARD_UPPER_ROW4: return "ZXCVBNM";
            case TEXT_STRING.KEYBOARD_LOWER_ROW1: return "1234567890";
            case TEXT_STRING.KEYBOARD_LOWER_ROW2: return "qwertyuiop";
            case TEXT_STRING.KEYBOARD_LOWER_ROW3: return "asdfghjkl";
            case TEXT_STRING.KEYBOARD_LOWER_ROW4: return "zxcvbnm";
            case TEXT_STRING.INGAME_SETUP_BEGIN_MSG1: return "Place your fleet";
            case TEXT_STRING.INGAME_SETUP_BEGIN_MSG2: return "Touch a ship to move or turn it";
            case TEXT_STRING.INGAME_SETUP_END_MSG: return "Fleet ready. Start the battle?";
            case TEXT_STRING.INGAME_BATTLE_SETUP_BEGIN_MSG1: return "Player %1, place your fleet";
            case TEXT_STRING.INGAME_BATTLE_SETUP_BEGIN_MSG2: return "Keep it hidden from the other player";
            case TEXT_STRING.INGAME_BATTLE_SETUP_END_MSG: return "Both fleets are ready";
            case TEXT_STRING.INGAME_BATTLE_PLAYER1_TURN: return "Pass the device to player 1";
            case TEXT_STRING.INGAME_BATTLE_PLAYER2_TURN: return "Pass the device to player 2";
            // The only string with two placeholders: %1 for the player whose turn ended and %2 for
            // the next one.
            case TEXT_STRING.INGAME_TURN_OVER_MSG: return "Player %1's turn is over. Pass the device to player %2";
            case TEXT_STRING.INGAME_END_TURN: return "End your turn?";
            case TEXT_STRING.INGAME_COMP_TURN: return "No action points left. Computer's turn";
            case TEXT_STRING.INGAME_TURN_BUTTON: return "Start";
            case TEXT_STRING.INGAME_YOUR_TURN: return "Your Turn";
            case TEXT_STRING.INGAME_END_GAME_BUTTON: return "OK";
            case TEXT_STRING.INGAME_INPUT_BUTTON: return "Start";
            case TEXT_STRING.INGAME_CONGRATULATION: return "Congratulations";
            case TEXT_STRING.INGAME_YOU_HAVE_WON: return "You have won ";
            case TEXT_STRING.INGAME_SINGLE_MEDAL: return "a medal";
            case TEXT_STRING.INGAME_MULTI_MEDAL: return "medals";
            case TEXT_STRING.INGAME_NO_MEDAL: return "No medal this time";
            case TEXT_STRING.INGAME_YOU_WIN: return "You Win";
            case TEXT_STRING.INGAME_YOU_LOSE: return "You Lose";
            case TEXT_STRING.INGAME_DRAW_GAME: return "Draw Game";
            case TEXT_STRING.INGAME_PLAYER_WIN: return "Player %1 Wins";
            case TEXT_STRING.INGAME_PLAYER_DRAW: return "Draw Game";
            case TEXT_STRING.INGAME_PLAYER_SCORE: return "Player %1 score: ";
            case TEXT_STRING.INGAME_PLAYER1_NAME: return "Player 1";
            case TEXT_STRING.INGAME_PLAYER2_NAME: return "Player 2";
            case TEXT_STRING.INGAME_COMP_NAME: return "Computer";
            case TEXT_STRING.MAINMENU_TITLE: return "Main Menu";
            // Three lines in one string. It and the other About texts have no case in GetTextPos,
            // so they are placed in the shared message area.
            case TEXT_STRING.ABOUT_INFO: return "Two fleets, two boards. Move your ships and fire at\nthe enemy board with up to 5 action points a turn.\nSink the whole enemy fleet before the turns run out.";
            case TEXT_STRING.ABOUT_SHIP1: return "Patrol Boat";
            case TEXT_STRING.ABOUT_SHIP2: return "Submarine";
            case TEXT_STRING.ABOUT_SHIP3: return "Battleship";
            case TEXT_STRING.ABOUT_SHIP4: return "Destroyer";
            case TEXT_STRING.ABOUT_SHIP5: return "Aircraft Carrier";
            case TEXT_STRING.ABOUT_SHIP_SIZE: return "Size: %1";
            case TEXT_STRING.ABOUT_TUTORIAL1: return "1. Touch one of your ships to select it.";
            case TEXT_STRING.ABOUT_TUTORIAL2: return "2. Move: drag the ship, turn it, then Drop. 1 point.";
            case TEXT_STRING.ABOUT_TUTORIAL3: return "3. Attack: pick a weapon, aim at the enemy board, Fire.\nA bomb costs 1 point, the ship's own weapon its size.";
            case TEXT_STRING.ABOUT_TUTORIAL4: return "4. End Turn when you are done. Sink them all!";
            // The page to open fills %1, on a line of its own.
            case TEXT_STRING.ABOUT_MOREGAME: return "Open this page?\n%1";
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the top-left corner for a key in pixels of the 480x320 screen. Keys without a case
    /// get (40, 225), including every upper keyboard row and the first setup and battle-setup
    /// messages.
    /// </summary>
    public static Vector2 GetTextPos(TEXT_STRING text)
    {
        switch (text)
        {
            case TEXT_STRING.LOADING:
            case TEXT_STRING.LOADING_MAINMENU: return new Vector2(180, 40);
            case TEXT_STRING.PAUSE: return new Vector2(150, 170);
            case TEXT_STRING.OPTION_CHOICES: return new Vector2(60, 218);
            case TEXT_STRING.OPTION_RETURN_BUTTON:
            case TEXT_STRING.BACK_MENU_RETURN_BUTTON: return new Vector2(180, 88);
            case TEXT_STRING.BACK_MENU_CONFIRM:
            case TEXT_STRING.INGAME_TURN_BUTTON:
            // The one-word dialog buttons share one spot, and INGAME_INPUT_BUTTON sits 70 pixels
            // lower at (215, 62).
            case TEXT_STRING.INGAME_END_GAME_BUTTON: return new Vector2(215, 132);
            case TEXT_STRING.INGAME_INPUT_BUTTON: return new Vector2(215, 62);
            case TEXT_STRING.RANKING: return new Vector2(200, 310);
            // Two ranking column sets sit at y 270: number, name and score start at x 30, 60 and
            // 170 on the left and at 250, 285 and 395 on the right.
            case TEXT_STRING.INGAME_RANK_NUM1: return new Vector2(30, 270);
            case TEXT_STRING.INGAME_RANK_NAME1: return new Vector2(60, 270);
            case TEXT_STRING.INGAME_RANK_SCORE1: return new Vector2(170, 270);
            case TEXT_STRING.INGAME_RANK_NUM2: return new Vector2(250, 270);
            case TEXT_STRING.INGAME_RANK_NAME2: return new Vector2(285, 270);
            case TEXT_STRING.INGAME_RANK_SCORE2: return new Vector2(395, 270);
            case TEXT_STRING.KEY_NAME: return new Vector2(150, 265);
            // Rows step down by 30 pixels, which is one TouchController.KEY_HEIGHT. Rows 1 and 2
            // start at x 80, so their 10 keys of KEY_WIDTH 32 span x 80 to 400. Rows 3 and 4 start
            // 16 and 48 pixels further right, half a key and one and a half keys, which staggers
            // the layout.
            case TEXT_STRING.KEYBOARD_LOWER_ROW1: return new Vector2(80, 215);
            case TEXT_STRING.KEYBOARD_LOWER_ROW2: return new Vector2(80, 185);
            case TEXT_STRING.KEYBOARD_LOWER_ROW3: return new Vector2(96, 155);
            case TEXT_STRING.KEYBOARD_LOWER_ROW4: return new Vector2(128, 125);
            case TEXT_STRING.INGAME_SETUP_BEGIN_MSG2:
            // These second lines sit 35 pixels below their first lines, which have no case and so
            // are drawn at (40, 225).
            case TEXT_STRING.INGAME_BATTLE_SETUP_BEGIN_MSG2: return new Vector2(40, 190);
            case TEXT_STRING.INGAME_YOUR_TURN:
            case TEXT_STRING.INGAME_YOU_WIN:
            case TEXT_STRING.INGAME_YOU_LOSE:
            case TEXT_STRING.INGAME_DRAW_GAME:
            case TEXT_STRING.INGAME_PLAYER_WIN:
            // Turn and result banners all share (170, 265), near the top of the screen.
            case TEXT_STRING.INGAME_PLAYER_DRAW: return new Vector2(170, 265);
            case TEXT_STRING.INGAME_PLAYER_SCORE: return new Vector2(150, 80);
            case TEXT_STRING.INGAME_BATTLE_PLAYER1_SCORE: return new Vector2(40, 80);
            // The two battle scores sit 220 pixels apart, to the left and right of the
            // single-player score at x 150.
            case TEXT_STRING.INGAME_BATTLE_PLAYER2_SCORE: return new Vector2(260, 80);
            case TEXT_STRING.INGAME_PLAYER1_NAME:
            case TEXT_STRING.INGAME_PLAYER2_NAME:
            // The name labels share y 312, 8 pixels under the top edge. Positions are top-left
            // corners, so the text hangs down from there.
            case TEXT_STRING.INGAME_COMP_NAME: return new Vector2(110, 312);
            case TEXT_STRING.MAINMENU_TITLE: return new Vector2(190, 200);
        }
        // Messages, the About texts and the medal lines share the message area.
        return new Vector2(40, 225);
    }
}

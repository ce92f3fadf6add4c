// Stand-in for the engine's scene files: the objects of the main-menu and match scenes, named as
// the game's scripts find them, with the components they read, blank placeholder art and quads
// laid out for a 480x320 screen (bottom-left corner, width, height).
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene((int)GameCanvas.SCENE_INDEX.MAINMENU, MainMenu);
        Host.RegisterScene((int)GameCanvas.SCENE_INDEX.INGAME_01, InGame01);
    }

    // Creates the object at the path, and the parents it lacks.
    private static GameObject Obj(string path)
    {
        int slash = path.LastIndexOf('/');
        GameObject go = new GameObject(path.Substring(slash + 1));
        if (slash > 0)
        {
            GameObject parent = GameObject.Find("/" + path.Substring(0, slash)) ?? Obj(path.Substring(0, slash));
            go.transform.parent = parent.transform;
        }
        return go;
    }

    private static T Add<T>(GameObject go) where T : Component
    {
        return (T)go.AddComponent(typeof(T));
    }

    private static GameObject Quad(string path, float x, float y, int width, int height, bool visible = false)
    {
        GameObject go = Obj(path);
        GUIQuadObj quad = Add<GUIQuadObj>(go);
        quad.Width = width;
        quad.Height = height;
        quad.SetPos(new Vector2(x, y));
        quad.Visible = visible;
        return go;
    }

    private static void Button(string path, float x, float y, int width, int height)
    {
        Add<ButtonControl>(Quad(path, x, y, width, height));
    }

    private static void Font(string path, Vector2 pos)
    {
        Add<FontControl>(Obj(path)).GetTextObject().Position = pos;
    }

    // A placeholder mesh: a renderer with a blank material.
    private static GameObject Mesh(string path)
    {
        GameObject go = Obj(path);
        // new Material() builds here only because this stub offers it; Unity's Material has no
        // parameterless constructor and needs a shader or another material.
        Add<MeshRenderer>(go).sharedMaterial = new Material();
        return go;
    }

    private static void MainMenu()
    {
        GameObject script = Obj("GameScript");
        Add<GameCanvas>(script);
        Add<TouchController>(script);
        Add<ShipData>(Obj("ShipData"));
        Add<MainMenuPanel>(Obj("UI/MainMenu"));
        Font("UI/MainMenu/Title", TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.MAINMENU_TITLE));
        Add<AboutPanel>(Obj("UI/About"));
        AboutButton(AboutPanel.About.BackButton, 10, 280, 60, 30);
        AboutButton(AboutPanel.About.BGRed, 100, 280, 90, 30);
        AboutButton(AboutPanel.About.BGYellow, 200, 280, 90, 30);
        AboutButton(AboutPanel.About.BGBlue, 300, 280, 90, 30);
        AboutButton(AboutPanel.About.LeftButton, 10, 140, 40, 40);
        AboutButton(AboutPanel.About.RightButton, 430, 140, 40, 40);
        AboutButton(AboutPanel.About.MoreGame, 20, 40, 100, 30);
        AboutButton(AboutPanel.About.Facebook, 130, 40, 100, 30);
        AboutButton(AboutPanel.About.Twitter, 240, 40, 100, 30);
        AboutButton(AboutPanel.About.ConfirmButton, 380, 40, 90, 30);
        Font("UI/About/Text", TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.ABOUT_INFO));
    }

    private static void AboutButton(AboutPanel.About button, float x, float y, int width, int height)
    {
        Add<AboutButtonControl>(Quad("UI/About/" + button, x, y, width, height));
    }

    private static void InGame01()
    {
        GameObject script = Obj("GameScript");
        Add<GameCanvas>(script);
        Add<TouchController>(script);
        Add<CameraController>(Obj("GameScript/Camera"));
        Add<Camera>(Obj("GameScript/Camera/MainCamera"));
        Add<Camera>(Obj("GameScript/Camera/SlideCamera")).enabled = false;
        Add<MapData>(Obj("GameScript/MapData"));
        Add<ShipData>(Obj("ShipData"));

        // Sea, scenery and boards.
        for (int theme = 1; theme <= 3; ++theme)
        {
            Mesh("MainSea_theme0" + theme + "/Sea");
            for (int map = 1; map <= 3; ++map)
            {
                Mesh("Theme0" + theme + "Scene0" + map + "/Scenery");
            }
        }
        foreach (int size in new int[] { 6, 8, 12, 16 })
        {
            Mesh("CombineSea" + size);
        }
        for (int i = 0; i < 4; ++i)
        {
            Add<BoxCollider>(Obj("WorldBoundary/Wall" + i));
        }
        Add<BoxCollider>(Obj("WorldBoundary/GridBoard"));
        Add<BoxCollider>(Obj("Map/AttackZone"));
        Obj("CombineObject");
        Obj("player1Record");
        Obj("player2Record");
        foreach (string color in new string[] { "red", "green", "blue", "hit", "miss", "aim" })
        {
            GameObject grid = Mesh("3DIndicator/grid_1unit_" + color);
            Add<GridInfo>(grid);
            grid.renderer.enabled = false;
        }

        // Ship prefabs, each with its mesh and its fire effect.
        string[] meshes = new string[] { "ship1_Partol_ship", "ship2_submarinebody", "ship3_battleshipBody", "ship4_destroyeBody", "ship5_CarrierBody" };
        for (int i = 0; i < 5; ++i)
        {
            string prefab = "Resource/Ship/ship" + (i + 1) + "_prefab";
            GameObject ship = Obj(prefab);
            Add<ShipController>(ship);
            Add<BoxCollider>(ship);
            Mesh(prefab + "/" + meshes[i]);
            // This stub lets Renderer be added directly. Unity refuses AddComponent for the
            // abstract Renderer and returns null, so setting enabled would fail there.
            Add<Renderer>(Obj(prefab + "/Fire")).enabled = false;
        }

        // Interface.
        GameObject ui = Obj("InGameUI");
        Add<GUITexture>(Obj("InGameUI/BlackPlane"));
        Add<GUITexture>(Obj("InGameUI/PausePlane")).color = new Color(0, 0, 0, 0);
        Quad("InGameUI/GUI/BG", 0, 0, 240, 160);
        Quad("InGameUI/GUI/BG_mirror", 240, 0, 240, 160);
        Quad("InGameUI/GUI/BG_upper", 0, 160, 240, 160);
        Quad("InGameUI/GUI/BG_uppermirror", 240, 160, 240, 160);
        Quad("InGameUI/GUI/UnderBox", 0, 0, 480, 50);
        Quad("InGameUI/GUI/TopBar", 0, 280, 480, 40);
        Quad("InGameUI/GUI/PlayerButton", 100, 298, 120, 20);
        Quad("InGameUI/GUI/ActionBar", 0, 0, 480, 50);
        Button("InGameUI/GUI/ActionPoint", 330, 290, 20, 20);
        Button("InGameUI/GUI/BackButton", 10, 5, 90, 40);
        Button("InGameUI/GUI/MoveButton", 110, 5, 90, 40);
        Button("InGameUI/GUI/RotateLeft", 110, 5, 90, 40);
        Button("InGameUI/GUI/Weapon01", 110, 5, 90, 40);
        Button("InGameUI/GUI/AttackButton", 210, 5, 90, 40);
        Button("InGameUI/GUI/RotateRight", 210, 5, 90, 40);
        Button("InGameUI/GUI/Weapon02", 210, 5, 90, 40);
        Button("InGameUI/GUI/DropButton", 380, 5, 90, 40);
        Button("InGameUI/GUI/FireButton", 380, 5, 90, 40);
        Button("InGameUI/GUI/Pause", 5, 285, 30, 30);
        Button("InGameUI/GUI/EndTurn", 440, 244, 32, 32);
        Button("InGameUI/GUI/PopupEndTurn", 380, 60, 90, 40);
        Button("InGameUI/GUI/StartButton", 190, 105, 100, 40);
        Button("InGameUI/GUI/MainButton", 165, 60, 150, 40);
        Button("InGameUI/GUI/OptionBack", 400, 10, 70, 30);
        Button("InGameUI/GUI/BarSFX", 203, 200, 150, 20);
        Button("InGameUI/GUI/BarMusic", 203, 160, 150, 20);
        Button("InGameUI/GUI/BarSen", 203, 120, 150, 20);
        Quad("InGameUI/GUI/Bar01", 203, 200, 150, 20);
        Quad("InGameUI/GUI/Bar02", 203, 160, 150, 20);
        Quad("InGameUI/GUI/Bar03", 203, 120, 150, 20);
        Button("InGameUI/GUI/ShiftButton", 10, 95, 60, 30);
        Button("InGameUI/GUI/DeleteButton", 410, 95, 60, 30);
        for (int i = 1; i <= 3; ++i)
        {
            Quad("InGameUI/GUI/Medal0" + i + "Back", 65 + 75 * i, 150, 50, 50);
            Quad("InGameUI/GUI/Medal0" + i, 65 + 75 * i, 150, 50, 50);
        }
        for (int i = 1; i <= 4; ++i)
        {
            Quad("InGameUI/GUI/Score0" + i, 0, 0, 14, 18);
        }
        for (int i = 1; i <= 2; ++i)
        {
            Quad("InGameUI/GUI/Turn0" + i, 0, 0, 14, 18);
        }
        Quad("InGameUI/Loading_Option/Loading", 0, 0, 480, 320, true);
        Button("InGameUI/Loading_Option/TapToStart", 165, 100, 150, 40);
        Quad("InGameUI/Loading_Option/NameBox", 140, 240, 200, 30);
        Quad("InGameUI/Loading_Option/RankLine", 238, 140, 4, 150);
        for (int i = 1; i <= 6; ++i)
        {
            Quad("InGameUI/Loading_Option/RankBG0" + i, 20 + 220 * ((i - 1) % 2), 140 + 50 * ((i - 1) / 2), 220, 50);
        }
        string[] fonts = new string[] { "Text16", "Text27", "Button", "Player1Score", "Player2Score", "Option", "Name", "KeyBoard01", "KeyBoard02", "KeyBoard03", "KeyBoard04", "Rank5", "Rank5Name", "Rank5Score", "Rank10", "Rank10Name", "Rank10Score", "Text16_2", "TurnName", "Pause", "Loading" };
        foreach (string font in fonts)
        {
            Font("Font/" + font, font == "Pause" ? TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.PAUSE) : TextBuilder.GetTextPos(TextBuilder.TEXT_STRING.LOADING));
        }
        Add<InGamePanel>(ui);
    }
}

using UnityEngine;

/// <summary>
/// Lives on GameScript in every scene. Holds what one scene hands to the next (the scene
/// indices, the stage, the turn count and the play mode) and starts the match in the match scene.
/// </summary>
public class GameCanvas : MonoBehaviour
{
    /// <summary>
    /// Scene build indices. The match scenes must stay between 2 and 5, as the SceneManager
    /// constructor checks.
    /// </summary>
    public enum SCENE_INDEX
    {
        MAINMENU = 1,
        INGAME_01 = 2,
    }

    public static SCENE_INDEX lastScene = SCENE_INDEX.MAINMENU;
    public static SCENE_INDEX nextScene = SCENE_INDEX.MAINMENU;
    public static SCENE_INDEX bufferScene = SCENE_INDEX.MAINMENU;
    public static int nextLevel = 0;
    public static int turnLimit = 20;
    public static SceneManager.Mode playMode = SceneManager.Mode.Single;

    void Start()
    {
        if (lastScene == SCENE_INDEX.INGAME_01)
        {
            SceneManager.GetInstance().SetUpScene(playMode, nextLevel, turnLimit);
        }
    }

    /// <summary>
    /// Leaving the match releases it, so that the next match builds a new SceneManager.
    /// </summary>
    public void SwitchScene(SCENE_INDEX index)
    {
        if (lastScene == SCENE_INDEX.INGAME_01)
        {
            SceneManager.GetInstance().Release();
            SceneManager.RemoveInstance();
        }
        nextScene = index;
        bufferScene = index;
        lastScene = index;
        Application.LoadLevel((int)index);
    }

    public void PrintLoadInfo()
    {
        Debug.Log("lastScene: " + lastScene + " nextScene: " + nextScene + " bufferScene: " + bufferScene + " level: " + nextLevel);
    }

    /// <summary>
    /// The app going to the background pauses the match.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause && lastScene == SCENE_INDEX.INGAME_01)
        {
            SceneManager.GetInstance().OnApplicationPause();
        }
    }
}

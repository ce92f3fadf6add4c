using UnityEngine;

/// <summary>
/// What the game keeps between runs, through PlayerPrefs: settings, ranking, finished stages and
/// medals, the first-play flag and a saved match.
/// </summary>
public class PlayerProfile
{
    /// <summary>
    /// Order is SFX, Music, Sen: InGamePanel uses the slider index as the field.
    /// </summary>
    public enum GAME_SETTING_FIELD
    {
        SFX,
        Music,
        Sen
    }

    public class Profile
    {
        public string name;
        public int score;
    }

    public const int RANK_SIZE = 10;
    private static int[] defaultSetting = new int[3] { 100, 100, 50 };
    private static PlayerProfile instance;

    // Place of the last entry UpdateRanking made, which SetupName names.
    private int newRank = -1;

    public static PlayerProfile GetInstance()
    {
        if (instance == null)
        {
            instance = new PlayerProfile();
        }
        return instance;
    }

    public void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public int LoadInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// 0 to 100.
    /// </summary>
    public int GetGameSetting(GAME_SETTING_FIELD field)
    {
        return PlayerPrefs.GetInt("Setting" + field, defaultSetting[(int)field]);
    }

    public void SetGameSetting(GAME_SETTING_FIELD field, int value)
    {
        SaveInt("Setting" + field, Mathf.Clamp(value, 0, 100));
    }

    public Profile GetRanking(int index)
    {
        Profile p = new Profile();
        p.name = PlayerPrefs.GetString("RankName" + index, "---");
        p.score = PlayerPrefs.GetInt("RankScore" + index);
        return p;
    }

    /// <summary>
    /// Puts the score at its place, highest first, and returns that place; -1 when it does not
    /// rank. Kept in memory until SaveRanking.
    /// </summary>
    public int UpdateRanking(int score)
    {
        newRank = -1;
        for (int i = 0; i < RANK_SIZE; ++i)
        {
            if (score > GetRanking(i).score)
            {
                newRank = i;
                break;
            }
        }
        if (newRank < 0)
        {
            return -1;
        }
        for (int i = RANK_SIZE - 1; i > newRank; --i)
        {
            Profile p = GetRanking(i - 1);
            PlayerPrefs.SetString("RankName" + i, p.name);
            PlayerPrefs.SetInt("RankScore" + i, p.score);
        }
        PlayerPrefs.SetString("RankName" + newRank, string.Empty);
        PlayerPrefs.SetInt("RankScore" + newRank, score);
        return newRank;
    }

    public void SetupName(string name)
    {
        if (newRank >= 0)
        {
            PlayerPrefs.SetString("RankName" + newRank, name);
        }
    }

    public void SaveRanking()
    {
        PlayerPrefs.Save();
    }

    public void SetFinishStage(int stage)
    {
        SaveInt("Stage" + stage + "Finish", 1);
    }

    /// <summary>
    /// A medal once won stays won.
    /// </summary>
    public void saveMedalList(int stage, int[] medalList)
    {
        for (int i = 0; i < medalList.Length; ++i)
        {
            string key = "Stage" + stage + "Medal" + (i + 1);
            SaveInt(key, Mathf.Max(LoadInt(key), medalList[i]));
        }
    }
}

/// <summary>
/// Build switches for testing and store builds; all off in a normal build.
/// </summary>
public static class Setting
{
    public static bool IsAdmobAdsEnabled = false;
    public static bool IS_DIRECT_EXECUTE_SCENE = false;
    public static bool SHOW_RANK_WITH_MEDAL = false;
    public static bool IS_SHOW_RANK = false;
    public static bool SHOW_ALL_SHIP_ON_THE_BEGINNING = false;
    public static bool INFINITE_ACTION_POINT = false;
}

/*
 * Picks a screen class from the current width, using height only from 1280 to 1919 pixels wide and
 * the platform only from 960 to 1279 and below 800.
 */
using UnityEngine;

public enum SupportedResolution
{
    HD,
    LR,
    MR,
    FULLHD,
    IOSHD,
    WIDEHD,
    IOSLR
}

/// <summary>
/// Edition and screen class of this build.
/// </summary>
public static class Version
{
    public static readonly bool IS_FULL_VERSION = true;

    public static SupportedResolution BestFitResolution
    {
        get
        {
            bool ios = Application.platform == RuntimePlatform.IPhonePlayer;
            if (Screen.width >= 1920) return SupportedResolution.FULLHD;
            // 1280x720 gives HD and 1280x800 gives WIDEHD; a 1024-wide screen gives IOSHD on
            // iPhone and HD elsewhere.
            if (Screen.width >= 1280) return Screen.height >= 800 ? SupportedResolution.WIDEHD : SupportedResolution.HD;
            if (Screen.width >= 960) return ios ? SupportedResolution.IOSHD : SupportedResolution.HD;
            if (Screen.width >= 800) return SupportedResolution.MR;
            return ios ? SupportedResolution.IOSLR : SupportedResolution.LR;
        }
    }
}

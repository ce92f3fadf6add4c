using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects and the background music at the master volume of each sound type.
/// There is no audio device behind it here: it keeps what it plays and at which volume.
/// </summary>
public class SoundManager
{
    public enum Track
    {
        UIArrow,
        Splash02,
        MissSplash03,
        Medal,
        GridNo,
        Bomb
    }

    public enum SoundType
    {
        SFX,
        BGMusic
    }

    private static SoundManager instance;

    private float[] masterVolume = new float[2] { 1f, 1f };
    private HashSet<Track> loaded = new HashSet<Track>();
    private List<Track> played = new List<Track>();
    private string music = string.Empty;

    public static SoundManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SoundManager();
        }
        return instance;
    }

    /// <summary>
    /// Loads the interface sounds and takes the volumes from the saved settings.
    /// </summary>
    public void InitSound()
    {
        PlayerProfile profile = PlayerProfile.GetInstance();
        SetMasterVolume(SoundType.SFX, profile.GetGameSetting(PlayerProfile.GAME_SETTING_FIELD.SFX) / 100f);
        SetMasterVolume(SoundType.BGMusic, profile.GetGameSetting(PlayerProfile.GAME_SETTING_FIELD.Music) / 100f);
        foreach (Track t in new Track[] { Track.UIArrow, Track.Splash02, Track.MissSplash03, Track.Medal, Track.GridNo })
        {
            loaded.Add(t);
        }
    }

    public void LoadBombSound()
    {
        loaded.Add(Track.Bomb);
    }

    /// <summary>
    /// A track that is not loaded does not play.
    /// </summary>
    public void PlayTrack(Track track)
    {
        if (!loaded.Contains(track))
        {
            Debug.Log("Sound not loaded: " + track);
            return;
        }
        played.Add(track);
        Debug.Log("Play " + track + " at " + masterVolume[(int)SoundType.SFX]);
    }

    /// <summary>
    /// Each stage theme has its own music.
    /// </summary>
    public void PlayBackGound(int stage)
    {
        music = "Theme0" + (stage / 3 + 1);
    }

    public void PlayLastShip()
    {
        music = "LastShip";
    }

    public void SetMasterVolume(SoundType type, float volume)
    {
        masterVolume[(int)type] = Mathf.Clamp01(volume);
    }

    public float GetMasterVolume(SoundType type)
    {
        return masterVolume[(int)type];
    }

    public List<Track> GetPlayed()
    {
        return played;
    }

    public string GetMusic()
    {
        return music;
    }

    /// <summary>
    /// Stops the music and unloads the match's sounds.
    /// </summary>
    public void Release()
    {
        music = string.Empty;
        loaded.Clear();
    }
}

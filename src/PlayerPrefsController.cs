using UnityEngine;

/// <summary>
/// Saved progress and options: each day's best stars, SFX, music, game mode and the unlock. Only a
/// purchase sets the unlock.
/// </summary>
public static class PlayerPrefsController
{
    const string LVL_STAR_KEY = "LevelStar";
    const string SFX_KEY = "SFX";
    const string MUSIC_KEY = "Music";
    const string GAME_MODE_KEY = "GameMode";
    const string UNLOCK_KEY = "Unlock";

    /// <summary>
    /// Stars (0 to 3) of a day from 1 to 7; 0 when nothing is saved.
    /// </summary>
    public static int GetLvlStar(int lvl)
    {
        return PlayerPrefs.GetInt(LVL_STAR_KEY + lvl, 0);
    }

    public static void SetLvlStar(int lvl, int stars)
    {
        PlayerPrefs.SetInt(LVL_STAR_KEY + lvl, stars);
    }

    public static bool GetSFX()
    {
        return PlayerPrefs.GetInt(SFX_KEY, 1) == 1;
    }

    public static void SetSFX(bool value)
    {
        PlayerPrefs.SetInt(SFX_KEY, value ? 1 : 0);
    }

    public static bool GetMusic()
    {
        return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1;
    }

    public static void SetMusic(bool value)
    {
        PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0);
    }

    /// <summary>
    /// 0 is normal, 1 physician; normal when nothing is saved.
    /// </summary>
    public static int GetGameMode()
    {
        return PlayerPrefs.GetInt(GAME_MODE_KEY, 0);
    }

    public static void SetGameMode(int mode)
    {
        PlayerPrefs.SetInt(GAME_MODE_KEY, mode);
    }

    public static bool GetUnlock()
    {
        return PlayerPrefs.GetInt(UNLOCK_KEY, 0) == 1;
    }

    public static void SetUnlock(bool value)
    {
        PlayerPrefs.SetInt(UNLOCK_KEY, value ? 1 : 0);
    }
}

/*
 * Saves music and effects volumes to PlayerPrefs and applies them to SoundsManager's two sources
 * scaled to 0–1, and flips a stored vibration flag.
 */
using UnityEngine;

public class SettingsHandler : MonoBehaviour
{
    public static SettingsHandler Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Volumes run from 0 to 100.
    /// </summary>
    public void UpdateMusicSettings(float Volume)
    {
        PlayerPrefs.SetInt("gamesound", (int) Volume);
        SoundsManager.Instance.MusicSource.volume = Volume / 100f;
    }

    public void UpdateSFXSettings(float Volume)
    {
        PlayerPrefs.SetInt("sfx", (int) Volume);
        SoundsManager.Instance.EffectsSource.volume = Volume / 100f;
    }

    public void ToggleVibrations()
    {
        // An unset flag reads as 1, so the first toggle stores 0.
        PlayerPrefs.SetInt("vibrate", PlayerPrefs.GetInt("vibrate", 1) == 1 ? 0 : 1);
    }
}

/*
 * Keeps the gold total under the PlayerPrefs key "CurrentGold" and each progress counter under
 * "Progress_" plus its id. Both read 0 when absent and are saved after every change.
 */
using UnityEngine;

/// <summary>
/// The player's gold and achievement progress, kept in PlayerPrefs.
/// </summary>
public static class AchievementsManager {

    public static int CurrentGold {
        get { return PlayerPrefs.GetInt("CurrentGold", 0); }
        private set {
            PlayerPrefs.SetInt("CurrentGold", value);
            PlayerPrefs.Save();
        }
    }

    public static void AddGold(int gold) {
        // Reads the stored value, adds to it and writes it back; the setter saves at once.
        CurrentGold += gold;
    }

    public static void RemoveGold(int gold) {
        CurrentGold -= gold;
    }

    public static void AddProgress(string id, int value) {
        PlayerPrefs.SetInt("Progress_" + id, PlayerPrefs.GetInt("Progress_" + id, 0) + value);
        PlayerPrefs.Save();
    }
}

// Stand-in for the Game Center plugin: keeps the last percent submitted for each achievement.
using System.Collections.Generic;
using UnityEngine;

public static class GameCenterManager
{
    static readonly Dictionary<string, float> progress = new Dictionary<string, float>();

    public static IReadOnlyDictionary<string, float> Achievements
    {
        get { return progress; }
    }

    public static void SubmitAchievement(float percent, string achievementId)
    {
        // Only stores the value and logs it; nothing reaches Game Center, unlike the plugin, which
        // reports it to the service.
        progress[achievementId] = percent;
        Debug.Log("GameCenter: achievement " + achievementId + " at " + percent + "%");
    }

    public static void ShowAchievements()
    {
        Debug.Log("GameCenter: showing " + progress.Count + " achievements");
        foreach (var pair in progress)
        {
            Debug.Log("GameCenter: " + pair.Key + " " + pair.Value + "%");
        }
    }
}

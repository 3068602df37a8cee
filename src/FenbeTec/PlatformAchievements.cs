/*
 * Base for the achievement services of each platform.
 */
using UnityEngine;

namespace FenbeTec
{
    public abstract class PlatformAchievements : MonoBehaviour
    {
        public abstract void UpdateAchievementProgress(string achievementId, int currentSteps, int totalSteps);

        public abstract void ShowAchievements();

        public abstract void UnlockAchievement(string achievementId);
    }
}

/*
 * Each achievement call only logs a warning and ignores its arguments, so nothing is sent or
 * shown.
 */
using FenbeTec;

namespace FenbeTec
{
public class StandaloneAchievements : FenbeTec.PlatformAchievements {

	public override void UpdateAchievementProgress(string achievementId, int steps, int totalSteps)
	{
		UnityEngine.Debug.LogWarning("UpdateAchievementProgress not implemented");
	}

	public override void ShowAchievements()
	{
		UnityEngine.Debug.LogWarning("ShowAchievements not implemented");
	}

	public override void UnlockAchievement(string achievementId)
	{
		UnityEngine.Debug.LogWarning("UnlockAchievement not implemented");
	}
}
}

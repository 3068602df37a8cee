/*
 * Sends achievement progress to Game Center as a percentage. An unlock submits 100.
 */
using FenbeTec;
using UnityEngine.UI;
using UnityEngine;

namespace FenbeTec
{
public class NativeGameCenterAchievements : FenbeTec.PlatformAchievements {

	public override void UpdateAchievementProgress(string achievementId, int currentSteps, int totalSteps)
	{
		// For 3 of 12 steps this gives (100/12)*3 = 25. A totalSteps of 0 gives infinity, which is
		// clamped to 100, or NaN when currentSteps is also 0.
		float progress = (100.0f / totalSteps) * currentSteps;

		if(progress > 100.0f)
		{
			Debug.Log ("the steps can´t be more than the totalSteps. Reducing to the max"); 
			progress = 100.0f;
		}

		GameCenterManager.SubmitAchievement(progress, achievementId);
	}

	public override void ShowAchievements()
	{
		GameCenterManager.ShowAchievements();
	}

	public override void UnlockAchievement(string achievementId)
	{
		GameCenterManager.SubmitAchievement(100.0f, achievementId);
	}
}
}

/*
 * Shows the three current missions, each with a localized title, a description containing the
 * goal, a progress number, a goal number and a fill bar. SetMissionsTitles redraws all of it at
 * start and whenever LibraryMissions picks a new mission. UpdateMissions refreshes only the
 * progress numbers and bars, and runs on each increment broadcast. Reduce and reset broadcasts are
 * not subscribed, so those changes appear the next time either method runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionsPanel : MonoBehaviour
{
    public Text meterMissionTitle; 
    public Text meterMissionDescription;
    public Text progressIntegerMeter;
    public Text goalIntegerMeter;
    public Image barMeter;
    public Text resourceMissionTitle; 
    public Text resourceMissionDescription;
    public Text progressIntegerResource;
    public Text goalIntegerResource;
    public Image barResource;
    public Text actionMissionTitle; 
    public Text actionMissionDescription;
    public Text progressIntegerAction;
    public Text goalIntegerAction;
    public Image barAction;
	
	void Start ()
    {
		SetMissionsTitles();
        LibraryMissions.OnChangeCurrentMissions += SetMissionsTitles;
        LibraryMissions.OnIncrementProgressMission += UpdateMissions;
	}

    private void OnDestroy ()
    {
        LibraryMissions.OnChangeCurrentMissions -= SetMissionsTitles;
        LibraryMissions.OnIncrementProgressMission -= UpdateMissions;
    }
    
	/// <summary>
	/// The arguments are ignored and all three missions are redrawn, since the broadcast type may
	/// belong to any of them or to none.
	/// </summary>
	void UpdateMissions (MissionType selectedType, float value)
    {
		// Convert.ToInt32 rounds a float to the nearest integer, with halves going to the even
		// number; 12.5 shows as 12 and 13.5 as 14.
		progressIntegerMeter.text = Convert.ToInt32(LibraryMissions.instance.currentMeterMission.progress).ToString();
        // A float progress divided by an int goal gives a float fraction; for example, progress
        // 125 of goal 500 fills a quarter of the bar.
        barMeter.fillAmount = LibraryMissions.instance.currentMeterMission.progress / LibraryMissions.instance.currentMeterMission.goal;
        progressIntegerResource.text = Convert.ToInt32(LibraryMissions.instance.currentResourceMission.progress).ToString();
        barResource.fillAmount = LibraryMissions.instance.currentResourceMission.progress / LibraryMissions.instance.currentResourceMission.goal;
        progressIntegerAction.text = Convert.ToInt32(LibraryMissions.instance.currentActionMission.progress).ToString();
        barAction.fillAmount = LibraryMissions.instance.currentActionMission.progress / LibraryMissions.instance.currentActionMission.goal;
    }

    public void SetMissionsTitles ()
    {
        string textToSet;
		// The lookup key comes from TextTitleId, the mission type name followed by "Title".
		textToSet = LocalizationText.GetText(LibraryMissions.instance.currentMeterMission.TextTitleId);
		meterMissionTitle.text = textToSet;
		textToSet = LocalizationText.GetText(LibraryMissions.instance.currentMeterMission.TextDescriptionId);
        // The description's "[X]" placeholder takes the goal; for example, "Run [X] meters" with
        // goal 500 reads "Run 500 meters".
        textToSet = textToSet.Replace("[X]", LibraryMissions.instance.currentMeterMission.goal.ToString());
		meterMissionDescription.text = textToSet;
		progressIntegerMeter.text = Convert.ToInt32(LibraryMissions.instance.currentMeterMission.progress).ToString();
        goalIntegerMeter.text = LibraryMissions.instance.currentMeterMission.goal.ToString();
        barMeter.fillAmount = LibraryMissions.instance.currentMeterMission.progress / LibraryMissions.instance.currentMeterMission.goal;
		// The resource mission goes through the same title, description, numbers and bar steps as
		// the meter mission.
		textToSet = LocalizationText.GetText(LibraryMissions.instance.currentResourceMission.TextTitleId);
		resourceMissionTitle.text = textToSet;
		textToSet = LocalizationText.GetText(LibraryMissions.instance.currentResourceMission.TextDescriptionId);
        textToSet = textToSet.Replace("[X]", LibraryMissions.instance.currentResourceMission.goal.ToString());
		resourceMissionDescription.text = textToSet;
		progressIntegerResource.text = Convert.ToInt32(LibraryMissions.instance.currentResourceMission.progress).ToString();
        goalIntegerResource.text = LibraryMissions.instance.currentResourceMission.goal.ToString();
        barResource.fillAmount = LibraryMissions.instance.currentResourceMission.progress / LibraryMissions.instance.currentResourceMission.goal;
		// The action mission goes through the same steps.
		textToSet = LocalizationText.GetText(LibraryMissions.instance.currentActionMission.TextTitleId);
		actionMissionTitle.text = textToSet;
		textToSet = LocalizationText.GetText(LibraryMissions.instance.currentActionMission.TextDescriptionId);
        textToSet = textToSet.Replace("[X]", LibraryMissions.instance.currentActionMission.goal.ToString());
		actionMissionDescription.text = textToSet;
		progressIntegerAction.text = Convert.ToInt32(LibraryMissions.instance.currentActionMission.progress).ToString();
        goalIntegerAction.text = LibraryMissions.instance.currentActionMission.goal.ToString();
        barAction.fillAmount = LibraryMissions.instance.currentActionMission.progress / LibraryMissions.instance.currentActionMission.goal;
	}
}

/*
 * Overrides SetAllText to fill whichever labels are assigned with localized strings. Unassigned
 * labels are skipped, and finish and finish2 both use the Finish key.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameLocation : LocalizationUpdateComponentTextCustom {

	public Text exit;
	public Text retry;
	public Text keepPlaying;
	public Text watchVideo;
	public Text finish;
	public Text finish2;
	public Text coins;
	public Text distance;

	public override void SetAllText(){
		// Unity's object truth test also treats a destroyed Text as absent.
		if(exit){
			exit.text = LocalizationText.GetText("Exit");
		}
		if(retry){
			retry.text = LocalizationText.GetText("Retry");
		}
		if(keepPlaying){
			keepPlaying.text = LocalizationText.GetText("KeepPlaying");
		}
		if(watchVideo){
			watchVideo.text = LocalizationText.GetText("WatchVideo");
		}
		if(finish){
			finish.text = LocalizationText.GetText("Finish");
		}
		if(coins){
			coins.text = LocalizationText.GetText("Coins");
		}
		if(finish2){
			finish2.text = LocalizationText.GetText("Finish");
		}
		if(distance){
			distance.text = LocalizationText.GetText("Distance");
		}
	}
}

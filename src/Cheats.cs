/*
 * Debug buttons. ShowOrHide toggles every child button except showHideButton, including inactive
 * ones. The other buttons grant a box, add 100 coins and save, or reset player data.
 */
using UnityEngine;

public class Cheats : MonoBehaviour {
	public Transform showHideButton;

	bool showing;

	public void ShowOrHide(){
		var buttonsCheats =  this.gameObject.GetComponentsInChildren<UnityEngine.UI.Button>(true);

		foreach(var button in buttonsCheats){
			if(button.gameObject != showHideButton.gameObject){
				button.gameObject.SetActive(!showing);
			}
		}
		showing = !showing;
	}

	public void ObtainBoxCheat(){
		GameLogic.instance.ObtainBox();
	}
	public void Obtain100Coins(){
		ResourcesManager.instance.Coins += 100;
		PlayerDataLogic.instance.SaveData();
	}
	public void ResetData(){
		PlayerDataLogic.instance.ResetData();
	}
}

/*
 * Shows one runner in the character selection screen. SetPortrait looks the runner up by runnerId,
 * fills the image and category label, and sets the lock and selection animators. UpdatePortrait
 * reapplies only the animators. SetPortrait must run first, because the other methods read the
 * cached runner.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPortrait : MonoBehaviour {
	public string runnerId;

	public Animator lockAnimator;
	public Animator portraitAnimator;
	public Image imagePortrait;
	public Text categoryText;

	private LibraryRunners.Runner runner;

	public void SetPortrait(){
		runner = LibraryRunners.instance.GetRunner(runnerId);

		SetAnimators();

		imagePortrait.sprite = runner.portrait;

		// A category other than these three leaves categoryText unchanged.
		switch(runner.category){
			case Category.classic:
				categoryText.text = LocalizationText.GetText("classic");
				break;
			case Category.superhero:
				categoryText.text = LocalizationText.GetText("superhero");
				break;
			case Category.celebrities:
				categoryText.text = LocalizationText.GetText("celebrity");
				break;
		}
	}

	public void UpdatePortrait(){
		SetAnimators();
	}

	void SetAnimators(){
		if(runner.unlocked){
			// The lock animator is optional, and this code only ever sets it to unlocked.
			if(lockAnimator != null){
				lockAnimator.SetBool("Unlocked", true);
			}
		}

		//Selection
		if(runner.selected){
			portraitAnimator.SetBool("Selected", true);
		}else{
			portraitAnimator.SetBool("Selected", false);
		}
	}

	public void SelectCharacter(){
		// Locked runners ignore the click.
		if(runner.unlocked){
			GuiManager.instance.OnSelectedCharacter(runnerId);
		}
	}
	public void UnlockCharacter(){
		
	}
}

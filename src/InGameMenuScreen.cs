/*
 * Runs the in-game HUD and the pause, continue, shop and finish panels for a run. It listens to
 * static events for coin pickups, bullring entry and exit, head hits, player death, coin changes
 * and kulumutxu gains, and updates counters and panels in response. It raises its own static
 * events when the player continues, resets or finishes. Player death freezes time and opens the
 * continue menu, where a continue costs kulumutxu that doubles with each death or is granted by a
 * rewarded ad. Scene changes and continues raise the distance record and save through
 * PlayerDataLogic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class InGameMenuScreen : MonoBehaviour {

	/// <summary>
	/// Holds the singleton. A later instance destroys its own game object in Awake.
	/// </summary>
	public static InGameMenuScreen instance;

	public static event System.Action OnContinueGame = delegate { };
	public static event System.Action OnResetGame = delegate { };
	public static event System.Action OnFinishGame = delegate { };
	public static event System.Action OnFinishButtonPress = delegate { };
	
	[Header("RunnerCount")]
	[SerializeField]
	public GameObject runnerCountPanel;
	[SerializeField]
	Text runnerCountText;

	/// <summary>
	/// Counts heads hit this run; it is shown zero-padded to five digits.
	/// </summary>
	int runnerCount;
	
	[Header("CoinsCount")]
	[SerializeField]
	public GameObject coinCountIcon;
	[SerializeField]
	TextMeshProUGUI coinCountText;

	/// <summary>
	/// Counts coins picked up during this run only, separately from the saved total in
	/// ResourcesManager.
	/// </summary>
	int coinCount;

	Animator coinAnimator;
	
	[Header("KulumutxuCount")]
	[SerializeField]
	private GameObject kulumutxuPanel;
	[SerializeField]
	private Text kulumutxuPanelText;
	
	[Header("Pause")]
	[SerializeField]
	GameObject pauseMenu;
	[SerializeField]
	string homeScreen;
	[SerializeField]
	GameObject inGameMenu;
	[SerializeField]
	Image musicButtonCross;
	[SerializeField]
	Image sfxButtonCross;
	
	[Header("Continue")]
	[SerializeField]
	GameObject continueMenu;
	[SerializeField]
	GameObject videoButton;
	[SerializeField]
	GameObject finishButton;
	[SerializeField]
	GameObject finishButton2;
	[SerializeField]
	Text kulumutxuText;
	[SerializeField]
	Text kulumutxuCountText;
	[SerializeField]
	GameObject shopPanel;
	
	[Header("Finish")]
	[SerializeField]
	GameObject finishMenu;
	[SerializeField]
	Text finishCoinsText;
	[SerializeField]
	Text finishDistanceText;
	[SerializeField]
	Text finishCurrentCoinText;

	[Header("Shop")]
	[SerializeField]
	Text shopCoinsText;

	[Header("Distance")]
	[SerializeField]
	TextMeshProUGUI distanceCountText;

	[Header("PowerUp")]
	[SerializeField]
	public GameObject sliderPowerUp;

	GameController gameController;
	GuiManager guiManager;
	PlayerDataLogic playerDataLogic;

	/// <summary>
	/// ShowCoins runs here so the counter reads five dim zeros and a bright 0 before any pickup.
	/// coinCountIcon must carry an Animator.
	/// </summary>
	void Awake(){
		if (instance == null) {
			instance = this;
		}else if(instance != this){
			Destroy(gameObject);
		}
		coinAnimator = coinCountIcon.GetComponent<Animator>();

		ShowCoins();
	}

	void Start () {
		// Update and the event handlers read these cached references, so they only work after
		// Start.
		gameController = GameController.instance;
		guiManager = GuiManager.instance;
		playerDataLogic = PlayerDataLogic.instance;

		GuiManager.instance.SetVolumeButtons(musicButtonCross, sfxButtonCross);
	}
	void OnEnable() {
		// Each subscription has a matching removal in OnDisable, so a disabled or destroyed menu
		// stops receiving the static events.
		Coin.OnCoinTrigger += OnCoinTriggered;
		MoveBullring.OnPlayerEnter += OnPlayerEntered;
		MoveBullring.OnPlayerExit += OnPlayerExited;
		HeadMove.OnHeadTrigger += OnHeadTriggered;
		PlayerMovement.OnPlayerDead += OnPlayerDie;
		ResourcesManager.OnCoinsChange += SetGoldText;
		Kulumutxu.OnGetKulumutxu += OnGotKulumutxu;
	}
	void OnDisable() {
		Coin.OnCoinTrigger -= OnCoinTriggered;
		MoveBullring.OnPlayerEnter -= OnPlayerEntered;
		MoveBullring.OnPlayerExit -= OnPlayerExited;
		HeadMove.OnHeadTrigger -= OnHeadTriggered;
		PlayerMovement.OnPlayerDead -= OnPlayerDie;
		ResourcesManager.OnCoinsChange -= SetGoldText;
		Kulumutxu.OnGetKulumutxu -= OnGotKulumutxu;
	}
	void Update () {
		//calculate distance count and show it
		ShowDistance();
	}

	void ShowDistance(){
		// The leading zeros are drawn semi-transparent white and the real digits in the default
		// colour. For example, 1234 shows as three dim zeros then 1234m. Seven or more digits get
		// no padding, because the loop does not run for a count of zero or less.
		string distance = "<#FFFFFF5F>";

		int distanciaAux = (int)gameController.distance;
		int padding = 7 - distanciaAux.ToString().Length;

		//rellenamos con 0's apagados
		for(int i = 0; i < padding; i++){
			distance += "0";
		}

		distance += "</color>" + distanciaAux.ToString() + "m";

		distanceCountText.text = distance;

		
	}
	public void ShowRunnerCountPanel(){
		guiManager.ShowPanel(runnerCountPanel);
	}
	public void HideRunnerCountPanel(){
		guiManager.HidePanel(runnerCountPanel);
	}
	public void PauseGame(){
		Time.timeScale = 0f;

		GuiManager.instance.HidePanel(inGameMenu);
		GuiManager.instance.ShowPanel(pauseMenu);
	}
	public void ResumeGame(){
		GuiManager.instance.HidePanel(pauseMenu);
		GuiManager.instance.ShowPanel(inGameMenu);
	}
	public void ResetLevel(){
		// Pausing or dying sets timeScale to zero, and timeScale carries over to the next scene,
		// so it is restored here before reloading.
		Time.timeScale = 1f;
		OnResetGame();

		// LoadScene takes effect at the end of the frame, so SaveGame afterwards still reads this
		// run's distance.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);

		//apply changes
		SaveGame();
	}
	public void BackHome(){
		Time.timeScale = 1f;

		SceneManager.LoadScene(homeScreen);

		//apply changes
		SaveGame();
	}
	public void ContinueGame(){
		// The cost doubles with each death: deadTimes 1 costs 1, 2 costs 2, 3 costs 4.
		int kulumutxuCost = (int)Mathf.Pow(2, gameController.deadTimes - 1);
		
		// When the player cannot afford a continue, the shop opens instead and play stays frozen.
		// SaveGame runs in both cases.
		if(ResourcesManager.instance.Kulumutxu >= kulumutxuCost){
			ResourcesManager.instance.Kulumutxu -= kulumutxuCost;
			kulumutxuCountText.text = "x" + ResourcesManager.instance.Kulumutxu.ToString();
			OnContinue();
		}else{
			OpenShop();
		}
		
		//apply changes
		SaveGame();
	}
	public void ContinueWatchVideo(){
		// The ad is offered only up to the first death. The ad manager calls OnContinue when the
		// ad completes.
		if(gameController.deadTimes <= 1){
			FenbeTec.AdsManager.Instance.OnAdShowComplete += OnContinue;
			FenbeTec.AdsManager.Instance.ShowRewardedVideoAd();
		}	
	}
	/// <summary>
	/// Shared by paid and ad continues. OnContinueGame is raised for other listeners, the HUD
	/// returns, and removing the ad handler stops a later ad completion from continuing again.
	/// </summary>
	void OnContinue(){
		OnContinueGame();
		
		guiManager.ShowPanel(inGameMenu);
		guiManager.HidePanel(continueMenu);

		StartCoroutine(WaitForContinue());
		
		FenbeTec.AdsManager.Instance.OnAdShowComplete -= OnContinue;

		SaveGame();
	}

	/// <summary>
	/// OnFinishButtonPress fires at once, while the totals and OnFinishGame wait three scaled
	/// seconds in FinishGameDelay.
	/// </summary>
	public void FinishGame(){
		guiManager.HidePanel(continueMenu);
		OnFinishButtonPress();
		SaveGame();
		StartCoroutine("FinishGameDelay");
	}
	void SaveGame(){
		//save new record
		if(playerDataLogic.playerData.recordPlayer < (int)gameController.distance){
			playerDataLogic.playerData.recordPlayer = (int)gameController.distance;
		}

		playerDataLogic.SaveData();
	}
	void OnCoinTriggered(){
		coinCount++;

		ShowCoins();
		
		coinAnimator.SetTrigger("CoinIn");
	}
	void ShowCoins(){
		// Uses the same scheme as distance with six digits: dim orange padding, then full orange
		// digits. For example, 42 coins shows four dim zeros then 42.
		string currentCoins = "<#FFB4005F>";
			
		int padding = 6 - coinCount.ToString().Length;

		//rellenamos con 0's apagados
		for(int i = 0; i < padding; i++){
			currentCoins += "0";
		}

		currentCoins += "</color><#FFB400FF>" + coinCount.ToString() + "</color>";

		coinCountText.text = currentCoins;	
	}
	void OnPlayerEntered(){
		ShowRunnerCountPanel();	
	}
	void OnPlayerExited(){
		HideRunnerCountPanel();
	}
	void OnHeadTriggered(){
		runnerCount++;
		// For example, 7 becomes 00007; counts over five digits show in full.
		runnerCountText.text = (runnerCount.ToString()).PadLeft(5, '0');	
	}
	void OnPlayerDie(){
		guiManager.HidePanel(inGameMenu);

		// If the player can pay, the label offers the cost with [X] replaced by the number.
		// Otherwise it asks the player to buy kulumutxu. Time is frozen only after the continue
		// menu is shown.
		int kulumutxuCost = (int)Mathf.Pow(2, gameController.deadTimes - 1);

		kulumutxuCountText.text = "x" + ResourcesManager.instance.Kulumutxu.ToString();
		
		if(ResourcesManager.instance.Kulumutxu >= kulumutxuCost){
			string useKulumutxuText = LocalizationText.GetText("UseKulumutxu");
			useKulumutxuText = useKulumutxuText.Replace("[X]", kulumutxuCost.ToString());
			kulumutxuText.text = useKulumutxuText;
		}else{
			kulumutxuText.text = LocalizationText.GetText("BuyKulumutxu");
		}

		guiManager.ShowPanel(continueMenu);
		
		Time.timeScale = 0f;
	}
	/// <summary>
	/// Shows the new total for two seconds. That wait uses scaled time, so it does not advance
	/// while timeScale is zero.
	/// </summary>
	void OnGotKulumutxu(){
		kulumutxuPanelText.text = "x" + ResourcesManager.instance.Kulumutxu.ToString();

		guiManager.ShowPanel(kulumutxuPanel);
		StartCoroutine(WaitKulumutxuPanel());
	}
	IEnumerator WaitKulumutxuPanel(){
		yield return new WaitForSeconds(2f);
		HidePanel(kulumutxuPanel);
	}
	IEnumerator FinishGameDelay(){
		// After the delay, shows the saved coin total, the metres run and this run's coins, then
		// freezes time and raises OnFinishGame.
		yield return new WaitForSeconds(3f);

		guiManager.SetResourcesGUIText(finishCoinsText, ResourcesType.Coins);

		int distancia = (int)gameController.distance;
		finishDistanceText.text = distancia.ToString() + "m";

		finishCurrentCoinText.text = coinCount.ToString();

		guiManager.ShowPanel(finishMenu);
		Time.timeScale = 0f;
		OnFinishGame();
	}
	IEnumerator WaitForContinue(){
		// After a continue, hides the continue menu's video and first finish button and shows
		// finishButton2 instead.
		yield return new WaitForSeconds(3f);
		videoButton.SetActive(false);
		finishButton.SetActive(false);
		finishButton2.SetActive(true);
	}
	/// <summary>
	/// Refreshes the shop's coin label whenever ResourcesManager reports a change.
	/// </summary>
	void SetGoldText(){
		guiManager.SetResourcesGUIText(shopCoinsText, ResourcesType.Coins);
	}
	public void OnClickMusic(){
		GuiManager.instance.OnClickMusic();
	}
	public void OnClickSFX(){
		GuiManager.instance.OnClickSFX();
	}
	public void PlaySfxTrack(AudioClip audioClip){
		GuiManager.instance.PlaySfxTrack(audioClip);
	}
	public void OpenShop(){
		GuiManager.instance.ShowPanel(shopPanel);
	}
	public void HidePanel(GameObject panel){
		// Triggers Close on every child animator and refreshes the continue menu's kulumutxu count
		// and prompt. WaitToClosePanel deactivates the panel later.
		Animator[] panelAnimator = panel.GetComponentsInChildren<Animator>();
		foreach(var animatorAux in panelAnimator){
			animatorAux.SetTrigger("Close");
		}

		int kulumutxuCost = (int)Mathf.Pow(2, gameController.deadTimes - 1);

		kulumutxuCountText.text = "x" + ResourcesManager.instance.Kulumutxu.ToString();
		
		if(ResourcesManager.instance.Kulumutxu >= kulumutxuCost){
			string useKulumutxuText = LocalizationText.GetText("UseKulumutxu");
			useKulumutxuText = useKulumutxuText.Replace("[X]", kulumutxuCost.ToString());
			kulumutxuText.text = useKulumutxuText;
		}

		StartCoroutine(WaitToClosePanel(panel));
	}
		
	/// <summary>
	/// Checks once per frame until the first child Animator's base layer is in the Close state,
	/// then deactivates the panel.
	/// </summary>
	IEnumerator WaitToClosePanel(GameObject panel){
		Animator anim;
		AnimatorStateInfo stateInfo;
		do{
			yield return null;
			anim = panel.GetComponentInChildren<Animator>();
			stateInfo = anim.GetCurrentAnimatorStateInfo(0);
		}while(!stateInfo.IsName("Close"));

		panel.SetActive(false);
	}

}

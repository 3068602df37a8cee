/*
 * Drives the main menu. Its methods are button targets that open or close panels, start, shorten
 * or open reward boxes, toggle audio and start the game, and nearly all of them pass the work to
 * the GuiManager singleton along with the panels and widgets assigned in the inspector. Start
 * wires the volume buttons and record text and may show the rating prompt. Update refreshes the
 * box and daily prize state every frame while the menu canvas is active. Player data is saved
 * before the game scene loads and when the gallery closes, and a finished game reloads the current
 * scene.
 */
using FenbeTec;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class MainMenuScreen : MonoBehaviour
{
    public GameObject settingsPanel;
    public string androidMitatoURL;
    public string iOSMitatoURL;
    public GameObject startUnlockBoxPanel;
    public GameObject ReduceTimerBoxPanel;
    public GameObject ReduceDailyBoxPanel;
    public GameObject unlockBoxPanel;
    public GameObject rewardPanel;
    public GameObject missionsPanel;
    public GameObject galleryPanel;
    public GameObject shopPanel;
    public GameObject loadingPanel;
    public GameObject rateMePanel;
    public GameObject flashBox;
    public GameObject flashDailyReward;
    public GameObject rewardSkin;
    public GameObject cross; 
    public GameObject MenuCanvas;
    public Image rewardImage;

    public Button box;
    public Button dailyPrize;
    public Button rewardButton;
    public Button loginButton;
    public Text boxTimer;
    public Text dailyPrizeTimer;
    public string inGameName;
    public Text record;
    public Text rewardQuant;
    public Animator rewardAnimator;
    public Image musicButtonCross;
    public Image sfxButtonCross;

    public Sprite googlePlay;
    public Sprite gameCenter;

    /// <summary>
    /// The rating prompt is suppressed when this PlayerPrefs key holds 1.
    /// </summary>
    private const string KEY_RATEME = "RATE_ME";

    public static event Action OnStartGame = delegate { };

    public void Start()
    {
        GuiManager.instance.SetVolumeButtons(musicButtonCross, sfxButtonCross);
        GuiManager.instance.SetRecordText(record);
        loginButton.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = googlePlay;
        ShowRateMe();
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
        // menu from receiving the finish event.
        InGameMenuScreen.OnFinishGame += OnFinishedGame;
    }

    private void OnDisable()
    {
        InGameMenuScreen.OnFinishGame -= OnFinishedGame;
    }

    public void Update()
    {
        // Checking activeSelf limits the per-frame refresh to times when the canvas is shown, and
        // the null check lets the canvas stay unassigned.
        if (MenuCanvas != null && MenuCanvas.activeSelf == true)
        {
            GuiManager.instance.UpdateBoxStatus(flashBox, box, boxTimer);
            GuiManager.instance.UpdateDailyPrizeStatus(flashDailyReward, dailyPrize, dailyPrizeTimer);
            // The login button follows the guest flag every frame, so it updates after a switch to
            // an authenticated account without any extra call.
            SetSwitchButton(IdentityManager.Instance.IsGuest);
        }
        
    }

    public void ShowSettingsPanel()
    {
        GuiManager.instance.ShowPanel(settingsPanel);
    }

    public void HideSettingsPanel()
    {
        GuiManager.instance.HidePanel(settingsPanel);
    }

    public void ShowStartUnlockPanel()
    {
        GuiManager.instance.ShowPanel(startUnlockBoxPanel);
    }

    public void HideStartUnlockPanel()
    {
        GuiManager.instance.HidePanel(startUnlockBoxPanel);
    }

    public void ShowUnlockBoxPanel()
    {
        GuiManager.instance.ShowPanel(unlockBoxPanel);
    }

    public void HideUnlockBoxPanel()
    {
        GuiManager.instance.HidePanel(unlockBoxPanel);
    }

    public void ShowReduceTimerBoxPanel()
    {
        GuiManager.instance.ShowPanel(ReduceTimerBoxPanel);
    }

    public void HideReduceTimerBoxPanel()
    {
        GuiManager.instance.HidePanel(ReduceTimerBoxPanel);
    }

    public void ShowReduceDailyBoxPanel()
    {
        GuiManager.instance.ShowPanel(ReduceDailyBoxPanel);
    }

    public void HideReduceDailyBoxPanel()
    {
        GuiManager.instance.HidePanel(ReduceDailyBoxPanel);
    }

    public void ShowMissionsPanel()
    {
        GuiManager.instance.ShowPanel(missionsPanel);
    }

    public void HideMissionsPanel()
    {
        GuiManager.instance.HidePanel(missionsPanel);
    }

    public void ShowGalleryPanel()
    {
        GuiManager.instance.ShowPanel(galleryPanel);
    }

    public void HideGalleryPanel()
    {
        GuiManager.instance.HidePanel(galleryPanel);
        // Closing the gallery persists player data, while HideGalleryAndShowShopPanel closes it
        // without saving.
        PlayerDataLogic.instance.SaveData();
    }

    public void ShowShopPanel()
    {
        GuiManager.instance.ShowPanel(shopPanel);
    }

    public void HideShopPanel()
    {
        GuiManager.instance.HidePanel(shopPanel);
    }

    public void HideGalleryAndShowShopPanel()
    {
        GuiManager.instance.HidePanel(galleryPanel);
        GuiManager.instance.ShowPanel(shopPanel);
    }

    public void ShowRateMe()
    {
        // The prompt is considered only for players with a nonzero record who haven't set the
        // rate-me key to 1; GetInt returns 0 when the key is missing.
        if (PlayerDataLogic.instance.playerData.recordPlayer != 0 && PlayerPrefs.GetInt(KEY_RATEME) != 1)
        {
            // Integer Range(0, 100) yields 0 to 99, so only 76 to 99 pass the check, a 24 in 100
            // chance of showing the panel each time this runs.
            int random = UnityEngine.Random.Range(0, 100);
            if (random > 75)
            {
                GuiManager.instance.ShowPanel(rateMePanel);
            }
        }
    }

    public void HideRateMe()
    {
        GuiManager.instance.HidePanel(rateMePanel);
    }

    public void PlaySfxTrack(AudioClip audioClip)
    {
        GuiManager.instance.PlaySfxTrack(audioClip);
    }

    public void GoToMelvinexShop()
    {
        Application.OpenURL("http://www.partner-shop.example");
    }

    public void GoToMitatoWebsite()
    {
        Application.OpenURL(androidMitatoURL);
    }

    /// <summary>
    /// These hooks unlock a random runner or grant a box directly through GameLogic.
    /// </summary>
    public void UnlockRandomCharacterCheat()
    {
        GameLogic.instance.UnlockRandomRunner();
    }

    public void ObtainBoxCheat()
    {
        GameLogic.instance.ObtainBox();
    }

    public void OnClickBox()
    {
        // Box and daily prize clicks share the reward panel, animator and button. They differ in
        // the reduce-timer panel passed and in the extra "box" tag sent for the box.
        GuiManager.instance.OnClickBox(rewardPanel, rewardAnimator, rewardButton, ReduceTimerBoxPanel, "box");
    }

    public void OnClickDailyPrize()
    {
        GuiManager.instance.OnClickDailyPrize(rewardPanel, rewardAnimator, rewardButton, ReduceDailyBoxPanel);
    }

    public void OpenBox()
    {
        GuiManager.instance.OpenBoxAndReclaimReward(rewardSkin, rewardPanel, rewardAnimator, rewardButton, rewardImage, rewardQuant);
    }

    public void ShowVideo()
    {
        GuiManager.instance.ShowVideo();
    }

    public void LoadPriledexAdsTestScene()
    {
        GuiManager.instance.LoadPriledexAdsTestScene();
    }

    public void StartUnlockBox()
    {
        GuiManager.instance.StartCountDownTimerBox(startUnlockBoxPanel);
    }

    public void ReduceUnlockTimeBox()
    {
        GuiManager.instance.ReduceUnlockTimeBox(ReduceTimerBoxPanel);
    }

    public void ReduceUnlockDailyBox()
    {
        GuiManager.instance.ReduceUnlockDailyBox(ReduceDailyBoxPanel);
    }

    public void OnClickMusic()
    {
        GuiManager.instance.OnClickMusic();
    }

    public void OnClickSFX()
    {
        GuiManager.instance.OnClickSFX();
    }

    public void SetSwitchButton(bool IsGuest)
    {
        // A guest sees the cross and an enabled login button; an authenticated player gets
        // neither, so the button can't be pressed again.
        if (IsGuest)
        {
            cross.SetActive(true);
            loginButton.interactable = true;
        }
        else
        {
            cross.SetActive(false);
            loginButton.interactable = false;
        }
    }

    public void SwitchToAuth()
    {
        GuiManager.instance.SwitchToAuth(loadingPanel);
    }

    public void InitGame()
    {
        PlayerDataLogic.instance.SaveData();
        SceneManager.LoadScene(inGameName);
    }

    private void OnFinishedGame()
    {
        // Reloading the active scene resets the menu and runs Start again, which may show the
        // rating prompt again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

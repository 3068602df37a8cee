/*
 * Acts as one persistent UI controller that scene buttons call into. It mutes music and effects
 * through mixer parameters, plays effects from a pool of audio sources, and opens or closes panels
 * by firing animator triggers. Box and daily-prize buttons read countdowns from
 * GameLogic.instance, show them as hh:mm:ss, and then either offer to cut the wait or open the
 * reward panel. Opening the reward panel stores the reward type in actualRewardType, which
 * OpenBoxAndReclaimReward later uses to claim and show the reward, save data and close the panel
 * after the box animation. Account switching shows a loading panel until IdentityManager reports
 * success or failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

using FenbeTec;

public class GuiManager : MonoBehaviour
{
    /// <summary>
    /// OnSelectedCharacter raises this after it changes the selected runner.
    /// </summary>
    public delegate void GuiAction();
    public static event GuiAction OnGalleryChange;

    /// <summary>
    /// Each starts with an empty delegate, so OnBoxOpen() and OnChangeSkin() can be invoked even
    /// when nothing has subscribed.
    /// </summary>
    public static event Action OnBoxOpen = delegate { };
    public static event Action OnChangeSkin = delegate { };

    /// <summary>
    /// Set by the first GuiManager to wake; any later copy destroys its own GameObject in Awake.
    /// </summary>
    public static GuiManager instance;

    public int speedFlashRotate;
    public AudioMixer audioMixer;
    public AudioMixerGroup sfxGroup;
    public AudioSource musicAudioSource;
    /// <summary>
    /// Pool reused by PlaySfxTrack; it grows by one source whenever every source in it is busy.
    /// </summary>
    public List<AudioSource> sfxAudioSource;

    public Sprite coinImage;
    public Sprite kulumutxuImage;

    /// <summary>
    /// Cached by SetVolumeButtons so the click handlers can redraw the cross icons without being
    /// passed them again.
    /// </summary>
    private Image m_MusicButtonCross;
    private Image m_SfxButtonCross;

    /// <summary>
    /// Set by OpenRewardPanel and read by OpenBoxAndReclaimReward to choose which GameLogic claim
    /// runs; the handled values are dailyPrize, box, superhero and celebrity.
    /// </summary>
    public string actualRewardType;

    /// <summary>
    /// Shown by SwitchToAuth and hidden by DisableLoadingPanel when the account switch ends.
    /// </summary>
    private GameObject currentLoadingPanel;
    private List<GameObject> portraitsList = new List<GameObject>();
    public GameObject portraitPrefab;
    public Sprite lockedBox;
    public Sprite unlockedBox;

    private void Awake()
    {
        if (instance == null) instance = this;
        else if (instance != this) Destroy(gameObject);

        DontDestroyOnLoad(this);
    }

    public void Start()
    {
        musicAudioSource.Play();
    }

    /// <summary>
    /// Muted means the exposed MusicVolume parameter is exactly -80 dB, the mixer's lowest level,
    /// and setting false writes 0 dB. If the parameter can't be read, the getter reports unmuted.
    /// </summary>
    public bool MuteMusic
    {
        get
        {
            float value;
            if (audioMixer.GetFloat("MusicVolume", out value))
            {
                return value == -80f ? true : false;
            }
            return false;
        }
        set
        {
            if (value) audioMixer.SetFloat("MusicVolume", -80f);
            else audioMixer.SetFloat("MusicVolume", 0f);
        }
    }

    /// <summary>
    /// Same rule as MuteMusic, applied to the exposed SFXVolume parameter.
    /// </summary>
    public bool MuteSFX
    {
        get
        {
            float value;
            if (audioMixer.GetFloat("SFXVolume", out value))
            {
                return value == -80f ? true : false;
            }
            return false;
        }
        set
        {
            if (value) audioMixer.SetFloat("SFXVolume", -80f);
            else audioMixer.SetFloat("SFXVolume", 0f);
        }
    }

    /// <summary>
    /// Counterpart of HidePanel: the panel's Animators need an Open trigger here and a Close
    /// trigger there.
    /// </summary>
    public void ShowPanel(GameObject panel)
    {
        Animator[] animators = panel.GetComponentsInChildren<Animator>();
        foreach (Animator animator in animators)
        {
            animator.SetTrigger("Open");
        }
        panel.SetActive(true);
    }

    /// <summary>
    /// The panel stays active after Close fires, and WaitToClosePanel deactivates it later, so the
    /// closing animation can play.
    /// </summary>
    public void HidePanel(GameObject panel)
    {
        Animator[] animators = panel.GetComponentsInChildren<Animator>();
        foreach (Animator animator in animators)
        {
            animator.SetTrigger("Close");
        }
        StartCoroutine(WaitToClosePanel(panel));
    }

    /// <summary>
    /// Polls the first Animator under the panel once per frame and deactivates the panel only when
    /// base layer 0 is in a state named Close. It then sets Time.timeScale back to 1, so time runs
    /// at normal speed after any panel closes.
    /// </summary>
    IEnumerator WaitToClosePanel(GameObject panel)
    {
        AnimatorStateInfo stateInfo;
        do
        {
            // Yields before the first check so the Animator gets a frame to act on the Close
            // trigger.
            yield return null;
            stateInfo = panel.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0);
        } while (stateInfo.IsName("Close") == false);

        panel.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Colours the chosen button green and the other white, then stores language code ES or EN in
    /// LocalizationText.
    /// </summary>
    public void SwitchLanguage(Button spanishButton, Button englishButton, bool selectedSpanish)
    {
        if (selectedSpanish)
        {
            spanishButton.image.color = Color.green;
            englishButton.image.color = Color.white;
            LocalizationText.SetLanguage("ES");
        }
        else
        {
            englishButton.image.color = Color.green;
            spanishButton.image.color = Color.white;
            LocalizationText.SetLanguage("EN");
        }
    }

    /// <summary>
    /// Redraws the highlight from the stored language; any code other than ES highlights English.
    /// </summary>
    public void SetLanguageButtons (Button spanishButton, Button englishButton)
    {
        if (LocalizationText.GetLanguage() == "ES")
        {
            spanishButton.image.color = Color.green;
            englishButton.image.color = Color.white;
        }
        else
        {
            englishButton.image.color = Color.green;
            spanishButton.image.color = Color.white;
        }
    }

    /// <summary>
    /// Reuses the first pooled source that is not playing. If all are busy, it adds a source routed
    /// to sfxGroup, so the SFXVolume mute applies to it, and keeps it in the pool. For example,
    /// three busy sources produce a fourth, which later calls can reuse.
    /// </summary>
    public void PlaySfxTrack(AudioClip audioClip)
    {
        for (int i = 0; i < sfxAudioSource.Count; i++)
        {
            if (!sfxAudioSource[i].isPlaying)
            {
                sfxAudioSource[i].clip = audioClip;
                sfxAudioSource[i].Play();
                return;
            }
        }
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = audioClip;
        audioSource.outputAudioMixerGroup = sfxGroup;
        audioSource.Play();
        sfxAudioSource.Add(audioSource);
    }

    /// <summary>
    /// Only Shop and Character map to scenes; any other Screens value does nothing.
    /// </summary>
    public void LoadScreen(Screens screenType)
    {
        switch (screenType)
        {
            case Screens.Shop:
                SceneManager.LoadScene("Shop");
                break;
            case Screens.Character:
                SceneManager.LoadScene("Character");
                break;
        }
    }

    /// <summary>
    /// Pairs entries by index, so resources needs at least as many entries as text.
    /// </summary>
    public void SetResourcesGUIText(List<Text> text, List<ResourcesType> resources)
    {
        for (int i = 0; i < text.Count; i++)
        {
            SetResourcesGUIText(text[i], resources[i]);
        }
    }

    public void SetResourcesGUIText(Text text, ResourcesType resources)
    {
        // A null Text is skipped, so a list may leave slots empty.
        if (text != null)
        {
            text.text = ResourcesManager.instance.GetResourceValue(resources).ToString();
        }
    }

    public void OnSelectedCharacter(string selectedId)
    {
        // The selection changes first, so OnGalleryChange handlers see the new runner.
        LibraryRunners.instance.SetSelectedRunner(selectedId);
        OnGalleryChange();
    }

    /// <summary>
    /// The box shows only while GameLogic has one. At zero or below, the flash shows and the label
    /// reads the localized Reclaim text; otherwise it shows the remaining seconds.
    /// </summary>
    public void UpdateBoxStatus(GameObject flash, Button box, Text timerText)
    {
        if (GameLogic.instance.hasBox)
        {
            if (!box.gameObject.activeSelf) box.gameObject.SetActive(true);

            if (GameLogic.instance.timerBox <= 0)
            {
                flash.SetActive(true);
                timerText.text = LocalizationText.GetText("Reclaim");
            }
            else
            {
                flash.SetActive(false);
                // Hours are not wrapped. For example, 3725 gives 1, 62 % 60 = 2 and 5, so
                // 01:02:05, while 90000 gives 25:00:00.
                int hour = (int)(GameLogic.instance.timerBox / 3600);
                int min = (int)(GameLogic.instance.timerBox / 60 % 60);
                int sec = (int)(GameLogic.instance.timerBox % 60);

                timerText.text = hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
            }
        }
        else
        {
            // Flash and box are hidden only if the box is visible, so an already hidden box is
            // left alone.
            if (box.gameObject.activeSelf)
            {
                flash.SetActive(false);
                box.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses the same hh:mm:ss format as the box timer; when the prize is ready, it also makes the
    /// button interactable.
    /// </summary>
    public void UpdateDailyPrizeStatus(GameObject flash, Button dailyPrize, Text timerText)
    {
        if (GameLogic.instance.timerDailyReward <= 0)
        {
            flash.SetActive(true);
            dailyPrize.interactable = true;
            timerText.text = LocalizationText.GetText("Reclaim");
        }
        else
        {
            flash.SetActive(false);
            int hour = (int)(GameLogic.instance.timerDailyReward / 3600);
            int min = (int)(GameLogic.instance.timerDailyReward / 60 % 60);
            int sec = (int)(GameLogic.instance.timerDailyReward % 60);

            timerText.text = hour.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00");
        }
    }

    /// <summary>
    /// A running countdown opens the panel that offers to cut the wait; otherwise the reward panel
    /// opens for rewardType.
    /// </summary>
    public void OnClickBox(GameObject rewardPanel, Animator rewardBox, Button button, GameObject reduceTimerBoxPanel, string rewardType)
    {
        if (GameLogic.instance.timerBox > 0)
        {
            instance.ShowPanel(reduceTimerBoxPanel);
        }
        else if (GameLogic.instance.timerBox <= 0)
        {
            OpenRewardPanel(rewardType, rewardPanel, rewardBox, button);
        }
    }

    /// <summary>
    /// Same as OnClickBox, but the reward type is always dailyPrize.
    /// </summary>
    public void OnClickDailyPrize(GameObject rewardPanel, Animator rewardBox, Button button, GameObject reduceDailyBoxPanel)
    {
        if (GameLogic.instance.timerDailyReward > 0)
        {
            instance.ShowPanel(reduceDailyBoxPanel);
        }
        else if (GameLogic.instance.timerDailyReward <= 0)
        {
            OpenRewardPanel("dailyPrize", rewardPanel, rewardBox, button);
        }
    }

    /// <summary>
    /// Resets the box animation and enables the open button; the stored type decides what the next
    /// OpenBoxAndReclaimReward claims.
    /// </summary>
    public void OpenRewardPanel(string rewardType, GameObject rewardPanel, Animator rewardBox, Button button)
    {
        rewardPanel.SetActive(true);
        rewardBox.SetTrigger("Reset");
        button.interactable = true;
        actualRewardType = rewardType;
    }

    /// <summary>
    /// Must follow OpenRewardPanel, which set actualRewardType. It claims through GameLogic, shows
    /// a runner skin or an icon with an amount, saves player data and then closes the panel after a
    /// delay.
    /// </summary>
    public void OpenBoxAndReclaimReward(GameObject rewardSkin, GameObject panel, Animator rewardBox, Button button, Image rewardIcon, Text quant)
    {
        // Clears any pending Reset so it can't compete with Open; disabling the button blocks a
        // second claim while the panel is up.
        rewardBox.ResetTrigger("Reset");
        rewardBox.SetTrigger("Open");
        button.interactable = false;

        // Reads the length of the state playing at this moment, which may still be the one before
        // Open takes effect, and adds three seconds to show the reward. For example, a 1.5 s clip
        // gives 4.5 s.
        float waitTime = rewardBox.GetCurrentAnimatorStateInfo(0).length + 3f;

        Reward reward = null;
        switch (actualRewardType)
        {
            case "dailyPrize":
                reward = GameLogic.instance.ReclaimDailyPrize();
                break;
            case "box":
                reward = GameLogic.instance.ReclaimBox();
                break;
            case "superhero":
                reward = GameLogic.instance.ReclaimSuperheroBox();
                break;
            case "celebrity":
                reward = GameLogic.instance.ReclaimCelebrityBox();
                break;
        }

        // The three skin types share one path: show the runner's skeleton and hide the icon and
        // the amount row. Coins and kulumutxu hide the skin and show their sprite with the
        // quantity, so 50 gives x50.
        switch (reward.rewardType)
        {
            case RewardType.classic:
                rewardSkin.SetActive(true);
                ChangeSkin(rewardSkin.GetComponent<SkeletonGraphic>(), reward.id);
                rewardIcon.enabled = false;
                quant.transform.parent.gameObject.SetActive(false);
                break;
            case RewardType.celebrity:
                rewardSkin.SetActive(true);
                ChangeSkin(rewardSkin.GetComponent<SkeletonGraphic>(), reward.id);
                rewardIcon.enabled = false;
                quant.transform.parent.gameObject.SetActive(false);
                break;
            case RewardType.superhero:
                rewardSkin.SetActive(true);
                ChangeSkin(rewardSkin.GetComponent<SkeletonGraphic>(), reward.id);
                rewardIcon.enabled = false;
                quant.transform.parent.gameObject.SetActive(false);
                break;
            case RewardType.coins:
                rewardSkin.SetActive(false);
                rewardIcon.enabled = true;
                rewardIcon.sprite = coinImage;
                quant.transform.parent.gameObject.SetActive(true);
                quant.text = "x" + reward.quantity.ToString();
                break;
            case RewardType.kulumutxu:
                rewardSkin.SetActive(false);
                rewardIcon.enabled = true;
                rewardIcon.sprite = kulumutxuImage;
                quant.transform.parent.gameObject.SetActive(true);
                quant.text = "x" + reward.quantity.ToString();
                break;
        }

        // Saving runs right after the claim, before the closing delay starts.
        PlayerDataLogic.instance.SaveData();

        // CloseRewardPanel raises OnBoxOpen only after waitTime, once the panel is hidden.
        StartCoroutine(CloseRewardPanel(waitTime, panel));
    }

    /// <summary>
    /// Copies the SkeletonDataAsset from the runner's SkeletonAnimation into this SkeletonGraphic,
    /// then clears and reinitialises it so a new skeleton is built from that data. Turning the
    /// GameObject off and on reruns its disable and enable callbacks. OnChangeSkin fires even when
    /// skeleton is null.
    /// </summary>
    public void ChangeSkin(SkeletonGraphic skeleton, string id)
    {
        if (skeleton != null)
        {
            skeleton.skeletonDataAsset = LibraryRunners.instance.GetRunner(id).skin.GetComponent<SkeletonAnimation>().skeletonDataAsset;
            skeleton.Clear();
            skeleton.Initialize(true);
            skeleton.gameObject.SetActive(false);
            skeleton.gameObject.SetActive(true);
        }
        OnChangeSkin();
    }

    IEnumerator CloseRewardPanel(float waitTime, GameObject panel)
    {
        yield return new WaitForSeconds(waitTime);
        panel.SetActive(false);
        OnBoxOpen();
    }

    /// <summary>
    /// Only hides the given panel.
    /// </summary>
    public void StartCountDownTimerBox(GameObject panel)
    {
        panel.SetActive(false);
    }

    public void ShowVideo()
    {
        AdsManager.Instance.ShowRewardedVideoAd();
    }

    public void ShowInsterstial()
    {
        AdsManager.Instance.ShowAvailableInterstitial();
    }

    public void HideBanner()
    {
        AdsManager.Instance.HideBanner();
    }

    public void ShowBanner()
    {
        AdsManager.Instance.ShowAvailableBanner();
    }

    public void LoadPriledexAdsTestScene()
    {
        SceneManager.LoadScene("PriledexAdsTest");
    }

    /// <summary>
    /// GameLogic cuts the wait first, then the offer panel closes through its Close animation.
    /// </summary>
    public void ReduceUnlockTimeBox(GameObject panel)
    {
        GameLogic.instance.ReduceUnlockTimeBox();
        HidePanel(panel);
    }

    public void ReduceUnlockDailyBox(GameObject panel)
    {
        GameLogic.instance.ReduceUnlockDailyBox();
        HidePanel(panel);
    }


    /// <summary>
    /// Caches both cross images for the click handlers and shows each cross only while its channel
    /// is muted.
    /// </summary>
    public void SetVolumeButtons(Image musicButtonCross, Image sfxButtonCross)
    {
        m_MusicButtonCross = musicButtonCross;
        m_SfxButtonCross = sfxButtonCross;

        if (MuteMusic) musicButtonCross.enabled = true;
        else musicButtonCross.enabled = false;

        if (MuteSFX) sfxButtonCross.enabled = true;
        else sfxButtonCross.enabled = false;
    }

    /// <summary>
    /// Flips the mute and redraws from the cached images, so SetVolumeButtons must have run first.
    /// </summary>
    public void OnClickMusic()
    {
        if (MuteMusic) MuteMusic = false;
        else MuteMusic = true;

        SetVolumeButtons(m_MusicButtonCross, m_SfxButtonCross);
    }

    public void OnClickSFX()
    {
        if (MuteSFX) MuteSFX = false;
        else MuteSFX = true;

        SetVolumeButtons(m_MusicButtonCross, m_SfxButtonCross);
    }

    /// <summary>
    /// For example, a record of 1200 shows the localized label followed by ": 1200mts.".
    /// </summary>
    public void SetRecordText(Text record)
    {
        record.text = LocalizationText.GetText("Record") + ": " + GameLogic.instance.recordPlayer + "mts.";
    }

    /// <summary>
    /// Subscribes the hide handler to both outcomes before starting the switch, so the loading
    /// panel closes whether the switch succeeds or fails.
    /// </summary>
    public void SwitchToAuth(GameObject loadingPanel)
    {
        IdentityManager.Instance.OnSwitchComplete += DisableLoadingPanel;
        IdentityManager.Instance.OnSwitchFail += DisableLoadingPanel;

        loadingPanel.SetActive(true);
        currentLoadingPanel = loadingPanel;
        GameLogic.instance.OnSwitchToAuthClicked();
    }

    /// <summary>
    /// Both overloads remove themselves from both events, so handlers don't pile up over repeated
    /// switches, and both hide the panel stored by SwitchToAuth.
    /// </summary>
    public void DisableLoadingPanel(string error)
    {
        IdentityManager.Instance.OnSwitchComplete -= DisableLoadingPanel;
        IdentityManager.Instance.OnSwitchFail -= DisableLoadingPanel;
        currentLoadingPanel.SetActive(false);
    }

    public void DisableLoadingPanel(object data)
    {
        IdentityManager.Instance.OnSwitchComplete -= DisableLoadingPanel;
        IdentityManager.Instance.OnSwitchFail -= DisableLoadingPanel;
        currentLoadingPanel.SetActive(false);
    }
}

/*
 * Drives a shop screen: choosing a section shows its content page, highlights its tab and rebuilds
 * a row of indicator points, tapping an item highlights it and shows a localized description, and
 * purchase handlers change counts held by ResourcesManager and then save player data. Section
 * changes go through the CurrentShopSection setter, which remembers the previous section so it can
 * be restored. Coin packs add coins directly, while item packs first deduct coins. Box packs run a
 * coroutine that opens one reward panel per box and waits for GuiManager's box-open event between
 * them. Enabling the panel resets it to the coins section and subscribes to coin and box events,
 * and disabling removes both subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ShopPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Start by the first instance, and a later copy destroys its own GameObject. Because it
    /// is set in Start rather than earlier, it is still null while the first OnEnable runs.
    /// </summary>
    public static ShopPanel instance;
    public Text goldCurrentShop;
    /// <summary>
    /// Indexed by the int value of ShopSection, so its order must follow that enum; iconsShop is
    /// indexed the same way.
    /// </summary>
    public List<GameObject> contents;
    /// <summary>
    /// One indicator prefab per section, picked by the section index passed to SetPointsPosition.
    /// </summary>
    public List<GameObject> pointsPrefabList;
    /// <summary>
    /// Holds one indicator per active child of the shown page, in child order, and
    /// UpdateSelectedAnimation walks both in step.
    /// </summary>
    public List<GameObject> positionPointsList;
    /// <summary>
    /// ShowDescriptionPanel reads indices 0 to 7, so at least eight sprites are needed.
    /// </summary>
    public List<Sprite> imageIcons;
    private ShopSection currentShopSection;
    /// <summary>
    /// The section that was active before the last change through the setter; HideLeaveGamePanel
    /// returns to it.
    /// </summary>
    private ShopSection prevShopSection;
    public SkeletonGraphic selectedSkin;
    public ScrollRect scrollView;
    public GameObject leaveGamePanel;
    public GameObject descriptionPanel;
    public GameObject positionPanel;
    public Image descriptionImage;
    public Text descriptionText;

    public GameObject rewardPanel;
    public Animator rewardAnimator;
    public Button rewardButton;
    /// <summary>
    /// Set by OnBoxOpened and cleared by CloseRewardPanel after each wait, so each reward panel
    /// needs its own box-open event.
    /// </summary>
    private bool boxOpen = false;
    /// <summary>
    /// Raised once after a whole box pack has been opened, and the empty delegate lets it be raised
    /// when nothing is subscribed.
    /// </summary>
    public static event System.Action OnBoxOpen = delegate { };

    public List<Animator> iconsShop = new List<Animator>();

    /********************Init Panel***************************/
    public ShopSection CurrentShopSection
    {
        get
        {
            return currentShopSection;
        }
        set
        {
            // Order matters here: prevShopSection takes the old value before it is overwritten,
            // and only then are the icons and the page refreshed for the new value.
            prevShopSection = currentShopSection;
            currentShopSection = value;
            SetIconShops();
            SetContents(currentShopSection);
        }
    }

    public void Start()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        SetGoldText();

        // Keeps the gold label in step with later coin changes, and OnDisable removes the handler
        // so a hidden panel is not updated.
        ResourcesManager.OnCoinsChange += SetGoldText;

        // Opening the shop always lands on coins, and the setter also stores the section that was
        // shown last time as prevShopSection.
        CurrentShopSection = ShopSection.Coins;

        GuiManager.instance.ChangeSkin(selectedSkin, LibraryRunners.instance.GetSelectedRunner().nameId);
        // The skin preview is shown and the description hidden, which reverses what
        // ShowDescriptionPanel does.
        selectedSkin.transform.parent.gameObject.SetActive(true);

        descriptionPanel.SetActive(false);

        GuiManager.OnBoxOpen += OnBoxOpened;
    }

    public void OnDisable()
    {
        ResourcesManager.OnCoinsChange -= SetGoldText;
        GuiManager.OnBoxOpen -= OnBoxOpened;
    }

    /******************Set Objects*************************/
    private void SetGoldText()
    {
        GuiManager.instance.SetResourcesGUIText(goldCurrentShop, ResourcesType.Coins);
    }

    private void SetIconShops()
    {
        // Only the icon whose index equals the section's int value gets Selected true; if that
        // value is past the end of the list, every icon is cleared.
        for (int i = 0; i < iconsShop.Count; i++)
        {
            if (i == (int)currentShopSection)
            {
                iconsShop[i].SetBool("Selected", true);
            }
            else
            {
                iconsShop[i].SetBool("Selected", false);
            }
        }
    }

    public void SetContents()
    {
        SetContents(currentShopSection);
    }

    private void SetContents(ShopSection shopSection)
    {
        // For Shirts the method returns at once, so the page, scroll content and indicator points
        // of the previous section stay as they are.
        if (shopSection == ShopSection.Shirts) {
            return;
        }

        // Only the page at the section's index stays active; it becomes the scroll view's content,
        // gets fresh indicators, and then every item is deselected by passing null.
        for (int i = 0; i < contents.Count; i++)
        {
            if (i == (int)currentShopSection)
            {
                contents[i].SetActive(true);
                scrollView.content = contents[i].GetComponent<RectTransform>();
                SetPointsPosition(contents[i], i);
                UpdateSelectedAnimation(null);
            }
            else
            {
                contents[i].SetActive(false);
            }
        }
    }

    public void SetPointsPosition(GameObject content, int index)
    {
        foreach (GameObject point in positionPointsList)
        {
            // Destroy takes effect only at the end of the frame, so the list is cleared right away
            // and later code does not index the old points.
            Destroy(point);
        }
        positionPointsList.Clear();

        foreach (Transform child in content.transform)
        {
            // Only active children get a point, matching the children that UpdateSelectedAnimation
            // counts, so inactive items neither show a point nor shift the indices.
            if (child.gameObject.active)
            {
                GameObject point = Instantiate(pointsPrefabList[index], positionPanel.transform);
                positionPointsList.Add(point);
            }
        }
    }

    /****************** Animations *************************/

    private void UpdateSelectedAnimation(GameObject selectedObject)
    {
        // The current section's index must lie within contents, because currentContent is
        // dereferenced below.
        GameObject currentContent = null;
        for (int i = 0; i < contents.Count; i++)
        {
            if (i == (int)currentShopSection)
            {
                currentContent = contents[i];
            }
        }

        // pointIterator advances only on active children, so the nth active child maps to
        // positionPointsList[n]. For example, children A (active), B (inactive) and C (active) map
        // to points 0 and 1. With selectedObject null, every item is deselected and every point is
        // dimmed to half alpha.
        int pointIterator = 0;
        foreach (Transform child in currentContent.transform)
        {
            if (child.gameObject.active)
            {
                if (child.gameObject != selectedObject)
                {
                    child.gameObject.GetComponent<Animator>().SetBool("Selected", false);
                    positionPointsList[pointIterator].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                } else
                {
                    child.gameObject.GetComponent<Animator>().SetBool("Selected", true);
                    positionPointsList[pointIterator].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                }
                pointIterator++;
            }
        }
    }

    /**************OnClick**********************/

    public void SelectSection(int i)
    {
        // The int from the UI is cast straight to ShopSection and then indexes contents and
        // iconsShop, so button values must match those lists.
        CurrentShopSection = (ShopSection)i;
    }

    public void ShowLeaveGamePanel()
    {
        GuiManager.instance.ShowPanel(leaveGamePanel);
    }
    public void HideLeaveGamePanel()
    {
        GuiManager.instance.HidePanel(leaveGamePanel);
        // Returns to the section stored before the last setter call, and the setter then stores
        // the section being left as the new previous one.
        CurrentShopSection = prevShopSection;
    }

    public void GoToMelvinexShop()
    {
        Application.OpenURL("http://www.galvezo.com");
    }

    public void ShowDescriptionCoin(GameObject button)
    {
        // Highlights the tapped button and dims the other points before showing its description;
        // the other ShowDescription handlers do the same for their own type.
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.Coins);
    }

    public void ShowDescriptionKulu(GameObject button)
    {
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.Kulu);
    }

    public void ShowDescriptionMagnet(GameObject button)
    {
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.Magnet);
    }

    public void ShowDescriptionShield(GameObject button)
    {
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.Shield);
    }

    public void ShowDescriptionSprint(GameObject button)
    {
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.Sprint);
    }

    public void ShowDescriptionWhistle(GameObject button)
    {
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.Whistle);
    }

    public void ShowDescriptionSuperheroBox(GameObject button)
    {
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.SuperheroBoxes);
    }

    public void ShowDescriptionCelebrityBox(GameObject button)
    {
        UpdateSelectedAnimation(button);
        ShowDescriptionPanel(ResourcesType.CelebritiesBoxes);
    }

    public void ShowDescriptionPanel(ResourcesType objectType)
    {
        // Hides the skin preview while the description is shown, and OnEnable shows the preview
        // again.
        selectedSkin.transform.parent.gameObject.SetActive(false);
        descriptionPanel.SetActive(true);

        // A type with no case leaves the previous sprite and text in place but still opens the
        // panel.
        switch (objectType)
        {
            case ResourcesType.Coins:
                descriptionImage.sprite = imageIcons[0];
                descriptionText.text = LocalizationText.GetText("CoinDescription");
            break;
            case ResourcesType.Kulu:
                descriptionImage.sprite = imageIcons[1];
                descriptionText.text = LocalizationText.GetText("KulumutxuDescription");
            break;
            case ResourcesType.Magnet:
                descriptionImage.sprite = imageIcons[2];
                descriptionText.text = LocalizationText.GetText("MagnetDescription");
            break;
            case ResourcesType.Shield:
                descriptionImage.sprite = imageIcons[3];
                descriptionText.text = LocalizationText.GetText("ShieldDescription");
            break;
            case ResourcesType.Sprint:
                descriptionImage.sprite = imageIcons[4];
                descriptionText.text = LocalizationText.GetText("SprintDescription");
            break;
            case ResourcesType.Whistle:
                // Whistle uses sprite 7 while the boxes use 5 and 6, so imageIcons is not in the
                // order of these cases.
                descriptionImage.sprite = imageIcons[7];
                descriptionText.text = LocalizationText.GetText("WhistleDescription");
            break;
            case ResourcesType.CelebritiesBoxes:
                descriptionImage.sprite = imageIcons[5];
                descriptionText.text = LocalizationText.GetText("CelebrityDescription");
            break;
            case ResourcesType.SuperheroBoxes:
                descriptionImage.sprite = imageIcons[6];
                descriptionText.text = LocalizationText.GetText("SuperheroBoxDescription");
            break;
        }
    }

    public void PurchaseCoinsPackVideo()
    {
        // The handler is attached before the ad is shown so that the completion event reaches it;
        // the handler detaches itself after granting 100 coins, so each completion pays once.
        FenbeTec.AdsManager.Instance.OnAdShowComplete += PurcharseCoinsWithVideo;
        FenbeTec.AdsManager.Instance.ShowRewardedVideoAd();
    }

    private void PurcharseCoinsWithVideo()
    {
        PurchaseCoins(100);
        FenbeTec.AdsManager.Instance.OnAdShowComplete -= PurcharseCoinsWithVideo;
    }

    public void PurchaseCoinsPack1()
    {
        PurchaseCoins(500);
    }

    public void PurchaseCoinsPack2()
    {
        PurchaseCoins(1000);
    }

    public void PurchaseCoinsPack3()
    {
        PurchaseCoins(5000);
    }

    public void PurchaseSuperheroBoxPack1()
    {
        PurchaseSuperheroBox(1);
    }

    public void PurchaseSuperheroBoxPack2()
    {
        PurchaseSuperheroBox(3);
    }

    public void PurchaseSuperheroBoxPack3()
    {
        PurchaseSuperheroBox(5);
    }

    public void PurchaseCelebrityBoxPack1()
    {
        PurchaseCelebrityBox(1);
    }

    public void PurchaseCelebrityBoxPack2()
    {
        PurchaseCelebrityBox(3);
    }

    public void PurchaseCelebrityBoxPack3()
    {
        PurchaseCelebrityBox(5);
    }

    private void PurchaseCoins(int quant)
    {
        // Adds coins with no cost check and saves at once; the video and pack handlers differ only
        // in the amount (100, 500, 1000, 5000).
        ResourcesManager.instance.Coins += quant;
        PlayerDataLogic.instance.SaveData();
    }

    private void PurchaseSuperheroBox(int quant)
    {
        print(quant);
        ResourcesManager.instance.SuperheroBoxes += quant;
        // StartCoroutine runs the coroutine up to its first wait before returning, so the boxes
        // are added and the first reward panel is already open by the time SaveData runs.
        StartCoroutine(CloseRewardPanel(quant, "superhero"));
        PlayerDataLogic.instance.SaveData();
    }

    private void PurchaseCelebrityBox(int quant)
    {
        ResourcesManager.instance.CelebrityBoxes += quant;
        StartCoroutine(CloseRewardPanel(quant, "celebrity"));
        PlayerDataLogic.instance.SaveData();
    }

    IEnumerator CloseRewardPanel(int quant, string rewardType)
    {
        // Opens one reward panel per box. For quant 3, the panel opens, the coroutine waits for a
        // box-open event and resets the flag, and this repeats twice more before OnBoxOpen fires
        // once.
        for (int i = 0; i < quant; i++)
        {
            GuiManager.instance.OpenRewardPanel(rewardType, rewardPanel, rewardAnimator, rewardButton);
            // Deactivating this GameObject stops the coroutine, and OnDisable also detaches
            // OnBoxOpened, so the remaining panels and the final event do not happen.
            yield return new WaitUntil(() => boxOpen);
            // Clearing the flag right after the wait makes the next pass wait for a new event
            // instead of going straight through.
            boxOpen = false;
        }

        OnBoxOpen();
    }

    private void OnBoxOpened()
    {
        boxOpen = true;
    }

    public void PurchaseKuluPackVideo()
    {
        FenbeTec.AdsManager.Instance.OnAdShowComplete += PurcharseKulumutxuWithVideo;
        FenbeTec.AdsManager.Instance.ShowRewardedVideoAd();
    }

    private void PurcharseKulumutxuWithVideo()
    {
        // A cost of 0 means the coin check in VirtualPurchase always passes, so the ad grants one
        // Kulu at no cost; like the coin video, the handler detaches itself.
        VirtualPurchase(0, 1, ResourcesType.Kulu);
        FenbeTec.AdsManager.Instance.OnAdShowComplete -= PurcharseKulumutxuWithVideo;
    }

    public void PurchaseKuluPack1()
    {
        // Kulu prices are 250 coins for 1, 800 for 5 and 2000 for 10; the other item packs below
        // follow the same three tiers with their own prices.
        VirtualPurchase(250, 1, ResourcesType.Kulu);
    }

    public void PurchaseKuluPack2()
    {
        VirtualPurchase(800, 5, ResourcesType.Kulu);
    }

    public void PurchaseKuluPack3()
    {
        VirtualPurchase(2000, 10, ResourcesType.Kulu);
    }

    public void PurchaseMagnetPack1()
    {
        VirtualPurchase(100, 1, ResourcesType.Magnet);
    }

    public void PurchaseMagnetPack2()
    {
        VirtualPurchase(400, 5, ResourcesType.Magnet);
    }

    public void PurchaseMagnetPack3()
    {
        VirtualPurchase(800, 10, ResourcesType.Magnet);
    }

    public void PurchaseShieldPack1()
    {
        VirtualPurchase(75, 1, ResourcesType.Shield);
    }

    public void PurchaseShieldPack2()
    {
        VirtualPurchase(200, 5, ResourcesType.Shield);
    }

    public void PurchaseShieldPack3()
    {
        VirtualPurchase(600, 10, ResourcesType.Shield);
    }

    public void PurchaseSprintPack1()
    {
        VirtualPurchase(100, 1, ResourcesType.Sprint);
    }

    public void PurchaseSprintPack2()
    {
        VirtualPurchase(400, 5, ResourcesType.Sprint);
    }

    public void PurchaseSprintPack3()
    {
        VirtualPurchase(800, 10, ResourcesType.Sprint);
    }

    public void PurchaseWhistlePack1()
    {
        VirtualPurchase(125, 1, ResourcesType.Whistle);
    }

    public void PurchaseWhistlePack2()
    {
        VirtualPurchase(500, 5, ResourcesType.Whistle);
    }

    public void PurchaseWhistlePack3()
    {
        VirtualPurchase(1000, 10, ResourcesType.Whistle);
    }

    private void VirtualPurchase(int cost, int quant, ResourcesType type)
    {
        // With too few coins nothing changes and nothing is saved, and no message is shown. For
        // example, 800 coins buying magnet pack 3 (800, 10) leaves 0 coins and adds 10 magnets,
        // while 799 coins buys nothing.
        if (ResourcesManager.instance.Coins >= cost)
        {
            // Coins are deducted before the item is added, and both happen before the single save.
            ResourcesManager.instance.Coins -= cost;
            switch (type)
            {
                case ResourcesType.Kulu:
                    ResourcesManager.instance.Kulumutxu += quant;
                break;
                case ResourcesType.Magnet:
                    ResourcesManager.instance.Magnet += quant;
                    break;
                case ResourcesType.Shield:
                    ResourcesManager.instance.Shield += quant;
                break;
                case ResourcesType.Sprint:
                    ResourcesManager.instance.Sprint += quant;
                break;
                case ResourcesType.Whistle:
                    ResourcesManager.instance.Whistle += quant;
                break;
                case ResourcesType.SuperheroBoxes:
                    ResourcesManager.instance.SuperheroBoxes += quant;
                break;
                case ResourcesType.CelebritiesBoxes:
                    ResourcesManager.instance.CelebrityBoxes += quant;
                break;
            }
            PlayerDataLogic.instance.SaveData();
        }
    }
}

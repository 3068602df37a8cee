/*
 * Fills the main menu's buttons, titles and pop-ups with the current language's strings whenever
 * the base class calls SetAllText.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LocalizationUpdateMainMenuText : LocalizationUpdateComponentTextCustom
{
    /// <summary>
    /// The labels mix TextMeshProUGUI and legacy Text; both expose text, so swapping one kind for
    /// the other only changes the field type.
    /// </summary>
    public TextMeshProUGUI play;
    public Text shop;
    public Text gallery;
    public Text missions;

    public TextMeshProUGUI settingsTitle;

    public Text connect;
    public Text connectReward;

    public Text backWatchVideoPopUp;
    public Text watchVideo;
    public Text reduceTimeBoxPoPupText;

    public TextMeshProUGUI missionTitle;

    public Text playShop;

    public Text cancelLeaveGame;
    public Text continueLeaveGame;

    public Text descp1Game;
    public Text descp2Game;

    public Text playGallery;
    public TextMeshProUGUI selectGallery;

    public override void SetAllText()    
    {
        // Every field is optional: an unassigned or destroyed reference tests false, so a menu can
        // leave out any label.
        if (play)
        {
            play.text = LocalizationText.GetText("play");
        }
        if (shop)
        {
            shop.text = LocalizationText.GetText("shop");
        }
        if (gallery)
        {
            gallery.text = LocalizationText.GetText("gallery");
        }
        if (missions)
        {
            missions.text = LocalizationText.GetText("missions");
        }
        if (settingsTitle)
        {
            settingsTitle.text = LocalizationText.GetText("settings");
        }
        if (connect)
        {
            connect.text = LocalizationText.GetText("connect");
        }
        if (connectReward)
        {
            connectReward.text = LocalizationText.GetText("connectReward");
        }
        // The video pop-up's back button uses the general back key.
        if (backWatchVideoPopUp)
        {
            backWatchVideoPopUp.text = LocalizationText.GetText("back");        
        }
        if (watchVideo)
        {
            watchVideo.text = LocalizationText.GetText("watchVideo");
        }
        if (reduceTimeBoxPoPupText)
        {
            reduceTimeBoxPoPupText.text = LocalizationText.GetText("reduceTimeBoxPoPupText");
        }
        if (missionTitle)
        {
            // This reuses the missions key, so the mission screen title matches the menu button.
            missionTitle.text = LocalizationText.GetText("missions");
        }
        if (playShop)
        {
            // The shop and gallery play buttons share the play2 key, which is separate from the
            // main play button's key.
            playShop.text = LocalizationText.GetText("play2");
        }
        if (cancelLeaveGame)
        {
            cancelLeaveGame.text = LocalizationText.GetText("cancel");
        }
        if (continueLeaveGame)
        {
            continueLeaveGame.text = LocalizationText.GetText("continue");
        }
        if (descp1Game)
        {
            // The leave-game dialog's two description lines each have their own key.
            descp1Game.text = LocalizationText.GetText("LeaveGameDescription1");
        }
        if (descp2Game)
        {
            descp2Game.text = LocalizationText.GetText("LeaveGameDescription2");
        }
        if (playGallery)
        {
            playGallery.text = LocalizationText.GetText("play2");
        }
        if (selectGallery)
        {
            selectGallery.text = LocalizationText.GetText("select");
        }
    }
}

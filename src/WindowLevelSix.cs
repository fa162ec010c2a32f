/*
 * Runs a rating and sharing window. Start turns on the label for the current localization language
 * and fills the repost prompt. Each public method opens a store page or a social share link with
 * Application.OpenURL and logs a matching analytics event under "Social".
 */
using UnityEngine;

public class WindowLevelSix : MonoBehaviour 
{
    public GameObject buttonStore, labelRussian, labelEnglish;
    public UILabel feedLabel;
    /// <summary>
    /// Fixed link strings; StoreFeed opens the Android market one.
    /// </summary>
    private string linkSteam = "http://store.steampowered.com/app/STEAM_APP_ID/", ApplicationLinkAndroid = "market://details?id=ANDROID_APP_ID",
        linkFeedTwitter = "https://twitter.com/home?status=www.strategy-game.example%20-%20the%20first%20cross%20platform%20multiplayer%20strategy%20game.%20Build%20your%20castle%20and%20fight%20using%20various%20heroes%20and%20spells!",
        linkFeedFB = "https://www.facebook.com/sharer/sharer.php?u=www.strategy-game.example", linkFeedVK = "http://vk.com/share.php?url=http://strategy-game.example&?title=Heroes+of+scene&description=Первая+стратегия+c+кроссплатформенным мультиплеером&image=http://images.strategy-game.example/share.jpg&noparse=true";
	void Start () 
    {
        // Any other language turns on neither label.
        if (Localization.language == "English")
            labelEnglish.SetActive(true);
        else if (Localization.language == "Русский")
            labelRussian.SetActive(true);
        // The store name follows the localized prompt after one space.
        feedLabel.text = Localization.Get("sixPleaseRepost") + " " + "Google Play";
	}

    public void StoreFeed()
    {
        Application.OpenURL(ApplicationLinkAndroid);
        AnalitycsSystemComponent.MainComponent.LogEvent("Social", "Rate Google Play", "Google Play");
    }

    public void FeedFB()
    {
        Application.OpenURL(linkFeedFB);
        AnalitycsSystemComponent.MainComponent.LogEvent("Social", "FaceBook Repost", "Facebook");
    }

    public void FeedVK()
    {
        Application.OpenURL(linkFeedVK);
        AnalitycsSystemComponent.MainComponent.LogEvent("Social", "VK Repost", "VK");
    }

    public void FeedTwitter()
    {
        Application.OpenURL(linkFeedTwitter);
        AnalitycsSystemComponent.MainComponent.LogEvent("Social", "Twitter Repost", "Twitter");
    }
}

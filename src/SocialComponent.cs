/*
 * Button handlers that open external store and social network pages in the system browser through
 * Application.OpenURL.
 */
using UnityEngine;

public class SocialComponent : MonoBehaviour
{
    public void SteamSite()
    {
        Application.OpenURL(@"http://store.steampowered.com/app/356130/");
    }

    public void GooglePlay()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ZalroNor.HeroesofScene&referrer=utm_source%3Dsite%26utm_medium%3Dsite");
    }

    /// <summary>
    /// Opens the Russian regional store page when the interface language is Russian, and the US
    /// page otherwise.
    /// </summary>
    public void AppleStore()
    {
        if (Localization.language == "Русский")
        {
            Application.OpenURL("https://itunes.apple.com/ru/app/heroes-of-scene/id987605996");
        }
        else
        {
            Application.OpenURL("https://itunes.apple.com/us/app/heroes-of-scene/id987605996");
        }

    }

    public void FB()
    {
        Application.OpenURL("https://www.facebook.com/heroesofscene");
    }

    public void Twitter()
    {
        Application.OpenURL("https://twitter.com/heroesofscene");
    }

    public void VK()
    {
        Application.OpenURL("https://vk.com/heroesofscene");
    }
}

/*
 * One language choice: SetLanguage stores and shows the language, and a click makes it current and
 * has the settings window refresh.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public UILabel labelLanguage;
    private string language;

    public void ChangeLanguage()
    {
        Localization.language = language;
        SettingsModule.ComponentWindow.LanguageChange();
    }

    public void SetLanguage(string language)
    {
        this.language = language;
        labelLanguage.text = language;
    }
}

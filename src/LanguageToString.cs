/// <summary>
/// Language code of the client, sent as "lng" with the login.
/// </summary>
public static class LanguageToString
{
	public static string GetCountryID()
	{
		return Localization.language == "Русский" ? "ru" : "en";
	}
}

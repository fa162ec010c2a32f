/*
 * Collects a feedback text, subject and email from UI callbacks and posts them with the user id as
 * a URL-encoded form. Each setter stores one field. SendFeedback builds the body from the last
 * stored values, so any field never set goes out with its starting value.
 */
using UnityEngine;

public class FeedbackWindow : MonoBehaviour
{
    public UILocalize themeLoc;
	
	System.Net.WebRequest request;
	byte[] bytesWrite;
	System.IO.Stream stream;
	
	string theme = "errorRequest",
	feedbackText = "Сообщение",
	email = "test@test.example";
	
	string URI = "http://203.0.113.10/local/data/clients/feedback.php",
    Parameters = string.Empty;

    private UIInput inputField;
	
	void Start()
    {
        // The theme is a localization key, and the label shows its translated text.
        themeLoc.key = theme;
        themeLoc.OnLocalize();
	}

    public void ChangeTheme()
    {
        theme = UIPopupList.current.value;
        themeLoc.key = theme;
        themeLoc.OnLocalize();
    }
	
	public void SetTextFeedback()
	{
        if (inputField == null)
        {
            // The first input that calls this is cached, so that SendFeedback can clear it after
            // sending.
            inputField = UIInput.current;
        }
		feedbackText = inputField.value;
	}
	
	public void SetEmail()
	{
		email = UIInput.current.value;
	}
	
	public void SendFeedback()
	{
		// Each value is percent-escaped, so an '&' or '=' in the text cannot split fields; null or
		// empty values become empty. The user id is inserted unescaped.
		Parameters = "feedback=" + EscapeValue(feedbackText) + "&user=" + GameVariables.variables.uID + "&subject=" + EscapeValue(theme) + "&email=" + EscapeValue(email);

		bytesWrite = System.Text.Encoding.UTF8.GetBytes(Parameters);
        // A new request per send; the response is read and closed so the post completes.
        request = System.Net.WebRequest.Create(URI);
        request.ContentType = "application/x-www-form-urlencoded";
        request.Method = "POST";
        request.ContentLength = bytesWrite.Length;

        // These calls block until the request finishes. A failing request throws out of
        // SendFeedback before the input is cleared.
        using (stream = request.GetRequestStream())
            stream.Write(bytesWrite, 0, bytesWrite.Length);
        request.GetResponse().Close();

        // inputField is only set once SetTextFeedback has run; before any text was typed there
        // is nothing to clear.
        if (inputField != null)
        {
            inputField.value = string.Empty;
            inputField.label.text = string.Empty;
        }
	}

	private static string EscapeValue(string value)
	{
		// The null check matters because Uri.EscapeDataString throws on null.
		return string.IsNullOrEmpty(value) ? string.Empty : System.Uri.EscapeDataString(value);
	}
}

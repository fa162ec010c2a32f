using UnityEngine;

/// <summary>
/// Localize the components on enable.
/// </summary>
public class WLocalize : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>
	
	public string key;
	
	TypogenicText text;
	bool mStarted = false;
	
	/// <summary>
	/// Localization value. Set to update the label using this localization item.
	/// </summary>
	
	public string value
	{
		set
		{
			// Null or empty values are ignored, so the current text stays as it is.
			if (!string.IsNullOrEmpty(value))
			{
				if (text == null) text = GetComponent<TypogenicText>();
				
				if (text != null)
				{
					text.Text = value;
				}
			}
		}
	}
	
	public string Key
    {
		set
		{
			// Setting the key applies the new translation right away.
			if (text == null) text = GetComponent<TypogenicText>();
			key = value;
			OnLocalize();
		}
	}
	
	/// <summary>
	/// Localize the widget on enable, but only if it has been started already.
	/// </summary>
	
	void OnEnable()
    {
		// OnEnable runs before Start on first activation. The flag keeps localization from
		// happening twice then, and lets later re-enables refresh the text.
		if (mStarted)
			OnLocalize();
	}
	
	/// <summary>
	/// Localize the widget on start.
	/// </summary>
	
	void Start ()
	{
		mStarted = true;
		OnLocalize();
		
	}
	
	/// <summary>
	/// Looks up the localized value for the key and applies it to the text.
	/// </summary>
	
	void OnLocalize()
	{

		if (!string.IsNullOrEmpty(key))
		{
			value = Localization.Get(key);
		}
	}
	
	private void SetKey(string key)
	{
		if (text == null) text = GetComponent<TypogenicText>();
		this.key = key;
		OnLocalize();
	}
}

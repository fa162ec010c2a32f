// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIInput, UIPopupList, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIKeyBinding): values held, callback lists run with `current` set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Colour of a button's widget in its normal state.</summary>
public class UIButtonColor : MonoBehaviour
{
	[SerializeField] Color mDefaultColor = Color.white;
	bool mColorInit = false;

	/// <summary>Starts as the colour of the widget on the same object; setting it recolours that widget.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mColorInit)
			{
				UIWidget w = GetComponent<UIWidget>();
				if (w != null) mDefaultColor = w.color;
				mColorInit = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mColorInit = true;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}
}

/// <summary>A clickable button: a click (the "OnClick" message) runs onClick with current set to this button.</summary>
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;

	/// <summary>Sprite shown in the normal state; setting it changes the UISprite on the same object.</summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sprite = GetComponent<UISprite>();
				if (sprite != null) mNormalSprite = sprite.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	protected virtual void OnClick()
	{
		if (!enabled) return;
		UIButton previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

/// <summary>A text input field: value (shown on its label), selection, onChange when the value changes, onSubmit.</summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	/// <summary>Label that shows the value.</summary>
	public UILabel label;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	bool mSelected = false;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			Run(onChange);
		}
	}

	/// <summary>Whether the field has the keyboard focus.</summary>
	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	/// <summary>Runs onSubmit (what pressing Enter does).</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput previous = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = previous; }
	}
}

/// <summary>A drop-down list of items: value is the chosen item; onChange runs when it changes.</summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}
}

/// <summary>A check box: a click flips value; onChange runs when value changes.</summary>
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			UIToggle previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}

	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}
}

/// <summary>A bar with a value from 0 to 1; onChange runs when value changes.</summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			UIProgressBar previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}
}

/// <summary>A progress bar the player drags.</summary>
public class UISlider : UIProgressBar
{
}

/// <summary>A scroll bar; value is the scrolled position.</summary>
public class UIScrollBar : UISlider
{
}

/// <summary>Binds a key to a control; keys are never pressed here, so it only holds its enabled state.</summary>
public class UIKeyBinding : MonoBehaviour
{
}

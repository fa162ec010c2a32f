using UnityEngine;

/// <summary>
/// Opens and closes an NGUI window. Opening activates the object and plays its TweenScale from
/// the start when it has one; closing hides it.
/// </summary>
public class NGUIAnimWindow : MonoBehaviour
{
	// True while the window is open.
	public bool openState;

	public void WindowActivate()
	{
		gameObject.SetActive(true);
		openState = true;
		TweenScale tween = GetComponent<TweenScale>();
		if (tween != null)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	// Also the receiver of SendMessage("WindowClose").
	public void WindowClose()
	{
		openState = false;
		gameObject.SetActive(false);
	}
}

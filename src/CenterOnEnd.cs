using UnityEngine;

/// <summary>
/// On the battle chat label. The label grows from its bottom pivot, so centring the scroll view on
/// it keeps the newest line in view.
/// </summary>
public class CenterOnEnd : MonoBehaviour
{
	#region Private variables

	private UICenterOnChild centerOnChild;
	private UIScrollView scrollView;

	#endregion

	#region Logic

	/// <summary>
	/// The NGUI scroll parts sit on this object or on its parent.
	/// </summary>
	private void Awake()
	{
		Transform parent = transform.parent;
		centerOnChild = GetComponent<UICenterOnChild>();
		if (centerOnChild == null && parent != null)
		{
			centerOnChild = parent.GetComponent<UICenterOnChild>();
		}
		scrollView = GetComponent<UIScrollView>();
		if (scrollView == null && parent != null)
		{
			scrollView = parent.GetComponent<UIScrollView>();
		}
		if (centerOnChild == null && scrollView != null)
		{
			centerOnChild = scrollView.centerOnChild;
		}
	}

	#endregion

	#region Comunications

	/// <summary>
	/// Centres on target; without a UICenterOnChild the scroll view scrolls one step down.
	/// </summary>
	public void CenterOn(Transform target)
	{
		if (centerOnChild != null)
		{
			centerOnChild.CenterOn(target);
		}
		else if (scrollView != null)
		{
			scrollView.Scroll(-1f);
		}
	}

	#endregion
}

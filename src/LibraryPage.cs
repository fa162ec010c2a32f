using UnityEngine;

/// <summary>
/// Page indicator under a paged card grid: shows "page/pages", where the pages are the children
/// of gridPage and the current one is the page the scroll view is centered on.
/// </summary>
public class LibraryPage : ComponentObject
{
	#region Public Variables

	public UIScrollView scrollView;
	public UIGrid gridPage;
	public UILabel labelPage;

	#endregion

	#region Private Variables

	private Transform pagesTransform;
	private int countPage = -1;
	private int currentPage = -1;

	#endregion

	#region Logic

	void Awake()
	{
		pagesTransform = gridPage.transform;
	}

	/// <summary>
	/// Redraws when the page count or the centered page changed.
	/// </summary>
	void Update()
	{
		int count = pagesTransform.childCount;
		int page = 0;
		GameObject centered = scrollView.centerOnChild.centeredObject;
		for (int i = 0; i < count; i++)
		{
			if (pagesTransform.GetChild(i).gameObject == centered)
			{
				page = i;
			}
		}

		if (count != countPage || page != currentPage)
		{
			countPage = count;
			currentPage = page;
			labelPage.text = (countPage == 0 ? 0 : currentPage + 1) + "/" + countPage;
		}
	}

	#endregion

	#region Comunications

	/// <summary>
	/// Called after pages were added or destroyed; the indicator is rebuilt on the next Update,
	/// once destroyed pages have left the grid.
	/// </summary>
	public void UpdatePages()
	{
		countPage = -1;
	}

	#endregion
}

using UnityEngine;

/// <summary>
/// Card picture of the upgrade window: it starts on the clicked library card, small, and flies
/// back to its place in the window while growing to full size.
/// </summary>
public class LibraryCartUpgrade : ComponentObject
{
	#region Private Variables

	[SerializeField]
	private float startScale = 0.5f;

	/// <summary>
	/// Units and scale per frame, not scaled by deltaTime, like the other card moves.
	/// </summary>
	private float speed = 13;
	private float speedScale = 0.1f;

	private Vector3 endPosition;
	private bool IsMove;

	#endregion

	#region Logic

	/// <summary>
	/// The place set in the window is where the picture always ends.
	/// </summary>
	void Awake()
	{
		endPosition = mainTransform.localPosition;
	}

	void Update()
	{
		if (IsMove)
		{
			mainTransform.localPosition = Vector3.MoveTowards(mainTransform.localPosition, endPosition, speed);
			if (mainTransform.localScale.x != 1)
			{
				mainTransform.localScale = Vector3.one * Mathf.MoveTowards(mainTransform.localScale.x, 1, speedScale);
			}
			if (mainTransform.localPosition == endPosition && mainTransform.localScale.x == 1)
			{
				IsMove = false;
			}
		}
	}

	#endregion

	#region Comunications

	/// <summary>
	/// position is the world position of the clicked card.
	/// </summary>
	public void UpdateCart(Vector3 position)
	{
		mainTransform.position = position;
		mainTransform.localScale = Vector3.one * startScale;
		IsMove = true;
	}

	#endregion
}

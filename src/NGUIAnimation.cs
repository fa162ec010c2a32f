using UnityEngine;
using System.Collections;

/// <summary>
/// Frame animation of a curtain sprite. PlayAnim("Close") runs the frames
/// FRAME_PREFIX + 0001..FRAME_COUNT forward, PlayAnim("Open") runs them back; endAnim reports the
/// name when the last frame is shown.
/// </summary>
public class NGUIAnimation : MonoBehaviour
{
	#region Events
	public delegate void StateAnim(string name);

	public event StateAnim endAnim;
	#endregion

	private const string FRAME_PREFIX = "new_";
	private const int FRAME_COUNT = 10;
	private const float FRAMES_PER_SECOND = 30f;

	private UISprite sprite;

	void Awake()
	{
		sprite = GetComponent<UISprite>();
	}

	// Receiver of SendMessage("PlayAnim", name).
	void PlayAnim(string name)
	{
		StopAllCoroutines();
		StartCoroutine(Play(name));
	}

	IEnumerator Play(string name)
	{
		bool isOpen = name.Contains("Open");
		for (int i = 1; i <= FRAME_COUNT; i++)
		{
			int frame = isOpen ? FRAME_COUNT + 1 - i : i;
			if (sprite != null)
			{
				sprite.spriteName = FRAME_PREFIX + frame.ToString("0000");
			}
			yield return new WaitForSeconds(1f / FRAMES_PER_SECOND);
		}
		if (endAnim != null)
		{
			endAnim(name);
		}
	}
}

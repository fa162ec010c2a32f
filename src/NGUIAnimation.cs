using UnityEngine;
using System.Collections;

/// <summary>
/// Frame animation of a curtain sprite. PlayAnim("Close") runs the frames
/// framePrefix + 0001..frameCount forward, PlayAnim("Open") runs them back; endAnim reports the
/// name when the last frame is shown.
/// </summary>
public class NGUIAnimation : MonoBehaviour
{
	#region Events
	public delegate void StateAnim(string name);

	public event StateAnim endAnim;
	#endregion

	public string framePrefix = "new_";

	public int frameCount = 10;

	public float framesPerSecond = 30f;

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
		for (int i = 1; i <= frameCount; i++)
		{
			int frame = isOpen ? frameCount + 1 - i : i;
			if (sprite != null)
			{
				sprite.spriteName = framePrefix + frame.ToString("0000");
			}
			yield return new WaitForSeconds(1f / framesPerSecond);
		}
		if (endAnim != null)
		{
			endAnim(name);
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lobby chat view on the menu camera: each message is one line of the label, oldest lines drop
/// off past MAX_LINES.
/// </summary>
public class ChatComponent : MonoBehaviour
{
	public static ChatComponent component;

	public UILabel chatLabel;

	private const int MAX_LINES = 50;

	private List<string> lines = new List<string>();

	void Awake()
	{
		component = this;
	}

	public void NewMessage(string message)
	{
		lines.Add(message);
		if (lines.Count > MAX_LINES)
		{
			lines.RemoveAt(0);
		}
		chatLabel.text = string.Join("\n", lines.ToArray());
	}
}

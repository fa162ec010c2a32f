using UnityEngine;

/// <summary>
/// Lobby chat on the menu camera: each message is one line of the label; the input sends a line
/// through the menu's connection.
/// </summary>
public class ChatComponent : MonoBehaviour
{
	public static ChatComponent component;

	public UILabel chatLabel;

	public UIInput inputMessage;

	private MessageChat chatMessage = new MessageChat();

	void Awake()
	{
		component = this;
	}

	public void NewMessage(string message)
	{
		// A line break only between messages, never before the first one.
		chatLabel.text += (string.IsNullOrEmpty(chatLabel.text) ? string.Empty : "\n") + message;
	}

	public void SendedMessage()
	{
		chatMessage.message = inputMessage.value;
		// An empty input sends nothing; after a send the input is cleared.
		if (chatMessage.message.Length > 0)
		{
			Menu.component.SendOnServer(chatMessage);
			chatMessage.message = inputMessage.value = string.Empty;
		}
	}
}

/*
 * Connects the battle chat panel to the server and keeps map controls out of the way while the
 * player types. `SendedMessage` sends the input text and clears it. `NewMessage` appends incoming
 * lines and makes the toggle button flash while the panel is hidden. `UpdateChat` polls input
 * focus four times a second. When the game ends, `EndGame` hides the panel and stops polling.
 */
using UnityEngine;
using System.Collections;

public class BattleChatComponent : MonoBehaviour
{
    public UIInput inputMessage;

    public UILabel generalLabel;

    public GameObject scroll;

    public GameObject chatObject;

    public TweenColor tweenColorButton;

    private CenterOnEnd componentCenter;

    private Transform buttonTransform;

    private bool isSelected;

    private ChatBattleMessage chatMessage = new ChatBattleMessage();

    private void Start()
    {
        buttonTransform = tweenColorButton.transform;
        if(SavedVariables.variables.IsTrain)
        {
            chatObject.SetActive(false);
            buttonTransform.gameObject.SetActive(false);
            // In training mode the component removes itself before it subscribes to the end-game
            // event or starts polling.
            Destroy(GetComponent<BattleChatComponent>());
            return;
        }
        componentCenter = generalLabel.GetComponent<CenterOnEnd>();
        FinishGame.component.eventEndGame +=EndGame;
        StartCoroutine(UpdateChat());
    }

    public void SendedMessage()
    {
        chatMessage.message = inputMessage.value;
        if(chatMessage.message.Length > 0 )
	    {
	    	WorkingMessage.server.SendOnServer(chatMessage);
	    	chatMessage.message = inputMessage.value = string.Empty;
	    }
    }

    public void NewMessage(string message)
    {
        // A newline is added only between messages, never before the first one.
        generalLabel.text += (generalLabel.text == string.Empty ? string.Empty : "\n") + message;
        componentCenter.CenterOn(generalLabel.transform);
        if(!chatObject.activeInHierarchy)
	    {
	        // The button colour tween acts as an unread marker; `StateChat` stops it and resets
	        // the button scale when the panel is opened.
	        tweenColorButton.enabled = true;
	    }
    }

    public void StateChat()
    {
        chatObject.SetActive(!chatObject.activeInHierarchy);
        if(chatObject.activeInHierarchy)
        {
            tweenColorButton.enabled = false;
            buttonTransform.localScale = Vector3.one;
        }
    }

    private void EndGame()
    {
        chatObject.SetActive(false);
        enabled = false;
        StopAllCoroutines();
    }

    private IEnumerator UpdateChat()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            // Acts only when focus changes: while the input is selected, camera movement and the
            // keyboard shortcut flags are turned off, and they are restored when focus leaves.
            if(inputMessage.isSelected != isSelected)
            {
                MoveCamera.moveCamera.ChangeMoved(!inputMessage.isSelected);
                GuiCarts.isKeyboardCall = OpenBuildWindowClick.IsUse = !inputMessage.isSelected;
            }
            isSelected = inputMessage.isSelected;
        }
    }
}

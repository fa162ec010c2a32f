/*
 * Runs the friendly-duel invite window. The player types an opponent login, and InvitePlayer sends
 * it through Menu. The callbacks OpponentInvited, OpponentAcceptInvite and MessageException switch
 * between the form and a countdown panel. Update counts the wait down from the moment
 * OpponentInvited recorded and, at zero, returns to the form with a no-reply message. Messages
 * show through labelMessage, and HideMessage hides them after five seconds, while isHide keeps
 * only one hide coroutine running at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendlyBattleComponent : ComponentObject
{
	public static FriendlyBattleComponent component;
	
	private UILabel messageLabel;
	public GameObject objectGeneral;
	public GameObject objectAwait;
	public UILabel labelTime;
	public UILocalize labelMessage;
	
	private UIInput inputName;
	
	private NGUIAnimWindow windowComponent;
	
	private InviteMessage message = new InviteMessage();
	
	private float fixedTime;
	private float timeWait;
	
	private bool isHide;
	
	void Awake()
	{
		// Awake publishes this instance through the static field, hides the message label and
		// starts with the window inactive.
		component = this;
		windowComponent = GetComponent<NGUIAnimWindow>();
		messageLabel = labelMessage.GetComponent<UILabel>();
		messageLabel.enabled = false;
		mainGameObject.SetActive(false);
	}
	
	void Update()
	{
		if(objectAwait.activeInHierarchy)
		{
			// Real time keeps the countdown independent of Time.timeScale. With timeWait 30 and
			// 12.4 seconds elapsed, 17.6 truncates to 17.
			int secondsLeft = (int)(timeWait - (Time.realtimeSinceStartup - fixedTime));
			if(secondsLeft > 0)
			{
				labelTime.text = secondsLeft.ToString();
			}
			if(secondsLeft <= 0)
			{
				objectAwait.SetActive(false);
                objectGeneral.SetActive(true);
				labelMessage.key = "opponentNotReply";
				labelMessage.OnLocalize();
				if(!isHide)
				{
					// If a hide is already pending, no second coroutine starts. The message then
					// hides when the earlier timer ends, which can be under five seconds after
					// this one appeared.
					StartCoroutine(HideMessage());
				}
				messageLabel.enabled = true;
			}
		}
	}
	
	public void SetNameOpponent()
	{
		if(inputName == null)
		{
			inputName = UIInput.current;
		}
		// The value is read from whichever input fired, but only the first input is cached, and
		// InvitePlayer clears that one after sending.
		message.login = UIInput.current.value;
	}
	
	public void InvitePlayer()
	{
		Menu.component.SendOnServer(message);
        if (inputName != null)
        {
            inputName.value = string.Empty;
        }
	}

    public void MessageException(string key)
    {
        labelMessage.key = key;
        messageLabel.enabled = true;
        if (!isHide)
        {
            StartCoroutine(HideMessage());
        }
        labelMessage.OnLocalize();
    }
	
	public void OpponentInvited(string wait)
	{
        // wait is in milliseconds. Integer division drops the remainder before the float
        // assignment, so "30500" gives 30 seconds. Non-numeric text throws a FormatException.
        timeWait = int.Parse(wait) / 1000;
        fixedTime = Time.realtimeSinceStartup;
        // fixedTime was just set, so elapsed time is about zero and the label shows the whole
        // wait.
        int secondsLeft = (int)(timeWait - (Time.realtimeSinceStartup - fixedTime));
        labelTime.text = secondsLeft.ToString();
		objectGeneral.SetActive(false);
		objectAwait.SetActive(true);
	}
	
	public void OpponentAcceptInvite(bool accept)
	{
		if(accept)
		{
			if(objectGeneral != null)
			{
				objectGeneral.SetActive(true);
			}
			if(objectAwait != null)
			{
				objectAwait.SetActive(false);
			}
			// On acceptance the window closes and the duel flag is set in the saved variables.
			windowComponent.WindowClose();
			SavedVariables.variables.IsDuel = true;
		}
		else
		{
			if(objectGeneral != null)
			{
				objectGeneral.SetActive(true);
			}
			if(objectAwait != null)
			{
				objectAwait.SetActive(false);
			}
			labelMessage.key = "opponentRefused";
			messageLabel.enabled = true;
			if (!isHide)
			{
				StartCoroutine(HideMessage());
			}
			labelMessage.OnLocalize();
		}
	}
	
	IEnumerator HideMessage()
	{
		// isHide is set before the wait, so any caller during those five seconds does not start
		// another hide.
		isHide = true;
		yield return new WaitForSeconds(5);
		messageLabel.enabled = false;
		isHide = false;
	}
}

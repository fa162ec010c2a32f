/*
 * Drives an email-entry window. The typed address is collected into a message and sent to the
 * server on confirm, and the server's answer switches between the entry view and the confirmed
 * view. Enabling the window always resets it to the entry view, and a failed result shows a notice
 * for five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowEmail : MonoBehaviour
{
	public static WindowEmail component;
	public GameObject objectSetMail;
	public GameObject objectMailIsSet;
	public UILabel labelNotSet;
	
	private MailSetMessage message = new MailSetMessage();
	// Use this for initialization
	void Awake()
	{
		component = this;
	}
	
	
	public void SetEmail()
	{
		
		message.email = UIInput.current.value;
		
	}
	
	public void ConfirmMessage()
	{
		Menu.component.SendOnServer(message);
	}
	
	public void NotSetMessage()
	{
		DataSystem.SetVariable("EmailSet", "True");
	}
	
	public void EmailIsSet(bool state)
	{
		if(!state)
		{
			StartCoroutine(NotSet());
		}
		else
		{
			objectMailIsSet.SetActive(true);
			objectSetMail.SetActive(false);
			DataSystem.SetVariable("EmailSet","True");
		}
	}
	
	
	IEnumerator NotSet()
	{
		labelNotSet.enabled = true;
		yield return new WaitForSeconds(5);
		labelNotSet.enabled = false;
	}
	
	void OnEnable()
	{
		
		objectMailIsSet.SetActive(false);
		objectSetMail.SetActive(true);
		
		
		
	}
	
	
}

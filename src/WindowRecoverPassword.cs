/*
 * Collects a login for password recovery, sends it as a restore_password request, and switches
 * from the start view to the done view when RecoverDone is called.
 */
using UnityEngine;

public class WindowRecoverPassword : MonoBehaviour
{
	public static WindowRecoverPassword component;
	
	public GameObject objectStart;
	public GameObject objectDone;
	
	private CheckLoginMessage messageRecover = new CheckLoginMessage();
	// Use this for initialization
	void Awake()
	{
		component = this;
		// The operation is set once here, so every send reuses it.
		messageRecover._op = "restore_password";
		
		
	}
	
	public void SetLoginRecover()
	{
		messageRecover.login = UIInput.current.value;
	}
	
	public void RecoverPassword()
	{


		
		Menu.component.SendOnServer(messageRecover);
	}
	
	public void RecoverDone()
	{
		
		objectStart.SetActive(false);
		objectDone.SetActive(true);
	}
	
	
	public void ToStartState()
	{
		objectStart.SetActive(true);
		objectDone.SetActive(false);
	}
	
}

/*
 * Shows a duel invitation with a countdown. ActivateWindowAcceptInvite records the start time and
 * the wait, opens the window and enables the component so Update runs. Update redraws the seconds
 * left, then closes the window and disables itself at zero. Accepting and refusing both send the
 * same message object with agree set to match; accepting also marks the game as a duel.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class WindowAcceptInvite : ComponentObject
{
    public static WindowAcceptInvite component;

    public UILabel labelTimeToStart;
    public UILabel labelNameOpponent;

    private NGUIAnimWindow windowAcceptInvite;
    private float timeToStart = 0;
    private float fixedTime;

    private AcceptInviteMessage messageAccept = new AcceptInviteMessage();

    void Start()
    {
        component = this;
        windowAcceptInvite = GetComponent<NGUIAnimWindow>();
        windowAcceptInvite.WindowClose();
        // Stays disabled until an invite arrives, so Update does not run.
        enabled = false;
    }

    void Update()
    {
        // Real time since startup keeps the countdown independent of Time.timeScale. The cast
        // truncates, so 4.7 seconds left shows as 4.
        int secondsLeft = (int)(timeToStart - (Time.realtimeSinceStartup - fixedTime));
        labelTimeToStart.text = Localization.Get("left") + " " + secondsLeft + " " + Localization.Get("seconds");
        if (secondsLeft <= 0)
        {
            windowAcceptInvite.WindowClose();
            enabled = false;
        }
    }

    public void AcceptInvite()
    {
        messageAccept.agree = true;
        Menu.component.SendOnServer(messageAccept);
        SavedVariables.variables.IsDuel = true;
    }

    public void RefusedInvite()
    {
        messageAccept.agree = false;
        Menu.component.SendOnServer(messageAccept);
    }

    public void ActivateWindowAcceptInvite(string nameOpponent, string wait)
    {
        fixedTime = Time.realtimeSinceStartup;
        // Integer division: a wait of 5500 gives 5 seconds.
        timeToStart = int.Parse(wait)/1000;

        windowAcceptInvite.WindowActivate();
        labelNameOpponent.text = Localization.Get("player") + " " + nameOpponent + " " + Localization.Get("inviteToDuel");
        enabled = true;
    }
}

/*
 * Runs a timed spell on every card under CartsGui. When the received message has isPlayer false,
 * it also plays an overlay: a card grows in over a darkening backdrop, then slides into a
 * countdown timer while it shrinks and fades. Start waits half a second, caches the scene objects,
 * adds a Crisis component to each card and records the overlay widget depths. UseSpell sets up the
 * overlay, and Update drives the three animation states and a real-time countdown. CartBagID fills
 * the message that Activation sends, and neither Activation nor UseSpell can work before Start has
 * finished caching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI22 : RootSpell
{
    private enum StateAnimation
    {
        Start,
        ChangePosition,
        End
    }

    private GameObject objectTimer;
    private GameObject cartObject;
    private UILabel labelTimer;
    private UIWidget widgetTimer;
    private UIWidget widgetCart;
    private UIWidget widgetBlackSprite;
    private Transform transformTimer;
    private Transform transformCart;
    private bool IsActive = false;
    private float startDistance;
    private float newDistance;
    /// <summary>
    /// End is the resting state, so Update animates nothing until UseSpell sets Start.
    /// </summary>
    private StateAnimation state = StateAnimation.End;
    /// <summary>
    /// These initial values only hold until Start replaces them with the cart's actual local
    /// position and scale from the scene.
    /// </summary>
    private Vector3 startPosCard = new Vector3(0.0f, -270f, 0.0f);
    private Vector3 endScale = new Vector3(0.75f, 0.75f, 0.75f);

    private float startAlphaBlack = 0.5f;
    private float lerp;
    private float fixedTime;
    private int lastTime;
    private int[] startDepths;
    private UIWidget[] widgets;
    private AudioClip clipRising;
    private List<Crisis> cartsComponent = new List<Crisis>();
    private SpellMessage messageSpell = new SpellMessage();

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        clipRising = Resources.Load("Music/Spells/RisingPriceSound") as AudioClip;
        mainSource.clip = clipRising;
        mainCamera = Camera.main.gameObject;
        Transform containerCards = GameObject.Find("CartsGui").transform;
        for (int i = 0; i < containerCards.childCount; i++)
        {
            // Each child of CartsGui gets a fresh Crisis component, and UseSpell later drives all
            // of them together.
            cartsComponent.Add(containerCards.GetChild(i).gameObject.AddComponent<Crisis>());
        }
        Transform transCrisis = GameObject.Find("ObjectCrisis").transform;
        objectTimer = transCrisis.GetChild(0).gameObject;
        cartObject = transCrisis.GetChild(1).gameObject;
        transformCart = cartObject.transform;
        transformTimer = objectTimer.transform;
        widgetCart = cartObject.GetComponent<UIWidget>();
        widgetTimer = objectTimer.GetComponent<UIWidget>();
        widgetBlackSprite = transCrisis.GetChild(2).GetComponent<UIWidget>();
        labelTimer = transformTimer.GetChild(0).GetChild(0).GetComponent<UILabel>();
        // This is the cart-to-timer distance at their scene positions. UseSpell resets the cart to
        // the same spot, so the ChangePosition ratio starts at 1.
        startDistance = Vector3.Distance(transformTimer.localPosition, transformCart.localPosition);
        widgets = TrainingComponent.GetComponentsChild<UIWidget>(transCrisis);
        startDepths = new int[widgets.Length];
        // The original depths are saved so that the End state can restore them after UseSpell has
        // raised them.
        for (int i = 0; i < startDepths.Length; i++)
        {
            startDepths[i] = widgets[i].depth;
        }
        startPosCard = transformCart.localPosition;
        endScale = transformCart.localScale;

    }

    private void Update()
    {
        if (IsActive)
        {

            // Once the scale reaches endScale this branch stops running, and the overlay waits for
            // NextState to switch to ChangePosition.
            if (state == StateAnimation.Start && transformCart.localScale != endScale)
            {
                transformCart.localScale = Vector3.MoveTowards(transformCart.localScale, endScale, 0.6f);
                widgetBlackSprite.alpha = transformCart.localScale.x / endScale.x * startAlphaBlack;
                // A new coroutine is started on every growing frame, so the earliest one switches
                // the state 0.8 s after growth begins; the later ones only set the same state
                // again.
                StartCoroutine(NextState());
            }
            else if (state == StateAnimation.ChangePosition)
            {
                // The cart moves 30 units per frame toward the timer, so the slide time depends on
                // the frame count, not on seconds.
                transformCart.localPosition = Vector3.MoveTowards(transformCart.localPosition, transformTimer.localPosition, 30f);
                newDistance = Vector3.Distance(transformCart.localPosition, transformTimer.localPosition);
                // For example, with a startDistance of 300 and 150 left, lerp is 0.5: the cart is
                // at half of endScale and alpha 0.5, the timer at half scale and alpha 0.5, and
                // the backdrop at 0.25.
                lerp = newDistance / startDistance;
                transformCart.localScale = endScale * lerp;
                widgetCart.alpha = lerp;
                transformTimer.localScale = Vector3.one * (1f - lerp);
                widgetTimer.alpha = 1f - lerp;
                widgetBlackSprite.alpha = (1f - lerp) * startAlphaBlack;
                // MoveTowards returns the target exactly once it is within one step, so the
                // distance and lerp become exactly 0 on arrival.
                if (lerp == 0.0f)
                {
                    state = StateAnimation.End;
                    widgetBlackSprite.enabled = false;
                    cartObject.SetActive(false);
                    // The widgets get back the depths recorded in Start, which undoes the 150+i
                    // raise from UseSpell.
                    for (int i = 0; i < startDepths.Length; i++)
                    {
                        widgets[i].depth = startDepths[i];
                    }
                }
            }
            // The cast to int truncates the remaining time, so 0.7 s left shows "0" and ends the
            // countdown. The countdown therefore stops as soon as less than one second remains.
            lastTime = (int)(fixedTime - Time.realtimeSinceStartup);
            labelTimer.text = lastTime.ToString();
            // The countdown runs in every animation state and clears IsActive, which also stops
            // any animation that has not yet reached End.
            if (lastTime <= 0)
            {
                objectTimer.SetActive(false);
                IsActive = false;
            }

        }
    }

    public override void CartBagID(int ID)
    {
        messageSpell.cardInBag = ID;
    }

    /// <summary>
    /// mainCamera is assigned in Start after its half-second delay, so a call before that has no
    /// camera to send to.
    /// </summary>
    public override void Activation()
    {
        mainCamera.SendMessage("SendOnServer", messageSpell);
    }

    private IEnumerator NextState()
    {
        yield return new WaitForSeconds(0.8f);
        state = StateAnimation.ChangePosition;
        yield break;
    }

    public override void UseSpell(string nameHero)
    {
        // The server sends the duration in milliseconds; this value is in seconds.
        float seconds = WorkingMessage.server.getMessage.data.duration / 1000.0f;
        mainSource.Play();
        if (WorkingMessage.server.getMessage.isPlayer)
        {
            // With isPlayer set, the cards get BlockedCrisis and no overlay or countdown is shown.
            for (int i = 0; i < cartsComponent.Count; i++)
            {
                cartsComponent[i].enabled = true;
                cartsComponent[i].BlockedCrisis(seconds - 0.5f);
            }
        }
        else
        {
            // Here StartCrisis receives a 0.5 s lead and the remaining seconds minus that lead.
            // For example, a duration of 5000 ms gives 4.5.
            for (int i = 0; i < cartsComponent.Count; i++)
            {
                cartsComponent[i].enabled = true;
                cartsComponent[i].StartCrisis(0.5f, seconds - 0.5f);
            }
            objectTimer.SetActive(true);
            cartObject.SetActive(true);
            transformCart.localPosition = startPosCard;
            widgetCart.alpha = 1.0f;
            transformTimer.localScale = Vector3.zero;
            transformCart.localScale = Vector3.zero;
            widgetBlackSprite.enabled = true;
            widgetBlackSprite.alpha = 0.0f;
            IsActive = true;
            state = StateAnimation.Start;
            // realtimeSinceStartup ignores Time.timeScale, so the countdown keeps real seconds
            // even when the game is slowed or paused.
            fixedTime = Time.realtimeSinceStartup + seconds;
            // Raising the overlay widgets to 150, 151, … puts them above the rest of the UI while
            // keeping their relative order as collected.
            for (int i = 0; i < startDepths.Length; i++)
            {
                widgets[i].depth = 150 + i;
            }
        }
    }
}

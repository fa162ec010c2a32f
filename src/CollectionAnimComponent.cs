/*
 * Animates a card view in one of two modes, chosen by IsInfoUpgrade. Without it, UpdateCart places
 * the card at a world position, shrinks it to startScale and raises eventHide. Update then moves
 * the card to the local origin, raises eventStart, slides it right to endPosition and stops in
 * NullState, easing its scale toward endScale along the way. With it, StartCartInfoUpgrade shows
 * the object at the origin, Update slides it right once, and HideCartInfo deactivates it.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollectionAnimComponent : ComponentObject
{
    public UnityEvent eventStart, eventHide;
    
    [SerializeField]
    private float startScale = 0.536f;
    [SerializeField]
    private float endScale = 1;
    [SerializeField]
    private float endPosition = 100f;
    [SerializeField]
    private bool IsInfoUpgrade = false;
    
    private bool IsMove = false;
    
    /// <summary>
    /// Maximum local distance moved per frame rather than per second, so the slide speed depends on
    /// frame rate.
    /// </summary>
    private float speed = 13;

    private float scale;

    float currentSpeed;

    enum StateCart
    {
        ZeroState,
        RightState,
        NullState
    }

    /// <summary>
    /// Defaults to ZeroState, so the card moves toward the origin even before UpdateCart is called.
    /// </summary>
    private StateCart currentState;

	// Update is called once per frame
	void Update () 
    {
	    if (!IsInfoUpgrade)
	    {
	        if (currentState == StateCart.ZeroState)
	        {
                mainTransform.localPosition = Vector3.MoveTowards(mainTransform.localPosition, Vector3.zero, speed);
                // MoveTowards lands exactly on its target, so this equality check ends the step.
                // For example, from x 30 at speed 13 it takes three frames: 17, 4, 0.
                if (mainTransform.localPosition == Vector3.zero)
                {
                    currentState = StateCart.RightState;
                    eventStart.Invoke();
                }
	        }
            else
	        if (currentState == StateCart.RightState)
	        {
                mainTransform.localPosition = Vector3.MoveTowards(mainTransform.localPosition, Vector3.right*endPosition, speed);
                if (mainTransform.localPosition == Vector3.right*endPosition)
                {
                    currentState = StateCart.NullState;
                }
	        }
            if (mainTransform.localScale.x != endScale)
            {
                // Scale eases uniformly on all axes based only on the x component, and
                // currentSpeed carries the velocity between frames.
                mainTransform.localScale = Vector3.one * Mathf.SmoothDamp(mainTransform.localScale.x, endScale,ref currentSpeed,0.1f);
            }
	    }
	    else
	    if (IsMove)
	    {
            mainTransform.localPosition = Vector3.MoveTowards(mainTransform.localPosition, Vector3.right * endPosition, speed);
            if (mainTransform.localPosition == Vector3.right * endPosition)
            {
                IsMove = false;
            }
        }
	}

    public void UpdateCart(Vector3 position)
    {
        currentState = StateCart.ZeroState;
        // World position is set here, but the moves in Update work in local position.
        mainTransform.position = position;
        mainTransform.localScale = Vector3.one*startScale;
        eventHide.Invoke();
    }

    public void StartCartInfoUpgrade()
    {
        mainGameObject.SetActive(true);
        mainTransform.localPosition = Vector3.zero;
        IsMove = true;
    }

    public void HideCartInfo()
    {
        mainGameObject.SetActive(false);
    }
}

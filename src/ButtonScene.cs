using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Makes a 3D object act as a button when a raycast hits it. While the mouse is held on it, the
/// object shrinks toward its start scale minus `ToScale`. On release it plays a shared click sound
/// and invokes `eventClick`.
/// </summary>
public class ButtonScene : ComponentObject
{

    [SerializeField]
    private float ToScale = 0.05f;

    public UnityEvent eventClick;

    private Transform transformRay;

    private Vector3 startScale;

    /// <summary>
    /// Static, so every button shares the one "ButtonSource" audio source; the first button to
    /// start looks it up.
    /// </summary>
    private static AudioSource buttonSource = null;

    private float addToScale;

    private bool trainingClick;

    public bool TrainingClick
    {
        set
        {
            trainingClick = true;
        }
    }

    private void Start()
    {
        startScale = mainTransform.localScale;
        if(buttonSource == null)
        {
            buttonSource = GameObject.Find("ButtonSource").GetComponent<AudioSource>();
        }
    }
   

    private void Update()
    {
        transformRay = RaycastObject.HitTransform;
        if(transformRay != null && transformRay == mainTransform)
        {

            if (Input.GetMouseButton(0) && mainTransform.localScale != startScale - Vector3.one * ToScale)
            {
                mainTransform.localScale = Vector3.MoveTowards(mainTransform.localScale, startScale - Vector3.one * ToScale, 0.05f);
            }

            if (Input.GetMouseButtonUp(0))
            {

                // A click fires only when `UICamera.IsRoot()` is true, when the training flag is
                // set, or when the button has no shrink amount.
                if (UICamera.IsRoot() || trainingClick || ToScale == 0)
                {
                    buttonSource.Play();
                    eventClick.Invoke();
                }
            }
        }      
    }

}

/*
 * Adds a radial reload indicator to the base crossbow. It sits over the crossbow in UI space and
 * is driven by the reload time the server gives with each shot. After a shot the fill runs down
 * over the reload time while a label counts whole seconds. Then the indicator swells to 1.15 and
 * shrinks away, and the state returns to `None`.
 */
using UnityEngine;
 
public class Crossbow : CrossbowRoot
{
    private Camera mainCamera;
    private Transform enemyTransform;
    private Transform radialBowTransform;
    private Vector3 position;
    private Vector3 ToWorldPoint;
    private Vector3 posCrossbowRadial;
    private float timeReloaded;
    private float fixedTime;
    private float zAxis;
    private UISprite radialBow;
    private UILabel labelTime;


    private enum StateBowRadial
    {
        MaxSize,
        MinSize,
        None
    }

    private StateBowRadial state = StateBowRadial.None;

    protected override void Start()
    {
        base.Start();
        mainCamera = Camera.main;
        zAxis = UIRoot.list[0].transform.position.z;
        radialBowTransform = GameObject.Find("RadialBow").transform;
        labelTime = radialBowTransform.GetComponentInChildren<UILabel>();
        radialBow = radialBowTransform.GetComponent<UISprite>();
    }

    protected override void Update()
    {
       
        base.Update();
        if(state != StateBowRadial.None)
            {
                posCrossbowRadial = mainCamera.WorldToScreenPoint(mainTransform.position);
                // Same two-camera conversion as the base health bar: world to screen, then screen
                // to UI world space.
                posCrossbowRadial = UICamera.mainCamera.ScreenToWorldPoint(posCrossbowRadial);
                posCrossbowRadial.y += 0.09f;
                posCrossbowRadial.z = zAxis;
                radialBowTransform.position = posCrossbowRadial;
                if(timeReloaded >= Time.time)
                {
                    // The elapsed fraction drives the fill. With a 3 s reload, 1.5 s after the
                    // shot the fraction is 0.5 and the label shows "1", since the remaining 1.5 is
                    // truncated.
                    radialBow.fillAmount = Mathl.Lerp(1, 0,(Time.time - fixedTime)/ (timeReloaded - fixedTime));
                    labelTime.text = ((int)(timeReloaded - Time.time)).ToString();
                }
                else
                {
                    if(state == StateBowRadial.MaxSize)
                    {
                        // Grows at one unit per second until it passes 1.15, then is clamped there
                        // and switches to shrinking.
                        radialBowTransform.localScale = radialBowTransform.localScale + Vector3.one * 1 * Time.deltaTime;
                        if(radialBowTransform.localScale.x > 1.15)
                        {
                            state = StateBowRadial.MinSize;
                            radialBowTransform.localScale = Vector3.one * 1.15f;
                        }
                    }    
                    else if(state == StateBowRadial.MinSize)
                    {
                        // Shrinks five times faster than it grew and is clamped at zero, which
                        // ends the animation.
                        radialBowTransform.localScale = radialBowTransform.localScale - Vector3.one * 5 * Time.deltaTime;
                        if(radialBowTransform.localScale.x <= 0)
                        {
                            radialBowTransform.localScale = Vector3.zero;
                            state = StateBowRadial.None;
                        }
                    }
                }
            }
    }

    public void WithServerShoot(Transform target, float reloadTime)
    {
        mainSource.Play();
        InstBolt = ObjectPool.Spawn(bolt, positionInstant.position, mainTransform.rotation).transform;
        InstBolt.Rotate(Vector3.up * 180); 
        InstBolt.SendMessage("SetDirection",target);
        // The reload time is in seconds, counted from the moment of the shot.
        timeReloaded = Time.time + reloadTime;
        // `fixedTime` marks the start of the interval used for the fill fraction.
        fixedTime = Time.time;
        state = StateBowRadial.MaxSize;
        radialBowTransform.localScale = Vector3.one;
    }  
}

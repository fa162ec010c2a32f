/*
 * Keeps a base's health bar, map health sprite and gate animation in step with server data, and
 * pops up a number for each damage or heal report. `Start` builds the health bars under the first
 * `UIRoot` and starts `NotificationsUpdate`. After that, `Update` keeps the bars, and for the
 * player base the gate button, pinned above the base in UI space. `SetDamageData` and
 * `UpdateHealthLevel` share `healthLevel` and the fill amounts. `SetDamageData` also queues values
 * in `dataNotifications`, which the coroutine drains. `LoadResources` must run before any `Start`,
 * because `Start` builds object pools from the static prefabs it loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Base : ComponentObject
{
    private static GameObject PrefabDamage;
    private static GameObject PrefabHealth;
    private static GameObject HealthBar;
    private static GameObject HealthBarDynamic;
   
    //BaseSpriteLevel
    private UISprite spriteMapHealth;
    /// <summary>
    /// Only the player base fills this in, in `Start`, with the op name and the room; `GateState`
    /// sends the same object each time it is called.
    /// </summary>
    private SendedMessage messageGate = new SendedMessage();

    private UIRoot generalRoot;
    private UISprite healthBarObject;
    private Transform healthDynamicTransform;
    private UISprite healthDynamicObject;
    private Transform healthStaticTransform;
    private UIButton gateButton;
    private Transform transformGateButton;

    private Camera mainCamera;
    private Camera UICameraComponent;
    private bool Stay;
    private bool isPlayer;

    private float CloseTime;
    private float zAxis;
    /// <summary>
    /// A fraction from 0 to 1: the server's health value is divided by 100 in both setters.
    /// </summary>
    private float healthLevel = 1.0f;

    private Vector3 PosOnMainCamera;

    public float HealthLevel 
    { get { return healthLevel;} 
        set { healthLevel = value; } 
    }
    public UISprite HealthBarObject
    { get { return healthBarObject; } }

    public UISprite HealthDynamicObject
    { get { return healthDynamicObject; } }

    /// <summary>
    /// Pending notification values; positive values are shown as damage, zero or negative ones as a
    /// heal.
    /// </summary>
    private List<int> dataNotifications = new List<int>();

    private string Open = "Open";

    private string Close = "Close";

    private string Shake = "Shake";

    private string StayAnim = "Stay";

    private bool pass = true;

    public bool Pass
    { get { return pass; } }

    private void Start()
    {
        // Only a base tagged "Player1" gets `gateButton` and `transformGateButton`. `SetPass` and
        // the player branch of `UpdateHealthBar` dereference them.
        isPlayer = CompareTag("Player1");
        if(isPlayer)
	    {
	        gateButton = GameObject.Find("GatePass").GetComponent<UIButton>();
	        transformGateButton = gateButton.transform;
	        messageGate._op = "gateChange";
	        messageGate.room = SavedVariables.variables.Room;
	    }
	    UICameraComponent = UIRoot.list[0].GetComponentInChildren<Camera>();
        mainCamera = Camera.main;
        spriteMapHealth = GameObject.Find("SpriteHealth" + tag).GetComponent<UISprite>();
        //PrefabInit
        ObjectPool.CreatePool(PrefabDamage, 5);
        ObjectPool.CreatePool(PrefabHealth, 5);

        generalRoot = UIRoot.list[0];
        // Bars sit one unit further along z than the UI root.
        zAxis = generalRoot.transform.position.z + 1;
        healthBarObject = NGUITools.AddChild(generalRoot.gameObject, HealthBar).GetComponent<UISprite>();
        healthDynamicObject = NGUITools.AddChild(generalRoot.gameObject, HealthBarDynamic).GetComponent<UISprite>();
        healthDynamicObject.spriteName = CompareTag("Player1") ? "healthBar" : "healthBarEnemy";
        healthDynamicTransform = healthDynamicObject.transform;
        healthStaticTransform = healthBarObject.transform;
        healthDynamicObject.height = 15;
        healthBarObject.height = 19;
        healthDynamicObject.fillAmount = healthLevel;
        UpdateHealthBar();
        StartCoroutine(NotificationsUpdate());
        
    }

    private void Update()
    {
        UpdateHealthBar();
        // `OnTriggerEnter` and `OnTriggerStay` keep pushing `CloseTime` 1.3 s ahead. The gate
        // therefore closes only once no same-tag collider has refreshed it for 1.3 s.
        if (CloseTime < Time.time && Stay)
        {
            Stay = false;
            mainAnimation.Play(Close);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(CompareTag(other.tag))
        {
           
            // Opens only when the open animation isn't already playing and the gate isn't already
            // held open.
            if(!mainAnimation.IsPlaying(Open) && !Stay)
            {
                CloseTime = Time.time + 1.3f;
                Stay = true;
                mainAnimation.Play(Open);
            } 
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if(CompareTag(other.tag))
        {
            if(!mainAnimation.IsPlaying(Open) && Stay)
            {
                Stay = true;
                CloseTime = Time.time + 1.3f;
                mainAnimation.CrossFade(StayAnim);
            }
        }
    }

    private void UpdateHealthBar()
    {
        // Projects the base to screen space with the main camera, then back into world space with
        // the UI camera, so the NGUI bar lands over the base on screen.
        PosOnMainCamera = mainCamera.WorldToScreenPoint(mainTransform.position);
        PosOnMainCamera = UICameraComponent.ScreenToWorldPoint(PosOnMainCamera);
        PosOnMainCamera.y += 0.85f;
        PosOnMainCamera.z = zAxis;
        healthDynamicTransform.position = healthStaticTransform.position = PosOnMainCamera;
        if(isPlayer)
        {
            // The gate button goes 0.2 above the bars, 1.05 above the projected point in all.
            PosOnMainCamera.y += 0.2f;
            transformGateButton.position = PosOnMainCamera;
        }
    }

    public void SetDamageData(DamageData data)
    {
        if(data.damage > 0)
        {
            mainAnimation.Play(Shake);
        }
        dataNotifications.Add(data.damage);
        // For example, health 40 gives `healthLevel` 0.4, bar fill 0.4 and map fill 0.4 / 2 + 0.5
        // = 0.7.
        healthLevel = data.health / 100f;
        healthDynamicObject.fillAmount = healthLevel;
        // The map sprite only uses its upper half: health 0 gives 0.5 and health 100 gives 1.0.
        spriteMapHealth.fillAmount = healthLevel / 2 + 0.5f;
    }

    public void UpdateHealthLevel(int level)
    {
        healthLevel = level / 100f;
        healthDynamicObject.fillAmount = healthLevel;
        spriteMapHealth.fillAmount = healthLevel / 2 + 0.5f;
    }
    
    public void SetPass(bool gate)
    {
        // The stored flag is the inverse of the one the server sends: true from the server means
        // the gate shows "close" and Pass is false.
        pass = !gate;
        gateButton.normalSprite = pass ? "open":"close";
    }

    public void GateState()
    {
        WorkingMessage.server.SendOnServer(messageGate);
    }

    public void DestroyUI()
    {
         NGUITools.Destroy(healthBarObject.gameObject);
         NGUITools.Destroy(healthDynamicObject.gameObject);
    }

    private IEnumerator NotificationsUpdate()
    {
        while (true)
        {
            if(dataNotifications.Count > 0)
            {
                // Takes the newest entry first and shows one notification every 0.2 s; with
                // nothing queued it checks again every 0.1 s.
                int damage = dataNotifications[dataNotifications.Count - 1];
                if(damage > 0)
                {
                    ObjectPool.Spawn(PrefabDamage, mainTransform.position - Vector3.forward * 4 + Vector3.up, PrefabDamage.transform.rotation).SendMessage("SetText",("-" + damage.ToString()));
                }
                else
                {
                    // A heal arrives as a negative value, so -15 is shown as "+15".
                    ObjectPool.Spawn(PrefabHealth, mainTransform.position - Vector3.forward * 4 + Vector3.up, PrefabHealth.transform.rotation).SendMessage("SetText",("+" + (-damage).ToString()));
                }
                dataNotifications.RemoveAt(dataNotifications.Count - 1);
                yield return new WaitForSeconds(0.2f);
            }
            else yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Static and shared by every base; it must be called before any `Base` starts.
    /// </summary>
    public static void LoadResources()
    {
        HealthBar = Resources.Load("GUIBattle/Objects/HealthBar") as GameObject;
        PrefabDamage = Resources.Load("Prefabs/DamageBase") as GameObject;
        PrefabHealth = Resources.Load("Prefabs/HealthClearBase") as GameObject;
        HealthBarDynamic = Resources.Load("GUIBattle/Objects/HealthChangeBar") as GameObject;
    }
}

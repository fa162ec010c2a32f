/*
 * Runs the battle HUD. It loads battle audio and alert materials, builds the card buttons and
 * preloads spell objects, shows resource counts, runs a keep-alive with disconnect detection,
 * syncs the camera with the minimap, animates the curtains and spawns floating notifications.
 * Start subscribes to MoveCamera's move event and to FinishGame.eventEndGame; the latter calls
 * EndGame, which stops music and freezes most of Update. StartBattle closes the loading or waiting
 * window, opens the curtains and raises eventStart, while SelectHero and SelectSpell turn card
 * presses into a server message or a preloaded spell activation. NotificationAdd fills a single
 * pending slot that the NotificationsUpdate coroutine drains, so a key set before it is spawned
 * replaces the earlier one.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class GUIPlayer : ComponentObject
{
    /// <summary>
    /// Max carts in Bag count
    /// </summary>
    private const byte MAX_CART = 9;
    /// <summary>
    /// GUI singleton
    /// </summary>
    public static GUIPlayer component;
    //Default music
    private AudioClip clipOpenCurtain, clipCloseCurtain;
    private AudioSource music;
    public AudioSource effects;
    /// <summary>
    /// CartButtonHolder
    /// </summary>
    public Transform cartCont;
    /// <summary>
    /// Two theme music
    /// </summary>
    private AudioClip[] themes = new AudioClip[2];
    /// <summary>
    /// Window which would be
    /// </summary>
    public GameObject chatObject;
    public GameObject StartCollider;
    //special start message
    private Login connectMessage = new Login();

    public NGUIAnimWindow loadWindow, waitingWindow,windowApplyDestroyBuild, windowConnect,windowCancelOpponentBattle;

    public NGUIAnimation curtainAnim;
    [NonSerialized]
    public DestroyWindow componentDestroy;   
    //message which Send
    private CallPerson messageCall = new CallPerson();
    private WorkingMessage server;
    //Events for battle start and hero call
    public event Menu.DefaultEvent eventStart, eventCallPerson;
    //Build special
    /// <summary>
    /// Alert object notification
    /// </summary>
    private GameObject alertObject;
    //Alert materials
    private Material materialAlert, sabotageMaterial, notEnoughtMaterial, selectMaterial, upgradeMaterial;
    //notificationSpeed
    private float notificationSpeed = 1;
    /// <summary>
    /// Id last notification
    /// </summary>
    private string notificationKey = string.Empty;
    /// <summary>
    /// Spell object refference
    /// </summary>
    private Dictionary<string, RootSpell> spellObject = new Dictionary<string, RootSpell>();
    private GameObject cartPrefab, spellInstance;
    //Resources variables
    public UIWidget widgetCurtainLeft, widgetCurtainRight;
    public UILabel treeLabel, manaLabel, clothLabel, treeAddLabel, manaAddLabel, clothAddLabel;
    private int tree, cloth, mana, maxRes, cartId;
    public int Tree
    {
        get { return tree; }
        set { tree = value; }
    }
    public int Mana
    {
        get { return mana; }
        set { mana = value; }
    }
    public int Cloth
    {
        get { return cloth; }
        set { cloth = value; }
    }
    //Cart variables
    private List<int> availableCart;
    /// <summary>
    /// Only the first PlayerCart.Count entries are filled by InitCarts; the rest stay null.
    /// </summary>
    private GuiCarts[] CartComponents = new GuiCarts[MAX_CART];
    //If camera is move
    private bool FastMove = true;
    //Value map camera
    private float valueMap;
    private float camPosX;
    private bool IsCheck = true;
    /// <summary>
    /// Update clears IsCheck when it sends a keep-alive; if nothing sets this back to true before
    /// the next check, Update treats the link as lost.
    /// </summary>
    public bool CheckServer
    {
        set { IsCheck = value; }
    }
  
    public UISprite leftCurtain, rightCurtain;
    public UIScrollBar miniMap;
    /// <summary>
    /// closeTime
    /// </summary>
    /// 
    private float TimeCheckServer;
    /// <summary>
    /// Start 2 seconds music
    /// </summary>
    private bool StartMusicCoroutine;

    private bool endGame;

    /// <summary>
    /// Wall-clock file time of the previous Update, in 100 ns ticks, used to spot long gaps between
    /// frames.
    /// </summary>
    private long fixedTime;

    void Awake()
    {
        Resources.UnloadUnusedAssets();
        StaticResourcesComponent.LoadBattleResources();
        // Both flags default to "True", so the first-battle event is logged once, and only while
        // training is still pending.
        if (DataSystem.GetVariable("IsFirstBattles","True")=="True")
        {
            if (DataSystem.GetVariable("IsTraining", "True") == "True")
            {
                AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "First Battle", SavedVariables.variables.IsTrain ? "Training" : "Multyplayer");
                DataSystem.SetVariable("IsFirstBattles", "False");
            }    
        }

        GuiCarts.isKeyboardCall = OpenBuildWindowClick.IsUse = true;
    }

    void Start()
    {
        curtainAnim.endAnim += new NGUIAnimation.StateAnim(EndAnimCurtain);
        componentDestroy = windowApplyDestroyBuild.GetComponent<DestroyWindow>();
        // The chained assignment sets all three static flags to false; the if has an empty body,
        // so only the assignments matter.
        if (ShopBuildersWindow.isBuildMarket = ShopBuilders.isBuild = Forge.isBuild = false);
        connectMessage._op = "connect";
        //Singleton
        component = this;
        //connect to server
        server = GetComponent<WorkingMessage>();
        //Audio init
        clipOpenCurtain = Resources.Load("Music/Menu/Curtain_open") as AudioClip;
        clipCloseCurtain = Resources.Load("Music/Menu/Curtain_close") as AudioClip;
        themes[0] = Resources.Load("Music/SceneTheme1") as AudioClip;
        themes[1] = Resources.Load("Music/SceneTheme2") as AudioClip;
        music = SettingsModule.musicSource;
        music.clip = themes[0];
        music.Play();
        //Notification load
        alertObject = Resources.Load("Prefabs/alertText") as GameObject;
        sabotageMaterial = Resources.Load("AlertMaterial/Sabotage") as Material;
        notEnoughtMaterial = Resources.Load("AlertMaterial/NotEnought") as Material;
        upgradeMaterial = Resources.Load("AlertMaterial/Upgrade") as Material;
        selectMaterial = Resources.Load("AlertMaterial/Select") as Material;
        //Carts init
        InitCarts();
        //Notification load
        StartCoroutine(NotificationsUpdate());
        //Bind to Event safe working with it
        MoveCamera.moveCamera.eventMoveCamera += new MoveCamera.MoveState(DontMove);
        // Needs FinishGame.component to be set already, which FinishGame.Awake does.
        FinishGame.component.eventEndGame += new Menu.DefaultEvent(EndGame);

        StartCoroutine(EnemyAwait());
        if (SavedVariables.variables.IsTrain)
        {
            if (DataSystem.GetVariable("IsTraining", "False") == "True")
            {
                AnalitycsSystemComponent.MainComponent.LogScreen("Battle Training");
            }
            else
            {
                AnalitycsSystemComponent.MainComponent.LogScreen("Battle Learn");
            }
        }
        else if (SavedVariables.variables.IsDuel)
        {
            AnalitycsSystemComponent.MainComponent.LogScreen("Battle Duel");
        }
        else
        {
            AnalitycsSystemComponent.MainComponent.LogScreen("Battle Multiplayer");
        }
        // The counter is stored as a string and increases by one each battle scene.
        DataSystem.SetVariable("CountBattlesToAds", (DataSystem.GetIntVariable("CountBattlesToAds",0)+1).ToString());
        fixedTime = DateTime.Now.ToFileTime();
        // Outside training the loading window closes at once and EnemyAwait may later show the
        // waiting window; in training the waiting window is hidden and StartBattle closes the
        // loading window.
        if (!SavedVariables.variables.IsTrain)
        {
            loadWindow.WindowClose();
        }
        else
        {
            waitingWindow.gameObject.SetActive(false);
        }
    }
    
    void Update()
    {
        // File time counts 100 ns ticks, so dividing by 10,000,000 gives seconds. Example: a 45 s
        // pause gives 450,000,000 / 10,000,000 = 45 > 30, which shows the disconnect window and
        // disables this component so Update stops.
        if ((DateTime.Now.ToFileTime() - fixedTime) / 10000000L > 30)
        {
            windowConnect.WindowActivate();
            AnalitycsSystemComponent.MainComponent.LogScreen("Disconnect Window");
            TimeCheckServer = Time.realtimeSinceStartup + 1000;
            enabled = false;
            return;
        }
        fixedTime = DateTime.Now.ToFileTime();
        // A keep-alive goes out every 25 s. If the previous one was not confirmed through
        // CheckServer, or the socket reports disconnected, the disconnect window shows and the
        // next check is pushed 1000 s ahead.
        if (TimeCheckServer < Time.realtimeSinceStartup)
        {
            if (!IsCheck || !server.ClientServer.Connected)
            {
                windowConnect.WindowActivate();
                AnalitycsSystemComponent.MainComponent.LogScreen("Disconnect Window");
                TimeCheckServer = Time.realtimeSinceStartup + 1000;
                return;
            }
            IsCheck = false;
            server.SendOnServer(connectMessage);
            TimeCheckServer = Time.realtimeSinceStartup + 25;
        }
        // After the fight ends, the music restart and minimap sync are skipped, but the keep-alive
        // above keeps running.
        if (endGame)
        {
            return;
        }
        //If music stop - restart
        if (!music.isPlaying && !StartMusicCoroutine)
        {
            StartCoroutine(StartMusic());
            StartMusicCoroutine = true;
        }
        //Map
        camPosX = mainTransform.position.x;
        // Derives the scrollbar value from camera x over the range -MaxTranslateX to
        // MaxTranslateX, the reverse of MapSetValue.
        miniMap.value = Mathl.InverseLerp(-MoveCamera.MaxTranslateX, MoveCamera.MaxTranslateX, camPosX);
    }
    bool IsBattle;
    /// <summary>
    /// Carts init, cycle do 9 times
    /// </summary>
    private void InitCarts()
    {
        for (byte a = 0; a < MAX_CART; a++)
        {
            if (a<SavedVariables.variables.PlayerCart.Count)
            {
                CartComponents[a] = cartCont.FindChild("CartButton" + a).GetComponent<GuiCarts>();
            }
            else
            {
                // DestroyImmediate removes unused buttons now; a deferred Destroy would leave them
                // in place for the grid Reposition below.
                DestroyImmediate(cartCont.FindChild("CartButton" + a).gameObject);
            }           
        }
        if (SavedVariables.variables.PlayerCart.Count > 0)
        {
            cartCont.GetComponent<UIGrid>().Reposition();
            cartCont.BroadcastMessage("UpdatePosition", SendMessageOptions.DontRequireReceiver);
        }
        //We have already from GS setting word
        availableCart = SavedVariables.variables.PlayerCart;
        for (byte a = 0; a < availableCart.Count; a++)
        {
            cartId = HeroesVariables.AvailableCarts[HeroesVariables.getPosBagId[availableCart[a]]];
            // Each distinct card id is handled once. Only spells are instantiated, placed at
            // (1000, 1000, 1000) and bound to the first button holding that card.
            if (!spellObject.ContainsKey(cartId.ToString()))
            {
                cartPrefab = Resources.Load("CartModels/" + cartId) as GameObject;
                if (HeroesVariables.infoOfCart[HeroesVariables.getPosBagId[availableCart[a]]].IsSpell)
                {
                    spellInstance = Instantiate(cartPrefab, Vector3.one * 1000, cartPrefab.transform.rotation);
                    spellInstance.tag = "Player1";
                    spellObject.Add(cartId.ToString(), spellInstance.GetComponent<RootSpell>());
                    spellObject[cartId.ToString()].SetCartComponent(CartComponents[a]);
                    // cartId briefly holds the bag id here; the next iteration overwrites it.
                    cartId = availableCart[a];
                    spellInstance.SendMessage("CartBagID", availableCart[a]);
                }
            }
        }
        // Gives WorkingMessage the same dictionary, so it sees every spell preloaded above.
        WorkingMessage.server.SpellObject = spellObject;

        // The button order follows PlayerCart; each button is named after its card id, for example
        // "12Cart".
        for (byte a = 0; a < availableCart.Count; a++)
        {
            cartId = HeroesVariables.AvailableCarts[HeroesVariables.getPosBagId[availableCart[a]]];
            CartComponents[a].InitCart();
            //Number cart info
            CartComponents[a].NumberCart(availableCart[a]);
            CartComponents[a].InfoOfCart(HeroesVariables.getPosBagId[availableCart[a]]);
            CartComponents[a].name = cartId + "Cart";
        }
    }
    IEnumerator Reposition()
    {
        yield return new WaitForSeconds(0.01f);
        CartComponents[0].transform.parent.SendMessage("Reposition");
        CartComponents[0].transform.parent.BroadcastMessage("UpdatePosition", SendMessageOptions.DontRequireReceiver);
    }

    void EndGame()
    {
        music.Stop();
        endGame = true;
    }

    /// <summary>
    /// Closes the stream, then the client, resets the static game state and loads Menu
    /// synchronously.
    /// </summary>
    public void BreakConnect()
    {
        SavedVariables.variables.IsConnect = false;
        SavedVariables.variables.Server.GetStream().Close();
        SavedVariables.variables.Server.Close();
        SavedVariables.NewVariables();
        HeroesVariables.InitVariables();
        GameVariables.NewVariables();
        SceneManager.LoadScene("Menu");
    }

    public void StartBattle()
    {
        // Stops EnemyAwait from showing the waiting window once the battle has begun.
        IsBattle = true;
        if (SavedVariables.variables.IsTrain)
        {
            loadWindow.WindowClose();
        }
        if (!SavedVariables.variables.IsTrain)
        {
            waitingWindow.WindowClose();
        }
        //Start game collider - an detect the start game position
        StartCollider.SetActive(false);
        CurtainState("Open");
        if (eventStart != null)
        {
            eventStart();
        }
    }
    //End Start- Battle In train
    public void OpponentCancelBattle()
    {
        // Stops every coroutine on this component, including EnemyAwait, NotificationsUpdate and
        // any pending music restart.
        StopAllCoroutines();
        waitingWindow.WindowClose();
        StartCollider.SetActive(false);
        windowCancelOpponentBattle.WindowActivate();
    }

    //Controll resources value
    public void ChangeResources(int[] Res)
    {
        tree = Res[0];
        cloth = Res[1];
        mana = Res[2];
        treeLabel.text = tree.ToString();
        manaLabel.text = mana.ToString();
        clothLabel.text = cloth.ToString();
        manaLabel.color = mana>=maxRes ? Color.red : Color.white;
        clothLabel.color = cloth >= maxRes ? Color.red : Color.white;
        treeLabel.color = tree >= maxRes ? Color.red : Color.white;
    }

    // Metod for update color value
    public void UpdateMaxResources(int maxRes)
    {
        this.maxRes = maxRes;
        manaLabel.color = mana >= maxRes ? Color.red : Color.white;
        clothLabel.color = cloth >= maxRes ? Color.red : Color.white;
        treeLabel.color = tree >= maxRes ? Color.red : Color.white;
    }

    public void ChangeAddResources(int[] Res)
    {
        // Same tree, cloth, mana index order as ChangeResources.
        treeAddLabel.text = "+" + Res[0];
        manaAddLabel.text = "+" + Res[2];
        clothAddLabel.text = "+" + Res[1];
    }

    public void NotificationAdd(string key,TypeMaterialAlert typeMaterial ,float speed=1 )
    {
        // Single pending slot, polled every 0.1 s; a type not listed below keeps the previous
        // material.
        notificationKey = key;
        notificationSpeed = speed;
        switch (typeMaterial)
        {
            case TypeMaterialAlert.NotEnought:
                materialAlert = notEnoughtMaterial;
                break;
            case TypeMaterialAlert.Sabotage:
                materialAlert = sabotageMaterial;
                break;
            case TypeMaterialAlert.SelectObject:
                materialAlert = selectMaterial;
                break;
            case TypeMaterialAlert.Upgrade:
                materialAlert = upgradeMaterial;
                break;
        }
    }

    public void SelectHero(int number)
    {
        // The same CallPerson instance is reused; eventCallPerson fires before the message is
        // sent.
        messageCall.heroInBag = number;
        if (eventCallPerson != null)
        {
            eventCallPerson();
        }
        WorkingMessage.server.SendOnServer(messageCall);
    }

    public void SelectSpell(int number)
    {
        // number is a bag id, resolved to a card id the same way as in InitCarts.
        int cartId = HeroesVariables.AvailableCarts[HeroesVariables.getPosBagId[number]];
        // Throws if the card is not a spell loaded in InitCarts, since only spells are in the
        // dictionary.
        spellObject[cartId.ToString()].CartBagID(number);
        spellObject[cartId.ToString()].Activation();
    }

    private void DontMove(bool FastMove)
    {
        this.FastMove = FastMove;
    }

    public void MapSetValue()
    {
        // Moves the camera only while the mouse button is held, FastMove allows it, and the call
        // comes from a progress bar callback.
        if (Input.GetMouseButton(0) && FastMove && UIProgressBar.current != null)
        {
            valueMap = UIProgressBar.current.value;
            camPosX = Mathl.Lerp(-MoveCamera.MaxTranslateX, MoveCamera.MaxTranslateX, valueMap);
            mainTransform.position = new Vector3(camPosX, mainTransform.position.y, mainTransform.position.z);
        }
    }
   
    //Animation moving curtain and plan sounds
    private void CurtainState(string state)
    {
        // Any state without "Open" counts as closing. Closing hides the curtain widgets at once,
        // while opening restores them only when EndAnimCurtain reports the open animation
        // finished.
        effects.clip = state.Contains("Open") ? clipOpenCurtain : clipCloseCurtain;
        effects.Play();
        leftCurtain.SendMessage("PlayAnim", state);
        rightCurtain.SendMessage("PlayAnim", state);
        if (!state.Contains("Open"))
        {
            widgetCurtainLeft.alpha = widgetCurtainRight.alpha = 0;
        }
    }
    //End animation curtain open
    private void EndAnimCurtain(string name)
    {
        if (name.Contains("Open"))
        {
            widgetCurtainLeft.alpha = widgetCurtainRight.alpha = 1;
        }
    }
    void OnApplicationFocus(bool focusStatus)
    {
    }
    /// <summary>
    /// Start Music
    /// </summary>
    /// <returns></returns>
    IEnumerator StartMusic()
    {
        yield return new WaitForSeconds(5);
        // After 5 s of silence, the other theme plays, so the two alternate.
        music.clip = music.clip == themes[0] ? themes[1] : themes[0];
        music.Play();
        StartMusicCoroutine = false;
    }
    /// <summary>
    /// Animation Notification
    /// </summary>
    /// <returns></returns>
    IEnumerator NotificationsUpdate()
    {
        while (true)
        {
            //NotificationShow === not ""
            if (notificationKey!=string.Empty)
            {
                // Spawned 18 units forward and 1 up from this transform and parented to it, so it
                // moves with the camera. Shown notifications are spaced 0.6 s apart.
                GameObject notificationInst = Instantiate(alertObject, mainTransform.position + Vector3.forward * 18 + Vector3.up, alertObject.transform.rotation);
                notificationInst.GetComponent<ResourcesText>().SetDataText(notificationKey, materialAlert, notificationSpeed);
                notificationInst.transform.parent = mainTransform;
                notificationKey = string.Empty;
                yield return new WaitForSeconds(0.6f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Waitin enemy battle
    /// </summary>
    /// <returns></returns>
    IEnumerator EnemyAwait()
    {
        // If StartBattle has not run within 6 s, the waiting window is shown.
        yield return new WaitForSeconds(6);
        if (!IsBattle)
        {
            waitingWindow.WindowActivate();
        }
    }
}

/*
 * Runs a guided tutorial unless the saved "IsTraining" value is "True". It darkens the scene,
 * locks camera and keyboard, and subscribes to game events that move it forward. StartTraining
 * points at the plus button, ClickButton counts four presses, CallPerson points at the curtains or
 * a drag animation, and the first camera move leads to CurtainMoved, which shows the minimap.
 * MiniMapClick highlights the enemy base. After that, a click, the six-second timer or the game's
 * end restores layers, widget depths, input and event subscriptions.
 */
using System.Collections;
using UnityEngine;

public class TrainingContinueComponent : ComponentObject
{
    public UISprite arrowPlusTraining, arrowIconTraining, arrowInfoTraining, arrowCardTraining, arrowLeftCurtain, arrowRightCurtain, arrowGateTraining, spriteDraggingAnim,
        spriteResourcesTraining;
    public UILabel labelPlusTraining, labelIconTraining, labelInfoTraining, labelCardTraining, labelCurtainClick, labelGateTraining, labelInfoStandaloneTraining, 
        labelCurtainPress, labelDraggingTraining, labelResourcesTraining;
    public UIKeyBinding optionsKey;
    public Transform cardButton, leftCurtain, rightCurtain;
    public Camera trainingCamera;
    public GameObject blackPlane, plusButton, sawmillButton, sawmillInfoButton, miniMapButton, baseEnemy;
    public PlaceOfConstructionDOWN componentPlace;
    private Base baseComponent;
    private UIWidget[] widgetsCard, leftCurtainWidgets, rightCurtainWidgets;
    /// <summary>
    /// LastShot is set by MiniMapClick and means the health-bar depths were saved.
    /// </summary>
    private bool IsTraining, IsBattleTraining, LastShot;
    /// <summary>
    /// countPressed counts ClickButton calls; only values 1 to 4 change anything. lastFrame is
    /// AnimDragging's frame index.
    /// </summary>
    private int defaultLayer, countPressed, depthHealthBar, depthHealthBarClear, lastFrame;
    private int[] depthsLeftCurtain, depthsRightCurtain;
    /// <summary>
    /// ChangeLayers moves highlighted objects to this layer.
    /// </summary>
    private int trainingLayer = 21;
    private bool IsAnim = true;
    private CartScaleComponent componentScale;

	// Use this for initialization
	private void Start () 
    {
        // A plain string compare: any stored value other than "True", including the default
        // "False", starts the tutorial.
        IsTraining = DataSystem.GetVariable("IsTraining", "False") == "True";
        if (!IsTraining)
        {
            blackPlane.SetActive(true);
            optionsKey.enabled = false;
            baseComponent = baseEnemy.GetComponent<Base>();
            widgetsCard = TrainingComponent.GetComponentsChild<UIWidget>(cardButton);
            leftCurtainWidgets = TrainingComponent.GetComponentsChild<UIWidget>(leftCurtain);
            rightCurtainWidgets = TrainingComponent.GetComponentsChild<UIWidget>(rightCurtain);
            // Original depths are saved so the +100 raises can later be undone exactly.
            depthsLeftCurtain = new int[leftCurtainWidgets.Length];
            depthsRightCurtain = new int[rightCurtainWidgets.Length];
            for (int i = 0; i < depthsLeftCurtain.Length; i++)
                depthsLeftCurtain[i] = leftCurtainWidgets[i].depth;
            for (int i = 0; i < depthsRightCurtain.Length; i++)
                depthsRightCurtain[i] = rightCurtainWidgets[i].depth;
            componentScale = cardButton.GetComponent<CartScaleComponent>();
            // Camera movement and keyboard card calls stay off until a later step turns them on.
            MoveCamera.moveCamera.ChangeMoved(false);
            GuiCarts.isKeyboardCall = false;
            GUIPlayer.component.eventStart += StartState;
            GUIPlayer.component.eventCallPerson += CallPerson;
            MoveCamera.moveCamera.eventMovedCamera += ClickCurtains;
            componentPlace.isReturn = true;
            // These buttons also move ClickButton forward; the info button joins only on touch
            // input.
            ChangeButtonScript(sawmillButton);
            ChangeButtonScript(plusButton);
            if (SettingsModule.isTouch)
                ChangeButtonScript(sawmillInfoButton);
            OpenBuildWindowClick.IsUse = false;
            FinishGame.component.eventEndGame += EndGame;
            // The analytics event fires only while the flag still reads "True", and the flag is
            // then cleared.
            if (DataSystem.GetVariable("IsFirstTrainBattleStart", "True") == "True")
            {
                AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "First Training Battle Start", "Start");
                DataSystem.SetVariable("IsFirstTrainBattleStart", "False");
            }
        }
        else
            Destroy(GetComponent<TrainingContinueComponent>());
	}

    /// <summary>
    /// Once LastShot is set, any left or right press ends training. At step 3, holding the left
    /// button calls ClickButton, which moves to 4 and stops further calls.
    /// </summary>
    private void Update()
    {
        if (LastShot)
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                EndTraining();
        if (Input.GetMouseButton(0) && countPressed == 3)
            ClickButton();
    }

    void StartState()
    {
        StartCoroutine(StartTraining());
    }

    /// <summary>
    /// Repeats EndTraining's cleanup, except that health-bar depths are restored only if LastShot
    /// shows they were saved. Setting IsTraining makes any later call return early.
    /// </summary>
    void EndGame()
    {
        if (IsTraining)
            return;
        OpenBuildWindowClick.IsUse = true;
        optionsKey.enabled = true;
        blackPlane.SetActive(false);
        arrowGateTraining.enabled = labelGateTraining.enabled = false;
        ChangeLayers(baseEnemy, defaultLayer);
        // The depths were saved only if the minimap step ran.
        if (LastShot)
        {
            baseComponent.HealthBarObject.depth = depthHealthBar;
            baseComponent.HealthDynamicObject.depth = depthHealthBarClear;
        }
        MoveCamera.moveCamera.ChangeMoved(true);
        GuiCarts.isKeyboardCall = true;
        GUIPlayer.component.eventStart -= StartState;
        GUIPlayer.component.eventCallPerson -= CallPerson;
        MoveCamera.moveCamera.eventMovedCamera -= ClickCurtains;
        FinishGame.component.eventEndGame -= EndGame;
        componentPlace.isReturn = false;
        IsTraining = true;
    }

    /// <summary>
    /// Drops the card widgets from the 101/102 of step 4 to 12/13, leaving the card's arrow and
    /// label alone. It then raises the curtain widgets 100 above their saved depths, or on the
    /// dragging camera starts the swipe animation. Camera movement is re-enabled for this step.
    /// </summary>
    void CallPerson()
    {
        arrowCardTraining.enabled = labelCardTraining.enabled = false;
        widgetsCard[0].depth = 12;
        for (int i = 1; i < widgetsCard.Length; i++)
            if (widgetsCard[i] != labelCardTraining && widgetsCard[i] != arrowCardTraining)
                widgetsCard[i].depth = 13;
        componentScale.RecalculateDepth = true;
        if (SettingsModule.ComponentWindow.TypeCamera != "DraggingCamera")
        {
            for (int i = 0; i < depthsLeftCurtain.Length; i++)
                leftCurtainWidgets[i].depth = depthsLeftCurtain[i] + 100;
            for (int i = 0; i < depthsRightCurtain.Length; i++)
                rightCurtainWidgets[i].depth = depthsRightCurtain[i] + 100;
            arrowLeftCurtain.enabled = arrowRightCurtain.enabled = true;
            // The hover camera gets the click label; other non-dragging cameras get the press
            // label.
            if (SettingsModule.ComponentWindow.TypeCamera == "HoverCamera")
                labelCurtainClick.enabled = true;
            else
                labelCurtainPress.enabled = true;
        }
        else
        {
            StartCoroutine(AnimDragging());
            spriteDraggingAnim.enabled = true;
            spriteDraggingAnim.spriteName = "StartDrag";
            labelDraggingTraining.enabled = true;
        }
        MoveCamera.moveCamera.ChangeMoved(true);
    }

    void ClickCurtains()
    {
        // Unsubscribes first, so only the first camera move starts CurtainMoved.
        MoveCamera.moveCamera.eventMovedCamera -= ClickCurtains;
        StartCoroutine(CurtainMoved());
    }

    /// <summary>
    /// Moves this object to x = 35, puts the enemy base on the training layer, and raises its bars
    /// to 101/102 after saving their depths. The later restore writes those saved depths back.
    /// LastShot then lets Update end training on the next click, and the six-second timer covers
    /// the case of no click.
    /// </summary>
    public void MiniMapClick()
    {
        miniMapButton.SetActive(false);
        Vector3 position = mainTransform.position;
        position.x = 35f;
        mainTransform.position = position;
        arrowGateTraining.enabled = labelGateTraining.enabled = true;
        ChangeLayers(baseEnemy, trainingLayer);
        depthHealthBar = baseComponent.HealthBarObject.depth;
        depthHealthBarClear = baseComponent.HealthDynamicObject.depth;
        baseComponent.HealthBarObject.depth = 101;
        baseComponent.HealthDynamicObject.depth = 102;
        LastShot = true;
        StartCoroutine(GateStopTraining());
    }

    /// <summary>
    /// Step 1 swaps the plus hint for the icon hint, and step 2 swaps it for the info hint. Step 3
    /// shows the resources hint and raises the right curtain by 100. Step 4 restores the curtain,
    /// releases componentPlace and raises the card to 101/102 with its hint on.
    /// </summary>
    public void ClickButton()
    {
        countPressed++;
        if (countPressed == 1)
        {
            arrowPlusTraining.enabled = labelPlusTraining.enabled = false;
            arrowIconTraining.enabled = labelIconTraining.enabled = true;
        }
        else if (countPressed == 2)
        {
            arrowIconTraining.enabled = labelIconTraining.enabled = false;
            arrowInfoTraining.enabled = labelInfoTraining.enabled = true;
        }
        else if (countPressed == 3)
        {
            arrowIconTraining.enabled = labelIconTraining.enabled = labelInfoStandaloneTraining.enabled = labelInfoTraining.enabled = arrowInfoTraining.enabled = false;
            spriteResourcesTraining.enabled = labelResourcesTraining.enabled = true;
            for (int i = 0; i < rightCurtainWidgets.Length; i++)
                rightCurtainWidgets[i].depth = depthsRightCurtain[i] + 100;
        }
        else if (countPressed == 4)
        {
            componentPlace.isReturn = false;
            for (int i = 0; i < rightCurtainWidgets.Length; i++)
                rightCurtainWidgets[i].depth = depthsRightCurtain[i];
            spriteResourcesTraining.enabled = labelResourcesTraining.enabled = false;
            arrowCardTraining.enabled = labelCardTraining.enabled = true;
            widgetsCard[0].depth = 101;
            for (int i = 1; i < widgetsCard.Length; i++)
                if (widgetsCard[i] != labelCardTraining && widgetsCard[i] != arrowCardTraining)
                    widgetsCard[i].depth = 102;
            componentScale.RecalculateDepth = false;
        }
    }

    /// <summary>
    /// A child that has children recurses and a leaf is set directly, so every descendant ends up
    /// on the given layer.
    /// </summary>
    void ChangeLayers(GameObject objectLayers, int layer)
    {
        objectLayers.layer = layer;
        Transform parentTransform = objectLayers.transform;
        for (int i = 0; i < parentTransform.childCount; i++)
        {
            Transform childTransform = parentTransform.GetChild(i);
            if (childTransform.childCount > 0)
                ChangeLayers(childTransform.gameObject, layer);
            else
                childTransform.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Needs a ButtonScene component on the object.
    /// </summary>
    void ChangeButtonScript(GameObject button)
    {
        ButtonScene buttonScript = button.GetComponent<ButtonScene>();
        buttonScript.eventClick.AddListener(ClickButton);
        buttonScript.TrainingClick = true;
    }

    /// <summary>
    /// Setting enabled to false stops Update, and GateStopTraining checks enabled, so its own
    /// cleanup is skipped afterwards.
    /// </summary>
    void EndTraining()
    {
        if (DataSystem.GetVariable("IsFirstCompleteTraining", "True") == "True")
        {
            AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "First Training Complete", "Complete");
            DataSystem.SetVariable("IsFirstCompleteTraining", "False");
        }
        OpenBuildWindowClick.IsUse = true;
        optionsKey.enabled = true;
        blackPlane.SetActive(false);
        arrowGateTraining.enabled = labelGateTraining.enabled = false;
        ChangeLayers(baseEnemy, defaultLayer);
        baseComponent.HealthBarObject.depth = depthHealthBar;
        baseComponent.HealthDynamicObject.depth = depthHealthBarClear;
        MoveCamera.moveCamera.ChangeMoved(true);
        GuiCarts.isKeyboardCall = true;
        GUIPlayer.component.eventStart -= StartState;
        GUIPlayer.component.eventCallPerson -= CallPerson;
        MoveCamera.moveCamera.eventMovedCamera -= ClickCurtains;
        FinishGame.component.eventEndGame -= EndGame;
        componentPlace.isReturn = false;
        enabled = false;
    }

    /// <summary>
    /// After one second, only the plus button object changes layer, while the sawmill button's
    /// whole hierarchy does.
    /// </summary>
    IEnumerator StartTraining()
    {
        yield return new WaitForSeconds(1f);
        plusButton.layer = trainingLayer;
        ChangeLayers(sawmillButton, trainingLayer);
        arrowPlusTraining.enabled = labelPlusTraining.enabled = true;
        trainingCamera.enabled = true;
    }

    /// <summary>
    /// After one second, restores the curtain depths and hides the curtain or drag hints. Clearing
    /// IsAnim ends AnimDragging, the camera is locked again and the minimap button appears.
    /// </summary>
    IEnumerator CurtainMoved()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < depthsLeftCurtain.Length; i++)
            leftCurtainWidgets[i].depth = depthsLeftCurtain[i];
        for (int i = 0; i < depthsRightCurtain.Length; i++)
            rightCurtainWidgets[i].depth = depthsRightCurtain[i];
        if (SettingsModule.ComponentWindow.TypeCamera != "DraggingCamera")
            arrowLeftCurtain.enabled = labelCurtainPress.enabled = labelCurtainClick.enabled = arrowRightCurtain.enabled = false;
        else
        {
            labelDraggingTraining.enabled = false;
            spriteDraggingAnim.enabled = false;
            IsAnim = false;
        }
        MoveCamera.moveCamera.ChangeMoved(false);
        miniMapButton.SetActive(true);
    }

    /// <summary>
    /// Six seconds after MiniMapClick it finishes the tutorial unless a click has already disabled
    /// the component. Unlike EndTraining, it also sets IsTraining.
    /// </summary>
    IEnumerator GateStopTraining()
    {
        yield return new WaitForSeconds(6f);
        if (enabled == true)
        {
            if (DataSystem.GetVariable("IsFirstCompleteTraining", "True") == "True")
            {
                AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "First Training Complete", "Complete");
                DataSystem.SetVariable("IsFirstCompleteTraining", "False");
            }
            OpenBuildWindowClick.IsUse = true;
            optionsKey.enabled = true;
            enabled = false;
            IsTraining = true;
            blackPlane.SetActive(false);
            arrowGateTraining.enabled = labelGateTraining.enabled = false;
            ChangeLayers(baseEnemy, defaultLayer);
            baseComponent.HealthBarObject.depth = depthHealthBar;
            baseComponent.HealthDynamicObject.depth = depthHealthBarClear;
            MoveCamera.moveCamera.ChangeMoved(true);
            GuiCarts.isKeyboardCall = true;
            GUIPlayer.component.eventStart -= StartState;
            GUIPlayer.component.eventCallPerson -= CallPerson;
            MoveCamera.moveCamera.eventMovedCamera -= ClickCurtains;
            FinishGame.component.eventEndGame -= EndGame;
            componentPlace.isReturn = false;
        }
    }

    /// <summary>
    /// Shows "Swype0000" through "Swype0005" at 0.05 s each. When lastFrame reaches 6 it resets to
    /// 0 and pauses 3 s. IsAnim is checked only between frames.
    /// </summary>
    IEnumerator AnimDragging()
    {
        while (IsAnim)
        {
            if (lastFrame == 6)
            {
                lastFrame = 0;
                yield return new WaitForSeconds(3f);
            }
            spriteDraggingAnim.spriteName = "Swype000" + lastFrame;
            lastFrame++;
            yield return new WaitForSeconds(0.05f);
        }
    }
}

/*
 * Runs the menu tutorial that guides the player through the pre-battle screen. Start reads the
 * saved flags and, if training is pending or being replayed, hooks the login and battle-start
 * events. On login, InitTraining caches the slots and card widgets, and TrainingActivate shows the
 * apply or the reply prompt. ConfirmedTraining darkens the screen; 0.4 s later PrebattleActivate
 * raises the card and slot widgets above the background and polls until every counted slot holds a
 * card. ApplyBattleActivate then highlights the ready button. StartBattleActivate unhooks the
 * events and clears the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrainingComponent : MonoBehaviour
{
    public static TrainingComponent component;

    public FiltersComponent componentFilter;

    public Transform trainingButton;

    public NGUIAnimWindow  windowApplyTraining; 
    public NGUIAnimWindow  windowReplyTraining;

    public Transform transGrid;
    public GameObject noneScrollObject;

    public UISprite blackBackground;
    public UISprite spriteArrowPrebattle;
    public UISprite readyButton;
    public UISprite arrowApply;

    public UILabel labeltrainingPreBattle;
    public UILabel labelTrainingApply;
    public UIPanel preBattlePanel;

    private SlotCart[] slotMassive;
    private UIWidget[] containerWidgetSlot;
    List<UIWidget[]> widgetsCart = new List<UIWidget[]>();
    private List<Transform> CartTransform;

    private bool IsInit;
    private bool IsReplyTraining;
    /// <summary>
    /// Static so that the isTraining property can be read without an instance.
    /// </summary>
    private static bool IsTraining;
    private int countSlots;


    public static bool isTraining
    {
        get
        {
            return IsTraining;
        }
    }

    void Start()
    {
        component = this;
        // The flags are stored as the strings "True" and "False" through DataSystem.
        IsReplyTraining = DataSystem.GetVariable("IsReplyTraining", "False") == "True";

        if (!IsReplyTraining)
        {
            IsTraining = DataSystem.GetVariable("IsTraining", "False") == "True";
        }
        else
        {
            // On a replay, training runs in this session while both saved flags are reset to
            // False.
            IsTraining = true;
            
            DataSystem.SetVariable("IsReplyTraining", "False");
            DataSystem.SetVariable("IsTraining", "False");
        }

        // The events are hooked only while training is unfinished or a replay was requested.
        if (!IsTraining || IsReplyTraining)
        {
            Menu.component.eventLogin += InitTraining;
            Menu.component.eventLogin += TrainingActivate;
            Menu.component.eventStartBattle += StartBattleActivate;
        }
    }
    private void InitTraining()
    {
        // Guard against repeated setup, since a login event, ReplyTraining and PrebattleActivate
        // all call this method.
        if (IsInit) return;
        IsInit = true;

        slotMassive = PreBattleWindow.component.SlotMassive;
        CartTransform = PreBattleWindow.component.CartTransform;

        // Sized by AvailableSlots, so slotMassive must hold at least that many entries.
        containerWidgetSlot = new UIWidget[GameVariables.variables.AvailableSlots];

        for (int i = 0; i < GameVariables.variables.AvailableSlots; i++)
        {
            containerWidgetSlot[i] = slotMassive[i].GetComponent<UIWidget>();
        }

        for (int i = 0; i < CartTransform.Count; i++)
        {
            // Each card's widgets are gathered depth-first with the card's own widget first, and
            // the depth code below relies on that order.
            widgetsCart.Add(GetComponentsChild<UIWidget>(CartTransform[i]));
        }
    }
    public void TrainingActivate()
    {
        if (!IsReplyTraining)
        {
            windowApplyTraining.WindowActivate();
        }
        else
        {
            windowReplyTraining.WindowActivate();
        }
    }
    public void ConfirmedTraining()
    {
        blackBackground.enabled = true;
        blackBackground.depth = 100;
        if (DataSystem.GetVariable("IsFirstTraining", "True") == "True")
        {
            AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "First Training Menu Start", "Start");
            DataSystem.SetVariable("IsFirstTraining", "False");
        }
        StartCoroutine(StartTrainingActivate());
    }
    public void CloseTraining()
    {
        if (DataSystem.GetVariable("IsFirstTraining", "True") == "True")
        {
            AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "First Training", "Refuse");
            DataSystem.SetVariable("IsFirstTraining", "False");
        }

        IsReplyTraining = false;
        DataSystem.SetVariable("IsTraining", "True");
        IsTraining = true;
        Menu.component.eventLogin -= InitTraining;
        Menu.component.eventLogin -= TrainingActivate;
        Menu.component.eventStartBattle -= StartBattleActivate;
    }
    void PrebattleActivate()
    {
        InitTraining();
        Menu.component.SingleBattle();
        spriteArrowPrebattle.enabled = labeltrainingPreBattle.enabled = true;
        preBattlePanel.renderQueue = UIPanel.RenderQueue.Automatic;

        for (int i = 0; i < CartTransform.Count; i++)
        {
            // Depths sit above the background's 100: the first two widgets get 101 and 102, and
            // the rest get 103 + j, e.g. j = 2 gives 105.
            widgetsCart[i][0].depth = 101;
            widgetsCart[i][1].depth = 102;
            for (int j = 2; j < widgetsCart[i].Length; j++)
            {
                widgetsCart[i][j].depth = 103 + j;
            }
        }

        componentFilter.ActivateTrainingFilter();

        // countSlots becomes the smaller of the grid's child count and AvailableSlots, e.g. 5
        // children with 4 slots gives 4.
        if (transGrid.childCount >= GameVariables.variables.AvailableSlots)
        {
            for (int i = 0; i < GameVariables.variables.AvailableSlots; i++)
            {
                containerWidgetSlot[i].depth = 102;
            }
            countSlots = GameVariables.variables.AvailableSlots;
        }
        else
        {
            for (int i = 0; i < transGrid.childCount; i++)
            {
                containerWidgetSlot[i].depth = 102;
            }
            countSlots = transGrid.childCount;
        }

        // With no cards in the grid there is nothing to wait for, so the apply step starts at
        // once.
        if(countSlots!=0)
        StartCoroutine(StateApplyBattle());
        else
        {
            ApplyBattleActivate();
        }
    }
    void ApplyBattleActivate()
    {
        noneScrollObject.SetActive(true);
        spriteArrowPrebattle.enabled = labeltrainingPreBattle.enabled = false;
        preBattlePanel.renderQueue = UIPanel.RenderQueue.StartAt;
        // The panel's render queue is pinned to start at 3009 for the apply step.
        preBattlePanel.startingRenderQueue = 3009;
        readyButton.depth = 110;
        arrowApply.enabled = labelTrainingApply.enabled = true;

        for (int i = 0; i < countSlots; i++)
        {
            // Slots and cards drop back to depths of 56 or below so that the ready button at 110
            // stands out.
            containerWidgetSlot[i].depth = 50;
        }
        for (int i = 0; i < CartTransform.Count; i++)
        {
            widgetsCart[i][0].depth = 54;
            widgetsCart[i][1].depth = 55;
            for (int j = 2; j < widgetsCart[i].Length; j++)
            {
                widgetsCart[i][j].depth = 56;
            }
        }
    }

    void StartBattleActivate()
    {
        // Unhooked here so the tutorial only runs once per hookup; the end is tracked by the
        // separate flag IsFirstTrainMenu.
        Menu.component.eventLogin -= InitTraining;
        Menu.component.eventLogin -= TrainingActivate;
        Menu.component.eventStartBattle -= StartBattleActivate;
        readyButton.depth = 55;
        arrowApply.enabled = labelTrainingApply.enabled = false;
        blackBackground.gameObject.SetActive(false);
        if (DataSystem.GetVariable("IsFirstTrainMenu", "True") == "True")
        {
            AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "First Training Menu End", "End");
            DataSystem.SetVariable("IsFirstTrainMenu", "False");
        }
    }
    public void ReplyTraining()
    {
        Menu.component.eventLogin += InitTraining;
        Menu.component.eventLogin += TrainingActivate;
        Menu.component.eventStartBattle += StartBattleActivate;
        IsTraining = false;
        DataSystem.SetVariable("IsTraining", "False");
        // InitTraining must run before ConfirmedTraining because PrebattleActivate uses the cached
        // widgets.
        InitTraining();
        ConfirmedTraining();
    }
    /// <summary>
    /// Recursively collects T from trans and all of its descendants, parent before children, in
    /// depth-first order.
    /// </summary>
    public static T[] GetComponentsChild<T>(Transform trans)
    {
        var components = new List<T>();
        var t = trans.GetComponent<T>();
        if (t != null)
        {
            components.Add(t);
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            components.AddRange(GetComponentsChild<T>(child));
        }
        return components.ToArray();
    }
    /// <summary>
    /// Polls every 0.2 s until each of the first countSlots slots has a child, then calls
    /// ApplyBattleActivate once and leaves after one final wait.
    /// </summary>
    IEnumerator StateApplyBattle()
    {
        bool IsExit = false;
        while (!IsExit)
        {
            IsExit = true;
            for (int i = 0; i < countSlots; i++)
            {
                if (slotMassive[i].Child == null)
                {
                    IsExit = false;
                    break;
                }
            }

            if (IsExit)
            {
                ApplyBattleActivate();
            }

            yield return new WaitForSeconds(0.2f);
        }
    }
    IEnumerator StartTrainingActivate()
    {
        // The prebattle step is delayed 0.4 s after confirmation.
        yield return new WaitForSeconds(0.4f);
        PrebattleActivate();
    }
}

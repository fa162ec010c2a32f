/*
 * Shows the forge upgrade panel for six upgrade types. Start binds child icons 1 to 6 to the rows
 * of costLevel. CurrentUpgrade fills the name, description, level and cost for the chosen type,
 * and PayUpgrade sends a request for that type. Calls from outside the class then mark an upgrade
 * as started or finished, and a server frame event recolours the cost against current mana. The
 * selected type and level are shared by these methods, and Start must run first because it caches
 * the labels and audio they use.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Окно в котором отображаются возможные улучшения
/// </summary>
public class ForgeWindow : ComponentObject
{
    /// <summary>
    /// Assigned in Awake, before Start deactivates the object, so Forge and the icons can still
    /// reach the window afterwards.
    /// </summary>
    public static ForgeWindow forgeWindow;
    /// <summary>
    /// Cost per upgrade type (outer index = type - 1) and level (inner index = current level);
    /// these defaults stand until SetCostUpgrades replaces them with server data.
    /// </summary>
    private static int[][] costLevel = { new int[] { 30, 35, 40, 45, 50 }, new int[] { 50, 60, 70, 80, 90 }, new int[] { 20, 25, 30, 35, 40 }, new int[] { 30, 35, 45, 50, 55 }, new int[] { 100, 140, 180, 240, 280 }, new int[] { 50, 60, 70, 80, 90 } };

    //unity interface
    public Transform containerButton;
    public UILocalize upgradeName;
    public UILocalize upgradeDescription;
    public UILocalize localizeUpdate;
    public UILabel upgradeLevelLabel;
    public UILabel upgradeCostLabel;
    public UILabel maxLevelLabel;
    public GameObject manaContainer;

    UILabel labelUpdate;
    Transform transUpdate;
    Transform maxLevelTrans;

    AudioSource source;
    AudioClip clipStart;
    AudioClip clipFinish;

    GameObject MainCamera;
    ImproveMessage message = new ImproveMessage();

    //icons of windows
    IconWindow[] iconsUpdate = new IconWindow[6];

    //current upgrade level and type update
    int currentUpdate;
    /// <summary>
    /// A level equal to the length of that type's costLevel row means the type is at its maximum,
    /// which is 5 for every default row.
    /// </summary>
    int currentLevel;

    //position labels
    Vector3 posInProgress = new Vector3(0f, 0.65f, 0f);
    /// <summary>
    /// The update label moves between these positions: the in-progress pair when an upgrade starts,
    /// the improve pair when it finishes.
    /// </summary>
    Vector3 posImprove = new Vector3(-18.7f, 0.65f, 0f);

    //position max levels
    Vector3 posInProgressMax = new Vector3(0f, 0.95f, 0f);
    Vector3 posImproveMax = new Vector3(-18.7f, 0.95f, 0f);

    void Awake()
    {
        forgeWindow = this;
    }

    void Start()
    {
        labelUpdate = localizeUpdate.GetComponent<UILabel>();
        maxLevelTrans = maxLevelLabel.transform;

        transUpdate = labelUpdate.transform;

        //начинаем подгружать ресурсы из Resources
        source = Camera.main.GetComponent<AudioSource>();
        clipStart = Resources.Load("Music/Buildings/improvement_forge_start") as AudioClip;
        clipFinish = Resources.Load("Music/Buildings/improvement_forge_finish") as AudioClip;

        MainCamera = Camera.main.gameObject;

        //подгружаем иконки
        for (int i = 0; i < iconsUpdate.Length; i++)
        {
            // Child i becomes upgrade type i + 1, so the child order must match the costLevel
            // rows, and the container needs at least six children.
            iconsUpdate[i] = containerButton.GetChild(i).GetComponent<IconWindow>();
            iconsUpdate[i].NumberUpgrade = i + 1;
        }

        // Opens on type 1 at level 0, which shows a cost of 30 with the default table.
        CurrentUpgrade(0, 1);
        currentUpdate = 1;

        //подписуемся на обновление майны
        WorkingMessage.server.eventFrame += UpdateFrame;
        // Called once here so the cost colour is right before the first server frame arrives.
        UpdateFrame();

        // Deactivated only after setup, because Start runs only while the object is active.
        mainGameObject.SetActive(false);
    }

    //вызывается когда обновилось состояние
    void UpdateFrame()
    {
        // At max level there is no next cost to index, so the colour is left unchanged. Example:
        // type 1 at level 2 costs 40, so with 35 mana the label turns red.
        if (currentLevel < costLevel[currentUpdate - 1].Length)
            upgradeCostLabel.color = costLevel[currentUpdate - 1][currentLevel] > GUIPlayer.component.Mana ? Color.red : Color.white;
    }

    //отсылается когда началось улучшение
    public void UpdateSpecial(int toEnd, int type, int level)
    {
        // toEnd is in milliseconds, because IconWindow divides it by 1000 and adds its own delay
        // before it runs the countdown.
        iconsUpdate[type - 1].TimeUpdate(toEnd);
        localizeUpdate.key = "during";
        localizeUpdate.OnLocalize();
        transUpdate.localPosition = posInProgress;
        maxLevelTrans.localPosition = posInProgressMax;
        manaContainer.SetActive(false);

        source.clip = clipStart;
        source.Play();
    }

    //отсылается когда закончилось улучшение
    public void UpdateSpecial(int type, int level)
    {
        GUIPlayer.component.NotificationAdd("forgeDone", TypeMaterialAlert.Upgrade, 1f);

        iconsUpdate[type - 1].SetLevel(level);
        iconsUpdate[type - 1].TimeUpdate();

        // The panel is refreshed only if the player is viewing the finished type. Other icons just
        // get their new level.
        if (currentUpdate == type)
            CurrentUpgrade(level, type);

        localizeUpdate.key = "improve";
        localizeUpdate.OnLocalize();
        transUpdate.localPosition = posImprove;
        maxLevelTrans.localPosition = posImproveMax;
        manaContainer.SetActive(true);

        source.clip = clipFinish;
        source.Play();
    }

    //отослать на сервер запрос на улучшение
    public void PayUpgrade()
    {
        // No request is sent at max level. Only the type goes into the message, and the level to
        // buy is left to whatever handles SendOnServer.
        if (currentLevel != costLevel[currentUpdate - 1].Length)
        {
            message.type = currentUpdate;
            MainCamera.SendMessage("SendOnServer", message);
        }
    }

    //задать текущий уровень улучшения
    public void CurrentUpgrade(int level, int type)
    {
        currentUpdate = type;
        currentLevel = level;

        // Example: type 5 at level 5 with five default costs is at max, so the cost and update
        // labels are hidden and the description key becomes 5ForgeMax.
        bool IsMax = level == costLevel[type - 1].Length;

        maxLevelLabel.enabled = IsMax;
        labelUpdate.enabled = !IsMax;
        upgradeCostLabel.enabled = !IsMax;

        upgradeName.key = type.ToString() + "ForgeName";
        upgradeName.OnLocalize();

        if (level != costLevel[type - 1].Length)
        {
            upgradeCostLabel.color = costLevel[type - 1][level] > GUIPlayer.component.Mana ? Color.red : Color.white;
            upgradeCostLabel.text = costLevel[type - 1][level].ToString();
            // The key is the next level followed by the type, so level 2 of type 3 gives
            // 33ForgeUpdate.
            upgradeDescription.key = (level + 1).ToString() + type.ToString() + "ForgeUpdate";
        }

        if (IsMax)
            upgradeDescription.key = type.ToString() + "ForgeMax";

        upgradeDescription.OnLocalize();
        upgradeLevelLabel.text = level.ToString();
    }

    //отсылается когда был атакован юнит
    public void SabotageStart(float time)
    {
        // The sabotage delay is applied to the icon of the type currently selected in the panel.
        iconsUpdate[currentUpdate - 1].SabotageActive(time);
    }

    public static void SetCostUpgrades(Dictionary<string, DataForgeImprovements[]> data)
    {
        // Rows are read by the keys "1" to data.Count, so the keys must run consecutively from 1.
        // The length of each server row becomes that type's max level.
        for (int i = 0; i < data.Count; i++)
        {
            costLevel[i] = new int[data[(i + 1).ToString()].Length];

            for (int k = 0; k < data[(i + 1).ToString()].Length; k++)
                costLevel[i][k] = data[(i + 1).ToString()][k].mana;
        }
    }
}

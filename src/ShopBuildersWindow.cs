using System.Collections.Generic;
using UnityEngine;

public class ShopBuildersWindow : MonoBehaviour 
{
    public static ShopBuildersWindow shopBuildersWindow;
	static bool IsBuildMarket = false;
	
	public static bool isBuildMarket
	{
		get{return IsBuildMarket;}
		set
		{
			IsBuildMarket = value;
		}
	}
	
	/// <summary>
	/// Wood cost per upgrade line (1 to 4) and current level; default values until SetCostUpgrades
	/// replaces them. A line is at maximum when level equals its length, e.g. line 3 holds one
	/// cost, so level 1 is maximum.
	/// </summary>
	static int[][] costLevel= new int[][] {new int[] {0,20,40,80,160}, 
		new int[] {0, 30, 80}, new int[] {50}, new int[] {20, 30, 40, 50, 60}};
		
	/// <summary>
	/// Holds key 4 of SetCostUpgrades. Start passes it to MarketComponent only if it was set before
	/// Start.
	/// </summary>
	static DataShopBuildersImprovements[] dataMarket;
	
	public Transform containerButton;    
    public UILocalize upgradeName, upgradeDescription, localizeUpdate;
    public UILabel upgradeLevelLabel,upgradeCostLabel,MaxLevel,upgradeLabel;
	public GameObject manaContainer, marketObject, buttonMarket;

    IconWindow[] iconsUpdate = new IconWindow[4];
    UILabel labelUpdate;
	Transform transUpdate, maxLevelTrans;
	AudioSource mainSource;
	AudioClip clipStart, clipFinish;

	GameObject MainCamera;
	int currentUpdate, currentLevel;

	/// <summary>
	/// Local positions for the action label and the max label. The InProgress pair is used while an
	/// upgrade runs, the Improve pair otherwise.
	/// </summary>
	Vector3 posInProgress = new Vector3(0, 0.65f, 0);
	Vector3 posImprove = new Vector3(-18.7f, 0.65f, 0);
	Vector3 posInProgressMax = new Vector3(0, 0.95f, 0);
	Vector3 posImproveMax = new Vector3(-18.7f, 0.95f, 0);
    ImproveMessage message = new ImproveMessage();

    void Awake()
    {
        message._op = "construct_improvement";
        shopBuildersWindow = this;
    }

	// Use this for initialization
	void Start () 
	{
        labelUpdate = localizeUpdate.GetComponent<UILabel>();
		maxLevelTrans = MaxLevel.transform;
        transUpdate = labelUpdate.transform;
		mainSource = Camera.main.GetComponent<AudioSource>();
		clipStart = Resources.Load("Music/Buildings/improvement_workshop_start") as AudioClip;
		clipFinish = Resources.Load("Music/Buildings/improvement_workshop_finish") as AudioClip;
		MainCamera = Camera.main.gameObject;
		
        for (int i = 0; i < iconsUpdate.Length; i++)
        {
            iconsUpdate[i] = containerButton.GetChild(i).GetComponent<IconWindow>();
            iconsUpdate[i].NumberUpgrade = i + 1;
            if (i + 1 == 1)
                iconsUpdate[i].SetLevel(1);
            else if (i + 1 == 2)
                iconsUpdate[i].SetLevel(1);
        }
        CurrentUpgrade(1, 1);
        currentUpdate = 1;

        WorkingMessage.server.eventFrame += UpdateFrame;
        UpdateFrame();
        
        if(dataMarket!=null)
            MarketComponent.component.SetDataMarket(dataMarket);

	    gameObject.SetActive(false);
	}

    void UpdateFrame()
    {
        if (currentUpdate - 1 > costLevel.Length || costLevel[currentUpdate - 1].Length - 1 < currentLevel) return;
			upgradeCostLabel.color = costLevel[currentUpdate - 1][currentLevel] > GUIPlayer.component.Tree 
                ? Color.red : Color.white;
	}

    // Старт прокачки
    public void UpdateSpecial(int toEnd, int type, int level)
    {
        iconsUpdate[type - 1].TimeUpdate(toEnd);
        localizeUpdate.key = "during";
        localizeUpdate.OnLocalize();
        transUpdate.localPosition = posInProgress;
        maxLevelTrans.localPosition = posInProgressMax;
		manaContainer.SetActive(false);
 		mainSource.clip = clipStart;
        mainSource.Play();
    }

    // При окончании прокачки
	public void UpdateSpecial(int type, int level)
	{
        GUIPlayer.component.NotificationAdd("shopBuildDone",TypeMaterialAlert.Upgrade,1f);

		if(type == 3)
		{
			level ++;
			WorkingMessage.server.placesPlayer[0, 3].gameObject.SetActive(true);
		}

		if(type == 2)
		{
			GateUpdate.mainUpdate.GateLevel(true, level);
		}
		
		// Если это постройка рынка (которая идёт 4 по списку) - показываем её на моделе
		if(type == 4)
		{
			if(level == 1)
			{
				marketObject.SetActive(true);
				buttonMarket.SetActive(true);
				IsBuildMarket = true;
			}
			else
			{
				MarketComponent.component.CurrentLevel = level;
			}
		}
		
        iconsUpdate[type - 1].SetLevel(level);
		iconsUpdate[type - 1].TimeUpdate();
		// The panel refreshes only when the finished line is the one on screen, so another
		// selected line keeps its view.
		if(currentUpdate == type)
			CurrentUpgrade(level, type);
		localizeUpdate.key = "improve";
		localizeUpdate.OnLocalize();
		transUpdate.localPosition = posImprove;
		maxLevelTrans.localPosition = posImproveMax;
		manaContainer.SetActive(true);
		mainSource.clip = clipFinish;
 		mainSource.Play();
	}

    // Платность за усовершенствование
	public void PayUpgrade()
	{
		// At maximum nothing is sent, and the request carries only the line number.
		if(currentLevel != costLevel[currentUpdate - 1].Length)
		{
			message.type = currentUpdate;
            MainCamera.SendMessage("SendOnServer", message);
		}
	}

    // Установка окна прокачки на определённый объект.
	public void CurrentUpgrade(int level, int type)
	{
		currentUpdate = type;
		currentLevel = level;
		bool IsMaximum = level == costLevel[type - 1].Length;
		MaxLevel.enabled = IsMaximum;
		labelUpdate.enabled = !IsMaximum;
        upgradeCostLabel.enabled = upgradeLabel.enabled = !IsMaximum;
        upgradeName.key = type.ToString() + "ShopBuildName";
        upgradeName.OnLocalize();
        if (!IsMaximum)
        {
			upgradeCostLabel.color = costLevel[currentUpdate - 1][currentLevel] > GUIPlayer.component.Tree ? Color.red : Color.white;
            upgradeCostLabel.text = costLevel[type - 1][level].ToString();
            upgradeDescription.key = (level + 1).ToString() + type.ToString() + "ShopBuildUpdate";
        }
        else
        {
            upgradeDescription.key = level.ToString() + type.ToString() + "ShopBuildUpdate";
        }
		
        upgradeDescription.OnLocalize();
        upgradeLevelLabel.text = level.ToString();
    }

    // Прокачка прервана.
    public void SabotageStart(float time)
    {
        iconsUpdate[currentUpdate - 1].SabotageActive(time);
    }
	
	// Получить данные при входе в режим
	public static void SetCostUpgrades(Dictionary<string, DataShopBuildersImprovements[]> data)
	{
		// Keys 1 up to data.Count and key 4 must exist, or the lookup throws KeyNotFoundException.
		// Each row is rebuilt to the received length and holds wood costs.
		dataMarket = data["4"];
		// Проверяем сколько получено уровней прокачки
		for(int i = 0; i < data.Count; i ++)
		{
			costLevel[i] = new int[data[(i+1).ToString()].Length];
		// Записываем в массив данные о стоимости всех прокачек различных зданий
			for(int j = 0; j < data[(i+1).ToString()].Length; j ++)
			{
				costLevel[i][j] = data[(i+1).ToString()][j].wood;
			}
		}
	}
}

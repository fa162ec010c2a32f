using UnityEngine;

/// <summary>
/// Скрипт для иконок окна улучшения у кузницы
/// </summary>
public class IconWindow : ComponentObject
{
    ForgeWindow forgeWindow;
    ShopBuildersWindow shopBuildersWindow;

    /// <summary>
    /// повлияли на выбранный юнит противником!
    /// </summary>
    float TimeEndSabotage = -1f;

    /// <summary>
    /// заблокирована ли иконка
    /// </summary>
    [SerializeField]
    bool blocked;
    public bool Blocked
    {
        get { return blocked; }
        set { blocked = value; }
    }

    UISprite blackSprite;
    UILabel levelLabel;

    int numberUpgrade;
    int level;
    float TimeToLevel;
    float TimeResult;

    /// <summary>
    /// для определения от какого здания этот скрипт
    /// </summary>
    [SerializeField]
    bool IsForge = true;
    /// <summary>
    /// максимальный уровень времени улучшения
    /// </summary>
    int maxTime = 1;

    /// <summary>
    /// задержка после улучшения
    /// </summary>
    int timeEnd = 5;

    void Start()
    {
        // Blocked icons skip setup, so their sprite, label and window references stay null.
        if (blocked)
            return;

        if (IsForge)
            forgeWindow = ForgeWindow.forgeWindow;
        else
            shopBuildersWindow = ShopBuildersWindow.shopBuildersWindow;

        blackSprite = mainTransform.FindChild("Black").GetComponent<UISprite>();
        levelLabel = mainTransform.FindChild("level").GetChild(0).GetComponent<UILabel>();

        SetLevel(0);
    }

    void Update()
    {
        // While sabotage lasts the fill is frozen; it resumes once realtime passes the end.
        if (TimeEndSabotage < Time.realtimeSinceStartup)
        {
            // Fraction of time left, e.g. 10 s remaining of maxTime 20 gives 0.5 fill.
            TimeResult = (TimeToLevel - Time.time) / maxTime;

            if (TimeResult > 0)
                blackSprite.fillAmount = TimeResult;
        }
    }

    //обновить здание по прошествии времени обновления
    public void TimeUpdate(int time)
    {
        // toEnd is in milliseconds; 15000 gives 15 + 5 = 20 seconds including the delay after
        // upgrading.
        maxTime = (time / 1000) + timeEnd;
        TimeToLevel = Time.time + maxTime;
        blackSprite.fillAmount = 1;
    }

    public void TimeUpdate()
    {
        blackSprite.fillAmount = 0;
        TimeToLevel = 0;
    }

    public void SetLevel(int level)
    {
        this.level = level;

        levelLabel.text = level.ToString();
    }

    //задать активированность улучшения
    public void SabotageActive(float timeToSabotage)
    {
        TimeEndSabotage = Time.realtimeSinceStartup + timeToSabotage;
        // The freeze time is added to the end time so the bar resumes where it stopped.
        TimeToLevel += timeToSabotage;
    }

    //запратива на улучшение
    public void PayUpgrade()
    {
        // Blocked icons ignore presses.
        if (!blocked)
            if (IsForge)
                forgeWindow.CurrentUpgrade(level, numberUpgrade);
            else
                shopBuildersWindow.CurrentUpgrade(level, numberUpgrade);
    }

    public int NumberUpgrade
    {
        set { numberUpgrade = value; }
    }
}

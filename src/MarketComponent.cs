/*
 * Runs the resource exchange window. Resources are numbered 2 to 4 and stored in rows number - 2:
 * mana, tree, cloth. Group 0 is the resource given and group 1 the resource received. Selecting a
 * resource highlights its sprite and label. UpdateLabels works out the amount to give from the
 * stock and the slider value, and the amount received by dividing by the rate for the current
 * level. While enabled, a coroutine repeats this every second, and StartExchange sends the chosen
 * pair and amount to the server.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Класс для взаимодействия с окном биржы(Market)
/// </summary>
public class MarketComponent : ComponentObject
{
    public static MarketComponent component;

    public UILocalize exchangeLabel;

    private const int COUNT_SPRITES = 2;
    private const int COUNT_RESOURCES = 3;

    public UISprite[] spritesTree = new UISprite[COUNT_SPRITES];
    public UISprite[] spritesMana = new UISprite[COUNT_SPRITES];
    public UISprite[] spritesCloth = new UISprite[COUNT_SPRITES];

    UILabel[] labelsTree = new UILabel[COUNT_SPRITES];
    UILabel[] labelsMana = new UILabel[COUNT_SPRITES];
    UILabel[] labelsCloth = new UILabel[COUNT_SPRITES];

    UILabel[][] labels = new UILabel[COUNT_RESOURCES][];
    UISprite[][] sprites = new UISprite[COUNT_RESOURCES][];

    GUIPlayer uiComponent;

    /// <summary>
    /// Index 0 holds the given resource number and index 1 the received one. Each number minus 2
    /// selects the row in labels and sprites.
    /// </summary>
    int[] currentResource = new int[2];  

    /// <summary>
    /// коэффициент обмена ресурсов
    /// </summary>
    float[] exchangeValue = new float[] { 1.8f, 1.6f, 1.4f, 1.2f, 1.1f };

    UIProgressBar scrollBar;
    /// <summary>
    /// This is an index into exchangeValue, one below the level passed to CurrentLevel.
    /// </summary>
    int currentLevel;
    public int CurrentLevel
    {
        set
        {
            // Level 1 becomes index 0, so the label key is 0Exchange and the default rate is 1.8.
            currentLevel = value - 1;
            exchangeLabel.key = currentLevel.ToString() + "Exchange";
        }
    }

    //value of scroll bar!
    float valueSlider;

    //значения для рентабельных цен
    float countGiveResource;
    float countGetResource;
    float stockGive;

    ExchangeMessage message = new ExchangeMessage();

    void Awake()
    {
        component = this;
        uiComponent = Camera.main.GetComponent<GUIPlayer>();

        // At start the window gives cloth (4) and receives tree (3).
        currentResource[0] = 4;
        currentResource[1] = 3;

        //подгружаем первоначалдьно лейблы
        for (int i = 0; i < COUNT_SPRITES; i++)
        {
            // Each label is found inside its sprite, so every sprite needs a UILabel child.
            labelsTree[i] = spritesTree[i].GetComponentInChildren<UILabel>();
            labelsCloth[i] = spritesCloth[i].GetComponentInChildren<UILabel>();
            labelsMana[i] = spritesMana[i].GetComponentInChildren<UILabel>();
        }

        labels[0] = labelsMana;
        labels[1] = labelsTree;
        labels[2] = labelsCloth;

        sprites[0] = spritesMana;
        sprites[1] = spritesTree;
        sprites[2] = spritesCloth;

        for(int i = 0; i < COUNT_RESOURCES; i++)
        {
            for(int k = 0; k < COUNT_SPRITES; k++)
            {
                // Every entry is dimmed and cleared first, then only the two selected ones are set
                // back to full alpha.
                sprites[i][k].alpha = 0.3f;
                labels[i][k].alpha = 0.3f;
                labels[i][k].text = string.Empty;
            }
        }

        sprites[currentResource[0] - 2][0].alpha = 1f;
        sprites[currentResource[1] - 2][1].alpha = 1f;
        labels[currentResource[0] - 2][0].alpha = 1f;
        labels[currentResource[1] - 2][1].alpha = 1f;

        mainGameObject.SetActive(false);
    }

    //отослать какой ресурс будет выбран игроком
    public void SetExchangeResource(int numberResource, int group)
    {
        // The old received entry loses its grey first, because the grey is set only when both
        // groups pick the same resource.
        labels[currentResource[1] - 2][1].color = Color.white;
        sprites[currentResource[1] - 2][1].color = Color.white;

        currentResource[group] = numberResource;

        for (int i = 0; i < COUNT_RESOURCES; i++)
        {
            for (int k = 0; k < COUNT_SPRITES; k++)
            {
                sprites[i][k].alpha = 0.3f;
                labels[i][k].alpha = 0.3f;
                labels[i][k].text = string.Empty;
            }
        }

        sprites[currentResource[0] - 2][0].alpha = 1f;
        sprites[currentResource[1] - 2][1].alpha = 1f;
        labels[currentResource[0] - 2][0].alpha = 1f;
        labels[currentResource[1] - 2][1].alpha = 1f;

        // Giving and receiving the same resource greys the received entry. StartExchange refuses
        // that pair.
        if (currentResource[0] == currentResource[1])
        {
            labels[currentResource[1] - 2][1].color = Color.grey;
            sprites[currentResource[1] - 2][1].color = Color.grey;
        }

        UpdateLabels();
    }

    //отсылается когда меняется значение слайдера
    public void SetCurrentValue()
    {
        // UIProgressBar.current is the bar that raised this callback. It is kept so StartExchange
        // can reset it to 0.
        scrollBar = UIProgressBar.current;
        valueSlider = scrollBar.value;

        UpdateLabels();
    }

    //начало обмена
    public void StartExchange()
    {
        if (currentResource[0] == currentResource[1])
            return;

        message.getType = currentResource[1];
        message.sendType = currentResource[0];
        // The count sent is the receive amount last worked out, truncated to an int.
        message.getCount = (int)countGetResource;

        WorkingMessage.server.SendOnServer(message);

        if(scrollBar != null)
        {
            scrollBar.value = 0;
        }

        countGiveResource = (int)Mathl.Lerp(5, stockGive, valueSlider);
        countGetResource = (int)(countGiveResource / exchangeValue[currentLevel]);

        labels[currentResource[0] - 2][0].text = countGiveResource.ToString();
        labels[currentResource[1] - 2][1].text = countGetResource.ToString();
    }

    void UpdateLabels()
    {
        // Any other number leaves stockGive at its previous value.
        switch (currentResource[0])
        {
            case 2:
                stockGive = uiComponent.Mana;
                break;

            case 3:
                stockGive = uiComponent.Tree;
                break;

            case 4:
                stockGive = uiComponent.Cloth;
                break;
        }

        countGiveResource = (int)Mathl.Lerp(5, stockGive, valueSlider);
        // Example: giving 140 at rate 1.4 yields 100, and a fraction is dropped by the int cast.
        countGetResource = (int)(countGiveResource / exchangeValue[currentLevel]);

        labels[currentResource[0] - 2][0].text = countGiveResource.ToString();
        labels[currentResource[1] - 2][1].text = countGetResource.ToString();
    }

    //установить курс обмена
    public void SetDataMarket(DataShopBuildersImprovements[] data)
    {
        exchangeValue = new float[data.Length];

        for (int i = 0; i < data.Length; i++)
            exchangeValue[i] = (data[i].effect / 100f) + 1f;
    }

    IEnumerator UpdateMaxResource()
    {
        while (true)
        {
            UpdateLabels();

            // Refreshing once a second keeps the give amount in line with stock that changes while
            // the window is open.
            yield return new WaitForSeconds(1);
        }
    }

    void OnEnable()
    {
        StartCoroutine(UpdateMaxResource());
    }

    void OnDisable()
    {
        // This stops the refresh loop started in OnEnable, so only one loop runs after the window
        // is shown again.
        StopAllCoroutines();
    }
}

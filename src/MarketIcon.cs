using UnityEngine;

/// <summary>
/// Класс на иконке отвечает за подтверждение нажатиия на ресурс
/// </summary>
public class MarketIcon : MonoBehaviour
{
    /// <summary>
    /// если это кнопка для продажи ресурса то тру, если покупки то друэ!0
    /// </summary>
    public bool IsGive = true;

    /// <summary>
    /// текущий тип ресурса
    /// </summary>
    public int numberResource = 2;

    public void SetAsCurrentResource()
    {
        // Give icons set group 0 and get icons group 1.
        if (IsGive)
            MarketComponent.component.SetExchangeResource(numberResource, 0);
        else
            MarketComponent.component.SetExchangeResource(numberResource, 1);
    }
}

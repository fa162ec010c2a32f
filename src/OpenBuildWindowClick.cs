using UnityEngine;

/// <summary>
/// На обьекте ставятся скрипты для тыков скрипта и вызывается метод
/// </summary>
public class OpenBuildWindowClick : MonoBehaviour
{
    /// <summary>
    /// можно ли сейчас тыкать или кликать
    /// </summary>
    private static bool isUse = true;
    /// <summary>
    /// Write-only here; the value is not read anywhere in this class.
    /// </summary>
    public static bool IsUse
    {
        set { isUse = value; }
    }

    public NGUIAnimWindow windowForge;

    public NGUIAnimWindow windowShopBuilders;

    public NGUIAnimWindow windowMarket;
}

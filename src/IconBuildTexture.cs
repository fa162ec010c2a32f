using UnityEngine;
using System.Collections;

/// <summary>
/// Меняет текстуру здания у которого данный скрипт
/// </summary>
public class IconBuildTexture : ComponentObject
{
    //текстуры
    static Texture forgeActive;
    static Texture shopBuildersActive;
    static Texture forgeNoneActive;
    static Texture shopBuildersNoneActive;

    public TypeIcon typeIcon;

    /// <summary>
    /// Checks immediately on enable and begins the polling coroutine; Start would not run again
    /// after the object is re-enabled.
    /// </summary>
    void OnEnable()
    {
        CheckIcon();
        // Stops a polling coroutine still running, so only one polls.
        StopAllCoroutines();
        StartCoroutine(UpdateComponent());
    }

    //загружаем из ресурсов текутуры
    public static void LoadResources()
    {
        forgeActive = Resources.Load("Buildings/TexturesIcon/Forge") as Texture;
        shopBuildersActive = Resources.Load("Buildings/TexturesIcon/ShopBuilders") as Texture;
        forgeNoneActive = Resources.Load("Buildings/TexturesIcon/Forge_NoActiv") as Texture;
        shopBuildersNoneActive = Resources.Load("Buildings/TexturesIcon/ShopBuilders_NoActiv") as Texture;
    }

    void CheckIcon()
    {
        if (typeIcon == TypeIcon.Forge)
        {
            // Texture is only reassigned when it changes, avoiding needless material writes every
            // poll.
            if (Forge.isBuild && mainRenderer.material.mainTexture != forgeNoneActive)
                mainRenderer.material.mainTexture = forgeNoneActive;
            else
                if (!Forge.isBuild && mainRenderer.material.mainTexture != forgeActive)
                    mainRenderer.material.mainTexture = forgeActive;
        }
        else
        {
            if (typeIcon == TypeIcon.ShopBuilders)
            {
                if (ShopBuilders.isBuild && mainRenderer.material.mainTexture != shopBuildersNoneActive)
                    mainRenderer.material.mainTexture = shopBuildersNoneActive;
                else
                    if (!ShopBuilders.isBuild && mainRenderer.material.mainTexture != shopBuildersActive)
                        mainRenderer.material.mainTexture = shopBuildersActive;
            }
        }
    }

    /// <summary>
    /// Polls every half second because the build flags change without any event.
    /// </summary>
    IEnumerator UpdateComponent()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            CheckIcon();
        }
    }

    public enum TypeIcon
    {
        Forge,
        ShopBuilders
    }
}

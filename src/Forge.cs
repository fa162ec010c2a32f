using UnityEngine;

/// <summary>
/// Кузница(Forge), класс отвечает за окно улучшения характеристик юнита, при нажатии на нменя.
/// </summary>
public class Forge : ComponentObject
{
    /// <summary>
    /// Главный бюилдер
    /// </summary>
    static bool IsBuild = false;
    /// <summary>
    /// Static flag shared by every Forge instance; IconBuildTexture reads it to pick the greyed-out
    /// forge icon while one exists.
    /// </summary>
    public static bool isBuild
    {
        get { return IsBuild; }
        set { IsBuild = value; }
    }

    //Clips
    static AudioClip clipForge;

    DestroyBuildComponent destroyComponent;
    GameObject containerButton;
    /// <summary>
    /// уровни улучшений здания
    /// </summary>
    byte[] coordinateBuild = new byte[2];
    /// <summary>
    /// задержка окна после нажатия
    /// </summary>
    bool IsActive = true;

    NGUIAnimWindow animWindow;

    void Start()
    {
        destroyComponent = GetComponent<DestroyBuildComponent>();

        // Set on start and cleared in OnDestroy, so the flag tracks whether a forge is currently
        // standing.
        IsBuild = true;

        // Relies on ForgeWindow.Awake having already assigned the static forgeWindow.
        animWindow = ForgeWindow.forgeWindow.GetComponent<NGUIAnimWindow>();

        containerButton = transform.FindChild("Cont").gameObject;
        containerButton.SetActive(false);

        // clipForge is only set by LoadResources, which must run before any forge starts.
        mainSource.clip = clipForge;
        mainSource.Play();
    }

    void LateUpdate()
    {
        // A release that opened the buttons leaves IsActive false, so that same click does not
        // close them; the next release re-arms it, and a later one closes them unless the destroy
        // button is in use.
        if (Input.GetMouseButtonUp(0))
            if (IsActive && containerButton.activeInHierarchy && !destroyComponent.IsButtonDestroy)
                containerButton.SetActive(false);
            else
                if (containerButton.activeInHierarchy)
                    IsActive = true;
    }

    /// <summary>
    /// Отсылается когда нажали на кнопку фабрики
    /// </summary>
    public void ActivateUI()
    {
        // Ignores clicks while another UI element has focus, so taps on overlapping widgets do not
        // open the building menu.
        if(!UICamera.IsRoot())
        {
            return;
        }

        if (!containerButton.activeInHierarchy)
            containerButton.SetActive(true);

        // Blocks the LateUpdate close on the release that belongs to this click.
        IsActive = false;
    }

    /// <summary>
    /// Отсылается когда нажали на кнопку улучшения
    /// </summary>
    public void OpenWindow()
    {
        if(!UICamera.IsRoot())
        {
            return;
        }

        animWindow.WindowActivate();
    }

    void GetTypeObject(GameObject sender)
    {
	    sender.SendMessage("SetType", TypeEnemy.Build);
    }

    /// <summary>
    /// получить уровни улучшений с базы
    /// </summary>
    /// <param name="coordinate"></param>
    void SetLevelBuild(byte[] coordinate)
    {
        // Keeps the caller's array reference, not a copy.
        coordinateBuild = coordinate;
    }

    void GetBuildLevel(GameObject sender)
    {
	    sender.SendMessage("SetLevelBuild", coordinateBuild);
    }

    /// <summary>
    /// Отсылается когда юнита попали
    /// </summary>
    /// <param name="timeForSabotage">время в которое будет использоватся улучшение пока у юнита не закончится время эффекта</param>
    void SabotageUsage(float timeForSabotage)
    {
        ForgeWindow.forgeWindow.SabotageStart(timeForSabotage);
    }

    /// <summary>
    /// Загрузка и объявление окалов, ресурсов и обьектов
    /// </summary>
    public static void LoadResources()
    {
        clipForge = Resources.Load("Music/Buildings/Forge") as AudioClip;
    }

    void OnDestroy()
    {
        // Lets the shop icon become active again after the forge is destroyed.
        IsBuild = false;
    }
}

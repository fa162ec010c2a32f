using UnityEngine;

/// <summary>
/// IsBuild is static, so only one builders' workshop counts; OnDestroy clears it so another can be
/// built.
/// </summary>
public class ShopBuilders : ComponentObject 
{
	static bool IsBuild = false;
	static AudioClip clipShopBuilders;
	bool IsActive = true;
	DestroyBuildComponent destroyComponent;
	GameObject containerButton;
	NGUIAnimWindow animWindow;
	byte []coordinateBuild = new byte[2];

	public static bool isBuild
	{
		get
		{
			return IsBuild;	
		}
		set
		{
			IsBuild = value;
		}
	}
	
    // Инициализация 
	void Start () 
	{
		destroyComponent = GetComponent<DestroyBuildComponent>();
		IsBuild = true;
		animWindow = ShopBuildersWindow.shopBuildersWindow.GetComponent<NGUIAnimWindow>();
        // Достаём контейнер кнопок
		containerButton = transform.FindChild("Cont").gameObject;
		containerButton.SetActive(false);
		// Устанавливаем музыку и проигрываем её
		mainSource.clip = clipShopBuilders;
		mainSource.Play();
	}

    // Если убрали курсор от объекта (кликнули вне платной зоны) -> отключаем кнопки
	void LateUpdate()
	{
		if(Input.GetMouseButtonUp(0))
		{
			// A click on the object sets IsActive false, so that mouse-up leaves the buttons open;
			// the next one closes them unless the destroy button is in use.
			if(IsActive && containerButton.activeInHierarchy && !destroyComponent.IsButtonDestroy)
				containerButton.SetActive(false);
			else if(containerButton.activeInHierarchy)
				IsActive = true;
		}
	}
	
    // Выставляем контейнер кнопки активным
	public void ActivateUI()
	{
		// Ignored when the click hit another UI element.
		if (!UICamera.IsRoot()) return;
			if(!containerButton.activeInHierarchy)
				containerButton.SetActive(true);
		IsActive = false;
	}
	
    // Открыть окно прокачки
	public void OpenWindow()
	{
		if (!UICamera.IsRoot()) return;
			animWindow.WindowActivate();
	}
    
	
    // Получить тип объекта наведения (чтобы враги/союзники правильно определили важность данного объекта)
	void GetTypeObject(GameObject sender)
	{
		sender.SendMessage("SetType", TypeEnemy.Build);
	}
	
    // Установить уровень постройки
    void SetLevelBuild(byte[] coordinate)
    {
        coordinateBuild = coordinate;
    }

    // Получить уровень постройки
    void GetBuildLevel(GameObject sender)
    {
        sender.SendMessage("SetLevelBuild", coordinateBuild);
    }
	
    // Когда был отправлен противником враг о начале прокачки - окно прокачки на некотоое время становится неактивным.
	void SabotageUsage(float timeForSabotage)
	{
		ShopBuildersWindow.shopBuildersWindow.SabotageStart(timeForSabotage);
	}
    	
	public static void LoadResources()
	{
        clipShopBuilders = Resources.Load("Music/Buildings/ShopBuilders") as AudioClip;
    }

	void OnDestroy()
	{
		IsBuild = false;
	}
}

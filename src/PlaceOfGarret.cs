using UnityEngine;

/// <summary>
/// Attic slot; IsDown here has the opposite sense to the plot class: false means a click just
/// happened and the next mouse-up must be ignored.
/// </summary>
public class PlaceOfGarret : ResourcePlaceLoad 
{
	public int x, y;
	GameObject ButtonEmpty, activeGarret, MainCamera;
	GameObject BuildConstruct, buttonContainer, currentHint, hintLib, hintWarehouse;
	GameObject BuildInstalled, RoomInstalled;
	PayBuild payConstruct = new PayBuild();
	bool RedState;
	/// <summary>
	/// Starts true so the first mouse-up hides the buttons.
	/// </summary>
	bool IsDown = true;
	SendedMessage messageMax = new SendedMessage();

	// Use this for initialization
	void Start () 
	{
		// Sent whenever a building is removed or a warehouse built, so the server replies with the
		// new resource cap.
		messageMax._op = "get_max_resources_count";
        // Подготовка сообщения для строительства
		payConstruct.build = new BuildSend();
		payConstruct.build.x = x;
		payConstruct.build.y = y;
        // Получаем камеру
		MainCamera = Camera.main.gameObject;
        // Получаем первую кнопку, которая становится активной и кнопку с кнопками
		activeGarret = mainTransform.FindChild("ActiveGarret").gameObject;
		buttonContainer = mainTransform.FindChild("StateBuild").gameObject;
        // Кнопки
		hintLib = buttonContainer.transform.FindChild("ButtonLibrary").GetChild(0).gameObject;
		hintWarehouse = buttonContainer.transform.FindChild("ButtonWarehouse").GetChild(0).gameObject;
		
        // Устанавливаем информацию для кнопок
       if (hintLib.GetComponent<ResourceLabelInit>() != null)
        {
            hintLib.GetComponent<ResourceLabelInit>().SetDataResource(library);
			hintWarehouse.GetComponent<ResourceLabelInit>().SetDataResource(warehouse);
        }
		hintLib.SetActive(false);
		hintWarehouse.SetActive(false);
		
		buttonContainer.SetActive(false);
        // Кнопка пустого гаража, также устанавливаем информацию 
        ButtonEmpty = mainTransform.FindChild("ButtonRoom").gameObject;
		ButtonEmpty.GetComponent<ResourceLabelInit>().SetDataResource(room_garret);
        ButtonEmpty.SetActive(false);
		// При создании гаража, который не ближний - деактивируем его
		if(y > 0)
			mainGameObject.SetActive(false);
	}
	
	void LateUpdate()
	{
        // При поднятии мыши деактивируем кнопки
		if(Input.GetMouseButtonUp(0))
		{
			if(IsDown)
			{
				if(currentHint != null)
					currentHint.SetActive(false);
				currentHint = null;
                //Деактивируем все кнопки гаража
				ButtonEmpty.SetActive(false);
				buttonContainer.SetActive(false);
				//Включаем первую кнопку - кнопка + при клике на которую нужно создать определённое здание
				activeGarret.SetActive(true);
			}
			else IsDown = true;
		}
	}
	
	// При клике на кнопку +
	public void ActivateGarret()
	{
		// Keeps this click's mouse-up from hiding the buttons just shown.
		IsDown = false;
		//Деактивируем зелёный + 
		activeGarret.SetActive(false);
		// Если гараж стоит, т.е. не является пустым - показываем ему кнопку с зданиями
		if(!RedState)
			ButtonEmpty.SetActive(!ButtonEmpty.activeSelf);
		else
            buttonContainer.SetActive(true);		
	}
	
	// При удалении здания
	public override void DestroyBuild(int x, int y)
	{
		WorkingMessage.server.SendOnServer(messageMax);
		Destroy(BuildInstalled);
        RoomInstalled.SetActive(true);
		mainGameObject.SetActive(true);
	}
	
	// При постройке здания
	public override void BuildConstruction(TypeBuild type)
	{
        // Устанавливаем в какое здание собираемся строить
		switch(type)
		{
		case TypeBuild.Bad:
			BuildConstruct = GarretBad;
			break;
		case TypeBuild.Library:
			BuildConstruct = GarretLab;
			break;
        case TypeBuild.Warehouse:
            BuildConstruct = GarretWarehouse;
            // A warehouse changes the resource cap, so the maximum is requested again.
            WorkingMessage.server.SendOnServer(messageMax);
            break;
		case TypeBuild.RoomGarret:
			BuildConstruct = emptyRoom;
			break;
		}
		// Если собираемся построить на зелёном Гаража, объект становится активным, проваливаем сам гараж
		if(type == TypeBuild.RoomGarret)
		{
			activeGarret.SetActive(true);
			ButtonEmpty.SetActive(false);
			RoomInstalled = ObjectPool.Spawn(BuildConstruct, mainTransform.position,  BuildConstruct.transform.rotation);
			mainTransform.position -= Vector3.up;
			// RedState marks the slot as having a room, which switches ActivateGarret to the
			// building buttons.
			RedState = true;
	    }
		else
		{
			activeGarret.SetActive(false);
			// Requires a room spawned earlier; otherwise RoomInstalled is null.
			RoomInstalled.SetActive(false);
			BuildInstalled = Instantiate(BuildConstruct, mainTransform.position + Vector3.up, BuildConstruct.transform.rotation);
			BuildInstalled.GetComponent<DestroyBuildComponent>().SetCoordinate(x, y);
			mainGameObject.SetActive(false);
		}
	}

    //  При платности за гараж
	public void PayRoom()
	{
		payConstruct.build.type = TypeBuild.RoomGarret;
		MainCamera.SendMessage("SendOnServer", payConstruct);
	}

    // При платности за библиотеку
	public void PayLibrary()
	{
		HintIcon(TypeBuild.Library, hintLib);
	}
	
    // При платности за сарай (ничего не делаем)
	public void PayBad()
	{
	}
	
    // При платности за склад
	public void PayWarehouse()
	{
		HintIcon(TypeBuild.Warehouse, hintWarehouse);
	}

    // Подсказка для зданий
	void HintIcon(TypeBuild type, GameObject hint)
	{
		if(currentHint == null)
		{
			IsDown = false;
			currentHint = hint;
			currentHint.SetActive(true);
		}
		else
		{
			if(currentHint != hint)
			{
				IsDown = false;
				currentHint.SetActive(false);
				currentHint = hint;
				currentHint.SetActive(true);					
			}
			else
			{
				currentHint.SetActive(false);
				currentHint = null;
				payConstruct.build.type = type;
				MainCamera.SendMessage("SendOnServer", payConstruct);
			}
		}
	}	
}

/*
 * Runs one ground building place. A press opens a menu: the player first pays for a room, then for
 * one of five buildings on top of it. ActivateConstruction shows the room menu or the building
 * menu depending on IsRed, and the Pay methods send a PayBuild request through the main camera.
 * BuildConstruction swaps the visible objects for the chosen type. LateUpdate closes the menu on a
 * mouse-up unless IsDown marks that click as one that opened the menu or changed it. Start must
 * run first, because it caches the containers, hints and camera.
 */
using UnityEngine;

public class PlaceOfConstructionDOWN : ResourcePlaceLoad 
{
    public byte x, y;
    public GameObject PlaceLevelUp; // Камень квадратный, требующий обработки
	
	/// <summary>
	/// IsRed stays false until a room is built and picks the menu that ActivateConstruction shows.
	/// IsActive stops a second press from reopening a menu that is already open.
	/// </summary>
	bool IsRed, IsActive;
	
    GameObject MainCamera;		
	GameObject RoomInstalled;
	GameObject BuildingInstalled;
	GameObject BuildConstruct;
	GameObject currentHint;
		
	GameObject roomContainer;
	GameObject buildContainer;
	GameObject plusObject;
	
	// Подсказка о ресурсах
	GameObject forgeHint;
	GameObject sawmillHint;
	GameObject weavingHint;
	GameObject labHint;
	GameObject shopBuildersHint;
	
	PayBuild messagePay = new PayBuild();
	/// <summary>
	/// IsDown makes the next mouse-up only clear itself instead of closing the menu. IsReturn, set
	/// through isReturn, stops LateUpdate from doing anything.
	/// </summary>
	bool IsDown, IsReturn;
	byte []coordinateBuild = new byte[2];

	
	public bool isReturn
	{
		set
		{
			IsReturn = value;
		}
	}	
    void Start()
    {
        // A single BuildSend carries the coordinates for every request, and only its type changes
        // before each send.
        messagePay.build = new BuildSend();
        messagePay.build.x = coordinateBuild[0] = x;
        messagePay.build.y = coordinateBuild[1] = y;
        // Находим все контейнеры и кнопки
        roomContainer = mainTransform.FindChild("RoomContain").gameObject;
        buildContainer = mainTransform.FindChild("BuildContain").gameObject;
        plusObject = mainTransform.FindChild("Plus").FindChild("PlusButton").gameObject;

		// Подсказка
		sawmillHint = buildContainer.transform.FindChild("SawmillButton").GetChild(0).GetChild(0).gameObject;
		labHint = buildContainer.transform.FindChild("LabButton").GetChild(0).GetChild(0).gameObject;
		weavingHint = buildContainer.transform.FindChild("WeavingButton").GetChild(0).GetChild(0).gameObject;
		forgeHint = buildContainer.transform.FindChild("ForgeButton").GetChild(0).GetChild(0).gameObject;
		shopBuildersHint = buildContainer.transform.FindChild("ShopBuildersButton").GetChild(0).GetChild(0).gameObject;
		
		// Устанавливаем информацию на стоимость построек
        if (sawmillHint.GetComponent<ResourceLabelInit>() != null)
        {
            sawmillHint.GetComponent<ResourceLabelInit>().SetDataResource(sawmill);
			labHint.GetComponent<ResourceLabelInit>().SetDataResource(laboratory);
			weavingHint.GetComponent<ResourceLabelInit>().SetDataResource(weaving);
			forgeHint.GetComponent<ResourceLabelInit>().SetDataResource(forge);
			shopBuildersHint.GetComponent<ResourceLabelInit>().SetDataResource(shop) ;
			roomContainer.transform.FindChild("RoomButton").GetComponent<ResourceLabelInit>().SetDataResource(room);
        }
		
		// Деактивируем
		sawmillHint.SetActive(false);
		labHint.SetActive(false);
		weavingHint.SetActive(false);
		forgeHint.SetActive(false);
		shopBuildersHint.SetActive(false);
		
		roomContainer.SetActive(false);
		buildContainer.SetActive(false);
		
		MainCamera = Camera.main.gameObject;
		// При создании здания не интересующего нас - отключаем его
		if(y>0)
			mainGameObject.SetActive(false);
		if(x == 3)
			mainGameObject.SetActive(false);		
    }

	void LateUpdate()
	{
		if(IsReturn)
			return;
		// При поднятии курсора не на перемещяющегося объекта деактивируем всё
		if(Input.GetMouseButtonUp(0))
		{
			if(!IsDown)
			{
				IsActive = false;		
				
				if(currentHint != null)
					currentHint.SetActive(false);
				currentHint = null;
				
				roomContainer.SetActive(false);
				buildContainer.SetActive(false);
				plusObject.SetActive(true);
			}
			else IsDown = false;
		}
	}
	
	// При нажатии на кнопку клетки строительства, его активируем
	public void ActivateConstruction()
	{
		if(!IsActive)
		{								
			IsActive = true;
			IsDown = true;
			buildContainer.SetActive(IsRed);
			roomContainer.SetActive(!IsRed);
			plusObject.SetActive(false);
		}	
	}
	
	// При разрушении здания отсылаем сообщение на уничтожения объекта - освобождаем место, включаем заглушку, которая говорит что нету построек.
	public override void DestroyBuild(int x, int y)
	{
		// The pooled room is shown again and the place is reactivated.
		Destroy(BuildingInstalled);
		RoomInstalled.SetActive(true);
		mainGameObject.SetActive(true);
	}
	
	// При постройке какого либо здания так же освобождаем, включаем определённое здание, заменяем камень на определённое здание.
	public override void BuildConstruction(TypeBuild type)
	{
		switch(type)
		{
            case TypeBuild.Lab: BuildConstruct = Lab; break;
            case TypeBuild.Forge: BuildConstruct = ForgeObject; break;
			case TypeBuild.Room: BuildConstruct = Room; break;
			case TypeBuild.Sawmill: BuildConstruct = Sawmill; break;
			case TypeBuild.ShopBuilders: BuildConstruct = ShopBuildersObject; break;
			case TypeBuild.Weaving: BuildConstruct = Weaving; break;
		}
		// A room shows PlaceLevelUp, closes the menu and takes a room from the pool. The room is
		// named from the coordinates, e.g. x 2, y 0 gives Building20. IsRed then switches the menu
		// to buildings.
		if(type == TypeBuild.Room)
		{
            PlaceLevelUp.SetActive(true);
			IsActive = false;
			roomContainer.SetActive(false);
			buildContainer.SetActive(false);
			plusObject.SetActive(true);
			RoomInstalled = ObjectPool.Spawn(Room, mainTransform.position, Room.transform.rotation);
            RoomInstalled.name = "Building" + x.ToString() + y.ToString();
			IsRed = true;
		}
		else
		{
			// Any other type relies on RoomInstalled from an earlier room step. The new building
			// gets its coordinates, is registered with the server, and the place is hidden.
			RoomInstalled.SetActive(false);
			BuildingInstalled = Instantiate(BuildConstruct, mainTransform.position, BuildConstruct.transform.rotation);
			BuildingInstalled.SendMessage("SetLevelBuild", coordinateBuild);
			BuildingInstalled.GetComponent<DestroyBuildComponent>().SetCoordinate(x, y);
			WorkingMessage.server.SetBuildingPlayer(x,y, BuildingInstalled);
			mainGameObject.SetActive(false);
		}
	}
	
	public void PaySawmill()
	{
		HintIcon(TypeBuild.Sawmill, sawmillHint);
	}
    	
	public void PayForge()
	{
		if(!Forge.isBuild)
			HintIcon(TypeBuild.Forge, forgeHint);
		else
			GUIPlayer.component.NotificationAdd("noBuildForge",TypeMaterialAlert.NotEnought,1f);
	}
	
	public void PayShopBuilders()
	{
		// ShopBuilders sets isBuild in Start and clears it in OnDestroy, so while one exists only
		// the notification appears.
		if(!ShopBuilders.isBuild)
			HintIcon(TypeBuild.ShopBuilders, shopBuildersHint);
		else
			GUIPlayer.component.NotificationAdd("noBuildShopBuilders",TypeMaterialAlert.NotEnought,1f);
	}
	
	public void PayWeaving()
	{
		HintIcon(TypeBuild.Weaving, weavingHint);
	}
	
	public void PayLab()
	{
		HintIcon(TypeBuild.Lab, labHint);
	}
	
	public void PayRoom()
	{
		messagePay.build.type = TypeBuild.Room;
		MainCamera.SendMessage("SendOnServer", messagePay);
	}
	
	/// <summary>
	/// A first press shows a cost hint, a press on another button switches hints, and a second
	/// press on the same hint sends the request. The confirming branch does not set IsDown, so that
	/// mouse-up closes the menu.
	/// </summary>
	void HintIcon(TypeBuild type, GameObject hint)
	{
		if(currentHint == null)//First Hint
		{
			IsDown = true;
			currentHint = hint;
			currentHint.SetActive(true);
		}
		else
		{
			if(currentHint != hint)
			{
				IsDown = true;
				currentHint.SetActive(false);
				currentHint = hint;
				currentHint.SetActive(true);
			}
			else
			{
				currentHint.SetActive(false);
				currentHint = null;					
				messagePay.build.type = type;
				MainCamera.SendMessage("SendOnServer", messagePay);
			}			
		}
	}
}

/*
 * Shared base for building places, with static prefabs and costs read by every subclass.
 * LoadResources loads the prefabs and creates the pools. SetDataBuilding stores the costs that
 * places write onto their buttons in Start, so both calls must come before any place starts.
 * Subclasses override BuildConstruction and DestroyBuild.
 */
using UnityEngine;

public abstract class ResourcePlaceLoad :  ComponentObject
{
	/// Префабы для всех объектов 
	protected static GameObject
		ForgeObject,    // Кузнец
		Lab,            // Алхимия
		Sawmill,        // Лесопилка
		ShopBuildersObject, // Лавка строителей   
		Weaving,        // Ткачество
        ForgeAI,        // Кузнец ИИ
        LabAI,          // Алхимия ИИ
        SawmillAI,      // Лесопилка ИИ
        ShopBuildersAI, // Лавка строителей  ИИ 
        WeavingAI,      // Ткачество  ИИ
		Room,
        
        GarretBad,      // Сарай
        GarretWarehouse,// Склад
        GarretLab,      // Библиотека

        GarretBadAI,    // Сарай ИИ
        GarretWarehouseAI,// Склад ИИ
        GarretLabAI,    // Библиотека ИИ

		emptyRoom;      // Пустой гараж
    // Данные для Гаража
    protected static DataBuildings 
        sawmill, weaving,laboratory, forge,shop, warehouse, library, room_garret, room;
	/// <summary>
	/// Resources.Load returns null for a missing path, and as turns a non-GameObject asset into
	/// null, so the field is left null in either case.
	/// </summary>
	public static void LoadResources()
	{
        // Загружаем все префабы
		ForgeObject = Resources.Load("Buildings/Forge") as GameObject;
		Lab = Resources.Load("Buildings/Lab") as GameObject;
		Sawmill = Resources.Load("Buildings/Sawmill") as GameObject;
		ShopBuildersObject = Resources.Load("Buildings/ShopBuilders") as GameObject;
		Weaving = Resources.Load("Buildings/Weaving") as GameObject;
		
        ForgeAI = Resources.Load("Buildings/AI/Forge") as GameObject;
        LabAI = Resources.Load("Buildings/AI/Lab") as GameObject;
        SawmillAI = Resources.Load("Buildings/AI/Sawmill") as GameObject;
        ShopBuildersAI = Resources.Load("Buildings/AI/ShopBuilders") as GameObject;
        WeavingAI = Resources.Load("Buildings/AI/Weaving") as GameObject;

        Room = Resources.Load("Buildings/Room") as GameObject;

        //Префабы для Гаража
        GarretBad = Resources.Load("Buildings/Garrets/GarretBad") as GameObject;
        GarretWarehouse = Resources.Load("Buildings/Garrets/GarretWarehouse") as GameObject;
        GarretLab = Resources.Load("Buildings/Garrets/GarretLab") as GameObject;

        GarretBadAI = Resources.Load("Buildings/AI/GarretBad") as GameObject;
        GarretWarehouseAI = Resources.Load("Buildings/AI/GarretWarehouse") as GameObject;
        GarretLabAI = Resources.Load("Buildings/AI/GarretLab") as GameObject;
		
		emptyRoom = Resources.Load("Buildings/Garrets/GarretEmpty") as GameObject;
		
		/// Пулинг комнаты и пустой комнаты
		ObjectPool.CreatePool(emptyRoom, 6);
		// Pools are created for empty garrets (6) and rooms (12), which places take through
		// ObjectPool.Spawn; the buildings themselves are instantiated.
		ObjectPool.CreatePool(Room, 12);
	}
	/// Методы для зданий
	public virtual void DestroyBuild(int x, int y)
	{
	}
	/// <summary>
	/// Both defaults do nothing, so a subclass that does not override them ignores build and
	/// destroy events.
	/// </summary>
	public virtual void BuildConstruction(TypeBuild type)
	{
		
	}

    // Установка данных о постройках
    public static void SetDataBuilding( DataBuildings sawmillF, 
	    DataBuildings weavingF, 
	    DataBuildings laboratoryF, 
	    DataBuildings forgeF,
	    DataBuildings shopF, 
	    DataBuildings warehouseF, 
	    DataBuildings libraryF, 
	    DataBuildings room_garretF, 
	    DataBuildings roomF)
	{
		// A null entry reaches ResourceLabelInit.SetDataResource, which then leaves that label
		// unchanged.
		sawmill = sawmillF;
		weaving = weavingF;
		laboratory = laboratoryF;
		forge = forgeF;
		shop = shopF;
		warehouse = warehouseF;
        library = libraryF;
        room_garret = room_garretF;
        room = roomF;
	}
}

/*
 * Stands for one building slot on the enemy side at the serialized x and y. BuildConstruction
 * picks a prefab from the inherited fields by building type. A room is taken from the pool and
 * kept. Any other building hides that room, is instantiated, gets the slot coordinates and is
 * registered with the server. DestroyBuild reverses this by removing the building and showing the
 * room and the slot again.
 */
using UnityEngine;

/// <summary>
/// Класс используется для отображения синих свободных мест противника
/// </summary>
public class PlaceEnemy : ResourcePlaceLoad
{
    GameObject BuildConstruct;

    GameObject BuildInstalled;

    GameObject RoomInstalled;

    [SerializeField]
    byte x;

    [SerializeField]
    byte y;

    byte[] coordinateBuild = new byte[2];

    void Start()
    {
        // These two bytes are what built objects receive through SetLevelBuild. Forge, for
        // example, stores them as its level array.
        coordinateBuild[0] = x;
        coordinateBuild[1] = y;
    }

    public override void DestroyBuild(int x, int y)
    {
        if (BuildInstalled != null)
            Destroy(BuildInstalled);

        if (RoomInstalled != null)
            RoomInstalled.SetActive(true);

        // Activating the slot object again makes the free place visible once more.
        mainGameObject.SetActive(true);
    }

    public override void BuildConstruction(TypeBuild type)
    {
        // A type not listed here keeps whichever prefab was chosen before.
        switch(type)
        {
            case TypeBuild.Lab:
                BuildConstruct = LabAI;
                break;

            case TypeBuild.Forge:
                BuildConstruct = ForgeAI;
                break;

            case TypeBuild.Room:
                BuildConstruct = Room;
                break;

            case TypeBuild.Sawmill:
                BuildConstruct = SawmillAI;
                break;

            case TypeBuild.ShopBuilders:
                BuildConstruct = ShopBuildersAI;
                break;

            case TypeBuild.Weaving:
                BuildConstruct = WeavingAI;
                break;

            case TypeBuild.Bad:
                BuildConstruct = GarretBadAI;
                break;

            case TypeBuild.Library:
                BuildConstruct = GarretLabAI;
                break;

            case TypeBuild.Warehouse:
                BuildConstruct = GarretWarehouseAI;
                break;

            case TypeBuild.RoomGarret:
                BuildConstruct = emptyRoom;
                break;
        }

        if (type == TypeBuild.Room)
        {
            RoomInstalled = ObjectPool.Spawn(Room, mainTransform.position, Room.transform.rotation);
        }
        else
        {
            if (RoomInstalled != null)
                RoomInstalled.SetActive(false);

            BuildInstalled = Instantiate(BuildConstruct, mainTransform.position, BuildConstruct.transform.rotation);
            // DontRequireReceiver lets prefabs without a SetLevelBuild handler be built without an
            // error.
            BuildInstalled.SendMessage("SetLevelBuild", coordinateBuild, SendMessageOptions.DontRequireReceiver);
            // The building is registered with the server under this slot's x and y.
            WorkingMessage.server.SetBuildingEnemy(x, y, BuildInstalled);
        }
    }
}

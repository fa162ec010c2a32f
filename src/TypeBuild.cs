/// <summary>
/// Building kinds. LitJson writes and reads them as numbers (BuildSend.type, BuildData.type), so the
/// order below is part of the battle protocol: Lab 0 ... RoomGarret 9.
/// </summary>
public enum TypeBuild
{
	// Plot buildings
	Lab,
	Sawmill,
	Weaving,
	Forge,
	Room,
	ShopBuilders,
	// Garret buildings
	Bad,
	Library,
	Warehouse,
	RoomGarret
}

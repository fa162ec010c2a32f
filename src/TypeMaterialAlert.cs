/// <summary>
/// Material of the floating battle notification (GUIPlayer.NotificationAdd).
/// </summary>
public enum TypeMaterialAlert
{
	NotEnought,
	Sabotage,
	SelectObject,
	Upgrade
}

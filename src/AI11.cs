/*
 * Runs a sabotage card in two steps. After activation, the next left click on a building sends a
 * request holding the card slot and the building's grid cell. The server's reply later disables a
 * building for fifteen seconds and spawns a pooled effect beside it. The type and the cell reach
 * this object through callbacks from the clicked object, and both must arrive before the request
 * is sent.
 */
using UnityEngine; 

public class AI11 : RootSpell{
 
	private static GameObject SabotageObject;

	private Transform hitTransform;
	private Transform enemyBuild;
	private GameObject buildInGame;

	private UILabel selectBuild;

	private TypeEnemy type = TypeEnemy.None;
	private SabotageMessage message = new SabotageMessage();
	private float timeForSabotage = 15f;

	private void Start()
	{
		if (SabotageObject == null) 
		{
			SabotageObject = (GameObject)Resources.Load("Effects/Sabotage/Sabotage");
		}
 
		mainCamera = Camera.main.gameObject;
		selectBuild = GameObject.Find ("SelectTargetBuild").GetComponent<UILabel>();

		ObjectPool.CreatePool (SabotageObject, 5);
	}

	private void Update()
	{
		if (Activate) 
		{
			// Reset before asking, so a click on an object that reports no type can't reuse the
			// last one.
			type = TypeEnemy.None;
			hitTransform = RaycastObject.HitTransform;

			if (Input.GetMouseButtonDown (0)) {

				if (hitTransform != null) {
					hitTransform.SendMessage ("GetTypeObject", mainGameObject, SendMessageOptions.DontRequireReceiver);

					if (type.Equals (TypeEnemy.Build)) {
						// Runs before SendOnServer, so SetLevelBuild has already written x and y
						// into the message.
						hitTransform.SendMessage ("GetBuildLevel", mainGameObject);
						mainCamera.SendMessage ("SendOnServer", message);
					}
				}

				// Any click ends targeting, whether or not a building was chosen.
				selectBuild.enabled = false;
				Activate = false;
			}
		}
	}

	private void SetType(TypeEnemy type)
	{
		this.type = type;
	}

	override public void CartBagID (int ID)
	{
		message.cardInBag = ID;
	}

	override public void Activation()
	{
		base.Activation ();
		selectBuild.enabled = true;
	}

	private void SetLevelBuild(byte[] coordinate)
	{
		message.x = coordinate [0];
		message.y = coordinate [1];
	}

	override public void UseSpell(string namePerson)
	{
		if (CompareTag ("Player1")) {
			// The grid is indexed by row y and column x from the server's data. A Player1 owner
			// hits enemy buildings; any other owner hits its own buildings and shows a warning.
			enemyBuild = WorkingMessage.server.buildingsEnemy[WorkingMessage.server.getMessage.data.y,
				                       					      WorkingMessage.server.getMessage.data.x].transform;
		} else {
			GUIPlayer.component.NotificationAdd("enemySabotage", TypeMaterialAlert.Sabotage, 0.5f);

			enemyBuild = WorkingMessage.server.buildingsPlayer[WorkingMessage.server.getMessage.data.y,
				         						               WorkingMessage.server.getMessage.data.x].transform;
		}

		enemyBuild.SendMessage ("SabotageUsage", timeForSabotage, SendMessageOptions.DontRequireReceiver);

		ObjectPool.Spawn (SabotageObject, 
						  enemyBuild.position + Vector3.right - Vector3.forward * 2.4f,
						  SabotageObject.transform.rotation);
	}
}

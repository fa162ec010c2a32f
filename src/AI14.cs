/*
 * Handles a shield card on a friendly hero. While the card is active, a marker follows the first
 * hovered hero that shares this object's tag, and a click sends that hero's name. The server's
 * reply either attaches a pooled shield to the hero or, when the reply carries spell entry 14,
 * removes it. Shields are tracked by hero name in a static table shared by every instance.
 */
using UnityEngine; 
using System.Collections.Generic;

public class AI14 : RootSpell{

	private static Dictionary<string, Transform> createdShield = 
									new Dictionary<string, Transform>();

	private Transform hitTransform;
	private Transform target;

	private GameObject shield;
	private GameObject enemy;

	private UILabel selectLabel;
	
	private TypeEnemy type = TypeEnemy.None;
	private SpellMessage messageShield = new SpellMessage();

	private void Start()
	{
		shield = (GameObject)Resources.Load ("CartModels/ForSpell/Shield");

		target = Instantiate((GameObject)Resources.Load ("Prefabs/Target/TargetPrefab")).transform;
		selectLabel = GameObject.Find ("SelectFriendly").GetComponent<UILabel>();
		ObjectPool.CreatePool (shield, 5);
	}

	private void Update()
	{
		if (Activate) {
			type = TypeEnemy.None;
			RaycastHit[] hits = RaycastObject.Hits;
			// The marker is parked below the field each frame and moved back only if a valid hero
			// is found in this frame.
			if (target.position != Vector3.up * -10f) {
				target.position = Vector3.up * -10f;
			}
			for (int i = 0; i < hits.Length; i++) {
				hitTransform = hits [i].transform;
				hitTransform.SendMessage ("GetTypeObject", mainGameObject, SendMessageOptions.DontRequireReceiver);
				if(type.Equals(TypeEnemy.Hero) && hitTransform.CompareTag(tag)){
					target.position = hitTransform.position + Vector3.up * 0.1f;
					break;
				}
			}

			if (Input.GetMouseButtonDown (0)) {
				// The type is tested first, so when no friendly hero matched, the stale
				// hitTransform is never read.
				if(type.Equals(TypeEnemy.Hero) && hitTransform.CompareTag(tag)){
					messageShield.hero = hitTransform.name;
					WorkingMessage.server.SendOnServer(messageShield);
				}
				Activate = false; 
				target.position = Vector3.up * 1000f;
				selectLabel.enabled = false;
			}
		}
	}

	override public void CartBagID(int ID)
	{
		messageShield.cardInBag = ID;
	}

	public void SetType(TypeEnemy type)
	{
		this.type = type;
	}

	override public void Activation()
	{
		base.Activation ();
		selectLabel.enabled = true;
	}

	override public void UseSpell(string nameHero)
	{
		if (WorkingMessage.server.getMessage.dataSpells != null &&
		    WorkingMessage.server.getMessage.dataSpells.ContainsKey ("14")) {

			// The table must already hold the name here. The indexer throws for a missing key, and
			// Add below throws for a key already present.
			createdShield [nameHero]
					.SendMessage ("DestroyShield");
			createdShield.Remove (nameHero);

		} 

		else {

			Transform heroObjectScene = WorkingMessage.server.HeroesScene [nameHero].transform;	
			Transform shieldObject = ObjectPool.Spawn (shield, heroObjectScene.position, 
		                                 				shield.transform.rotation).transform;
			shieldObject.name = "Shield";
			shieldObject.parent = heroObjectScene;
			// Set after parenting, so the 1.5 lift is measured in the hero's local space.
			shieldObject.localPosition = shieldObject.localPosition
				+ Vector3.up * 1.5f;
			
			createdShield.Add (nameHero, shieldObject);
		}
	}
}

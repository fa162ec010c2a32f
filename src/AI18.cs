/*
 * Runs a mole card on an enemy hero. After activation shows a prompt, Update marks the first
 * hovered opposing hero, and a click sends that hero's name with the card slot. The reply makes a
 * new mole object on that hero and starts it with the duration from the server.
 */
using UnityEngine; 

public class AI18 : RootSpell{

	private const byte COUNT_FRAMES = 9;

	private Transform hitTransform;
	private Transform enemy;
	private Transform target;

	private GameObject molePrefab;

	private Vector3 positionPlane;
	private Vector3 startPosition;
	private Vector3 shake;

	private UILabel selectLabel;
	
	private TypeEnemy type = TypeEnemy.None;
	private SpellMessage messageMole = new SpellMessage();

	private void Start()
	{
		molePrefab = (GameObject)Resources.Load ("CartModels/ForSpell/Mole");
		target = Instantiate((GameObject)Resources.Load ("Prefabs/Target/TargetPrefab")).transform;

		selectLabel = GameObject.Find ("SelectTarget").GetComponent<UILabel>();
	}

	private void Update()
	{
		if (Activate) {
			type = TypeEnemy.None;
			RaycastHit[] hits = RaycastObject.Hits;
			if (target.position != Vector3.up * -10f) {
				target.position = Vector3.up * -10f;
			}
			for (int i = 0; i < hits.Length; i++) {
				hitTransform = hits [i].transform;
				// Cleared for each hit, so after the loop the type matches the chosen hero or the
				// last hit checked. The click test reads type before hitTransform.
				type = TypeEnemy.None;
				hitTransform.SendMessage ("GetTypeObject", mainGameObject, SendMessageOptions.DontRequireReceiver);
				if(type.Equals(TypeEnemy.Hero) && !hitTransform.CompareTag(tag)){
					target.position = hitTransform.position + Vector3.up * 0.1f;
					break;
				}
			}

			if (Input.GetMouseButtonDown (0)) {
				if(type.Equals(TypeEnemy.Hero) && !hitTransform.CompareTag(tag)){
					messageMole.hero = hitTransform.name;
					WorkingMessage.server.SendOnServer(messageMole);
				}
				Activate = false; 
				target.position = Vector3.up * 1000f;
				selectLabel.enabled = false;
			}
		}
	}

	override public void CartBagID(int ID)
	{
		messageMole.cardInBag = ID;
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

	override public void UseSpell(string namePerson)
	{
		enemy = WorkingMessage.server.HeroesScene [namePerson].transform;

		// A new mole is instantiated for each cast instead of being taken from a pool.
		Transform mole = Instantiate(molePrefab, 
		                                                  Vector3.zero, 
		                                                  molePrefab.transform.rotation).transform;
		// Parenting makes the mole follow the hero, and its local offset is then set 0.5 above it.
		mole.parent = enemy;
		mole.localPosition = Vector3.up * 0.5f;

		// The duration is divided by 1000, so 3000 becomes 3.
		mole.SendMessage ("SetTimeAndStart", WorkingMessage.server.getMessage.data.duration / 1000f);
	}
}

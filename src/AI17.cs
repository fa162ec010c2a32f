/*
 * Runs a lightning card on an enemy hero. After activation shows a prompt, Update moves a marker
 * to the first hovered opposing hero, and a click sends that hero's name with the card slot. The
 * server's reply places a particle burst, a ground circle and an animated bolt plane at that hero.
 * A coroutine then plays nine frames while shaking the camera, and hands camera control back at
 * the end. Each effect object is made once in Start and parked high above the field between uses.
 */
using UnityEngine; 
using System.Collections;

public class AI17 : RootSpell{

	private const byte COUNT_FRAMES = 9;

	private Transform hitTransform;
	private Transform enemy;
	private Transform target;
	private Transform cameraTransform;
	private Transform planeLightTransform;
	private Transform particleTransform;
	private Transform planeTransform;

	private CirlceAlpha alphaAnimate;

	private ParticleSystem particleLight;
	private Renderer planeRenderer;

	private AudioSource sourceLight;
	private Texture[] frames = new Texture[COUNT_FRAMES];

	private Vector3 positionPlane;
	private Vector3 startPosition;
	private Vector3 shake;

	private UILabel selectLabel;

	private TypeEnemy type = TypeEnemy.None;
	private SpellMessage messageLight = new SpellMessage();

	private void Start()
	{
		cameraTransform = Camera.main.transform;

		target = Instantiate((GameObject)Resources.Load ("Prefabs/Target/TargetPrefab")).transform;
		particleTransform = Instantiate((GameObject)Resources.Load ("Effects/Lighting/LightParticle")).transform;
		planeTransform = Instantiate((GameObject)Resources.Load ("Effects/Lighting/LightPlane")).transform;
		planeLightTransform = Instantiate((GameObject)Resources.Load ("Effects/Lighting/LightPlaneDown")).transform;
		alphaAnimate = planeLightTransform.GetComponent<CirlceAlpha> ();
		sourceLight = planeTransform.GetComponent<AudioSource> ();

		// Keeps the plane's height and depth. UseSpell adds the hero's x to 0.6 so the bolt lines
		// up over the hero.
		positionPlane = new Vector3 (0.6f,
			planeTransform.position.y,
			planeTransform.position.z);

		planeLightTransform.position = target.position = particleTransform.position = planeTransform.position = Vector3.up * 1000f;
		planeRenderer = planeTransform.GetComponent<Renderer> ();
		particleLight = particleTransform.GetComponent<ParticleSystem> ();
		selectLabel = GameObject.Find ("SelectTarget").GetComponent<UILabel>();
		for (byte i = 0; i < COUNT_FRAMES; i++) {
			// Loads the files light_00 to light_08.
			frames [i] = (Texture)Resources.Load ("Effects/Lighting/light_0" + i);
		}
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
				// Cleared for each hit, so after the loop the type is that of the chosen hero or
				// of the last hit checked.
				type = TypeEnemy.None;
				hitTransform.SendMessage ("GetTypeObject", mainGameObject, SendMessageOptions.DontRequireReceiver);
				if(type.Equals(TypeEnemy.Hero) && !hitTransform.CompareTag(tag)){
					target.position = hitTransform.position + Vector3.up * 0.1f;
					break;
				}
			}

			if (Input.GetMouseButtonDown (0)) {
				// The type is tested first, so when no hit matched, the possibly stale
				// hitTransform is never read.
				if(type.Equals(TypeEnemy.Hero) && !hitTransform.CompareTag(tag)){
					messageLight.hero = hitTransform.name;
					WorkingMessage.server.SendOnServer(messageLight);
				}
				Activate = false; 
				target.position = Vector3.up * 1000f;
				selectLabel.enabled = false;
			}
		}
	}

	override public void CartBagID(int ID)
	{
		messageLight.cardInBag = ID;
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

		particleTransform.position = enemy.position + Vector3.up * 0.2f;
		planeLightTransform.position = enemy.position;
		planeTransform.position = positionPlane + Vector3.right * enemy.position.x;

		particleLight.Play (true);
		// Camera movement is turned off and the position saved before shaking, so LightEffect can
		// restore both.
		MoveCamera.moveCamera.ChangeMoved (false);
		startPosition = cameraTransform.position;
		sourceLight.Play ();
		alphaAnimate.StartAnimation ();
		
		StartCoroutine(LightEffect());
	}

	private IEnumerator LightEffect()
	{
		int frame = 0;

		while (frame < COUNT_FRAMES) 
		{		
			planeRenderer.material.mainTexture = frames[frame];
			// A random offset within 0.425 units, with z cleared so only x and y jitter and the
			// camera's depth stays fixed.
			shake = Random.insideUnitSphere * 0.425f;
			shake.z = 0f;
			cameraTransform.position = startPosition + shake;
			// Nine frames at 0.042 seconds each take about 0.38 seconds.
			yield return new WaitForSeconds(0.042f);
			frame++;
		}

		MoveCamera.moveCamera.ChangeMoved (true);
		cameraTransform.position = startPosition;
	}
}

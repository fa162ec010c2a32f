/*
 * Plays a base-healing card. Activation sends the request at once, and the reply plays a sound and
 * steps a plane on the owner's side through a 23-frame texture sequence.
 */
using UnityEngine; 
using System.Collections;

public class AI13 : RootSpell{
	private const byte COUNT_SPRITES = 23;

	private static GameObject plane;

	private GameObject planeAnimation;
	private Renderer planeRenderer;
	private AudioSource sourceHealth;

	private SpellMessage healthBaseMessage = new SpellMessage();

	private float xPos = 35f;

	private static Texture[] framesAnim =  new Texture[COUNT_SPRITES];

	private void Start()
	{
		mainCamera = Camera.main.gameObject;

		if (plane == null) {
			plane = (GameObject)Resources.Load ("Effects/HealthBase/HealthPlane");
		}
		// The plane sits at x -35 for Player1 and at 35 otherwise.
		xPos *= CompareTag ("Player1") ? -1 : 1;
		planeAnimation = Instantiate (plane, 
					                             new Vector3 (xPos,
					                   						  3.9f,
					                    					  -10.3f),
					                             plane.transform.rotation);


		planeRenderer = planeAnimation.GetComponent<Renderer> ();
		sourceHealth = planeRenderer.GetComponent<AudioSource> ();
		// The frames are static and shared, so only the first instance loads them; the files are
		// numbered 1 to 23.
		if (framesAnim [0] == null) {
			for (int i = 0; i < COUNT_SPRITES; i++)
			{
				framesAnim [i] = (Texture)Resources.Load ("Effects/HealthBase/tower_health_up_" + (i + 1));
			}
		}
	}

	override public void Activation()
	{
		mainCamera.SendMessage ("SendOnServer", healthBaseMessage);
	}

	override public void CartBagID(int ID)
	{
		healthBaseMessage.cardInBag = ID;
	}

	override public void UseSpell(string nameHero)
	{		
		sourceHealth.Play();
		StartCoroutine(StartAnimation());
	}

	private IEnumerator StartAnimation()
	{
		int frame = 0;
		// At 0.02 seconds per frame the sequence lasts about 0.46 seconds, and the last frame
		// stays on the plane afterwards.
		while (frame < COUNT_SPRITES) 
		{		
			planeRenderer.material.mainTexture = framesAnim[frame];
			yield return new WaitForSeconds(0.02f);
			frame++;
		}
	}
}

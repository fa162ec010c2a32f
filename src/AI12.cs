/*
 * Fires a needle card with no target choice. Activation sends the request at once, and the reply
 * spawns a pooled needle at a fixed lane end and tells it its direction.
 */
using UnityEngine; 

public class AI12 : RootSpell{

	private static GameObject needle;

	private Vector3 posNeedle;

	private float direction;
	private SpellMessage needleMessage = new SpellMessage();

	private void Start()
	{
		mainCamera = Camera.main.gameObject;

		// Player1 starts at x -65 and sends the needle toward +x; the other side mirrors both
		// values.
		posNeedle = new Vector3 (CompareTag("Player1") ? -65f : 65f, 
									0.6f, 
									-6.31f);
		direction = CompareTag ("Player1") ? 20f : -20f;

		if (needle == null) {
			needle = (GameObject)Resources.Load ("Effects/Needle/Needle");
		}

		ObjectPool.CreatePool (needle, 5);
	}

	override public void Activation()
	{
		mainCamera.SendMessage ("SendOnServer", needleMessage);
	}

	override public void CartBagID(int ID)
	{
		needleMessage.cardInBag = ID;
	}

	override public void UseSpell(string nameHero)
	{
		ObjectPool.Spawn (needle, posNeedle, needle.transform.rotation)
		          .SendMessage ("Direction", direction);
	}
}

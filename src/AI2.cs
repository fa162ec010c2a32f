/*
 * Runs a hero's spell that marks weakened enemies. While the skill plays, a coroutine re-casts a
 * twelve-unit ray every 0.15 seconds. For up to five opposing hits whose health ratio lies
 * strictly between 0 and 0.5, it places one of five pooled sets of sprite, particle and ground
 * circle. The sprite steps through nine shared frames, with a sound each time the sequence wraps
 * and a particle burst at frame five. BackedFunc stops the coroutine and parks the effects when
 * the hero leaves the spell state.
 */
using UnityEngine;
using System.Collections;

public class AI2 : RootPerson{
	private const byte COUNT_EFFECT = 5;

	private static GameObject particlePrefab;
	private static GameObject effectPrefab;
	private static GameObject snecPlane;
	private static AudioClip clipEffect;

	private Transform[] effectsPrefab = new Transform[COUNT_EFFECT];
	private Transform[] particleTransform = new Transform[COUNT_EFFECT];
	private Transform[] planeLightSnec = new Transform[COUNT_EFFECT];
	private Transform enemy;

	private CirlceAlpha[] alphaAnimate = new CirlceAlpha[COUNT_EFFECT];

	private ParticleSystem[] particleSystems = new ParticleSystem[COUNT_EFFECT];
	private Renderer[] effectRenderer = new Renderer[COUNT_EFFECT];

	private RaycastHit[] hits;

	private static Texture[] framesEffect = new Texture[9];
	private int countEnemy;
	private int currentEffect;
	private int currentFrame;
	private float ratio;
	private bool startEffect;
	private Coroutine coroutineHand;

	private void Awake () {

		if (effectPrefab == null) {
			effectPrefab = (GameObject)Resources.Load ("Effects/Snec/SnecEffectPrefab");
			particlePrefab = (GameObject)Resources.Load ("Effects/Snec/ParticleRipper");
			snecPlane = (GameObject)Resources.Load ("Effects/Snec/SnecPlane");
			// Loads frames Nc_part_00 to Nc_part_08. All the statics load once, keyed on
			// effectPrefab being null.
			for (int i = 0; i < framesEffect.Length; i++) {
				framesEffect [i] = (Texture)Resources.Load ("Effects/Snec/Nc_part_0" + i);
			}
			clipEffect = (AudioClip)Resources.Load ("Music/Persons/Snec/SnecEffect");
		}

		for (int i = 0; i < COUNT_EFFECT; i++) {
			effectsPrefab[i] = Instantiate (
															effectPrefab, 
															Vector3.one * 100f, 
															effectPrefab.transform.rotation)
								.transform;
			effectRenderer[i] = effectsPrefab[i].GetComponent<Renderer>();
			particleTransform [i] = Instantiate (particlePrefab).transform;
			particleSystems [i] = particleTransform[i].GetComponent<ParticleSystem>();
			particleSystems[i].Stop();
			planeLightSnec[i] = Instantiate(snecPlane, 
			            									 Vector3.up * 100f,
			            									 snecPlane.transform.rotation)
								     .transform;
			alphaAnimate[i] = planeLightSnec[i].GetComponent<CirlceAlpha>();
			// Each set is parented to the hero's transform, so it moves with the hero.
			Transform parentObject = mainTransform;
			effectsPrefab[i].parent = parentObject;
			particleTransform[i].parent = parentObject;
			planeLightSnec [i].parent = parentObject;
		}
	}

	override protected void SpellFunc()
	{
		mainAnimation.CrossFade (Skill);
		if (!startEffect) {
			// The coroutine sets startEffect before its first yield, so the guard already holds on
			// the next call.
			coroutineHand = StartCoroutine (HandAnimate ());
		}
	}

	private IEnumerator HandAnimate()
	{
		startEffect = true;
		while (true) 
		{
			hits = Physics.RaycastAll (currentRay, 12f);
			countEnemy = COUNT_EFFECT;
			currentEffect = 0;
			for (int i = 0; i < hits.Length; i++) {
				// As in the slot logic above, bases raise countEnemy so they don't use one of the
				// five slots.
				if(i < countEnemy) {
					enemy = hits[i].transform;
					if (enemy.name.Contains ("BasePlayer1") ||
					    enemy.name.Contains ("BaseEnemy")) {
						countEnemy++;
					} else if (!mainTransform.CompareTag (enemy.tag)) {
						// The target answers through SetRatioHealthObject, which fills ratio
						// before the checks below.
						enemy.SendMessage("GetRationHealthObject", mainGameObject );
						if(ratio < 0.5f && ratio > 0f){
							effectsPrefab [currentEffect].position = enemy.position + Vector3.up * 0.9f - Vector3.forward;
							particleTransform [currentEffect].position = enemy.position + Vector3.up * 0.4f;
							planeLightSnec[currentEffect].position = enemy.position;
							// currentFrame is shared by all shown enemies, so it advances once per
							// enemy in each pass. Two low-health enemies move it two frames per
							// tick.
							effectRenderer[currentEffect].material.mainTexture = framesEffect[currentFrame];
							if(currentFrame == 0){
								alphaAnimate[currentEffect].StartAnimation();
							}
							currentFrame++;
							if(currentFrame == framesEffect.Length){
								currentFrame = 0;
								mainSource.clip = clipEffect;
								mainSource.Play();
							}
							// With 9 frames, 9 - 4 = 5, so the burst fires when the counter
							// reaches 5. Player1 particles rotate 0 and the other side's rotate
							// 180.
							if(framesEffect.Length - 4 == currentFrame){
								particleSystems[currentEffect].startRotation = CompareTag("Player1") ? 0 : 180;
								particleSystems[currentEffect].Stop();
								particleSystems[currentEffect].Play();
							}
							currentEffect++;
						}else if(ratio <= 0f){
							effectsPrefab[currentEffect].position = Vector3.up * 100f;
							currentEffect++;
						}
					}
				}
			}
			// Only the sprites are parked here; particles and circles stay where they were last
			// placed.
			for (int i = currentEffect; i < COUNT_EFFECT; i++) {
				effectsPrefab [i].position = Vector3.up * 100f;
			}
			yield return new WaitForSeconds(0.15f);
		}	

	}

	private void SetRatioHealthObject(float ratio)
	{
		this.ratio = ratio;
	}

	override protected void Direction(float Angle)
	{
		base.Direction(Angle);

		for (int i = 0; i < COUNT_EFFECT; i++) {
			// Sets each sprite's local yaw to minus Angle; for example, 90 gives -90.
			effectsPrefab [i].localEulerAngles = Vector3.up * -Angle;
		}
	}

	override protected void BackedFunc()
	{
		if (heroState != HeroState.spell && startEffect) {
			for (int i = 0; i < effectsPrefab.Length; i++) {
				effectsPrefab [i].position = planeLightSnec[i].position = Vector3.up * 100f;
			}
			// coroutineHand is set whenever startEffect is true, and clearing the flag lets the
			// next SpellFunc restart the loop.
			StopCoroutine(coroutineHand);
			startEffect = false;
		}
	}
}

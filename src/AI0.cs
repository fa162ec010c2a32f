/*
 * Drives a hero's area spell. Four particle effects are made once and parked high above the field.
 * While the skill animation plays, one ray cast of seven units puts an effect on each of up to
 * four opposing hits. IsPlay limits the cast to once per animation cycle and is cleared when the
 * clip passes 80 percent. BackedFunc parks every effect when the hero leaves the spell state.
 */
using UnityEngine; 

public class AI0 : RootPerson{
	 
	private RaycastHit[] hits;
	private bool IsPlay = false;

	private Transform[] particlesTransform = new Transform[4];
	private ParticleSystem[] particles = new ParticleSystem[4];
	private int currentEffect = 0;
	private int countEnemy;
	private static GameObject particlePrefab;
	private Transform enemy;

	private void Awake () {
		if (particlePrefab == null) {
			particlePrefab = (GameObject)Resources.Load ("Effects/Witch/ParticleWitch");
		}

		for (int i = 0; i < particles.Length; i++) {
			particles[i] = Instantiate (particlePrefab).GetComponent<ParticleSystem>();
			particlesTransform[i] = particles[i].transform;
			particlesTransform[i].position = Vector3.up * 100f;
		}
	}

	protected override void SpellFunc()
	{
		mainAnimation.CrossFade (Skill);
		if (!IsPlay) {
			hits = Physics.RaycastAll (currentRay, 7f);
			// Base hits raise this limit so they don't use a slot. For example, hits base, foe,
			// foe, friend, foe, foe give a limit of 5, so effects land on indices 1, 2 and 4.
			countEnemy = particles.Length;
			currentEffect = 0;

			for (int i = 0; i < hits.Length; i++) {
				if(i < countEnemy) {
					enemy = hits[i].transform;
					if (enemy.name.Contains ("BasePlayer1") ||
					    enemy.name.Contains ("BaseEnemy")) {
						countEnemy++;
					} else if (!mainTransform.CompareTag (enemy.tag)) {
						particlesTransform [currentEffect].position = enemy.position + Vector3.up * 1f;
						particles [currentEffect].Stop ();
						particles [currentEffect].Play ();
						currentEffect++;
					}
				}
			}
			IsPlay = true;
		}

		for (int i = currentEffect; i < particles.Length; i++) {
			particlesTransform [i].position = Vector3.up * 100f;
		}

		if (IsPlay && mainAnimation [Skill].normalizedTime > 0.8f) {
			IsPlay = false;
		}
	}

	protected override void BackedFunc()
	{
		if(heroState != HeroState.spell){
			for (int i = 0; i < 4; i++) {
				particlesTransform[i].position = Vector3.up * 100f;
			}
		}
		if(heroState != HeroState.spell){
			IsPlay = false;
		}
	}
}

/*
 * Controls a flame-attacking hero. Awake hides its first two child particle systems and, once per
 * run, loads a shared pooled "blocked" text prefab. While the hero is in the attack state, the
 * flame particles are shown and the flame and kick sounds loop. Any other state hides the
 * particles and stops the flame sound. A hit with zero damage spawns the block text instead of the
 * base damage handling.
 */
using UnityEngine;

public class AI5 : RootPerson
{
    private const int COUNT_FIRE_PARTICLES = 2;
    private GameObject[] particleObjects = new GameObject[COUNT_FIRE_PARTICLES];
    /// <summary>
    /// The field is static, so all instances share one prefab and CreatePool runs only for the
    /// first instance that finds it unset.
    /// </summary>
    private static GameObject blockText;
    [SerializeField]
    private AudioSource sourceFlame;
    private ParticleSystem[] systemFire;

    private void Awake()
    {
        systemFire = GetComponentsInChildren<ParticleSystem>();
        // Awake needs at least COUNT_FIRE_PARTICLES particle systems among the children, or the
        // index into systemFire fails.
        for (int i = 0; i < COUNT_FIRE_PARTICLES; i++)
        {
            particleObjects[i] = systemFire[i].gameObject;
            particleObjects[i].SetActive(false);
        }
        if (blockText == null)
        {
            blockText = Resources.Load("Prefabs/blockText") as GameObject;
            ObjectPool.CreatePool(blockText, 5);
        }
    }

    protected override void AttackFunc()
    {
        // The flame's start rotation depends on which side the hero is on, decided by the Player1
        // tag.
        systemFire[0].startRotation = CompareTag("Player1") ? 0 : 230;
        mainAnimation.CrossFade(KicksRandom[0]);
        // Both sounds restart only when they are not already playing, so repeated calls do not cut
        // them off.
        if (!sourceFlame.isPlaying)
            sourceFlame.Play();
        if (!mainSource.isPlaying)
        {
            mainSource.clip = clipContainer[numberCart].ClipKick;
            mainSource.Play();
        }
    }

    protected override void BackedFunc()
    {
        if (heroState == HeroState.attack)
        {
            // Only the first object is checked because both particle objects are always switched
            // together.
            if (!particleObjects[0].activeInHierarchy)
            {
                foreach (GameObject system in particleObjects)
                    system.SetActive(true);
            }
        }
        else if (particleObjects[0].activeInHierarchy)
        {
            foreach (GameObject system in particleObjects)
                system.SetActive(false);
        }
        if (heroState != HeroState.attack)
            sourceFlame.Stop();
    }

    protected override void SetDamageData(DamageData data)
    {
        if (data.damage == 0)
        {
            // The block text appears 2 units toward -z and 1 unit above the hero and uses the
            // prefab's own rotation.
            ObjectPool.Spawn(blockText, mainTransform.position - Vector3.forward * 2.0f + Vector3.up, blockText.transform.rotation);
        }
        else
            base.SetDamageData(data);
    }
}

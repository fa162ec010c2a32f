/*
 * Gives a hero a random two-kick attack whose sound plays once per swing. It also gives a forward
 * spell whose animation depends on how many allies stand in front of the first enemy. Both spell
 * clips are static and loaded once by the first instance.
 */
using UnityEngine; 

public class AI19 : RootPerson 
{
    static private AudioClip clipSpell1;
    static private AudioClip clipSpell2;

    private string spellAnim1 = "LukSpell1";
    private string spellAnim2 = "LukSpell2";

    private void Awake() 
    {
      if (clipSpell1 == null) 
      {
        clipSpell1 = (AudioClip)Resources.Load("Music/Persons/Luk/" + spellAnim1);
        clipSpell2 = (AudioClip)Resources.Load("Music/Persons/Luk/" + spellAnim2);        
      }
    }

    override protected void AttackFunc()
    {
    	mainAnimation.CrossFade (KicksRandom[randKick]);
    	// kickSoundReady lets the kick sound play once per swing: once past half the clip, rearmed
    	// below half.
    	if (kickProgress > 0.5f && kickSoundReady) {
    		switch (randKick) {
    		case 0:
    			mainSource.clip = clipContainer [numberCart].ClipKick;
    			break;
    		case 1:
    			mainSource.clip = clipContainer [numberCart].ClipKick2;
    			break;
    		}

    		mainSource.Play ();
    		kickSoundReady = false;
    	} else if (kickProgress < 0.5f && !kickSoundReady) {
    		kickSoundReady = true;
    	}

    	if (kickProgress > 0.8f) {		
    		// Random.Range with ints excludes the upper bound, so the next kick is 0 or 1.
    		randKick = Random.Range (0, 2);			
    	}
    	// Read after the checks, so the thresholds above act on the previous call's progress.
    	kickProgress = mainAnimation [KicksRandom[randKick]].normalizedTime;
    }

    override protected void SpellFunc()
    {
      RaycastHit[] hits = Physics.RaycastAll(mainTransform.position + Vector3.up * 0.5f, mainTransform.forward, 8f);
      // Hits come in no set order; nearest first, so the friends counted are those before the enemy.
      System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

      int countFriend = 0;
      for(int i = 0; i < hits.Length; i++) 
      {
        // A third ally ends the cast. For example, friend then enemy plays LukSpell1, friend,
        // friend, enemy plays LukSpell2, and three friends then an enemy play nothing.
        if(countFriend > 2) {return;}
        Transform hitObject = hits[i].transform;

        if(hitObject.name == "BasePlayer1") {continue;}

        if(hitObject.CompareTag(mainTransform.tag)) {
          countFriend++;
          continue;
        }

        if(countFriend < 2) {
          mainAnimation.CrossFade(spellAnim1);

          // The clip is set only while the source is idle, so repeated calls don't restart it.
          if(!mainSource.isPlaying)
          {
            mainSource.clip = clipSpell1;
            mainSource.Play();
          }

          continue;
        }
          mainAnimation.CrossFade(spellAnim2);
          if (!mainSource.isPlaying) 
          {
             mainSource.clip = clipSpell2;
             mainSource.Play();
          }         
      }
    }
}

using UnityEngine;

public class AI4 : RootPerson
{

    /// <summary>
    /// The kick sound plays once per cycle when the animation passes its midpoint; kickSoundReady
    /// resets in the first half so the next loop can sound again.
    /// </summary>
    protected override void AttackFunc()
    {
        mainAnimation.CrossFade(KicksRandom[0]);
        kickProgress = mainAnimation[KicksRandom[0]].normalizedTime;
        if (kickProgress > 0.5f && kickSoundReady)
        {
            mainSource.clip = clipContainer[numberCart].ClipKick;
            mainSource.Play();
            kickSoundReady = false;
        }
        else if (kickProgress < 0.5f && !kickSoundReady)
        {
            kickSoundReady = true;
        }
    }

    protected override void SpellFunc()
    {
        mainSource.clip = clipContainer[numberCart].ClipKick2;
        mainSource.Play();
        mainAnimation.CrossFade(KicksRandom[1]);
    }
}

using UnityEngine;

public class AI4 : RootPerson
{

    /// <summary>
    /// The kick sound plays once per cycle when the animation passes its midpoint; One resets in
    /// the first half so the next loop can sound again.
    /// </summary>
    protected override void AttackFunc()
    {
        mainAnimation.CrossFade(KicksRandom[0]);
        Kicks = mainAnimation[KicksRandom[0]].normalizedTime;
        if (Kicks > 0.5f && One)
        {
            mainSource.clip = clipContainer[numberCart].ClipKick;
            mainSource.Play();
            One = false;
        }
        else if (Kicks < 0.5f && !One)
        {
            One = true;
        }
    }

    protected override void SpellFunc()
    {
        mainSource.clip = clipContainer[numberCart].ClipKick2;
        mainSource.Play();
        mainAnimation.CrossFade(KicksRandom[1]);
    }
}

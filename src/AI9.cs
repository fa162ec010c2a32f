/*
 * Runs a targeted spell that drops a box onto an enemy hero. Start loads the box pool, creates a
 * target marker parked out of view and finds the "SelectTarget" label. While Activate is set,
 * Update asks every raycast hit for its type and moves the marker onto the first hero whose tag
 * differs from this object's. A mouse click sends that hero's name to the server if one is chosen
 * and always ends the selection. UseSpell spawns a box parented to the named hero and sends it the
 * duration in seconds.
 */
using System;
using UnityEngine;

public class AI9 : RootSpell
{
    private GameObject boxObject;
    private Transform target;
    private Transform hitTransform;
    private UILabel selectLabel;
    private TypeEnemy type = TypeEnemy.None;
    private SpellMessage messageBox = new SpellMessage();

    private void Start()
    {
        boxObject = Resources.Load("CartModels/ForSpell/Box") as GameObject;
        target = Instantiate(Resources.Load("Prefabs/Target/TargetPrefab") as GameObject).transform;
        selectLabel = GameObject.Find("SelectTarget").GetComponent<UILabel>();
        // The marker starts 100 units up, out of view, until a selection begins.
        target.position = Vector3.up * 100f;
        ObjectPool.CreatePool(boxObject, 5);
    }

    private void Update()
    {
        if (!Activate)
            return;

        // type is reset so that a frame with no hits leaves it None, and the click check then
        // fails.
        type = TypeEnemy.None;
        RaycastHit[] hitInfo = RaycastObject.Hits;
        // The marker sinks below the scene every frame unless the loop below places it on a
        // hovered enemy hero. The guard avoids rewriting a position that is already there.
        if (target.position != Vector3.up * -10.0f)
            target.position = Vector3.up * -10.0f;
        for (int i = 0; i < hitInfo.Length; i++)
        {
            hitTransform = hitInfo[i].transform;
            type = TypeEnemy.None;
            // SendMessage runs synchronously, so a receiver that calls SetType during this call
            // changes type before the next line checks it.
            hitTransform.SendMessage("GetTypeObject", mainGameObject, SendMessageOptions.DontRequireReceiver);
            if (type.Equals(TypeEnemy.Hero) && !hitTransform.CompareTag(tag))
            {
                target.position = hitTransform.position + Vector3.up * 0.1f;
                break;
            }
        }
        // After the loop, hitTransform and type describe the hero the loop broke on, or else the
        // last hit examined. When there are no hits, type is None and the && stops before
        // hitTransform is read.
        if (Input.GetMouseButtonDown(0))
        {
            if (type.Equals(TypeEnemy.Hero) && !hitTransform.CompareTag(tag))
            {
                messageBox.hero = hitTransform.name;
                WorkingMessage.server.SendOnServer(messageBox);
            }
            // A click on empty space or on an ally still ends the targeting mode.
            Activate = false;
            target.position = Vector3.up * 1000f;
            selectLabel.enabled = false;
        }
    }

    public override void CartBagID(int ID)
    {
        messageBox.cardInBag = ID;
    }

    /// <summary>
    /// This is the hook that the type check in Update depends on, since it is the only code shown
    /// that sets type to anything other than None.
    /// </summary>
    public void SetType(TypeEnemy type)
    {
        this.type = type;
    }
    public override void Activation()
    {
        // The label is shown after the base activation, and Update hides it again on the next
        // click.
        base.Activation();
        selectLabel.enabled = true;
    }

    public override void UseSpell(string nameHero)
    {
        Transform heroToSpell = WorkingMessage.server.HeroesScene[nameHero].transform;
        Transform trans;
        trans = ObjectPool.Spawn(boxObject, heroToSpell.position, boxObject.transform.rotation).transform;
        trans.name = "Box";
        trans.parent = heroToSpell;
        // After parenting, localPosition is relative to the hero, so the box sits 0.1 units above
        // the hero's origin in the hero's own space.
        trans.localPosition = trans.localPosition + Vector3.up * 0.1f;

        trans.SendMessage("TimeBox", WorkingMessage.server.getMessage.data.duration / 1000.0f);
    }
}

/*
 * Keeps the player and enemy base objects and swaps each one for a level 2 or level 3 prefab when
 * its gate is upgraded. Awake finds both bases by name and caches their Base components, crossbows
 * and positions. GateUp then builds the new base in place, moves the crossbow onto it and destroys
 * the old one. It writes the new object back through ref parameters, so later calls act on the
 * current base.
 */
using UnityEngine;

/// <summary>
/// Апгрейд ворот, класс отвечает за смену модели ворот и установку харакиеристик
/// </summary>
public class GateUpdate : MonoBehaviour
{
    public static GateUpdate mainUpdate;
    Base baseComponentPlayer;
    public Base basePlayer
    {
        get { return baseComponentPlayer; }
    }

    Base baseComponentEnemy;
    public Base baseEnemy
    {
        get { return baseComponentEnemy; }
    }
    //Префабы баз
    GameObject BasePlayer;
    GameObject BaseEnemy;
    GameObject BaseLevel2;
    GameObject BaseLevel3;

    //готовая база, передается в базу игрока
    GameObject instBase;

    Transform playerCrossbow;

    public Transform PlayerCrossbow
    {
        get { return playerCrossbow; }
    }

    Transform enemyCrossbow;

    public Transform EnemyCrossbow
    {
        get { return enemyCrossbow; }
    }

    Vector3 positionPlayer;
    Vector3 positionEnemy;

    AudioClip clipUpgradeGate;
    AudioSource sourceUpgrade;

    int healthLevel;
    public int HealthLevel
    {
        get { return healthLevel; }
        set { healthLevel = value; }
    }

    void Awake()
    {
        mainUpdate = this;

        BaseLevel2 = Resources.Load("Buildings/BaseLevel2") as GameObject;
        BaseLevel3 = Resources.Load("Buildings/BaseLevel3") as GameObject;
        // These scene names must exist when Awake runs. The replacement for the player base is
        // named BasePlayer1 again.
        BasePlayer = GameObject.Find("BasePlayer1");
        BaseEnemy = GameObject.Find("BaseEnemy");
        playerCrossbow = BasePlayer.transform.FindChild("CrossbowPlayer1");
        enemyCrossbow = BaseEnemy.transform.FindChild("CrossbowEnemy");

        sourceUpgrade = GetComponent<AudioSource>();
        clipUpgradeGate = Resources.Load("Music/Buildings/gate_upgrade") as AudioClip;

        baseComponentEnemy = BaseEnemy.GetComponent<Base>();
        baseComponentPlayer = BasePlayer.GetComponent<Base>();

        positionEnemy = BaseEnemy.transform.position;
        positionPlayer = BasePlayer.transform.position;
    }

    //отсылается когда началось стриение
    public void GateLevel(bool Player, int level)
    {
        if (Player)
        {
            // Player bases face 90 degrees and enemy bases face -90. Only the player's upgrade
            // plays the sound.
            GateUp(ref baseComponentPlayer, ref BasePlayer, playerCrossbow, positionPlayer, "Player1", 90, level);

            sourceUpgrade.clip = clipUpgradeGate;
            sourceUpgrade.Play();
        }
        else
            GateUp(ref baseComponentEnemy, ref BaseEnemy, enemyCrossbow, positionEnemy, "Enemy", -90, level);
    }

    //обновление ворот
    void GateUp(ref Base componentBase, ref GameObject baseObject, Transform crossbow, Vector3 position, string Tag, float Rotate, int level)
    {
        // Level 2 picks BaseLevel2, and any other level picks BaseLevel3.
        if (level == 2)
            instBase = Instantiate(BaseLevel2, position, BaseLevel2.transform.rotation);
        else
            instBase = Instantiate(BaseLevel3, position, BaseLevel3.transform.rotation);

        instBase.tag = Tag;
        instBase.name = "Base" + Tag;
        instBase.transform.eulerAngles = Vector3.up * Rotate;

        // The crossbow is reparented before the old base is destroyed, so it does not go down with
        // its former parent.
        crossbow.parent = instBase.transform.FindChild("CrossbowPos");
        crossbow.localPosition = Vector3.zero;
        // The old Base removes its UI before the field is pointed at the new component.
        componentBase.DestroyUI();
        componentBase = instBase.GetComponent<Base>();
        // The stored health level is copied to each new base, so it must be set before GateLevel
        // is called.
        componentBase.HealthLevel = healthLevel;
        Destroy(baseObject);

        // Through ref this replaces BasePlayer or BaseEnemy, so the next upgrade destroys this
        // instance.
        baseObject = instBase;
    }

    //отсылается когда нажали на кнопку улучшить игрока
    public void ChangeGateState()
    {
        baseComponentPlayer.GateState();
    }
}

/*
 * Drives a building's upgrade panel. Start picks the clip, name and per-level cost table from
 * typeBuilding, finds the child UI under "ButtonScene" and shows the first costs. ActivateUI opens
 * the panel, the first UpBuildLevel press shows the hint and costs, and the second sends
 * payNewLevel through the main camera's SendOnServer. LevelRaise then applies the level the caller
 * passes, while UpdateLabel recolours the costs every half second. The static tables and clips are
 * shared by all instances, so SetCostBuildings and LoadResources have to run before Start reads
 * them.
 */
using UnityEngine;
using System.Collections;

public class BasicBuilding : ComponentObject 
{
    public TypeBuild typeBuilding;
    public WLocalize localize;

    DestroyBuildComponent destroyComponent;
    TypogenicText textLevel;

    GameObject MainCamera, upLevel, resourcesObject, hintObject, currentHint;

    Transform buttonTransform;

    TypogenicText cloth, mana, tree;

    string nameBuild;

    const byte MAX_LEVEL = 5;

    byte level = 1;
    byte[] coordinateBuild = new byte[2];
    /// <summary>
    /// Rows are levels 1 to 4 and columns are wood, cloth and mana. Row level - 1 is read, so
    /// MAX_LEVEL (5) has no row, and each read after Start is guarded by a level check.
    /// </summary>
    int[,] costBuild = new int[,] {{25, 5, 0}, {50, 10, 0}, {125, 25, 0}, {250, 50, 0}};
    /// <summary>
    /// The static tables are shared by every building of one type. Start assigns the array
    /// reference, not a copy, so later SetCostBuildings writes reach buildings that already exist.
    /// </summary>
    static int[,] costBuildSawmill = new int[,] { { 25, 5, 0 }, { 50, 10, 0 }, { 125, 25, 0 }, { 250, 50, 0 } };
    static int[,] costBuildLab = new int[,] { { 25, 5, 0 }, { 50, 10, 0 }, { 125, 25, 0 }, { 250, 50, 0 } };
    static int[,] costBuildWeaving = new int[,] { { 25, 5, 0 }, { 50, 10, 0 }, { 125, 25, 0 }, { 250, 50, 0 } };
    static AudioClip clipWeaving, clipSawmill, clipLab, clipUpgrade;

	void Start () 
    {
        destroyComponent = GetComponent<DestroyBuildComponent>();
        // A type outside these three cases keeps the instance's own costBuild and gets no clip and
        // no name.
        switch (typeBuilding)
        {
            case TypeBuild.Lab:
                mainSource.clip = clipLab;
                nameBuild = "Lab";
                costBuild = costBuildLab;
                break;
            case TypeBuild.Sawmill:
                mainSource.clip = clipSawmill;
                nameBuild = "Sawmill";
                costBuild = costBuildSawmill;
                break;
            case TypeBuild.Weaving:
                mainSource.clip = clipWeaving;
                nameBuild = "Weaving";
                costBuild = costBuildWeaving;
                break;
        }
      
        // The lookups below need this exact child hierarchy; a missing name makes FindChild return
        // null, and the chained call then throws.
        upLevel = transform.FindChild("ButtonScene").gameObject;
        buttonTransform = upLevel.transform.GetChild(0);
        hintObject = upLevel.transform.GetChild(0).FindChild("Window").gameObject;
        resourcesObject = upLevel.transform.GetChild(0).FindChild("Resources").gameObject;
        textLevel = upLevel.transform.GetChild(0).FindChild("LevelBuild").GetComponent<TypogenicText>();
        cloth = resourcesObject.transform.FindChild("Cloth").GetComponent<TypogenicText>();
        mana = resourcesObject.transform.FindChild("Mana").GetComponent<TypogenicText>();
        tree = resourcesObject.transform.FindChild("Tree").GetComponent<TypogenicText>();
        // level is 1 at this point, so row 0 supplies the first upgrade cost.
        tree.Text = costBuild[level - 1, 0].ToString();
        cloth.Text = costBuild[level - 1, 1].ToString();
        mana.Text = costBuild[level - 1, 2].ToString();
        textLevel.Text = level.ToString();

        hintObject.SetActive(false);
        resourcesObject.SetActive(false);
        upLevel.SetActive(false);

        MainCamera = Camera.main.gameObject;

        mainSource.Play();

        StartCoroutine(UpdateLabel());
	}

    /// <summary>
    /// One message object is reused for every request; SetLevelBuild fills its coordinates.
    /// </summary>
    UpLevelBuild payNewLevel = new UpLevelBuild();

    /// <summary>
    /// Hides the UI on a left release unless a handler set IsClick since the last release; the
    /// release that opened the UI only clears the flag. The upgrade panel stays open while the
    /// raycast is on the destroy button.
    /// </summary>
    void LateUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (!IsClick)
            {
                if (!destroyComponent.IsButtonDestroy)
                    upLevel.SetActive(false);
                hintObject.SetActive(false);
                resourcesObject.SetActive(false);
                IsDown = false;
            }
            else
                IsClick = false;
        }
    }

    /// <summary>
    /// IsDown marks that the first upgrade press has shown the costs. IsClick spares the UI from
    /// the next close in LateUpdate.
    /// </summary>
    bool IsDown, IsClick;

    public void ActivateUI()
    {
        if (!UICamera.IsRoot())
            return;
        if (level < MAX_LEVEL)
            upLevel.SetActive(true);
        else
        {
            upLevel.SetActive(true);
            buttonTransform.gameObject.SetActive(false);
        }
        IsClick = true;
    }

    /// <summary>
    /// The localize key is the level digits followed by the name; level 3 of a sawmill gives
    /// "3Sawmill". At MAX_LEVEL the cost labels keep their last values.
    /// </summary>
    public void LevelRaise(byte currentLevel)
    {
        mainSource.clip = clipUpgrade;
        mainSource.Play();
        level = currentLevel;
        localize.Key = (currentLevel.ToString() + nameBuild);
        if (level < MAX_LEVEL)
        {
            tree.Text = costBuild[level - 1, 0].ToString();
            cloth.Text = costBuild[level - 1, 1].ToString();
            mana.Text = costBuild[level - 1, 2].ToString();
        }
        textLevel.Text = level.ToString();
        upLevel.SetActive(false);
    }

    /// <summary>
    /// Upgrade is a two-step confirm. Because LateUpdate resets IsDown on an outside release, a
    /// dismissed panel starts again at the first press.
    /// </summary>
    public void UpBuildLevel()
    {
        if (!IsDown)
        {
            hintObject.SetActive(true);
            resourcesObject.SetActive(true);
            IsDown = true;
            IsClick = true;
        }
        else
        {
            if (level < MAX_LEVEL)
                MainCamera.SendMessage("SendOnServer", payNewLevel);
            hintObject.SetActive(false);
            resourcesObject.SetActive(false);
            IsDown = false;
        }
    }

    /// <summary>
    /// SendMessage handler: it answers the sender by calling the sender's SetType.
    /// </summary>
    void GetTypeObject(GameObject sender)
    {
        sender.SendMessage("SetType", TypeEnemy.Build);
    }

    void GetBuildLevel(GameObject sender)
    {
        // The stored array is passed by reference, not copied.
        sender.SendMessage("SetLevelBuild", coordinateBuild);
    }

    /// <summary>
    /// Needs at least two elements. It rebuilds payNewLevel.build, so the next upgrade request
    /// names this cell.
    /// </summary>
    void SetLevelBuild(byte[] coordinate)
    {
        coordinateBuild = coordinate;
        payNewLevel.build = new BuildLevel();
        // The array carries grid coordinates: index 0 is x, index 1 is y.
        payNewLevel.build.x = coordinate[0];
        payNewLevel.build.y = coordinate[1];
    }

    /// <summary>
    /// Every 0.5 s, a label turns red when the player holds less than its cost and white otherwise;
    /// 40 wood against a cost of 50 turns tree red. At MAX_LEVEL, StopAllCoroutines also ends any
    /// other coroutine on this component.
    /// </summary>
    IEnumerator UpdateLabel()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (level == MAX_LEVEL)
                StopAllCoroutines();
            else
            {
                tree.ColorTopRight = tree.ColorTopLeft = GUIPlayer.component.Tree < costBuild[level - 1, 0] ? Color.red : Color.white;
                cloth.ColorTopRight = cloth.ColorTopLeft = GUIPlayer.component.Cloth < costBuild[level - 1, 1] ? Color.red : Color.white;
                mana.ColorTopRight = mana.ColorTopLeft = GUIPlayer.component.Mana < costBuild[level - 1, 2] ? Color.red : Color.white;
            }
        }
    }

    /// <summary>
    /// Row i takes element i + 1, so element 0 is skipped, and four rows need at least five entries
    /// in each array.
    /// </summary>
    public static void SetCostBuildings(DataBuildings[] sawmill, DataBuildings[] weaving, DataBuildings[] laboratory)
    {
        for (int i = 0; i < costBuildSawmill.GetLength(0); i++)
        {
            costBuildSawmill[i, 0] = sawmill[i + 1].wood;
            costBuildSawmill[i, 1] = sawmill[i + 1].clothe;
            costBuildSawmill[i, 2] = sawmill[i + 1].mana;
        }
        for (int i = 0; i < costBuildSawmill.GetLength(0); i++)
        {
            costBuildWeaving[i, 0] = weaving[i + 1].wood;
            costBuildWeaving[i, 1] = weaving[i + 1].clothe;
            costBuildWeaving[i, 2] = weaving[i + 1].mana;
        }
        for (int i = 0; i < costBuildSawmill.GetLength(0); i++)
        {
            costBuildLab[i, 0] = laboratory[i + 1].wood;
            costBuildLab[i, 1] = laboratory[i + 1].clothe;
            costBuildLab[i, 2] = laboratory[i + 1].mana;
        }
    }

    /// <summary>
    /// The "as" cast leaves a field null when nothing loads at that path or the asset is not an
    /// AudioClip.
    /// </summary>
    public static void LoadResources()
    {
        clipLab = Resources.Load("Music/Buildings/Lab") as AudioClip;
        clipSawmill = Resources.Load("Music/Buildings/Sawmill") as AudioClip;
        clipWeaving = Resources.Load("Music/Buildings/Weaving") as AudioClip;
        clipUpgrade = Resources.Load("Music/Building/03buildingupgrade") as AudioClip;
    }
}

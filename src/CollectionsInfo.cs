/*
 * Builds the card-preview grids for three card packs and shows one pack's preview together with
 * its gold and silver price. InitData loads the card and page prefabs from Resources. For each
 * pack it adds one page object per eight card ids and spreads the ids over that pack's grids.
 * ActivatePack reads the clicked NGUI button's name to choose which pack objects to show and which
 * price index to display, and CloseAllPacks hides them all again. Prices live in static arrays
 * shared by every instance, and CollectionsSection replaces them through SetCostCollection.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionsInfo : MonoBehaviour
{
    /// <summary>
    /// Card ids for each pack preview, each passed to an instantiated card as its hero id; an id
    /// may sit in more than one pack, e.g. 21 is in both the first and third.
    /// </summary>
    private int[] idFirstPack = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10, 15, 16, 19, 20, 21, 23 };
    private int[] idSecondPack = new int[] { 9, 11, 12, 13, 14, 17, 18, 22 };
    private int[] idThirdPack = new int[] { 21, 22, 23 };

    public GameObject grid1FirstPack;
    public GameObject grid2FirstPack;

    public GameObject grid1SecondPack;
    public GameObject grid2SecondPack;
    public GameObject gridThirdPack;

    public GameObject objectFirstPack;
    public GameObject objectSecondPack;
    public GameObject objectThirdPack;
    public GameObject objectCollections;

    public GameObject objectColliderFirst;
    public GameObject objectColliderSecond;
    public GameObject objectColliderThird;

    public GameObject gridPageFirstPack;
    public GameObject gridPageSecondPack;
    public GameObject gridPageThirdPack;
    private GameObject prefabFirstPack = null;
    private GameObject prefabSecondPack = null;
    private GameObject prefabThirdPack = null;
    private GameObject prefabPage = null;

    /// <summary>
    /// Default prices indexed 0 to 2 by pack, overwritten by SetCostCollection.
    /// </summary>
    private static int[] costCollections = new int[] { 70, 70, 200 };
    private static int[] costCollectionsSilver = new int[] { 10000, 10000, 50000 };
    public UIButton buttonGold;
    public UIButton buttonSilver;
    public UILabel labelGold;
    public UILabel labelSilver;

    public void ActivatePack()
    {
        // If the button name matches none of the three branches, costIndex stays 0, so the first
        // pack's prices are shown while no pack object is activated.
        int costIndex = 0;
        if (UIButton.current.name == "First")
        {
            objectFirstPack.SetActive(true);
            objectColliderFirst.SetActive(true);
            costIndex = 0;
        }
        else if (UIButton.current.name == "Second")
        {
            objectSecondPack.SetActive(true);
            objectColliderSecond.SetActive(true);
            costIndex = 1;
        }
        else if (UIButton.current.name == "Third")
        {
            objectThirdPack.SetActive(true);
            objectColliderThird.SetActive(true);
            costIndex = 2;
        }
        labelGold.text = costCollections[costIndex].ToString();
        labelSilver.text = costCollectionsSilver[costIndex].ToString();
        // The price buttons are renamed "1", "2" or "3" so that CollectionsSection.Purchase can
        // parse the clicked name back into a one-based pack number.
        buttonGold.name = (costIndex + 1).ToString();
        buttonSilver.name = (costIndex + 1).ToString();
        objectCollections.SetActive(true);
    }
    public void CloseAllPacks()
    {
        if (objectFirstPack.activeInHierarchy)
            objectFirstPack.SetActive(false);
        if (objectSecondPack.activeInHierarchy)
            objectSecondPack.SetActive(false);
        if (objectThirdPack.activeInHierarchy)
            objectThirdPack.SetActive(false);
        // Colliders are switched off without checking their state, unlike the pack objects above.
        objectColliderThird.SetActive(false);
        objectColliderSecond.SetActive(false);
        objectColliderFirst.SetActive(false);
        objectCollections.SetActive(false);
    }
    public void InitData()
    {
        // The first and second packs share one card prefab; the third uses its own.
        prefabFirstPack = prefabSecondPack = Resources.Load("Prefabs/StoreCards/CardAll") as GameObject;
        prefabThirdPack = Resources.Load("Prefabs/StoreCards/CardNew") as GameObject;
        prefabPage = Resources.Load("Prefabs/Page") as GameObject;

        // Ceiling division by eight cards per page: 16 ids give 16/8 + 0 = 2 pages, 3 ids give 0 +
        // 1 = 1 page.
        int countPageFirstPack = idFirstPack.Length / 8 + (idFirstPack.Length % 8 != 0 ? 1 : 0);

        for (int i = 0; i < countPageFirstPack; i++)
        {
            NGUITools.AddChild(gridPageFirstPack, prefabPage);
        }

        for (int i = 0; i < idFirstPack.Length; i++)
        {
            // Cards alternate between two grids by position: even indices go to grid1 and odd to
            // grid2, so the first pack's 16 ids put 8 in each.
            if (i % 2 == 0)
                InitObject(grid1FirstPack, idFirstPack[i], prefabFirstPack);
            else
                InitObject(grid2FirstPack, idFirstPack[i], prefabFirstPack);
        }

        int countPageSecondPack = idSecondPack.Length / 8 + (idSecondPack.Length % 8 != 0 ? 1 : 0);

        for (int i = 0; i < countPageSecondPack; i++)
        {
            NGUITools.AddChild(gridPageSecondPack, prefabPage);
        }

        for (int i = 0; i < idSecondPack.Length; i++)
        {
            if (i % 2 == 0)
                InitObject(grid1SecondPack, idSecondPack[i], prefabSecondPack);
            else
                InitObject(grid2SecondPack, idSecondPack[i], prefabSecondPack);
        }

        int countPageThirdPack = idThirdPack.Length / 8 + (idThirdPack.Length % 8 != 0 ? 1 : 0);

        for (int i = 0; i < countPageThirdPack; i++)
        {
            NGUITools.AddChild(gridPageThirdPack, prefabPage);
        }

        for (int i = 0; i < idThirdPack.Length; i++)
        {
            // The third pack fills a single grid with no alternation.
            InitObject(gridThirdPack, idThirdPack[i], prefabThirdPack);
        }
    }
    private void InitObject(GameObject grid, int cardId, GameObject cardPrefab)
    {
        // The prefab's scale is read before AddChild and written back onto the new instance, so
        // the card ends up at the prefab's own scale.
        Vector3 previousScale = cardPrefab.transform.localScale;
        GameObject cardObject = NGUITools.AddChild(grid, cardPrefab);
        InfoCartComponent comp = cardObject.GetComponent<InfoCartComponent>();
		comp.transform.localScale = previousScale;
        comp.SetHeroID(cardId.ToString());
        // The component is disabled once its hero id is set, so Unity stops calling its per-frame
        // methods.
        comp.enabled = false;
    }
    public static void SetCostCollection(Dictionary<string, DataBasePlayer> data)
    {
        // Position i is read from key (i + 1), so data["1"] prices the first pack; a missing key
        // throws KeyNotFoundException.
        costCollections = new int[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            costCollections[i] = data[(i + 1).ToString()].gold;
            costCollectionsSilver[i] = data[(i + 1).ToString()].silver;
        }
    }
}

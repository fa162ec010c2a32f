/*
 * Downloads the game's design data as JSON once, maps it with LitJson into DataDesign and its
 * nested classes, and pushes each section into the static setters of the game's systems; the
 * lazily created MainObject is the single shared loader.
 */
using System.Net;

public class DataFromJson {

    #region Singleton
    private DataFromJson()
    {
     
    }
    private static DataFromJson mainObject;

    /// <summary>
    /// Created on first access and kept for the rest of the run.
    /// </summary>
    public static DataFromJson MainObject {
        get {
            if (mainObject == null) {
                mainObject = new DataFromJson ();
            }
            return mainObject;
        }
    }
    #endregion

    private const string URL_DATA_JSON_DOCUMENT =
        "http://game.example/static/design_document_data1_2.json";

    /// <summary>
    /// Set only after every setter has run, so a failed download, a failed parse or a throwing
    /// setter leaves it false and a later LoadData tries again.
    /// </summary>
    bool IsLoad = false;
    DataDesign dataDesignLoad;

    public DataDesign DataDesignLoad {
        get {
            return dataDesignLoad;
        }
    }

    public void LoadData()
    {
        if (IsLoad) {
            return;
        }

        // DownloadString blocks the calling thread until the whole response arrives.
        WebClient client = new WebClient ();

        try {
            string designJsonString = client.DownloadString (URL_DATA_JSON_DOCUMENT);
            dataDesignLoad = LitJson.JsonMapper.ToObject <DataDesign> (designJsonString);
        } catch {
            return;
        }

        GameVariables.UpdateDecksData (dataDesignLoad.decks_slots);
        GameVariables.UpdateLevelsData (dataDesignLoad.levels);
        HeroesVariables.UpdateDataSlots (dataDesignLoad.cards_slots);
        UpgradeCart.SetSellCost (dataDesignLoad.sell_cards);
        CollectionsSection.SetCostCollection (dataDesignLoad.buy_collections);
        PremiumSection.SetCostPremium (dataDesignLoad.buy_premium);
        AvatarObjectComponent.SetCostAvatar (dataDesignLoad.avatars.gold);
        BasicBuilding.SetCostBuildings (dataDesignLoad.sawmill, 
            dataDesignLoad.weaving, dataDesignLoad.laboratory);
        // Only level 0 of each multi-level building is passed here, while BasicBuilding above
        // receives the full arrays; an empty array throws IndexOutOfRangeException.
        ResourcePlaceLoad.SetDataBuilding (dataDesignLoad.sawmill [0], dataDesignLoad.weaving [0],
            dataDesignLoad.laboratory [0], 
            dataDesignLoad.forge [0], dataDesignLoad.shop [0], 
            dataDesignLoad.warehouse, dataDesignLoad.library, dataDesignLoad.room_garet, 
            dataDesignLoad.room);
        ForgeWindow.SetCostUpgrades (dataDesignLoad.forge_improvements);
        ShopBuildersWindow.SetCostUpgrades (dataDesignLoad.shop_improvements);
        HeroesVariables.expCards = dataDesignLoad.max_hero_exp;
        HeroesVariables.InitCostCards (dataDesignLoad.cards_levels);

        IsLoad = true;
    }
}

#region dataClasses

/// <summary>
/// Field names match the JSON keys, since LitJson maps public members by name; renaming one breaks
/// loading of that key.
/// </summary>
public class DataDesign
{
    public int max_hero_exp;
    public DataLevelPlayer[] levels;
    /// <summary>
    /// Dictionaries are keyed by the JSON object's property names as strings.
    /// </summary>
    public System.Collections.Generic.Dictionary<string,DataBasePlayer> cards_slots;
    public System.Collections.Generic.Dictionary<string,DataBasePlayer> decks_slots;
    public DataSellCards sell_cards;
    public System.Collections.Generic.Dictionary<string,DataBasePlayer> buy_collections;
    public System.Collections.Generic.Dictionary<string,DataBasePlayer> buy_premium;
    /// <summary>
    /// Two-level lookup: outer and inner keys are both JSON property names, each ending in an entry
    /// with an id and gold and silver values.
    /// </summary>
    public 
    System.Collections.Generic.Dictionary<string,System.Collections.Generic.Dictionary<string,DataBasePlayer>> 
    cards_levels;
    public DataBasePlayer avatars;
    public DataBuildings[] sawmill;
    public DataBuildings[] weaving;
    public DataBuildings[] laboratory;
    public DataBuildings[] forge;
    public DataBuildings[] shop;
    public DataBuildings room_garet;
    public DataBuildings room;
    public DataBuildings warehouse;
    public DataBuildings library;
    public System.Collections.Generic.Dictionary<string, DataForgeImprovements[]> forge_improvements;
    public System.Collections.Generic.Dictionary<string, DataShopBuildersImprovements[]> shop_improvements;

}

public class DataLevelPlayer
{
    public int level;
    public int to_next;
    public int sum;
    public RewardsForPlayer add_rewards;

    public class RewardsForPlayer
    {
        public int loose;
        public int win;
    }
}   
    
/// <summary>
/// Shared shape for priced entries: several DataDesign sections reuse it, and for avatars only gold
/// is read here.
/// </summary>
public class DataBasePlayer
{
    public int id;
    public int gold;
    public int silver;
}
    
public class DataSellCards
{
    public int normal; 
    public int unique;
    public int hero;
}

public class DataBuildings
{
    public int level;
    public int wood;
    public int clothe; 
    public int mana; 
    public int effect; 
}
    
public class DataForgeImprovements
{
    public int level; 
    public int mana;
    public int effect;
}
    
public class DataShopBuildersImprovements
{
    public int level; 
    public int wood; 
    public int damage;
    public int reloading;
    public int effect;
}
#endregion

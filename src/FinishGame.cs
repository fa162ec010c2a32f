/*
 * Shows the end-of-battle results screen. It plays a victory or defeat clip, applies the server's
 * reward message to hero and player data, fills the gold, silver, rating and experience labels,
 * and animates the XP bar across level-ups. EndFight handles a normal finish with the message
 * passed to it. The give-up path uses the message stored earlier by SetDataRound: EndGameGiveUp
 * closes the curtain and shows the enemy-left window, then after five seconds calls EndGameApply.
 * The EndGame flag makes rewards apply once and, with IsFill, gates the bar animation in Update;
 * EndRound later returns to the Menu scene through LoadMenu.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class FinishGame : ComponentObject
{
    /// <summary>
    /// Assigned in Awake; GUIPlayer.Start reads it to subscribe to eventEndGame, so this Awake must
    /// have run before that Start.
    /// </summary>
    public static FinishGame component;
    //Main music
    private static AudioClip VictoryClip, DefeatClip;

    private AudioSource source;

    /// <summary>
    /// EndGame turns true once rewards have been applied and is never reset here; IsFill is set by
    /// StartFillExp after its delay.
    /// </summary>
    private bool IsVictory, IsFill, EndGame;
    //Level,Exp save
    private float endPercent, speed, endExp;
    private int currentLevel, addExp;
    //Special windows
    private NGUIAnimWindow windowAnimationEnd;
    public NGUIAnimWindow windowLoad, windowLevelSix, windowEnemyGetOut;

    public GameObject WindowEnd, menuButton, notCarts, cartContainer,notRewardInThis;
    //SpriteLabel state game
    public UISprite stateSprite, XpRate;
    //Localaze label, state game
    public UILocalize localizeState;
    /// <summary>
    /// Address Show Resources And Exps
    /// </summary>
    public UILabel labelGold,labelSilver, silverAddLabel, labelRating, levelLabel, newLevel, addExpLabel,addExpLocal,addRating;

    //Requaire for end
    private GettingMessage messageCards;
    private Login connectMessage = new Login();
    //Events for views comands
    public event Menu.DefaultEvent eventEndGame;
    //If i download carts -use it
    public CartGameEnd[] cartsContainer = new CartGameEnd[2];

    void Awake()
    {
        connectMessage._op = "connect";
        component = this;
        // Random.Range with int bounds (0, 2) returns 0 or 1, so each clip has an even chance.
        VictoryClip =UnityEngine.Random.Range(0, 2) == 1 ? Resources.Load("Music/FinishGame/Wining") as AudioClip : Resources.Load("Music/FinishGame/Wining2") as AudioClip;
        DefeatClip = UnityEngine.Random.Range(0, 2) == 1 ? Resources.Load("Music/FinishGame/Losing") as AudioClip : Resources.Load("Music/FinishGame/Losing2") as AudioClip;
        windowAnimationEnd = WindowEnd.GetComponent<NGUIAnimWindow>();
    }

    void Update()
    {
        if (EndGame && IsFill)
        {
            // Level-ups are only animated below level 18; levelsData is indexed by currentLevel -
            // 1.
            if (currentLevel < 18)
            {
                if (XpRate.fillAmount >= 1)
                {
                    currentLevel++;
                    XpRate.fillAmount = 0;
                    // The target is recomputed against the new level's threshold. Example: new
                    // level sumExp 100, ToUpLevel 50, endExp 130 gives 0.6; if endExp passed this
                    // threshold too, the target is above 1 and the bar fills again, triggering
                    // another level-up.
                    endPercent = (endExp - GameVariables.levelsData[currentLevel - 1].sumExp) / GameVariables.levelsData[currentLevel - 1].ToUpLevel;
                    levelLabel.text = currentLevel.ToString();
                    newLevel.enabled = true;
                }
                if (XpRate.fillAmount != endPercent)
                {
                    // Eases toward the target with a 0.5 s smooth time, running each frame until
                    // the values are equal.
                    XpRate.fillAmount = Mathf.SmoothDamp(XpRate.fillAmount, endPercent, ref speed, 0.5f);
                }
            }
        }
    }

    //Input State after end game input=true if victory
    public void EndRound()
    {
        // Sets IsConnect before the menu scene loads, closes the results window if it is showing,
        // then hands off to LoadMenu.
        SavedVariables.variables.IsConnect = true;
        if (WindowEnd.activeInHierarchy)
        {
            windowAnimationEnd.WindowClose();
        }
        StartCoroutine(LoadMenu());
    }

    public void SetDataRound(GettingMessage message)
    {
        // Stored for the give-up path: EndGameGiveUp and EndGameApply read messageCards without a
        // null check, so this must be called before them.
        messageCards = message;
    }

    public void EndGameGiveUp()
    {
        if (messageCards.addCards.Length == 0)
        {
            notCarts.SetActive(true);
        }
        else
        {
            notCarts.SetActive(false);
        }
        // The enemy leaving counts as a win, so the victory clip is always chosen here.
        source = GateUpdate.mainUpdate.basePlayer.GetComponent<AudioSource>();
        source.clip = VictoryClip;
        // When rewards were already applied, the clip is swapped but not replayed.
        if (!EndGame)
        {
            source.Play();
        }
        // Reaches every component on this same GameObject that has a CurtainState method, private
        // ones included, passing "Close".
        SendMessage("CurtainState", "Close");
        windowEnemyGetOut.WindowActivate();
        StartCoroutine(EnemyGetOut());
    }

    public void EndGameApply()
    {
        // Prevents a second application when EndFight or an earlier call has already run.
        if (EndGame) return;
        for (byte a = 0; a < messageCards.heroes.Length; a++)
        {
            HeroesVariables.UpdateInfoCart(messageCards.heroes[a]);
        }
        // Each awarded card shows in the cartsContainer slot with the same index. PosInMassive
        // receives the last index of AvailableCarts after AddCart.
        for (byte b = 0; b < messageCards.addCards.Length; b++)
        {
            HeroesVariables.AddCart(messageCards.addCards[b]);
            cartsContainer[b].gameObject.SetActive(true);
            cartsContainer[b].PosInMassive(HeroesVariables.AvailableCarts.Count - 1);
        }
        stateSprite.spriteName = "Win";
        localizeState.key = "Victory";
        //First Exp info
        currentLevel = GameVariables.variables.Level;
        // The starting fill is taken from the pre-fight values. Example: Exp 130, sumExp 100,
        // ToUpLevel 50 gives (130 - 100) / 50 = 0.6. The float casts avoid integer division.
        XpRate.fillAmount = ((float)GameVariables.variables.Exp - (float)GameVariables.levelsData[currentLevel-1].sumExp) / GameVariables.levelsData[currentLevel-1].ToUpLevel;
        //Save EndData
        endExp = messageCards.user.exp;
        // The deltas are computed from GameVariables before PlayerDataInit overwrites them below,
        // so this order must be kept.
        addExp = messageCards.user.exp - GameVariables.variables.Exp;
        endPercent = (endExp - GameVariables.levelsData[currentLevel - 1].sumExp) / GameVariables.levelsData[currentLevel - 1].ToUpLevel;
        //Resources reward
        labelGold.text = messageCards.user.gold.ToString();
        labelSilver.text = messageCards.user.silver.ToString();
        silverAddLabel.text = "+" + (messageCards.user.silver - GameVariables.variables.Silver).ToString();
        levelLabel.text = currentLevel.ToString();
        labelRating.text = messageCards.user.rating.ToString();
        // Sign and magnitude are formatted separately. Example: old 1000, new 985 gives diff 15
        // and the text "-15"; equal ratings show "0".
        int diff = Mathf.Abs(messageCards.user.rating - GameVariables.variables.Rating);
        if (messageCards.user.rating - GameVariables.variables.Rating > 0)
        {
            addRating.text = "+" + diff.ToString();
        }
        else if (messageCards.user.rating - GameVariables.variables.Rating != 0)
        {
            addRating.text = "-" + diff.ToString();
        }
        else
        {
            addRating.text = "0";
        }
        if (messageCards.user.level-GameVariables.variables.Level>0)
        {
            AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "Raise Level", messageCards.user.level.ToString());
        }
        //Activate window end
        menuButton.SetActive(false);
        windowAnimationEnd.WindowActivate();
        //In advers need six level
        if (messageCards.user.level == 6 && GameVariables.variables.Level == 5)
        {
            windowLevelSix.WindowActivate();
            AnalitycsSystemComponent.MainComponent.LogScreen("Window Social(SL)");
        }
        // Invoked without a null check, so a subscriber (GUIPlayer.EndGame, which stops the battle
        // music) must be attached first.
        eventEndGame();
        GameVariables.variables.PlayerDataInit(messageCards.user);
        Destroy(cartContainer);
        // StartFillExp sets IsFill after a delay, and Update animates only once EndGame below is
        // also true.
        StartCoroutine(StartFillExp());
        EndGame = true;
        // In a duel, the no-cards note is replaced by the no-reward note.
        if (SavedVariables.variables.IsDuel)
        {
            notCarts.SetActive(false);
            notRewardInThis.SetActive(true);
        }

        // The flag is stored as a string; a missing value reads as "False", so a give-up before
        // training is done marks the training as needing a replay.
        if (DataSystem.GetVariable("IsTraining", "False") != "True")
        {
            DataSystem.SetVariable("IsReplyTraining", "True");
        }
    }

    /// <summary>
    /// Same flow as EndGameApply, but it takes the message directly, closes the info and settings
    /// windows, and picks the clip and labels from Victory.
    /// </summary>
    public void EndFight(GettingMessage message, bool Victory)
    {
        if (EndGame)
        {
            return;
        }
        InfoComponent.ComponentInfo.DeactivateInfoComponent();
        SettingsModule.ComponentWindow.gameObject.SetActive(false);
        source = GateUpdate.mainUpdate.basePlayer.GetComponent<AudioSource>();
        IsVictory = Victory;
        source.clip = IsVictory ? VictoryClip : DefeatClip;
        if (!EndGame)
        {
            source.Play();
        }
        //End sender message to client
        SendMessage("CurtainState", "Close");
        if (message.addCards.Length == 0)
        {
            notCarts.SetActive(true);
        }
        else
        {
            notCarts.SetActive(false);
        }
        //Refresh carts info
        for (byte a = 0; a < message.heroes.Length; a++)
        {
            HeroesVariables.UpdateInfoCart(message.heroes[a]);
        }
        //If player receive addCart
        for (byte a = 0; a < message.addCards.Length; a++)
        {
            HeroesVariables.AddCart(message.addCards[a]);
            cartsContainer[a].gameObject.SetActive(true);
            cartsContainer[a].PosInMassive(HeroesVariables.AvailableCarts.Count - 1);
        }
        // Game state - Victory or defeat
        stateSprite.spriteName = IsVictory ? "Win" : "Lose";
        localizeState.key = IsVictory ? "Victory" : "Defeat";
        //First Exp info
        currentLevel = GameVariables.variables.Level;
        // Same starting-fill formula as in EndGameApply, read before PlayerDataInit replaces the
        // level and experience.
        XpRate.fillAmount = ((float)GameVariables.variables.Exp - (float)GameVariables.levelsData[currentLevel - 1].sumExp) / GameVariables.levelsData[currentLevel - 1].ToUpLevel;
        //Save EndData
        endExp = message.user.exp;
        addExp = message.user.exp - GameVariables.variables.Exp;
        endPercent = (endExp - GameVariables.levelsData[currentLevel-1].sumExp) / GameVariables.levelsData[currentLevel - 1].ToUpLevel;
        //Resources reward
        labelGold.text = message.user.gold.ToString();
        labelSilver.text = message.user.silver.ToString();
        silverAddLabel.text = "+" + (message.user.silver - GameVariables.variables.Silver).ToString();
        levelLabel.text = currentLevel.ToString();
        labelRating.text = message.user.rating.ToString();
        int diff = Mathf.Abs(message.user.rating - GameVariables.variables.Rating);
        if (message.user.rating - GameVariables.variables.Rating > 0)
        {
            addRating.text = "+" + diff.ToString();
        }
        else if (message.user.rating - GameVariables.variables.Rating != 0)
        {
            addRating.text = "-" + diff.ToString();
        }
        else
        {
            addRating.text = "0";
        }
        if (message.user.level - GameVariables.variables.Level > 0)
        {
            AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "Raise Level", message.user.level.ToString());
        }
        //Activate window end
        menuButton.SetActive(false);
        windowAnimationEnd.WindowActivate();
        //In advers need six level
        if (message.user.level == 6 && GameVariables.variables.Level == 5)
        {
            windowLevelSix.WindowActivate();
            AnalitycsSystemComponent.MainComponent.LogScreen("Window Social(SL)");
        }
        eventEndGame();
        Destroy(cartContainer);
        GameVariables.variables.PlayerDataInit(message.user);
        StartCoroutine(StartFillExp());
        EndGame = true;
        if (SavedVariables.variables.IsDuel)
        {
            notCarts.SetActive(false);
            notRewardInThis.SetActive(true);
        }
        // First win while training is unfinished marks training done and clears the replay flag. A
        // loss asks for a replay. Once training is done, the replay flag is always cleared.
        if (DataSystem.GetVariable("IsTraining", "False") != "True")
        {
            if (IsVictory)
            {
                DataSystem.SetVariable("IsTraining", "True" );
                DataSystem.SetVariable("IsReplyTraining", "False" );
            }
            else
            {
                DataSystem.SetVariable("IsReplyTraining", "True");
            }
        }
        else
        {
            DataSystem.SetVariable("IsReplyTraining", "False");
        }
    }

    /// <summary>
    /// With experience gained, the bar waits 1.75 s before moving and the "+N" label appears 1.5 s
    /// later. With none, both happen at once and the label shows "+0" or a negative value.
    /// </summary>
    IEnumerator StartFillExp()
    {
        if (addExp>0)
        {
            yield return new WaitForSeconds(1.75f);
        }
        IsFill = true;
        if (addExp > 0)
        {
            yield return new WaitForSeconds(1.5f);
        }
        addExpLabel.enabled = addExpLocal.enabled = true;
        addExpLabel.text = "+" + addExp.ToString();
    }

    /// <summary>
    /// 0.5 s, then the loading window; 0.7 s more, then a connect message is sent, saved data is
    /// written and Menu loads asynchronously.
    /// </summary>
    IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(0.5f);
        windowLoad.WindowActivate();
        yield return new WaitForSeconds(0.7f);
        WorkingMessage.server.SendOnServer(connectMessage);
        DataSystem.WriteData();
        SceneManager.LoadSceneAsync("Menu");
    }

    IEnumerator EnemyGetOut()
    {
        // Gives five seconds for the enemy-left window before applying results, unless EndFight
        // already did.
        yield return new WaitForSeconds(5);
        if (!EndGame)
        {
            EndGameApply();
        }
    }

}

/*
 * Runs the settings window. Awake picks a language on the first run, builds the language buttons,
 * and loads saved values from DataSystem for camera movement type, camera speed, dust particles,
 * graphics quality and three volume levels. Button and slider handlers switch the visible
 * sub-panel or change a value and store it with DataSystem.SetVariable. OnDisable writes the
 * stored data out each time the window is hidden after startup. Effect and alert audio sources
 * register through static methods and are kept in static lists, so later volume changes reach
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsModule : ComponentObject
{
    public delegate void ChangeRatio(float newRatio);
    public event Menu.DefaultEvent updateName; 
    public event ChangeRatio updateRatio;

    public GameObject audioSettings;
    public GameObject graphSettings;
    public GameObject standartSettings;
    public GameObject generalSettings;
    public GameObject languageSettings;
    public GameObject buttonBackSettings;
    public GameObject buttonGraphicSettings;
    public GameObject containerTouch;
    public GameObject dustParticle;

    public UISprite checkWindow;
    public UISprite checkDustParticle;

    public UISprite spriteHoverCurtain;
    public UISprite spritePressCurtain;
    public UISprite spriteDragging;
    public UISprite spriteTouchYes;
    public UISprite spriteTouchNo;

    public UISlider MusicSlide;
    public UISlider AlertSlide;
    public UISlider EffectSlide;

    public UISlider speedCameraSlider;

    public UIPopupList resolutionsList;
    public UIPopupList ratioList;

    public UILocalize graphLocalize;
    public UILocalize exitLocalize;

    public NGUIAnimWindow windowTrainingError;
    public NGUIAnimWindow windowNoneRecomended;

    private float ratio;

    private int currentGraphSettings;
    private string typeCamera;

    private UIButton buttonPressCurtain;
    private UIButton buttonDragging;
    private bool IsDustParticle;

    private GameObject MainCamera;
    private GameObject currentSettings;

    private bool IsStart = true;

    private static AudioSource music;
    private static Resolution[] resolutions;
    private static SettingsModule componentWindow;

    /// <summary>
    /// colorActive marks the selected camera mode and colorDeactive the other modes. colorDisable
    /// also lowers alpha to 100 for the disabled press button.
    /// </summary>
    private Color32 colorActive = new Color32(255, 255, 255, 255);
    private Color32 colorDeactive = new Color32(140, 140, 140, 255);
    private Color32 colorDisable = new Color32(140, 140, 140, 100);
    /// <summary>
    /// Index i of levelGraph and of nameLevelGraph describe the same choice: index 2 applies Unity
    /// quality level 6 and shows the HighGraph key.
    /// </summary>
    private int[] levelGraph = {4, 5, 6, 7};
    private int recomendedLevel = 1;
    private string[] nameLevelGraph = {"LowGraph", "MedGraph", "HighGraph", "UltraGraph"};

    private SendedMessage giveUpMessage = new SendedMessage();

    /// <summary>
    /// These are static, so registrations outlive any one window instance; destroyed sources are
    /// removed only when a volume setter next runs.
    /// </summary>
    private static List<AudioSource> effectsSources = new List<AudioSource>();
    private static List<AudioSource> alertSources = new List<AudioSource>();
    private static float levelMusic = 1;
    private static float levelEffects = 1;
    private static float levelAlerts = 1;
    private static float levelSpeedCamera = 0.5f;

    public static bool isTouch
    {
        get { return true; }
    }

    public string TypeCamera
    {
        get { return typeCamera; }
    }

    public static SettingsModule ComponentWindow
    {
        get { return componentWindow; }
    }

    private void Awake()
    {
        componentWindow = this;
        string currentLanguage = Localization.language;

        // The language is chosen from the system language only on the first run; after that the
        // stored Localization choice is kept.
        if (DataSystem.GetVariable("IsFirst", "True") == "True")
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                Localization.language = "Русский";
            }
            else Localization.language = "English";
            DataSystem.SetVariable("IsFirst", "False");
        }

        GameObject prefabButtonLanguage = Resources.Load("Prefabs/ButtonLanguage") as GameObject;

        // Creates buttons only for the first two entries of Localization.knownLanguages.
        for (int i = 0; i < 2; i++)
        {
            NGUITools.AddChild(languageSettings, prefabButtonLanguage).GetComponent<LanguageButton>().SetLanguage(
                Localization.knownLanguages[i]);
        }

        currentSettings = standartSettings;
        // currentGraphSettings is still 0 here; the key is set again after the memory check below.
        graphLocalize.key = nameLevelGraph[currentGraphSettings];
        levelSpeedCamera = float.Parse(DataSystem.GetVariable("SpeedCamera", "0.5"));
        speedCameraSlider.value = levelSpeedCamera;


        buttonPressCurtain = spritePressCurtain.GetComponent<UIButton>();
        buttonDragging = spriteDragging.GetComponent<UIButton>();
        typeCamera = DataSystem.GetVariable("TypeMoveCamera", "DraggingCamera");

        IsDustParticle = DataSystem.GetVariable("DustParticle", "False") == "True";
        if (dustParticle != null)
        {
            dustParticle.SetActive(IsDustParticle);
        }
        checkDustParticle.enabled = IsDustParticle;

        // A stored type other than the two names checked, such as PressCamera, highlights the
        // press button.
        if (typeCamera == "HoverCamera")
        {
            SetStateButtons(colorActive, colorDeactive, colorDeactive);
        }
        else if (typeCamera == "DraggingCamera")
        {
            SetStateButtons(colorDeactive, colorDeactive, colorActive);
        }
        else
        {
            SetStateButtons(colorDeactive, colorActive, colorDeactive);
        }

        if (MoveCamera.moveCamera != null)
        {
            MoveCamera.moveCamera.ChangeSpeedCamera(levelSpeedCamera);
        }

        // Whatever camera type was loaded, the press button is then disabled and dimmed.
        buttonPressCurtain.enabled = false;
        spritePressCurtain.color = colorDisable;
        containerTouch.SetActive(false);

        if (Application.loadedLevelName == "Menu")
        {
            exitLocalize.key = "resetPlayer";
        }

        // systemMemorySize is in megabytes. The memory tier sets both the default saved quality
        // index and the recommended index, so a 1024 MB device defaults to index 1 and is
        // recommended 1.
        if (SystemInfo.systemMemorySize > 1700)
        {
            currentGraphSettings = int.Parse(DataSystem.GetVariable("QualityLevel", "2"));
            recomendedLevel = 2;
        }
        else if (SystemInfo.systemMemorySize > 800)
        {
            currentGraphSettings = int.Parse(DataSystem.GetVariable("QualityLevel", "1"));
            recomendedLevel = 1;
        }
        else
        {
            currentGraphSettings = int.Parse(DataSystem.GetVariable("QualityLevel", "0"));
            recomendedLevel = 0;
        }

        // The saved index must be between 0 and 3 to index levelGraph. Quality is only switched
        // here when the Menu scene is loaded.
        if (QualitySettings.GetQualityLevel() != levelGraph[currentGraphSettings])
        {
            if (Application.loadedLevelName == "Menu")
                QualitySettings.SetQualityLevel(levelGraph[currentGraphSettings]);
        }

        checkWindow.transform.parent.gameObject.SetActive(false);
        ratioList.gameObject.SetActive(false);
        resolutionsList.gameObject.SetActive(false);
        graphLocalize.transform.parent.localPosition = Vector3.up*-155;
        graphLocalize.key = nameLevelGraph[currentGraphSettings];

        // Levels are saved with ToString and read back with float.Parse, defaulting to full
        // volume.
        levelMusic = float.Parse(DataSystem.GetVariable("levelMusic", "1"));
        levelEffects = float.Parse(DataSystem.GetVariable("levelEffects", "1"));
        levelAlerts = float.Parse(DataSystem.GetVariable("levelAlerts", "1"));
        MusicSlide.value = levelMusic;
        EffectSlide.value = NGUITools.soundVolume = levelEffects;
        AlertSlide.value = levelAlerts;

        giveUpMessage._op = "giveUp";
        MainCamera = Camera.main.gameObject;

        // Hides the window after setup; IsStart is still true, so this disable does not write data.
        mainGameObject.SetActive(false);

        IsStart = false;
    }

    /// <summary>
    /// currentSettings always points to the single visible sub-panel, so every switch hides it
    /// before replacing it. This one returns to the standard panel and hides the back button.
    /// </summary>
    public void ToStartState()
    {
        currentSettings.SetActive(false);
        buttonBackSettings.SetActive(false);
        currentSettings = standartSettings;
        standartSettings.SetActive(true);
    }

    public void SetGraphics()
    {
        currentSettings.SetActive(false);
        currentSettings = graphSettings;
        currentSettings.SetActive(true);
        buttonBackSettings.SetActive(true);
    }

    public void SetAudio()
    {
        currentSettings.SetActive(false);
        currentSettings = audioSettings;
        currentSettings.SetActive(true);
        buttonBackSettings.SetActive(true);
    }
    public void SetGeneral()
    {
        currentSettings.SetActive(false);
        currentSettings = generalSettings;
        currentSettings.SetActive(true);
        buttonBackSettings.SetActive(true);
    }

    public void SetLanguageState()
    {
        currentSettings.SetActive(false);
        currentSettings = languageSettings;
        currentSettings.SetActive(true);
        buttonBackSettings.SetActive(true);
    }

    public void SetResolution()
    {

    }

    public void SetRatio()
    {

    }

    public void LanguageChange()
    {
        if (updateName != null) updateName();
    }

    public void SetWindowed()
    {
    }

    /// <summary>
    /// Clamped to the last index, so at 3 it stays 3. Only the pending choice and its label change;
    /// nothing is applied until AcceptGraphics.
    /// </summary>
    public void SetHigherGraph()
    {
        currentGraphSettings++;
        if (currentGraphSettings > levelGraph.Length - 1)
        {
            currentGraphSettings = levelGraph.Length - 1;
        }
        graphLocalize.key = nameLevelGraph[currentGraphSettings];
        graphLocalize.OnLocalize();
    }

    public void SetLowerGraph()
    {
        currentGraphSettings--;
        if (currentGraphSettings < 0)
        {
            currentGraphSettings = 0;
        }
        graphLocalize.key = nameLevelGraph[currentGraphSettings];
        graphLocalize.OnLocalize();
    }

    /// <summary>
    /// music must already be assigned through musicSource. The slider value is saved as it is, but
    /// the source plays at 70 percent of it, so 1 gives 0.7.
    /// </summary>
    public void SetMusicLevel()
    {
        levelMusic = UIProgressBar.current.value;
        music.volume = levelMusic*0.7f;
        DataSystem.SetVariable("levelMusic", levelMusic.ToString());
    }

    public void SetEffectLevel()
    {
        NGUITools.soundVolume = levelEffects = UIProgressBar.current.value;
        // In Unity a destroyed source compares equal to null. Removing it shifts the list, so i is
        // decremented to avoid skipping the next entry.
        for (int i = 0; i < effectsSources.Count; i++)
        {
            if (effectsSources[i] != null) effectsSources[i].volume = levelEffects;
            else
            {
                effectsSources.RemoveAt(i);
                i--;
            }
        }
        DataSystem.SetVariable("levelEffects", levelEffects.ToString());
    }

    public void SetAlertsLevel()
    {
        levelAlerts = UIProgressBar.current.value;
        for (int i = 0; i < alertSources.Count; i++)
        {
            if (alertSources[i] != null) alertSources[i].volume = levelAlerts;
            else
            {
                alertSources.RemoveAt(i);
                i--;
            }
        }
        DataSystem.SetVariable("levelAlerts", levelAlerts.ToString());
    }

    /// <summary>
    /// Applies and saves the pending index. The warning shows only when the choice is above the
    /// memory-based recommendation, for example recommended 1 and chosen 3.
    /// </summary>
    public void AcceptGraphics()
    {
        QualitySettings.SetQualityLevel(levelGraph[currentGraphSettings]);
        DataSystem.SetVariable("QualityLevel", currentGraphSettings.ToString());

        if ((windowNoneRecomended != null) && (recomendedLevel < currentGraphSettings))
        {
            windowNoneRecomended.WindowActivate();
        }
    }

    /// <summary>
    /// The scene may have no MoveCamera, but the speed is saved either way.
    /// </summary>
    public void SetLevelSpeedCamera()
    {
        levelSpeedCamera = speedCameraSlider.value;
        if (MoveCamera.moveCamera != null)
        {
            MoveCamera.moveCamera.ChangeSpeedCamera(levelSpeedCamera);
        }

        DataSystem.SetVariable("SpeedCamera", levelSpeedCamera.ToString());
    }

    public void SetStatePressMouse()
    {
        typeCamera = "PressCamera";
        DataSystem.SetVariable("TypeMoveCamera", typeCamera);
        SetStateButtons(colorDeactive, colorActive, colorDeactive);
    }

    public void SetStateHoverMouse()
    {
    }

    public void SetStateDragging()
    {
        typeCamera = "DraggingCamera";
        DataSystem.SetVariable("TypeMoveCamera", typeCamera);
        SetStateButtons(colorDeactive, colorDeactive, colorActive);
    }

    /// <summary>
    /// Sets both the sprite colour and the button's defaultColor, which NGUI's UIButton uses as its
    /// resting colour.
    /// </summary>
    private void SetStateButtons(Color hover, Color press, Color dragging)
    {
        spritePressCurtain.color = press;
        buttonPressCurtain.defaultColor = press;
        spriteDragging.color = dragging;
        buttonDragging.defaultColor = dragging;
    }

    /// <summary>
    /// Replaying training is refused while the menu is searching for a game. Otherwise the training
    /// flag is cleared, the menu and this window close, and settings return to the standard panel.
    /// </summary>
    public void ReplyTraining()
    {
        Menu componentMenu = Menu.component;

        if (!componentMenu.IsSearchGame)
        {
            DataSystem.SetVariable("IsTraining", "False");
            componentMenu.CloseWindow();
            GetComponent<NGUIAnimWindow>().WindowClose();
            TrainingComponent.component.ReplyTraining();
            ToStartState();
        }
        else
        {
            windowTrainingError.WindowActivate();
        }
    }

    public void ActiveTouch()
    {
    }

    public void DeactiveTouch()
    {
    }

    public void ChangeDustParticle()
    {
        IsDustParticle = !IsDustParticle;
        if (dustParticle != null)
        {
            dustParticle.SetActive(IsDustParticle);
        }
        checkDustParticle.enabled = IsDustParticle;
        DataSystem.SetVariable("DustParticle", IsDustParticle.ToString());
    }

    /// <summary>
    /// In the Menu scene this reloads Menu and drops the server connection: it closes the stream
    /// and the client, clears IsConnect and nulls Server. In other scenes it sends the give-up
    /// message through the main camera's SendOnServer and closes this window.
    /// </summary>
    public void ExitGame()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            Application.LoadLevel("Menu");
            SavedVariables.variables.Server.GetStream().Close();
            SavedVariables.variables.Server.Close();
            SavedVariables.variables.IsConnect = false;
            SavedVariables.variables.Server = null;
        }
        else
        {
            MainCamera.SendMessage("SendOnServer", giveUpMessage);
            SendMessage("WindowClose");
        }
    }

    /// <summary>
    /// Every hide after Awake writes out, in one call, all values stored by the setters.
    /// </summary>
    void OnDisable()
    {
        if (!IsStart)
        {
            DataSystem.WriteData();
        }
    }

    /// <summary>
    /// Volume comes from the saved string, which is parsed again at each registration.
    /// </summary>
    public static void AddEffectSource(AudioSource source)
    {
        effectsSources.Add(source);
        source.volume = float.Parse(DataSystem.GetVariable("levelEffects", "1"));
    }

    public static void AddAlertSource(AudioSource source)
    {
        alertSources.Add(source);
        source.volume = float.Parse(DataSystem.GetVariable("levelAlerts", "1"));
    }

    /// <summary>
    /// Setting musicSource applies the saved music level at 70 percent; SetMusicLevel depends on
    /// this having been set.
    /// </summary>
    public static AudioSource musicSource
    {
        get { return music; }
        set { music = value; value.volume = float.Parse(DataSystem.GetVariable("levelMusic", "1")) * 0.7f; }
    }
}

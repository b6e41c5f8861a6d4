/*
 * Builds the game's shared state once loading finishes. Remote config strings from
 * FirebaseController are parsed into the ordered level list, win-count thresholds and excluded
 * level ids. Saved progress and gold are restored from PlayerPrefs, and remote tuning values are
 * copied into other static managers. Awake keeps a single persistent instance, and LoadingFinished
 * must run InitGame before any level lookup or GetWinCount call. SetUserActionOnFinish routes
 * end-of-round choices through ads, level setup and UI, and the Unity update callbacks forward to
 * event fields declared in the other part of the class.
 */
using System;
using System.Collections.Generic;
using AI;
using DataScripts;
using GameUI;
using JetBrains.Annotations;
using TMPro;
using ToolScripts.Extentions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// When assigned, its GeneratedLevels list replaces allLevels during InitGame, before remote
    /// levels are inserted.
    /// </summary>
    public LevelData levelData;
    /// <summary>
    /// Raised from InitGame after remote values are applied and the season manager is initialized,
    /// but before gold and the theme are loaded.
    /// </summary>
    public static Action OnGameInitialized;
    private string _nickname;
    public string Nickname
    {
        // The getter reads PlayerPrefs directly rather than _nickname, so the field only mirrors
        // the last value set in this session.
        get => PlayerPrefs.GetString("Nickname", "Player1");
        set
        {
            // An empty name is replaced by the default, so this setter never stores an empty
            // nickname.
            if (value.Equals(""))
                value = "Player1";
            _nickname = value;
            PlayerPrefs.SetString("Nickname", _nickname);    
        }
    }
    
    /// <summary>
    /// Play order matters: GetCurrentLevelData returns the first entry whose id is not in the
    /// completed list.
    /// </summary>
    public List<Level> allLevels;
    /// <summary>
    /// Filled from PlayerPrefs in InitGame and appended to on each completion. It is kept in memory
    /// so GetCurrentLevelData can check it without reparsing.
    /// </summary>
    private readonly List<int> _completedLevelIds = new List<int>();
    
    /// <summary>
    /// Stays null until InitGame runs, so GetWinCount throws if it is called earlier.
    /// </summary>
    private List<int> LevelWinPoints { get; set; }
    /// <summary>
    /// Ascending thresholds split level numbers into bands that alternate between 1 and 2. With the
    /// default "3,10000", level 2 is below 3 and gives 1, level 5 falls in band 1 (odd) and gives
    /// 2, and level 10000 passes every band and gives 2. An empty list also gives 2.
    /// </summary>
    public int GetWinCount(int level)
    {
        if (LevelWinPoints.Count > 0 && level < LevelWinPoints[0])
        {
            return 1;
        }
        for (var i = 1; i < LevelWinPoints.Count; i++)
        {
            if (level < LevelWinPoints[i] && level >= LevelWinPoints[i - 1])
            {
                // An odd band index gives 2 and an even one gives 1, so bands go 1, 2, 1, 2
                // starting below the first threshold.
                return i % 2 != 0 ? 2 : 1;       
            }
        }
        return 2;
    }


    private int _goldCount;

    /// <summary>
    /// Order matters here: defaults are filled before parsing, levels are assembled before
    /// exclusions are removed, and OnGameInitialized fires before gold is loaded.
    /// </summary>
    private void InitGame()
    {
        if (string.IsNullOrEmpty(FirebaseController.LevelWinPoints))
        {
            FirebaseController.LevelWinPoints = "3,10000";
        }

        // LevelList only gets a default together with LevelInfo. If LevelInfo arrives without a
        // LevelList, the id list stays empty and no remote level is inserted.
        if (string.IsNullOrEmpty(FirebaseController.LevelInfo))
        {
            FirebaseController.LevelInfo =
                "101.21.22,102.13.13,103.15.10.27,104.16.16,105.24.24,106.23.11,107.32.33,108.2.2,109.14.9.10,110.19.28.28,111.21.18.22,112.25.25,113.29.29,114.30.30,115.5.6,116.13.15,117.17.26,118.19.24,119.5.2,120.9.18,121.22.16,122.25.29,123.30.32,124.31.33,125.17.11,126.15.23,127.24.26,128.21.19,129.22.13,130.5.16,131.14.25,132.6.2";

            FirebaseController.LevelList =
                "101,102,103,104,105,106,107,108,109,110,111,112,113,114,115,116,117,118,119,120,121,122,123,124,125,126,127,128,129,130,131,132";
        }
        
        // Remote tuning values are copied into static fields so other managers read them without
        // referring to FirebaseController.
        GamePlayManager.GlobalSpeedMultiplier = FirebaseController.GlobalSpeedMultiplier;
        AdManager.interstitialCooldown = FirebaseController.InterstitialCooldown;
        AIController.DefaultAiMistakeRate = FirebaseController.DefaultAiMistakeRate;
        AIController.MinAiMistakeRate = FirebaseController.MinAiMistakeRate;

        var firebaseLevels = new FirebaseLevels();
        try
        {
            // Entries are separated by commas and their fields by dots: the first field is the
            // level id and the rest are obstacle ids, so "7.3.4" gives id 7 with obstacles 3 and
            // 4.
            var levelStrings = FirebaseController.LevelInfo.Split(',');
            foreach (var levelString in levelStrings)
            {
                var parts = levelString.Split('.');
                var level = new Level();
                level.levelType = LevelType.NormalLevel;
                // A single-field entry, or one whose first field is not a number, keeps the
                // default id and gets no obstacles.
                if (parts.Length > 1 && int.TryParse(parts[0], out var i))
                {
                    level.levelId = i;
                }
                
                for (int index = 1; index < parts.Length; index++)
                {
                    if(int.TryParse(parts[index], out var result))
                        level.obstacleIds.Add(result);
                }
           
                firebaseLevels.levels.Add(level);
            }
            
        }
        catch (Exception e)
        {
            // Any exception discards everything parsed so far, so no partial level list is
            // inserted.
            Debug.LogWarning("LevelInfo: " + e.Message + " -- " + FirebaseController.LevelInfo);
            firebaseLevels = new FirebaseLevels();
        }
 
        
        // This overwrites whatever list was set in the inspector, but only if levelData is
        // assigned.
        if (levelData)
            allLevels = levelData.GeneratedLevels;

        // Ids fix the order in which remote levels are inserted; unparseable entries are skipped
        // with a warning.
        var ids = new List<int>();
        if (!string.IsNullOrEmpty(FirebaseController.LevelList))
        {
            try
            {
                var levelIds = FirebaseController.LevelList.Split(',');
                foreach (var id in levelIds)
                {
                    if (int.TryParse(id, out var result))
                    {
                        ids.Add(result);
                    }
                    else
                    {
                        Debug.LogWarning("LevelList parse error: " + id);
                    }
                }
            }
            catch (Exception)
            {
                Debug.LogWarning("Level list error: " + FirebaseController.LevelList);
            }
        }
        
        if (firebaseLevels != null)
            AddFireBaseLevels(firebaseLevels.levels, ids);

        // LevelWinPoints was given a default above, so Split always has a string. Entries that do
        // not parse are dropped, which can shorten the band list.
        var winPointStrings = FirebaseController.LevelWinPoints.Split(',');
        LevelWinPoints = new List<int>();

        foreach (var winPoint in winPointStrings)
        {
            if (int.TryParse(winPoint, out var result))
            {
                LevelWinPoints.Add(result);
            }
            else
            {
                Debug.LogWarning("Level win point error: " + winPoint);    
            }
        }

        // The default "-1" parses and is added, so even a new player starts with one entry in the
        // completed list.
        var completedLevelIdsArr = PlayerPrefs.GetString("CompletedLevels", "-1").Split(',');
        foreach (var s in completedLevelIdsArr)
        {
            if (int.TryParse(s, out var result))
            {
                _completedLevelIds.Add(result);
            }
            else
            {
                Debug.LogWarning("Completed level id error : " + s);
            }
        }
        
        
        // With the "-1" default the parse succeeds and RemoveAll only removes a level whose id is
        // -1.
        if (string.IsNullOrEmpty(FirebaseController.ExcludedLevelIds))
        {
            FirebaseController.ExcludedLevelIds = "-1";
        }
        
        var excludedLevelIdsArr = FirebaseController.ExcludedLevelIds.Split(',');
        foreach (var s in excludedLevelIdsArr)
        {
            if (int.TryParse(s, out var result))
            {
                // Runs after the remote inserts, so exclusions remove every level with that id,
                // remote or local, including duplicates.
                allLevels.RemoveAll(level => level.levelId == result);
            }
            else
            {
                Debug.LogWarning("Excluded level id error : " + s);
            }
        }
        
        // The static flag makes the remote AI start value apply at most once, and only after the
        // remote flag reports it was received.
        if(!GamePlayManager.AiStartValueTaken && FirebaseController.ValueTaken)
        {
            GamePlayManager.SetAiPower(FirebaseController.AIStartValue);
            GamePlayManager.AiStartValueTaken = true;
        }

        SeasonManager.Instance.Initialize();
        UiManager.Instance.currentInputSystem = FirebaseController.IsReverseControl ? UiManager.InputSystem.Reverse : UiManager.InputSystem.Normal;
        OnGameInitialized?.Invoke();
        // Assigning through the property saves the value and raises GoldCountChanged, except when
        // the saved value equals the current field (0 at first).
        GoldCount = PlayerPrefs.GetInt("GoldCount", 50);

        ThemeManager.Instance.ChangeTheme();

        // FPS Controller Start
        if (FpsCalculator.instance != null)
            FpsCalculator.instance.StartFPSCalculator();
    }

    /// <summary>
    /// Ids are looked up in order with Find, which takes the first match or null. Matches are
    /// inserted at index plus offset, so a missing id leaves a gap: with ids [5, X, 9] and offset
    /// 0, level 5 lands at 0 and level 9 at 2, with one existing level between them.
    /// </summary>
    public void AddFireBaseLevels(List<Level> firebaseLevels, List<int> fireBaseLevelsOrder)
    {
        var orderedLevels = new List<Level>();
        foreach (var levelId in fireBaseLevelsOrder)
        {
            orderedLevels.Add(firebaseLevels.Find(level => level.levelId == levelId));
        }

        // With the offset of 100, List.Insert requires allLevels to already hold at least 100
        // entries, or it throws ArgumentOutOfRangeException.
        var offset = FirebaseController.StartFromRandomLevels ? 100 : 0;
        
        for (var index = 0; index < orderedLevels.Count; index++)
        {
            var orderedLevel = orderedLevels[index];
            if (orderedLevel != null)
            {
                allLevels.Insert(index + offset, orderedLevel);
            }
        }
    }
    
    /// <summary>
    /// This public entry point must run before GetCurrentLevelData, GetWinCount or any other call
    /// that needs the initialized lists.
    /// </summary>
    public void LoadingFinished()
    {
        InitGame();
    }

    /// <summary>
    /// Holds the most recent choice passed to SetUserActionOnFinish.
    /// </summary>
    public UserActionOnFinish UserActionOnFinish { get; private set; }

    /// <summary>
    /// The setter ignores unchanged values; otherwise it saves to PlayerPrefs and then notifies
    /// listeners.
    /// </summary>
    public int GoldCount
    {
        get => _goldCount;
        set
        {
            if (value == _goldCount)
                return;

            _goldCount = value;

            PlayerPrefs.SetInt("GoldCount", _goldCount);

            GoldCountChanged?.Invoke(_goldCount);
        }
    }

    public static Action<int> GoldCountChanged;

    /// <summary>
    /// Rank is shifted by 3 minus the player count, so smaller matches push ranks down the reward
    /// table. Rank 1 of 3 gives 50, rank 1 of 2 becomes 2 and gives 30, rank 2 of 2 becomes 3 and
    /// gives 0.
    /// </summary>
    public static int GetEarnedGoldCountForRank(int rank, int totalPlayerCount)
    {
        rank = rank + (3 - totalPlayerCount);
        switch (rank)
        {
            case 2:
                return 30;
            case 1:
                return 50;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Duplicates are not checked. The whole list is rewritten as comma-separated text, so adding
    /// 102 to [-1, 101] stores "-1,101,102".
    /// </summary>
    public void AddLevelToCompletedLevels(int levelId)
    {
        _completedLevelIds.Add(levelId);
        var ids = _completedLevelIds[0].ToString();
        for (var index = 1; index < _completedLevelIds.Count; index++)
        {
            ids += $",{_completedLevelIds[index]}";
        }

        PlayerPrefs.SetString("CompletedLevels", ids);
    }

    /// <summary>
    /// Returns the first uncompleted level in list order. Once every level is completed it returns
    /// a random one, and it returns null only when the list is empty.
    /// </summary>
    [CanBeNull]
    public Level GetCurrentLevelData()
    {
        foreach (var level in allLevels)
        {
            if (!_completedLevelIds.Contains(level.levelId))
            {
                return level;
            }
        }

        if (allLevels.Count > 0)
            return allLevels.RandomItem();

        Debug.LogWarning("There is no levels");
        return null;
    }
    
    /// <summary>
    /// Uses a linear search that returns the first matching id, or null when no level has that id.
    /// </summary>
    public Level GetLevelWithID(int id)
    {
        for (var i = 0; i < allLevels.Count; i++)
        {
            if (allLevels[i].levelId == id)
                return allLevels[i];
        }

        return null;
    }
    
    /// <summary>
    /// In the NextLevel and TryAgain branches, starting the level waits for the ad callback. Exit
    /// and CompleteSeason show the ad without a callback and continue immediately.
    /// </summary>
    public void SetUserActionOnFinish(UserActionOnFinish userAction)
    {
        UserActionOnFinish = userAction;
        
        switch (userAction)
        {
            case UserActionOnFinish.Nothing:
                break;

            case UserActionOnFinish.NextLevel:
            {
                // Passes true to StartSearching here, while TryAgain passes false.
                AdManager.instance.showInterstitial(() =>
                {
                    GamePlayManager.Instance.InitializeLevel(LevelMovingMode.FreeMove, GetCurrentLevelData());
                    GamePlayManager.Instance.StartSearching(true);
                });
                break;
            }
            case UserActionOnFinish.PlayBonusAgain:
                // The flag is set before the level is initialized and the bonus level is loaded.
                SeasonManager.Instance.RestartBonusLevel = true;
                GamePlayManager.Instance.InitializeLevel(LevelMovingMode.FreeMove, GetCurrentLevelData());
                GamePlayManager.Instance.LoadBonusLevel();
                break;
            
            case UserActionOnFinish.TryAgain:
                // A rewarded ad is shown only when the player is past stage 0 and the remote flag
                // is on; otherwise an interstitial is used.
                if (SeasonManager.CurrentStage == 0 || !FirebaseController.SeasonRewardedStatus)
                {
                    AdManager.instance.showInterstitial(() =>
                    {
                        GamePlayManager.Instance.InitializeLevel(LevelMovingMode.FreeMove, GetCurrentLevelData());
                        GamePlayManager.Instance.StartSearching(false);
                    });   
                }
                else
                {
                    AdManager.instance.showRewarded(() =>
                    {
                        GamePlayManager.Instance.InitializeLevel(LevelMovingMode.FreeMove, GetCurrentLevelData());
                        GamePlayManager.Instance.StartSearching(false);
                    });
                }
                break;
            
            case UserActionOnFinish.Exit:
                AdManager.instance.showInterstitial();
                SeasonManager.Instance.RestartBonusLevel = false;
                GamePlayManager.Instance.InitializeLevel(LevelMovingMode.FreeMove, GetCurrentLevelData());
                UiManager.Instance.ShowPanel(UiManager.UiPanelType.MainPanel);
                break;
            
            case UserActionOnFinish.CompleteSeason:
                // The rate panel appears once, tracked by the ratUsShown flag, on Android from
                // season 3 onward, and it replaces the interstitial on that occasion.
                if (SeasonManager.CurrentSeason >= 3 &&
                    PlayerPrefs.GetInt("ratUsShown", 0) == 0 &&
                    Application.platform == RuntimePlatform.Android)
                {
                    PlayerPrefs.SetInt("ratUsShown", 1);
                    UiManager.Instance.rateUsPanel.SetActive(true);
                }
                else
                {
                    AdManager.instance.showInterstitial();
                }

                ThemeManager.Instance.ChangeTheme();
                GamePlayManager.Instance.InitializeLevel(LevelMovingMode.FreeMove, GetCurrentLevelData());
                UiManager.Instance.ShowPanel(UiManager.UiPanelType.MainPanel);
                break;
        }
    }

    public bool DEVELOPMENT_MODE()
    {
        return false;    
    }
    
    [SerializeField] private bool devMode;

    /// <summary>
    /// Limits SetDynamicSettings to one run per session; Awake resets it.
    /// </summary>
    private bool isSetDynamicSettings = false;
    /// <summary>
    /// SetDynamicSettings stores 1 when the measured FPS is acceptable and 2 when it applied
    /// low-quality settings. 0 means no measurement has been stored yet.
    /// </summary>
    public int IsFPSCalculated { get => PlayerPrefs.GetInt("FPSCalculated", 0);
    set => PlayerPrefs.SetInt("FPSCalculated", value); }
    
    [HideInInspector] public bool ShowWater;

    /// <summary>
    /// The first call wins. A stored 2 reapplies low quality whatever the value, a stored 1 does
    /// nothing, and only 0 compares the value against PerformanceMinFPS and stores the result.
    /// </summary>
    public void SetDynamicSettings(int value)
    {
        if (isSetDynamicSettings)
        {
            return;
        }

        isSetDynamicSettings = true;

        var gameState = IsFPSCalculated;

        if (gameState == 2)
        {
            ShowWater = false;
            lightSource.shadows = LightShadows.None;
            lightSourceForBonus.shadows = LightShadows.None;
            return;
        }

        if (gameState == 1)
        {
            return;
        }

        // With a minimum of 30, a value of 24 turns off water and shadows and stores 2, while 45
        // stores 1.
        if (value < FirebaseController.PerformanceMinFPS)
        {
            ShowWater = false;
            lightSource.shadows = LightShadows.None;
            lightSourceForBonus.shadows = LightShadows.None;
            IsFPSCalculated = 2;
        }
        else
        {
            IsFPSCalculated = 1;
        }
    }
    
    /// <summary>
    /// Keeps a single instance across scene loads; any later duplicate destroys itself before
    /// changing shared settings.
    /// </summary>
    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;   //useful
        // Captures the default physics step before timeScale changes, so FixedUpdate can scale
        // from it.
        _defaultFixedDeltaTime = Time.fixedDeltaTime;

        isSetDynamicSettings = false;
        ShowWater = true;

        // Only warnings and more severe messages are logged from here on.
        Debug.unityLogger.filterLogType = LogType.Warning;
    }

    void Start()
    {
        // Requires an active object named UI in the scene, because Find returns null otherwise.
        UIObject = GameObject.Find("UI");
        if (UIObject.GetComponent<DetectText>() == null)
        {
            UIObject.AddComponent<DetectText>();
        }

        Debug.LogError("GameManager.cs => Successfully");

        // On later launches this reapplies the stored quality choice; on the first launch it waits
        // for an FPS measurement to call SetDynamicSettings.
        if (IsFPSCalculated != 0)
        {
            SetDynamicSettings(0);
        }
    }

    /// <summary>
    /// Creates a legacy Text child sized like the TextMeshPro object, using the first loaded font
    /// and a font size 10 smaller, then hides the TextMeshPro object.
    /// </summary>
    private void AddTapToStartText(GameObject tmpTextObject, string text)
    {
        Font[] foundFonts = Resources.FindObjectsOfTypeAll<Font>();
        for (int i = 0; i < foundFonts.Length; i++)
        {
            Debug.LogError(foundFonts[i].name);
        }

        RectTransform tmpRectTransform = tmpTextObject.GetComponent<RectTransform>();

        GameObject myText = new GameObject("TapToStartText");
        myText.transform.SetParent(tmpTextObject.transform);
        myText.transform.position = Vector3.zero;
        myText.transform.rotation = Quaternion.identity;
        myText.transform.localScale = Vector3.one;
        myText.AddComponent<CanvasRenderer>();
        myText.AddComponent<Text>();

        RectTransform myTextRectTransform = myText.GetComponent<RectTransform>();
        myTextRectTransform.anchoredPosition = Vector2.zero;
        myTextRectTransform.sizeDelta = tmpRectTransform.sizeDelta;

        Text myTextComponent = myText.GetComponent<Text>();
        myTextComponent.font = foundFonts[0];
        myTextComponent.alignment = TextAnchor.MiddleCenter;
        myTextComponent.text = text;
        myTextComponent.fontSize = (int)tmpTextObject.GetComponent<TextMeshProUGUI>().fontSize - 10;
        tmpTextObject.SetActive(false);
    }
    
    void Update()
    {
        onUpdate?.Invoke();
    }
    
    void FixedUpdate()
    {
        // Scales the physics step with timeScale, so a default step of 0.02 at timeScale 0.5
        // becomes 0.01, keeping the same number of physics steps per second of game time.
        Time.fixedDeltaTime = Time.timeScale * _defaultFixedDeltaTime;
        onFixedUpdate?.Invoke();
    }
    
    void LateUpdate()
    {
        onLateUpdate?.Invoke();
    }
}

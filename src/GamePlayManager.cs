/*
 * Holds the state of the level being played, all set by calls from outside. InitializeLevel stores
 * the mode and the level and clears the searching and bonus flags. StartSearching starts a search
 * and records whether it is for a new level, and LoadBonusLevel marks a bonus level. The AI power
 * and the taken flag live in PlayerPrefs, so they outlast a launch.
 */
using DataScripts;
using UnityEngine;

public class GamePlayManager : MonoBehaviour
{
    public static GamePlayManager Instance;
    public static float GlobalSpeedMultiplier;

    // Kept across launches, so the remote AI start value is taken only once.
    public static bool AiStartValueTaken
    {
        // Stored as 1 or 0; a missing key reads as false.
        get => PlayerPrefs.GetInt("AiStartValueTaken", 0) == 1;
        set => PlayerPrefs.SetInt("AiStartValueTaken", value ? 1 : 0);
    }

    public LevelMovingMode MovingMode { get; private set; }
    public Level CurrentLevel { get; private set; }
    public bool IsSearching { get; private set; }
    public bool IsNewLevel { get; private set; }
    public bool IsBonusLevel { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public static void SetAiPower(float value)
    {
        PlayerPrefs.SetFloat("AiPower", value);
    }

    public void InitializeLevel(LevelMovingMode mode, Level level)
    {
        MovingMode = mode;
        CurrentLevel = level;
        IsSearching = false;
        IsBonusLevel = false;
    }

    public void StartSearching(bool isNewLevel)
    {
        IsSearching = true;
        IsNewLevel = isNewLevel;
    }

    public void LoadBonusLevel()
    {
        IsBonusLevel = true;
    }
}

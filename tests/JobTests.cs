/*
 * Checks one GameManager job per test through its public members, PlayerPrefs and the other
 * managers' state, in the scene that Program.BuildScene makes. Each test inherits an empty scene,
 * empty PlayerPrefs and unset remote values. Relaunch plays the next launch over whatever the
 * current one saved.
 */
using System.Collections.Generic;
using GameUI;
using UnityEngine;
using Xunit;

// One test for each job of GameManager, in the scene that the example builds.
public class JobTests : GameTest
{
    [Fact]
    public void StartUpKeepsOneInstanceAndAppliesTheSavedTier()
    {
        // The tier is saved before the scene is built, so start-up must apply tier 2 (no water, no
        // shadows) without measuring anything.
        PlayerPrefs.SetInt("FPSCalculated", 2);
        var gameManager = Program.BuildScene();
        var copy = new GameObject("Copy");
        copy.AddComponent<GameManager>();

        // A second GameManager is expected to be destroyed at once, while Instance keeps the
        // first.
        Assert.False(copy);
        Assert.Same(gameManager, GameManager.Instance);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // BuildScene leaves UI empty, so start-up is expected to add the DetectText.
        Assert.NotNull(GameObject.Find("UI").GetComponent<DetectText>());
        Assert.False(gameManager.ShowWater);
        Assert.Equal(LightShadows.None, gameManager.lightSource.shadows);
    }

    [Fact]
    public void LoadingFinishedInitialisesTheGame()
    {
        var initialized = false;
        GameManager.OnGameInitialized = () => initialized = true;
        // A remote reverse-control flag is expected to switch the input scheme to Reverse.
        FirebaseController.IsReverseControl = true;
        var gameManager = StartGame();

        Assert.True(initialized);
        // With nothing fetched there are 37 levels, gold starts at 50 and the season is 1. (1 − 1)
        // % 3 selects the first theme only.
        Assert.Equal(37, gameManager.allLevels.Count);
        Assert.Equal(new List<int> { 21, 22 }, gameManager.allLevels[0].obstacleIds);
        Assert.Equal(1, gameManager.allLevels[32].levelId);
        Assert.Equal(50, gameManager.GoldCount);
        Assert.Equal(1, SeasonManager.CurrentSeason);
        Assert.Equal(UiManager.InputSystem.Reverse, UiManager.Instance.currentInputSystem);
        Assert.True(ThemeManager.Instance.themes[0].activeSelf);
        Assert.False(ThemeManager.Instance.themes[1].activeSelf);
        // One second at 60 fps is enough for the 30-frame window: 30 frames in 0.5 s average 60,
        // giving tier 1.
        Program.RunFrames(1f, 1f / 60);
        Assert.Equal(1, gameManager.IsFPSCalculated);
    }

    [Fact]
    public void NicknameSavesAnEmptyNameAsPlayer1()
    {
        var gameManager = Program.BuildScene();
        gameManager.Nickname = "Ann";
        Assert.Equal("Ann", gameManager.Nickname);
        // An empty name is expected to be stored as Player1.
        gameManager.Nickname = "";
        Assert.Equal("Player1", PlayerPrefs.GetString("Nickname", null));
    }

    [Fact]
    public void WinCountFollowsTheDefaultBands()
    {
        var gameManager = StartGame();
        // Default win bands: level 2 needs one win, level 3 needs two.
        Assert.Equal(1, gameManager.GetWinCount(2));
        Assert.Equal(2, gameManager.GetWinCount(3));
    }

    [Fact]
    public void GoldIsSavedAndAnnouncedOnARealChange()
    {
        var gameManager = StartGame();
        var changes = new List<int>();
        GameManager.GoldCountChanged = changes.Add;
        // Gold starts at 50, and across these two writes only one announcement, 100, is expected.
        // So a write that leaves the value unchanged must raise no event.
        gameManager.GoldCount += GameManager.GetEarnedGoldCountForRank(1, 3);
        gameManager.GoldCount = 100;

        Assert.Equal(new[] { 100 }, changes);
        Assert.Equal(100, Relaunch().GoldCount);
    }

    [Fact]
    public void CompletedLevelsAreSavedAndSkipped()
    {
        var gameManager = StartGame();
        // Completing 101 makes 102 current, both now and after a relaunch, so completion is kept
        // in PlayerPrefs.
        gameManager.AddLevelToCompletedLevels(101);

        Assert.Equal("-1,101", PlayerPrefs.GetString("CompletedLevels", null));
        Assert.Equal(102, gameManager.GetCurrentLevelData().levelId);
        Assert.Equal(102, Relaunch().GetCurrentLevelData().levelId);
        // Level 3 keeps the obstacles {3, 4} from BuildScene, and an unknown id gives null.
        Assert.Equal(new List<int> { 3, 4 }, GameManager.Instance.GetLevelWithID(3).obstacleIds);
        Assert.Null(GameManager.Instance.GetLevelWithID(999));
    }

    [Fact]
    public void EndOfLevelActionsRunThroughTheManagers()
    {
        var gameManager = StartGame();
        var gamePlay = GamePlayManager.Instance;

        // NextLevel is expected to start GamePlayManager on the current level and search for a new
        // level. TryAgain searches for the same level again. PlayBonusAgain sets both bonus flags,
        // Exit clears them and shows the main panel, and Nothing is only stored.
        gameManager.SetUserActionOnFinish(UserActionOnFinish.NextLevel);
        Assert.Same(gameManager.GetCurrentLevelData(), gamePlay.CurrentLevel);
        Assert.True(gamePlay.IsSearching && gamePlay.IsNewLevel);

        gameManager.SetUserActionOnFinish(UserActionOnFinish.TryAgain);
        Assert.True(gamePlay.IsSearching);
        Assert.False(gamePlay.IsNewLevel);

        gameManager.SetUserActionOnFinish(UserActionOnFinish.PlayBonusAgain);
        Assert.True(SeasonManager.Instance.RestartBonusLevel && gamePlay.IsBonusLevel);

        gameManager.SetUserActionOnFinish(UserActionOnFinish.Exit);
        Assert.False(SeasonManager.Instance.RestartBonusLevel || gamePlay.IsBonusLevel);
        Assert.Equal(UiManager.UiPanelType.MainPanel, UiManager.Instance.ShownPanel);

        gameManager.SetUserActionOnFinish(UserActionOnFinish.Nothing);
        Assert.Equal(UserActionOnFinish.Nothing, gameManager.UserActionOnFinish);
    }

    [Fact]
    public void SlowDeviceGetsTheReducedTier()
    {
        // The threshold is 30 fps. Two seconds at 20 fps give 40 frames, and after 30 of them the
        // average is 30 / 1.5 = 20, below the threshold. The reduced tier turns off water and both
        // lights' shadows.
        FirebaseController.PerformanceMinFPS = 30;
        var gameManager = StartGame();
        Program.RunFrames(2f, 1f / 20);

        Assert.Equal(2, gameManager.IsFPSCalculated);
        Assert.False(gameManager.ShowWater);
        Assert.Equal(LightShadows.None, gameManager.lightSource.shadows);
        Assert.Equal(LightShadows.None, gameManager.lightSourceForBonus.shadows);
    }

    [Fact]
    public void FrameMessagesRaiseTheEventsAndScaleTheFixedStep()
    {
        // The scene is built without LoadingFinished, so the frame callbacks can be watched on
        // their own.
        var gameManager = Program.BuildScene();
        var calls = new List<string>();
        gameManager.onFixedUpdate = () => calls.Add("FixedUpdate");
        gameManager.onUpdate = () => calls.Add("Update");
        gameManager.onLateUpdate = () => calls.Add("LateUpdate");
        Time.timeScale = 0.5f;
        // One frame runs. With timeScale 0.5 the fixed step is expected to be 0.02 × 0.5 = 0.01,
        // and back at scale 1 it returns to 0.02.
        Program.RunFrames(0.01f, 0.02f);

        Assert.Equal(new[] { "FixedUpdate", "Update", "LateUpdate" }, calls);
        Assert.Equal(0.01f, Time.fixedDeltaTime, 5);
        Time.timeScale = 1;
        Program.RunFrames(0.01f, 0.02f);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 5);
    }
}

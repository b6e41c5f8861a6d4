/*
 * Checks the rules beneath GameManager's jobs: remote level strings with bad parts, where remote
 * levels are inserted, the win and gold thresholds, what happens when every level or no level is
 * left, when the rate-us panel appears, and the quality tier and AI start value that are each
 * settled only once. Remote values are set before the game starts.
 */
using System.Collections.Generic;
using System.Linq;
using DataScripts;
using GameUI;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void RemoteLevelsFollowLevelListAndSkipWhatIsUnknownOrExcluded()
    {
        // Bad parts ("x", "abc", "zz", "q") and the unknown 999 are expected to be skipped. Level
        // 3 is excluded, LevelList order decides 202 first, and 201 keeps obstacles 1 and 2.
        FirebaseController.LevelInfo = "201.1.x.2,abc,202.5";
        FirebaseController.LevelList = "202,999,201,zz";
        FirebaseController.ExcludedLevelIds = "3,q";
        var gameManager = StartGame();

        Assert.Equal(new[] { 202, 1, 201, 2, 4, 5 }, gameManager.allLevels.Select(level => level.levelId));
        Assert.Equal(new List<int> { 1, 2 }, gameManager.GetLevelWithID(201).obstacleIds);
    }

    [Fact]
    public void StartFromRandomLevelsInsertsRemoteLevelsAfterTheFirstHundred()
    {
        FirebaseController.StartFromRandomLevels = true;
        var gameManager = Program.BuildScene();
        // With 100 levels, the remote level lands at index 100, right after the first hundred.
        gameManager.allLevels = Enumerable.Range(1, 100).Select(id => new Level { levelId = id }).ToList();
        gameManager.AddFireBaseLevels(new List<Level> { new Level { levelId = 201 } }, new List<int> { 201 });

        Assert.Equal(201, gameManager.allLevels[100].levelId);
    }

    [Theory]
    [InlineData(15, 1)]
    [InlineData(25, 2)]
    public void WinCountAlternatesBetweenThresholds(int level, int winCount)
    {
        // With thresholds 3, 10 and 20, level 15 needs one win and level 25 needs two.
        FirebaseController.LevelWinPoints = "3,10,20";
        Assert.Equal(winCount, StartGame().GetWinCount(level));
    }

    [Theory]
    [InlineData(2, 3, 30)]
    [InlineData(3, 3, 0)]
    [InlineData(1, 2, 30)]
    public void GoldForARankDependsOnThePlayerCount(int rank, int players, int gold)
    {
        Assert.Equal(gold, GameManager.GetEarnedGoldCountForRank(rank, players));
    }

    [Fact]
    public void AllCompletedGivesARandomLevelAndNoLevelsGiveNone()
    {
        var gameManager = StartGame();
        foreach (var level in gameManager.allLevels.ToList())
        {
            gameManager.AddLevelToCompletedLevels(level.levelId);
        }

        // Once every level is done, a level is still chosen from the list; an empty list gives
        // null.
        Assert.Contains(gameManager.GetCurrentLevelData(), gameManager.allLevels);
        gameManager.allLevels.Clear();
        Assert.Null(gameManager.GetCurrentLevelData());
    }

    [Fact]
    public void RateUsShowsOnceAndOnlyOnAndroidFromSeasonThree()
    {
        // In season 3 on a non-Android platform the panel is expected to stay hidden.
        PlayerPrefs.SetInt("CurrentSeason", 3);
        var gameManager = StartGame();
        var rateUsPanel = UiManager.Instance.rateUsPanel;
        gameManager.SetUserActionOnFinish(UserActionOnFinish.CompleteSeason);
        Assert.False(rateUsPanel.activeSelf);

        Application.platform = RuntimePlatform.Android;
        // On Android it shows, together with the third theme and the main panel.
        gameManager.SetUserActionOnFinish(UserActionOnFinish.CompleteSeason);
        Assert.True(rateUsPanel.activeSelf);
        Assert.True(ThemeManager.Instance.themes[2].activeSelf);
        Assert.Equal(UiManager.UiPanelType.MainPanel, UiManager.Instance.ShownPanel);

        // Hidden again, it is not expected to show a second time.
        rateUsPanel.SetActive(false);
        gameManager.SetUserActionOnFinish(UserActionOnFinish.CompleteSeason);
        Assert.False(rateUsPanel.activeSelf);

        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("CurrentSeason", 2);
        // The platform is still Android here, so season 2 alone is what keeps the panel hidden.
        Relaunch().SetUserActionOnFinish(UserActionOnFinish.CompleteSeason);
        Assert.False(UiManager.Instance.rateUsPanel.activeSelf);
    }

    [Fact]
    public void QualityTierIsDecidedOnce()
    {
        FirebaseController.PerformanceMinFPS = 30;
        // The first launch measures 60, above the minimum of 30, and saves tier 1. A later reading
        // of 10 is expected to change nothing: water and soft shadows stay.
        Program.BuildScene().SetDynamicSettings(60);
        ClearScene();
        var gameManager = Program.BuildScene();
        gameManager.SetDynamicSettings(10);
        Assert.Equal(1, gameManager.IsFPSCalculated);
        Assert.True(gameManager.ShowWater);
        Assert.Equal(LightShadows.Soft, gameManager.lightSource.shadows);
    }

    [Fact]
    public void RemoteAiStartValueIsTakenOnce()
    {
        FirebaseController.ValueTaken = true;
        FirebaseController.AIStartValue = 0.7f;
        // The first launch takes 0.7 into AiPower; the relaunch must ignore the new 0.2.
        StartGame();
        FirebaseController.AIStartValue = 0.2f;
        Relaunch();

        Assert.Equal(0.7f, PlayerPrefs.GetFloat("AiPower", 0));
    }
}

using UnityEngine;
using Xunit;

// The singletons, PlayerPrefs and the remote values are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, empty PlayerPrefs and nothing fetched.
public abstract class GameTest
{
    protected GameTest()
    {
        ClearScene();
        PlayerPrefs.DeleteAll();
        FirebaseController.LevelWinPoints = FirebaseController.LevelInfo = null;
        FirebaseController.LevelList = FirebaseController.ExcludedLevelIds = null;
        FirebaseController.AIStartValue = FirebaseController.PerformanceMinFPS = 0;
        FirebaseController.StartFromRandomLevels = FirebaseController.ValueTaken = false;
        FirebaseController.IsReverseControl = false;
        Application.platform = RuntimePlatform.LinuxEditor;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
        GameManager.OnGameInitialized = null;
        GameManager.GoldCountChanged = null;
    }

    protected static void ClearScene()
    {
        foreach (var gameObject in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            Object.Destroy(gameObject);
        }
    }

    protected static GameManager StartGame()
    {
        var gameManager = Program.BuildScene();
        gameManager.LoadingFinished();
        return gameManager;
    }

    // The next launch: a new scene over the PlayerPrefs that this one saved.
    protected static GameManager Relaunch()
    {
        ClearScene();
        return StartGame();
    }
}

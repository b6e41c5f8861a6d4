// The host's part, as Unity plays it: builds the scene, sends Awake and Start, runs a few seconds of frames.
using System;
using DataScripts;
using GameUI;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Builds the scene, lets GameManager finish loading, plays about 180 frames at 60 per second,
    /// then prints the current level, the gold, the quality tier and the name of the first active
    /// theme.
    /// </summary>
    public static void Main()
    {
        var gameManager = BuildScene();
        // LoadingFinished comes after BuildScene, so every component has already had Awake and
        // Start by then; the tests call it in the same order.
        gameManager.LoadingFinished();
        RunFrames(3f, 1f / 60);

        var level = gameManager.GetCurrentLevelData();
        Console.WriteLine($"Level: {level.levelId}, obstacles: {string.Join(",", level.obstacleIds)}");
        Console.WriteLine($"Gold: {gameManager.GoldCount}");
        Console.WriteLine($"Quality tier: {gameManager.IsFPSCalculated}");
        Console.WriteLine($"Theme: {Array.Find(ThemeManager.Instance.themes, theme => theme.activeSelf).name}");
    }

    /// <summary>
    /// Each AddComponent sends Awake at once, so every manager's Instance is set as soon as it is
    /// added. Fields assigned after AddComponent, such as the lights and levelData, are therefore
    /// missing in Awake and present in Start, which goes to all objects only at the end.
    /// </summary>
    public static GameManager BuildScene()
    {
        // Left without components; the start-up test later expects a DetectText on it.
        new GameObject("UI");
        var levelData = ScriptableObject.CreateInstance<LevelData>();
        // Five levels, ids 1 to 5, each with obstacles id and id + 1; level 3 gets {3, 4}, which a
        // test checks.
        for (var id = 1; id <= 5; id++)
        {
            // The braces call Add on the list that the field initializer already made.
            levelData.GeneratedLevels.Add(new Level { levelId = id, obstacleIds = { id, id + 1 } });
        }

        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.lightSource = NewLight("Directional Light");
        gameManager.lightSourceForBonus = NewLight("Bonus Light");
        gameManager.levelData = levelData;

        new GameObject("GamePlayManager").AddComponent<GamePlayManager>();
        new GameObject("SeasonManager").AddComponent<SeasonManager>();
        var uiManager = new GameObject("UiManager").AddComponent<UiManager>();
        // The rate-us panel starts hidden, so a test can see whether it gets shown.
        uiManager.rateUsPanel = new GameObject("RateUsPanel");
        uiManager.rateUsPanel.SetActive(false);
        var themeManager = new GameObject("ThemeManager").AddComponent<ThemeManager>();
        // All three themes start active, so the theme printed by Main is the first one still
        // active after start-up.
        themeManager.themes = new[] { new GameObject("Theme1"), new GameObject("Theme2"), new GameObject("Theme3") };
        new GameObject("FpsCalculator").AddComponent<FpsCalculator>();

        Send("Start");
        return gameManager;
    }

    // A frame of the host: FixedUpdate, Update and LateUpdate sent to every object in the scene.
    public static void RunFrames(float seconds, float deltaTime)
    {
        // The step is the same for every frame. Each pass is one frame with exactly one
        // FixedUpdate: RunFrames(0.01f, 0.02f) gives one frame, because time goes 0, then 0.02.
        Time.deltaTime = deltaTime;
        for (var time = 0f; time < seconds; time += deltaTime)
        {
            Send("FixedUpdate");
            Send("Update");
            Send("LateUpdate");
        }
    }

    private static void Send(string message)
    {
        // The array is taken once, so objects made while a message is sent wait for the next one;
        // inactive objects get the messages too.
        foreach (var gameObject in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            gameObject.SendMessage(message);
        }
    }

    private static Light NewLight(string name)
    {
        // Lights start with soft shadows, so the tests can see the reduced tier turn them off.
        var light = new GameObject(name).AddComponent<Light>();
        light.shadows = LightShadows.Soft;
        return light;
    }
}

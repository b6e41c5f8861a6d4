// Stand-in for Firebase Remote Config: nothing is fetched. Each value stays empty, zero or false until it is set, so
// GameManager's own defaults apply.
public static class FirebaseController
{
    public static string LevelWinPoints { get; set; }
    public static string LevelInfo { get; set; }
    public static string LevelList { get; set; }
    public static string ExcludedLevelIds { get; set; }
    public static float GlobalSpeedMultiplier { get; set; }
    public static float InterstitialCooldown { get; set; }
    public static float DefaultAiMistakeRate { get; set; }
    public static float MinAiMistakeRate { get; set; }
    public static float AIStartValue { get; set; }
    public static int PerformanceMinFPS { get; set; }
    public static bool StartFromRandomLevels { get; set; }
    public static bool ValueTaken { get; set; }
    public static bool IsReverseControl { get; set; }
    public static bool SeasonRewardedStatus { get; set; }
}

/*
 * Holds the season and stage as statics that Initialize reads from PlayerPrefs, with season 1 and
 * stage 0 when nothing is saved. RestartBonusLevel is a flag that callers set.
 */
using UnityEngine;

public class SeasonManager : MonoBehaviour
{
    public static SeasonManager Instance;
    public static int CurrentSeason { get; private set; }
    public static int CurrentStage { get; private set; }
    public bool RestartBonusLevel { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    public void Initialize()
    {
        CurrentSeason = PlayerPrefs.GetInt("CurrentSeason", 1);
        CurrentStage = PlayerPrefs.GetInt("CurrentStage", 0);
    }
}

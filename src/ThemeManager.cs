using UnityEngine;

public class ThemeManager : MonoBehaviour
{
    public static ThemeManager Instance;

    // One theme a season, from season 1 on, over again once they run out.
    public GameObject[] themes;

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeTheme()
    {
        for (var i = 0; i < themes.Length; i++)
        {
            themes[i].SetActive(i == (SeasonManager.CurrentSeason - 1) % themes.Length);
        }
    }
}

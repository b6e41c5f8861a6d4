// Stand-in for the ad service: it shows no ad and calls each callback at once.
using System;

public class AdManager
{
    public static readonly AdManager instance = new AdManager();
    public static float interstitialCooldown;

    public void showInterstitial(Action onClosed = null)
    {
        onClosed?.Invoke();
    }

    public void showRewarded(Action onRewarded)
    {
        onRewarded?.Invoke();
    }
}

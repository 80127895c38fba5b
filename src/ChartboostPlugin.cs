/*
 * Keeps one Unity component alive across scene loads and reachable through a static instance
 * field, and declares static parameterless callbacks for reporting whether a cached fullscreen ad
 * exists.
 */
using UnityEngine;

public class ChartboostPlugin : MonoBehaviour
{
    public delegate void CheckForCachedFullscreenAdCompleteDelegate();

    public static ChartboostPlugin instance;

    public static CheckForCachedFullscreenAdCompleteDelegate OnHasCachedFullscreenAd;
    public static CheckForCachedFullscreenAdCompleteDelegate OnNotHasCachedFullscreenAd;

    void Awake()
    {
        // DontDestroyOnLoad keeps this object through scene changes; if another copy runs Awake
        // later, instance points to that later copy.
        DontDestroyOnLoad(this);
        instance = this;
    }

    public void CacheFullscreenAd()
    {
    }

    public void CacheFullscreenAd(string placement)
    {
    }

    public void CheckForCachedFullscreenAd()
    {
    }

    public void CheckForCachedFullscreenAd(string placement)
    {
    }

    public void ShowFullscreenAd()
    {
    }

    public void ShowFullscreenAd(string placement)
    {
    }
    public void OnCheckForCachedFullscreenAdComplete(string msg)
    {
    }
}

/*
 * Forwards strings passed to onAppLovinEventReceived to static-event subscribers, dropping them
 * when nobody is subscribed.
 */
using System;
using UnityEngine;

public class AppLovinEventListener : MonoBehaviour
{

    public static event Action<string> OnAppLovinEventReceived;

    void onAppLovinEventReceived(string ev)
    {
        if (AppLovinEventListener.OnAppLovinEventReceived != null)
            AppLovinEventListener.OnAppLovinEventReceived(ev);
    }
}

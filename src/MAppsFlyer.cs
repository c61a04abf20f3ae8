/*
 * A singleton that sets up AppsFlyer once in Awake and sends rich events, each stamped with the
 * local time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MAppsFlyer : MonoBehaviour {
    public static MAppsFlyer instance;

    void Awake()
    {
        // Only the first instance sets the keys and calls init. Later copies leave instance
        // unchanged.
        if (instance == null)
        {
            instance = this;

            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID("YOUR_APP_ID");

            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        }
    }
    public void GameStart()
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        // The time is turned into text by string concatenation, so its format follows the current
        // culture.
        eventValue.Add("af_time", System.DateTime.Now + "");
        AppsFlyer.trackRichEvent("af_gameStart", eventValue);
    }
    public void NoviceState(string state)
    {
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_time", System.DateTime.Now + "");
        // The caller's state string is used directly as the event name.
        AppsFlyer.trackRichEvent(state, eventValue);
    }
}

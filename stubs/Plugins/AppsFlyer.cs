// Stand-in of the AppsFlyer analytics plug-in: init and events are logged, nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Debug.Log("[AppsFlyer] key set");
    public static void setAppID(string id) => Debug.Log("[AppsFlyer] app id " + id);
    public static void init(string key, string callbackObject) => Debug.Log("[AppsFlyer] init, callbacks to " + callbackObject);
    public static void trackRichEvent(string name, Dictionary<string, string> values) =>
        Debug.Log("[AppsFlyer] event " + name + " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}");
}

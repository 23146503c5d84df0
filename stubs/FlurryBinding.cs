// Stand-in for the Flurry analytics binding: prints what would be sent.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only logs each call with Debug.Log and ignores isTimed; unlike the Flurry SDK, nothing is sent.
/// </summary>
public static class FlurryBinding
{
    public static void startSession(string apiKey)
    {
        Debug.Log("Flurry: startSession " + apiKey);
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("Flurry: " + eventName);
    }

    public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> pair in parameters)
        {
            pairs.Add(pair.Key + "=" + pair.Value);
        }
        Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", pairs) + "}");
    }
}

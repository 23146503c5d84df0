/*
 * Sends analytics calls to Playtomic and Flurry. Each backend is used only after its Initialize
 * method has run, so any logging call skips a backend that was never initialized. View and Play go
 * to both backends, and ForceSend affects Playtomic only.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsWrapper
{
    static bool playtomicInitialized = false;
    static bool flurryInitialized = false;

    public static void InitializePlaytomic(int gameId, string gameGuid, string apiKey)
    {
        Playtomic.Initialize(gameId, gameGuid, apiKey);
        playtomicInitialized = true;
    }

    public static void InitializeFlurry(string apiKey)
    {
        FlurryBinding.startSession(apiKey);
        flurryInitialized = true;
    }


    public static void Custom(string group, string metric)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Flurry takes event parameters as a dictionary, so the metric is stored under key "1"
        // with the group as the event name. Playtomic gets the metric and group as plain
        // arguments.
        dict.Add("1", metric);

        if (playtomicInitialized)
        {
            Playtomic.Log.CustomMetric(metric, group);
        }

        if (flurryInitialized)
        {
            FlurryBinding.logEventWithParameters(group, dict, false);
        }
    }

    public static void View()
    {
        if (playtomicInitialized)
        {
            Playtomic.Log.View();
        }

        if (flurryInitialized)
        {
            FlurryBinding.logEvent("View", false);
        }
    }

    public static void Play()
    {

        if (playtomicInitialized)
        {
            Playtomic.Log.Play();
        }

        if (flurryInitialized)
        {
            FlurryBinding.logEvent("Play", false);
        }
    }

    public static void ForceSend()
    {
        if (playtomicInitialized)
        {
            Playtomic.Log.ForceSend();
        }
    }
}

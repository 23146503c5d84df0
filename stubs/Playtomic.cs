// Stand-in for the Playtomic analytics SDK: prints what would be sent.
using System.Collections.Generic;
using UnityEngine;

public static class Playtomic
{
    public static void Initialize(int gameId, string gameGuid, string apiKey)
    {
        Log.queued.Clear();
        Debug.Log("Playtomic: Initialize " + gameId + " " + gameGuid);
    }

    /// <summary>
    /// Metrics are queued and printed by ForceSend.
    /// </summary>
    public static class Log
    {
        internal static List<string> queued = new List<string>();

        public static void CustomMetric(string metric, string group)
        {
            queued.Add(group + "/" + metric);
        }

        public static void View()
        {
            queued.Add("View");
        }

        public static void Play()
        {
            queued.Add("Play");
        }

        public static void ForceSend()
        {
            Debug.Log("Playtomic: send [" + string.Join(", ", queued) + "]");
            queued.Clear();
        }
    }
}

using System.Collections.Generic;
using System.Diagnostics;

public class ProfilerUtils
{
    private static Dictionary<string, Stopwatch> list = new Dictionary<string, Stopwatch>();

    public static void StartProfile(string key)
    {
        list[key] = new Stopwatch();
        list[key].Start();
    }

    public static void StopProfile(string key)
    {
        if (!list.ContainsKey(key))
            return;
        list[key].Stop();
        System.TimeSpan ts = list[key].Elapsed;
        string elapsedTime = string.Format(
            "{0:00}:{1:00}:{2:00}.{3:00}",
            ts.Hours,
            ts.Minutes,
            ts.Seconds,
            ts.Milliseconds
        );
        string color = "PROFILE";

        UnityEngine.Debug.Log(color + " - #" + key + " " + ts.TotalMilliseconds + " | " + elapsedTime);
        list.Remove(key);
    }

    public static void Log(string data, int flag = 0)
    {
        string color = "#ABC_Song";
        UnityEngine.Debug.Log(color + " | " + data);
    }
}

using System.Collections.Generic;
using System.Diagnostics;

public class ProfilerUtils
{
    private static Dictionary<string, Stopwatch> stopwatches = new Dictionary<string, Stopwatch>();

    public static void StartProfile(string key)
    {
        // Starting a key that is already running replaces its stopwatch, so timing restarts from
        // zero.
        stopwatches[key] = new Stopwatch();
        stopwatches[key].Start();
    }

    public static void StopProfile(string key)
    {
        // Keys never started, or already stopped and removed, are ignored and log nothing.
        if (!stopwatches.ContainsKey(key))
            return;
        stopwatches[key].Stop();
        System.TimeSpan ts = stopwatches[key].Elapsed;
        // For example, 1.5 seconds elapsed logs as 1500 and 00:00:01.500.
        string elapsedTime = string.Format(
            "{0:00}:{1:00}:{2:00}.{3:00}",
            ts.Hours,
            ts.Minutes,
            ts.Seconds,
            ts.Milliseconds
        );
        UnityEngine.Debug.Log("PROFILE - #" + key + " " + ts.TotalMilliseconds + " | " + elapsedTime);
        // Dropping the entry makes a later StopProfile for this key a no-op until it is started
        // again.
        stopwatches.Remove(key);
    }

    public static void Log(string data, int flag = 0)
    {
        UnityEngine.Debug.Log("#ABC_Song | " + data);
    }
}

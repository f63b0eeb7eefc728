// Stand-in helper shared by the plug-in stand-ins: runs their native callbacks on a later frame, and resets their state for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PluginStandIns
{
    static PluginStandInRunner runner;

    internal static void Later(Action action, int frames = 1)
    {
        if (runner == null)
        {
            var go = new GameObject("PluginStandIns");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<PluginStandInRunner>();
        }
        runner.Add(action, frames);
    }

    /// <summary>Forgets pending callbacks and every plug-in's kept state and test switches.</summary>
    public static void Reset()
    {
        if (runner != null)
        {
            runner.pending.Clear();
            UnityEngine.Object.Destroy(runner.gameObject);
        }
        runner = null;
        AndroidInAppPurchaseManager.Reset();
        GooglePlayConnection.Reset();
        GooglePlayManager.Reset();
        AndroidNotificationManager.Reset();
        AndroidNativeUtility.Reset();
        AndroidSocialGate.Sent.Clear();
        AndroidDialog.Answer = AndroidDialogResult.YES;
        Heyzap.HeyzapAds.Reset();
        Parse.ParseClient.Reset();
        I2.Loc.LocalizationManager.Reset();
    }
}

public class PluginStandInRunner : MonoBehaviour
{
    internal readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

    internal void Add(Action action, int frames) { pending.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action)); }

    void Update()
    {
        int frame = Time.frameCount;
        var due = pending.FindAll(p => p.Key <= frame);
        pending.RemoveAll(p => p.Key <= frame);
        foreach (var p in due)
            try { p.Value(); } catch (Exception e) { Debug.LogException(e); }
    }
}

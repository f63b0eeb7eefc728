// Stand-in for Stan's Android Native notifications, settings, package checks, sharing, native dialogs and immersive mode: kept in memory and printed, never performed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationTemplate
{
    public int Id;
    public string Title;
    public string Message;
    public int Seconds;
}

public class AndroidNotificationManager
{
    /// <summary>Scheduled notifications, in order.</summary>
    public static List<LocalNotificationTemplate> Notifications = new List<LocalNotificationTemplate>();
    /// <summary>Id of the notification the app was launched from (0: none); a test may set it.</summary>
    public static int LaunchNotificationId;
    static int lastId;

    static AndroidNotificationManager instance;
    public static AndroidNotificationManager Instance { get { return instance ?? (instance = new AndroidNotificationManager()); } }

    internal static void Reset()
    {
        instance = null;
        Notifications.Clear();
        LaunchNotificationId = 0;
        lastId = 0;
    }

    public event Action<int> OnNotificationIdLoaded = delegate { };

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        var n = new LocalNotificationTemplate { Id = ++lastId, Title = title, Message = message, Seconds = seconds };
        Notifications.Add(n);
        Debug.Log("[Notifications] #" + n.Id + " in " + seconds + "s: " + title + " - " + message);
        return n.Id;
    }

    public void CancelAllLocalNotifications()
    {
        Notifications.Clear();
        Debug.Log("[Notifications] All cancelled");
    }

    public void LocadAppLaunchNotificationId()
    {
        PluginStandIns.Later(() => OnNotificationIdLoaded(LaunchNotificationId));
    }
}

public class AndroidNativeSettings
{
    static readonly AndroidNativeSettings instance = new AndroidNativeSettings();
    public static AndroidNativeSettings Instance { get { return instance; } }

    public string base64EncodedPublicKey = string.Empty;
    public bool Is_Ad_EditorTestingEnabled = true;
    public int Ad_EditorFillRate = 100;
}

public class AN_PackageCheckResult
{
    public string packageName;
    public bool IsSucceeded;
}

public class AndroidNativeUtility
{
    /// <summary>Packages this device has installed (none unless a test adds some).</summary>
    public static HashSet<string> InstalledPackages = new HashSet<string>();
    public static event Action<AN_PackageCheckResult> OnPackageCheckResult = delegate { };

    static readonly AndroidNativeUtility instance = new AndroidNativeUtility();
    public static AndroidNativeUtility Instance { get { return instance; } }

    internal static void Reset()
    {
        InstalledPackages.Clear();
        OnPackageCheckResult = delegate { };
    }

    public void CheckIsPackageInstalled(string packageName)
    {
        // Answers from InstalledPackages on a later frame instead of asking the device's package
        // manager, so IsSucceeded stays false unless a test has added the name.
        PluginStandIns.Later(() => OnPackageCheckResult(new AN_PackageCheckResult { packageName = packageName, IsSucceeded = InstalledPackages.Contains(packageName) }));
    }
}

public static class AndroidSocialGate
{
    /// <summary>Every mail and share hand-off, as printed.</summary>
    public static List<string> Sent = new List<string>();

    static void Record(string s)
    {
        Sent.Add(s);
        Debug.Log(s);
    }

    public static void SendMail(string caption, string message, string subject, string recipients)
    {
        Record("[Share] Mail to '" + recipients + "' subject '" + subject + "': " + caption + " " + message);
    }

    public static void StartShareIntent(string caption, string message)
    {
        Record("[Share] " + caption + ": " + message);
    }
}

public enum AndroidDialogResult { YES, NO, NEUTRAL, CLOSED }

public class AndroidDialog
{
    /// <summary>What every native dialog answers (test/host switch).</summary>
    public static AndroidDialogResult Answer = AndroidDialogResult.YES;

    public string title, message, yes, no;
    public event Action<AndroidDialogResult> ActionComplete = delegate { };

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        var d = new AndroidDialog { title = title, message = message, yes = yes, no = no };
        Debug.Log("[Dialog] " + title + ": " + message + " [" + yes + "/" + no + "]");
        PluginStandIns.Later(() =>
        {
            Debug.Log("[Dialog] answered " + Answer);
            d.ActionComplete(Answer);
        });
        return d;
    }
}

public class AndroidMessage
{
    public string title, message, ok;
    public event Action OnComplete = delegate { };

    public static AndroidMessage Create(string title, string message) { return Create(title, message, "Ok"); }

    public static AndroidMessage Create(string title, string message, string ok)
    {
        var m = new AndroidMessage { title = title, message = message, ok = ok };
        Debug.Log("[Message] " + title + ": " + message);
        PluginStandIns.Later(() => m.OnComplete());
        return m;
    }
}

public class ImmersiveMode
{
    static readonly ImmersiveMode instance = new ImmersiveMode();
    public static ImmersiveMode Instance { get { return instance; } }

    public bool IsEnabled;

    /// <summary>
    /// Only sets IsEnabled; the Android system bars are not hidden, as real immersive mode would
    /// do.
    /// </summary>
    public void EnableImmersiveMode() { IsEnabled = true; }
}

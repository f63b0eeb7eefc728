/*
 * OpenShop opens the Google Play page for the app's bundle id. getAppInfo looks the same bundle id
 * up through the iTunes lookup service and stores the first result's trackId in appID.
 */
using AlleTro;
using PMNiceJson;
using System;
using System.Collections;
using UnityEngine;

public class RateUs : MonoBehaviour
{
    private int appID;

    void Start()
    {
    }

    // Not Used ATM
    IEnumerator getAppInfo()
    {
        var url = "http://itunes.apple.com/lookup?bundleId=" + AppEventHandlerData.Instance.BundleId;
        WWW www = new WWW(url);
        yield return www;
        // Missing results, an empty array or a bad parse all land in the catch, which leaves appID
        // unchanged; the warning shows only in debug builds.
        try
        {
            bool isValid = JsonNode.ParseJsonString(www.text).ContainsKey("results");
            Debug.Log("Json: " + www.text + " " + isValid);
            var info = JsonNode.ParseJsonString(www.text);
            Debug.Log("trackID: " + info["results"][0]["trackId"].ToJsonPrettyPrintString());
            appID = (int)info["results"][0]["trackId"];
            Debug.Log(appID);
        }
        catch (Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Failed on UIRateUS. Reason: " + e.Message);
            }
        }
    }

    public void OpenShop()
    {
        Bridge.openUrl("https://play.google.com/store/apps/details?id=" + AppEventHandlerData.Instance.BundleId);
    }
}

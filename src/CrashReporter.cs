/*
 * Reports the first logged exception of a run when the app next starts. HandleLog writes that
 * exception to unityexceptions.txt under persistentDataPath. On the next Start the file, if
 * present, is read, its text is posted as a paste through the Pastebin API in a coroutine, and the
 * file is deleted so it is sent once.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Collections;
using System;
using AlleTro;
using System.Collections.Generic;

public class CrashReporter : MonoBehaviour
{
    private bool messageSent;

    private void Start()
    {
        initExceptionHandling();
    }

    private void initExceptionHandling()
    {
        UnityEngine.Application.logMessageReceived += HandleLog;

        try
        {
            string pathToError = Path.Combine(UnityEngine.Application.persistentDataPath, "unityexceptions.txt");

            // With no file from a previous run this throws, the empty catch swallows it, and
            // nothing is sent.
            StreamReader sr = new StreamReader(pathToError);
            string errors = sr.ReadToEnd();
            sr.Close();

            StartCoroutine(sendPasteBin(errors));

            // The text is already held in errors, so deleting the file here does not affect the
            // upload.
            File.Delete(pathToError);
        }
        catch (Exception e)
        {

        }
    }

    private void HandleLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            try
            {
                // messageSent keeps only the first exception per component, and the writer
                // overwrites any existing file.
                if (!messageSent)
                {
                    string message = string.Format("{0}: {1}\n{2}", type, condition, stackTrace);

                    StreamWriter sw =
                        new StreamWriter(Path.Combine(UnityEngine.Application.persistentDataPath,
                        "unityexceptions.txt"));
                    sw.Write(message);
                    sw.Close();
                    messageSent = true;
                }
            }
            catch (Exception e)
            {

            }
            
        }
    }

    private IEnumerator sendPasteBin(string message)
    {
        WWWForm form = new WWWForm();
        form.AddField("api_option", "paste");
        form.AddField("api_dev_key", "YOUR_PASTEBIN_DEV_KEY");
        form.AddField("api_paste_private", 1);
        form.AddField("api_paste_name", "Crash Report - " + AppEventHandlerData.Instance.GameName + " v" + AppEventHandlerData.Instance.BundleVersion + " platform = Android");
        form.AddField("api_paste_expire_date", "1M");
        form.AddField("api_paste_code", message);
        form.AddField("api_user_key", "YOUR_PASTEBIN_USER_KEY");

        WWW request = new WWW("http://pastebin.com/api/api_post.php", form);
        yield return request;
        // The outcome is only printed to the log.
        if (!string.IsNullOrEmpty(request.error))
        {
            print(request.error);
        }
        else
        {
            print(request.text);
        }
    }
}

/*
 * Opens the dialog panel through GUIController and sends the user's answer to a callback held on
 * one static instance. Each Create resets OnComplete to a no-op, so callers must set their handler
 * on the returned object after calling Create.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
	private static Dialog instance = null;

    public System.Action<bool> OnComplete = (bool accepted) => { };

    public static Dialog GetInstance()
    {
        if (instance == null)
        {
            instance = new Dialog();
        }
        return instance;
    }

    public static Dialog Create(string title, string message, string yes, string no = "")
    {
        Dialog d = GetInstance();
        GUIController.instance.OpenPanelDialog(title, message, yes, no);
        d.OnComplete = (bool accepted) => { };
        return d;
    }

    /// <summary>
    /// This overload shows a single "OK" button and passes an empty label for the second button.
    /// </summary>
    public static Dialog Create(string title, string message)
    {
        Dialog d = GetInstance();
        GUIController.instance.OpenPanelDialog(title, message, "OK", string.Empty);
        d.OnComplete = (bool accepted) => { };
        return d;
    }

    public void OnDialogDone()
    {
        // Invokes the shared instance's handler with true, or with false on cancel, before the
        // panel is closed.
        instance.OnComplete(true);
        GUIController.instance.ClosePanelDialog();
    }

    public void OnDialogCancel()
    {
        instance.OnComplete(false);
        GUIController.instance.ClosePanelDialog();
    }
}

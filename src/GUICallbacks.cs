using UnityEngine;

public class GUICallbacks : MonoBehaviour
{
    public static GUICallbacks instance;
    public static GUICallbacks Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void OnClickPlay()
    {
    }

    public void OnClickMail()
    {
    }

    public void OnClickGPSaveMe()
    {
    }

    public void OnGPSaveMeVideoComplete()
    {
    }
}

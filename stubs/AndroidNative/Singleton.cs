// Stand-in for Stan's SA.Common.Pattern.Singleton<T> and the GoogleMobileAd controller reached through it.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                    if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }
    }
}

public interface GoogleMobileAdInterface
{
    void InitEditorTesting(bool isEditorTestingEnabled, int fillRate);
}

public class AndroidAdMobController : SA.Common.Pattern.Singleton<AndroidAdMobController>, GoogleMobileAdInterface
{
    public bool IsEditorTestingEnabled;
    public int EditorFillRate;

    public void InitEditorTesting(bool isEditorTestingEnabled, int fillRate)
    {
        IsEditorTestingEnabled = isEditorTestingEnabled;
        EditorFillRate = fillRate;
    }
}

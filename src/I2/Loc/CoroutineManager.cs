/*
 * Provides a shared component to host coroutines. It is created on first access on a new
 * GameObject and reused while that object lives.
 */
using UnityEngine;

namespace I2.Loc
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        public static CoroutineManager pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    var gameObject = new GameObject("GoogleTranslation");
                    // HideAndDontSave keeps the host out of the hierarchy and out of saved scenes.
                    gameObject.hideFlags |= HideFlags.HideAndDontSave;
                    mInstance = gameObject.AddComponent<CoroutineManager>();
                }
                return mInstance;
            }
        }
    }
}

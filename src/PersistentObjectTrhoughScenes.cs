/*
 * Marks its GameObject to survive scene loads once Start runs.
 */
using UnityEngine;

public class PersistentObjectTrhoughScenes : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}

/*
 * Holds two inspector values; its Update, which also runs in edit mode, is empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SoundManagerEditor : MonoBehaviour
{
    public bool updateVolume = false;

    public float volumeBtt = 0.5f;

    void Update()
    {
       
    }
}

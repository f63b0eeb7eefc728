/*
 * Enabling this component has no effect, as OnEnable is empty.
 */
using UnityEngine;

public class SelectFloorMaterialAccordingToTheme : MonoBehaviour
{
    private void OnEnable()
    {
    }
}

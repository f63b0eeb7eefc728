/*
 * On each enable, hides the listed objects when FrameRateController reports a frame rate below
 * targetFps, and shows them otherwise.
 */
using UnityEngine;

public class DisableWhenUnderTargetFps : MonoBehaviour
{
    [SerializeField]
    private GameObject[] gameObjectsThatWillBeDisabled;
    [SerializeField]
    private float targetFps = 35;

    private void OnEnable()
    {
        // With no FrameRateController instance this stays false, so the objects are shown.
        bool disable = FrameRateController.Instance != null && FrameRateController.Instance.CurrentFrameRate < targetFps;
        for (int i = 0; i < gameObjectsThatWillBeDisabled.Length; i++)
        {
            gameObjectsThatWillBeDisabled[i].SetActive(!disable);
        }
    }
}

/*
 * Copies fpsTarget into Application.targetFrameRate once at Start; later changes to the field
 * aren't applied.
 */
using UnityEngine;

public class SetFPS : MonoBehaviour
{
    public int fpsTarget;

    void Start()
    {
        Application.targetFrameRate = fpsTarget;
    }
}

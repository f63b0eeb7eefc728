/*
 * Pulses the local scale: Start records the starting scale as the lower bound, then each frame
 * adds the up curve's value at the time since the last turn until x reaches maximunScale.x, and
 * subtracts the down curve's value until x falls back to the start.
 */
using UnityEngine;

public class ScaleEffect : MonoBehaviour
{

    [SerializeField]
    private AnimationCurve scaleUpFactor;
    [SerializeField]
    private AnimationCurve scaleDownFactor;
    [SerializeField]
    private Vector3 maximunScale;
    private Vector3 minimunScale;
    private float timeScaling;
    private bool scalingUp;

    // Use this for initialization
    void Start()
    {
        minimunScale = transform.localScale;
        timeScaling = 0f;
        scalingUp = true;
    }

    // Update is called once per frame
    void Update()
    {
        timeScaling += Time.deltaTime;
        if (scalingUp)
        {
            scaleUp();
        }
        else
        {
            scaleDown();
        }
    }

    private void scaleUp()
    {
        // Only x is tested and the step lands before the next test, so with start 1, maximum 1.5
        // and a constant 0.2 the scale goes 1.2, 1.4, 1.6, then turns.
        if (transform.localScale.x >= maximunScale.x)
        {
            scalingUp = false;
            timeScaling = 0f;
        }
        else
        {
            float scale = scaleUpFactor.Evaluate(timeScaling);
            transform.localScale += new Vector3(scale, scale, scale);
        }
    }

    private void scaleDown()
    {
        if (transform.localScale.x <= minimunScale.x)
        {
            scalingUp = true;
            timeScaling = 0f;
        }
        else
        {
            float scale = scaleDownFactor.Evaluate(timeScaling);
            transform.localScale -= new Vector3(scale, scale, scale);
        }
    }
}

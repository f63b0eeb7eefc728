/*
 * Replays a position tween from its beginning every secondsBetweenTweens seconds while enabled.
 * The counter is set to zero on enable, so the first play happens on the next Update.
 */
using UnityEngine;

public class PeriodicTweener : MonoBehaviour {
    [SerializeField] private TweenPosition tweener;
    [SerializeField] private float secondsBetweenTweens;

    private float secondsUntillNewTween;

    private void OnEnable() {
        secondsUntillNewTween = 0;
    }

    private void Update() {
        secondsUntillNewTween -= Time.deltaTime;
        if( secondsUntillNewTween <= 0 ) {
            tweener.ResetToBeginning();
            tweener.PlayForward();
            // Reset to the full interval rather than added to, so any time past zero is dropped.
            // With 3 seconds, plays come roughly 3 seconds apart from each play.
            secondsUntillNewTween = secondsBetweenTweens;
        }
    }
}

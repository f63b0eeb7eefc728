// Stand-in for UnityStandardAssets.ImageEffects.Blur: an image effect that keeps its settings and `enabled`.
namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour
    {
        public int iterations = 3;
        public float blurSpread = 0.6f;
    }
}

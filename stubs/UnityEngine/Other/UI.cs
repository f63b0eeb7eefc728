// Stand-in for UnityEngine.UI (RawImage, AspectRatioFitter): values kept, nothing drawn.
namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }
        /// <summary>
        /// A null texture gives null here, while Unity's RawImage falls back to a white texture.
        /// </summary>
        public Texture mainTexture => texture;
        public Color color { get; set; } = Color.white;
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
    }
}

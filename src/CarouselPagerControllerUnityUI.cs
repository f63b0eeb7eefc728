using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pager of the Unity UI carousel: its dots are RawImages.
/// </summary>
public class CarouselPagerControllerUnityUI : CarouselPagerController
{
    protected override void SetDotAlpha(Transform dot, float alpha)
    {
        RawImage image = dot.GetComponent<RawImage>();
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class CarouselPanelViewUnityUI : MonoBehaviour
{
    public RawImage icon;
    public RawImage image;
    public int order;
    public string url;
    public string title;

    /// <summary>
    /// Called by the panel's Button. A release that ends a drag is not a tap, so it opens nothing.
    /// </summary>
    public void OnClick()
    {
        CarouselPromotionsViewControllerUnityUI controller = GetComponentInParent<CarouselPromotionsViewControllerUnityUI>();
        if (!controller.isDragging)
        {
            controller.ShowPromotionGame(title, order, url);
        }
    }
}

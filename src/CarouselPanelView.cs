using UnityEngine;

public class CarouselPanelView : MonoBehaviour
{
    public UITexture icon;
    public UITexture image;
    public int order;
    public string url;
    public string title;

    /// <summary>
    /// NGUI's click on the panel. A release that ends a drag is not a tap, so it opens nothing.
    /// </summary>
    public void OnClick()
    {
        CarouselPromotionsViewController controller = GetComponentInParent<CarouselPromotionsViewController>();
        if (!controller.isDragging)
        {
            controller.ShowPromotionGame(title, order, url);
        }
    }
}

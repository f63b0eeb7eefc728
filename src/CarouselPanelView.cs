using UnityEngine;

public class CarouselPanelView : MonoBehaviour
{
    public UITexture icon;
    public UITexture image;
    public int order;
    public string url;
    public string title;
}

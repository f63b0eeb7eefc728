using UnityEngine;
using UnityEngine.UI;

public class CarouselPanelViewUnityUI : MonoBehaviour
{
    public RawImage icon;
    public RawImage image;
    public int order;
    public string url;
    public string title;
}

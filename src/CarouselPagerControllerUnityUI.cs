using UnityEngine;

public class CarouselPagerControllerUnityUI : MonoBehaviour
{
    public void Initialize(int pages)
    {
    }

    public void SetSelectedPage(int page)
    {
    }
}

using UnityEngine;

public class CarouselPagerController : MonoBehaviour
{
    public void Initialize(int pages)
    {
    }

    public void SetSelectedPage(int page)
    {
    }
}

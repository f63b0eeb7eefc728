using UnityEngine;

/// <summary>
/// One dot per promotion: the first child dot is cloned as needed, the dots in use are centred in a
/// row and the rest hidden; the selected dot is opaque, the others faded.
/// </summary>
public class CarouselPagerController : MonoBehaviour
{
    public float dotSpacing = 30f;
    public float unselectedAlpha = 0.4f;

    public void Initialize(int pages)
    {
        while (transform.childCount < pages)
        {
            Instantiate<Transform>(transform.GetChild(0)).SetParent(transform, false);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i < pages);
            transform.GetChild(i).localPosition = Vector3.right * dotSpacing * (i - (pages - 1) / 2.0f);
        }
        SetSelectedPage(0);
    }

    public void SetSelectedPage(int page)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            SetDotAlpha(transform.GetChild(i), i == page ? 1.0f : unselectedAlpha);
        }
    }

    protected virtual void SetDotAlpha(Transform dot, float alpha)
    {
        dot.GetComponent<UIWidget>().alpha = alpha;
    }
}

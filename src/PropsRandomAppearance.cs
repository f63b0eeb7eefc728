using UnityEngine;

public class PropsRandomAppearance : MonoBehaviour
{
    [SerializeField, Range(0, 1)]
    private float showNothingProbability;
    [SerializeField]
    private GameObject[] props;

    private int activePropIndex;

    private void Awake()
    {
        // -1 means no prop is shown, and OnDisable relies on that.
        activePropIndex = -1;
    }

    private void Start()
    {
        // Start runs only once, after the first OnEnable, so it keeps the prop that OnEnable chose;
        // later enables rely on OnDisable to hide the prop that was shown.
        for (int i = 0; i < props.Length; i++)
        {
            props[i].SetActive(i == activePropIndex);
        }
    }

    private void OnEnable()
    {
        // With probability showNothingProbability, or with an empty list, nothing is shown.
        if (props.Length > 0 && Random.value > showNothingProbability)
        {
            showRandomProp();
        }
        else
        {
            activePropIndex = -1;
        }
    }

    private void OnDisable()
    {
        if (activePropIndex >= 0)
        {
            props[activePropIndex].SetActive(false);
        }
    }

    private void showRandomProp()
    {
        activePropIndex = Random.Range(0, props.Length);

        props[activePropIndex].SetActive(true);
    }
}

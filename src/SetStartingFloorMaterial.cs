/*
 * Keeps every renderer on this object and its children on the floor material for PatternSystem's
 * current theme, applying it on enable and again on each theme change until disabled.
 */
using UnityEngine;

public class SetStartingFloorMaterial : MonoBehaviour
{
    [SerializeField]
    private FloorMaterialSelector floorMaterialSelector;

    private void OnEnable()
    {
        setFloorMaterial();
        PatternSystem.Instance.OnThemeChanged += setFloorMaterial;
    }

    private void OnDisable()
    {
        // Disabling while PatternSystem.Instance is null skips the unsubscribe instead of
        // throwing.
        if(PatternSystem.Instance != null)
        {
            PatternSystem.Instance.OnThemeChanged -= setFloorMaterial;
        }
    }

    private void setFloorMaterial()
    {
        Material material = floorMaterialSelector.GetMaterialForTheme(PatternSystem.Instance.CurrentThemeId);
        // Collected on each call, so renderers added since the last theme change are included.
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        for(int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].material = material;
        }
    }
}

/*
 * Each time it is enabled, gives every center renderer the cross-center material and every side
 * renderer the cross-side material that FloorMaterialSelector picks for PatternSystem's current
 * theme.
 */
using UnityEngine;

public class SelectCrossMaterialsAccordingToTheme : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] centerRenderers;
    [SerializeField]
    private MeshRenderer[] sideRenderers;

    [SerializeField]
    private FloorMaterialSelector floorMaterialSelector;

    private void OnEnable()
    {
        setMaterialTo(centerRenderers, floorMaterialSelector.GetCrossCenterMaterialForTheme(PatternSystem.instance.CurrentThemeId));
        setMaterialTo(sideRenderers, floorMaterialSelector.GetCrossSideMaterialForTheme(PatternSystem.instance.CurrentThemeId));
    }

    private void setMaterialTo(MeshRenderer[] renderers, Material material)
    {
        // An empty array changes nothing; a null entry throws.
        for(int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].material = material;
        }
    }
}

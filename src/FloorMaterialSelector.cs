/*
 * Stores floor materials in an asset created from the editor menu: one set per theme id, a
 * fallback set and one tunnel material. Each theme getter reads the theme's entry and returns the
 * fallback set's field of the same kind when the id is out of range or that field is unassigned.
 */
using System;
using UnityEngine;

[CreateAssetMenu (menuName = "PatternSystem/FloorMaterialSelector", fileName = "FloorMaterialSelector", order = 1)]
[Serializable]
public class FloorMaterialSelector : ScriptableObject {

	[Serializable]
	public class ThemeFloorMaterials {
		public Material defaultMaterial;
		public Material transitionWithTunnelMaterial;
		public Material crossCenterMaterial;
		public Material crossSideMaterial;
	}

	[SerializeField]
	private Material tunnelFloorMaterial;

	[SerializeField]
	private ThemeFloorMaterials defaultFloor;

	[SerializeField]
	private ThemeFloorMaterials[] floorMaterialsByTheme;



	public Material GetMaterialForTheme(int themeId) {
		// Example: with three entries, ids -1 and 5 get the fallback default, and so does id 1 if
		// its default is unset.
		return (themeId < 0 || themeId >= floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].defaultMaterial == null)
			? defaultFloor.defaultMaterial
				: floorMaterialsByTheme[themeId].defaultMaterial;
	}

	/// <summary>
	/// The tunnel material has no per-theme variant or fallback.
	/// </summary>
	public Material TunnelFloorMaterial
	{
		get { return tunnelFloorMaterial; }
	}

	public Material GetTransitionMaterialBetweenTunnelAndTheme(int themeId) {
		return (themeId < 0 || themeId >= floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].transitionWithTunnelMaterial == null)
			? defaultFloor.transitionWithTunnelMaterial
				: floorMaterialsByTheme[themeId].transitionWithTunnelMaterial;
	}

	// Cross segments
	public Material GetCrossCenterMaterialForTheme(int themeId) {
		return (themeId < 0 || themeId >= floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].crossCenterMaterial == null)
			? defaultFloor.crossCenterMaterial
				: floorMaterialsByTheme[themeId].crossCenterMaterial;
	}

	public Material GetCrossSideMaterialForTheme(int themeId) {
		return (themeId < 0 || themeId >= floorMaterialsByTheme.Length || floorMaterialsByTheme[themeId].crossSideMaterial == null)
			? defaultFloor.crossSideMaterial
				: floorMaterialsByTheme[themeId].crossSideMaterial;
	}
}

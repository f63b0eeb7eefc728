/*
 * Gives the object a random material from the list each time it is enabled, so pooled objects look
 * different on reuse.
 */
using UnityEngine;

public class MaterialSelector : MonoBehaviour {

	public MeshRenderer meshRenderer;
	public SkinnedMeshRenderer skinnedRenderer;
	public Material[] materials;

	public void SelectMaterial () {
	 // The mesh renderer takes priority; the skinned renderer is used only when no mesh renderer
	 // is assigned.
	 if (meshRenderer != null) {
			meshRenderer.material = materials[Random.Range(0, materials.Length)];
		}
		else if (skinnedRenderer != null) {
			skinnedRenderer.material = materials[Random.Range(0, materials.Length)];
		}
	}

	void OnEnable () {
		SelectMaterial();
	}
}

/*
 * On enable, activates all target objects if the current theme id is listed, otherwise deactivates
 * them.
 */
using UnityEngine;

public class EnableDependingOnTheme : MonoBehaviour {

	[SerializeField]
	private GameObject[] targetObjects;

	[SerializeField]
	private int[] themesWhereTargetsWillBeEnabled;
	

	void OnEnable () {
		if (PatternSystem.instance == null)
			return;

		int index = 0;

		// Index stops at the first match, or at Length when none matches, so an empty list hides
		// all targets.
		for (; index < themesWhereTargetsWillBeEnabled.Length 
				&& themesWhereTargetsWillBeEnabled[index] != PatternSystem.instance.CurrentThemeId; 
			       index++);

		enableObjectsIf(index != themesWhereTargetsWillBeEnabled.Length);
	}

	private void enableObjectsIf(bool condition) {
		for (int i = 0; i < targetObjects.Length; i++) {
			targetObjects[i].SetActive(condition);
		}
	}
}

/*
 * Writes the saved high score into this object's UILabel each time it is enabled, once the pattern
 * system has finished loading.
 */
using UnityEngine;

public class ShowHighestScore : MonoBehaviour
{
	private UILabel label;

	void Start () 
	{
		label = GetComponent<UILabel>();
	}
	
	void OnEnable ()
	{
		// OnEnable runs before Start on first activation, so the label is looked up here as well.
		if(label == null)
		{
			label = GetComponent<UILabel>();
		}
		if(PatternSystem.instance != null && PatternSystem.instance.GetLoadingComplete() && label != null)
		{
			label.text = GameData.LoadHighScore().ToString();
		}
	}
}

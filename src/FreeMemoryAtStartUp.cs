/*
 * After one fixed-update wait, calls Resources.UnloadUnusedAssets every five seconds for as long
 * as the component's coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class FreeMemoryAtStartUp : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(releaseMemory());
	}
	
    private IEnumerator releaseMemory()
    {
        yield return new WaitForFixedUpdate();
        while(true)
        {
            Resources.UnloadUnusedAssets();
            yield return new WaitForSeconds(5);
        }        
    }
}

/*
 * Writes to the log, between two separator lines, the atlas name and object name of every UISprite
 * under this object, including inactive ones, whose atlas is named Botones1 or Botones2.
 */
using UnityEngine;

public class DebugUIRoot : MonoBehaviour {

    void Start()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
        UISprite[] sprites = this.gameObject.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite s in sprites)
        {
            if (s.atlas.name == "Botones1" || s.atlas.name == "Botones2")
            {
                Debug.Log(s.atlas.name + " " + s.name);
            }
        }
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
            
    }

    
}

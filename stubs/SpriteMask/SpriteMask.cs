// Stand-in for the SpriteMask component (NGUI sprite-mask add-on): keeps its size and texture.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
    public Vector2 size = new Vector2(100, 100);
    public Texture2D texture;
}

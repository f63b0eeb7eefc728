using System.Collections;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public bool useAbsorb;

    public IEnumerator UseAbsorb(Controller controller)
    {
        yield break;
    }
}

/*
 * Restarts the rotation and scale animations of a collectable that enters this trigger, as chosen
 * by the collectable's own flags.
 */
using UnityEngine;

public class CoinRotation : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        CollectableType collect = col.GetComponent<CollectableType>();
        // Time.time counts seconds since start, so a collectable is restarted at most once every
        // 10 seconds; detectedTime is stamped before the calls.
        if (collect != null &&  Time.time - collect.detectedTime > 10)
        {
            collect.detectedTime = Time.time;
            
            if (collect.itemRotate)
            {
                collect.ItemInitRotate();
                
            }
            if (collect.itemBackRotate)
            {
                collect.ItemBackInitRotate();
            }
            if(collect.itemBackScale)
            {
                collect.ItemBackInitScale();
            }
        }
    }

    
	 
}

/*
 * Sets isCollision once the player given through SetPlayer reaches or passes this object's z
 * position. The flag is not cleared in this class.
 */
using UnityEngine;

public class ColliderSpawnCheck : MonoBehaviour {

	public bool isCollision;
	public GameObject headParent;
	public string nameColliderHit;
	public bool checkByName;
	public bool checkByTag;
	public float nextPos;

	GameObject player;

    public static ColliderSpawnCheck instance;
    void Awake()
    {
        instance = this;
    }

	public void SetPlayer(GameObject player)
	{
		this.player = player;
	}	
	public void Update () 
	{	
		if(player != null)
		{
			if(player.transform.position.z >= this.transform.position.z)
			{
				isCollision = true;
			}
		}	
	}	
}

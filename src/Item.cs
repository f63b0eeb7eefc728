/*
 * Base for the placeable things identified by TypeItem, from coins to obstacles. Start caches the
 * box or mesh collider, every child particle system, and whether a direct child has ObstacleFall;
 * subclasses call it from their own Start. Enable and Disable switch itemActive and the GameObject
 * together, and Enable reactivates the particles that HideObj turned off. The geometry queries
 * read whichever collider was cached, the box one first, and return zero when neither exists.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	[HideInInspector]
	public int itemID;
	[HideInInspector]
	protected bool itemActive=false;
	[HideInInspector]
	public bool isEditing;

	[HideInInspector]
	public Object targetPref=null;
	[HideInInspector]
	public string scenePath;
	public TypeItem itemType;
	[HideInInspector]
	public bool useAbsorb;
	protected BoxCollider boxCol=null;
	protected MeshCollider meshCol=null;
	bool hasObstacleFall=false;
	protected ParticleSystem[] particles;
	public Color colorPattern=new Color(Color.white.r,Color.white.g,Color.white.b,0.5f);
	[HideInInspector]
	public GameObject point1,point2,point3,textZ,textY;
	[HideInInspector]
	public Vector3 position1,position2,position3;
	[HideInInspector]
	public float detectedTime=-100;
	protected int currentPatternIndex=-1;
	public int CurrentPatternIndex{
		get{
			return currentPatternIndex;
		}
		set{
			currentPatternIndex=value;
		}
	}
	[HideInInspector]
	public float distanceZ=1,distanceY=1;

	/// <summary>
	/// Unity serializes enum fields by integer value, so inserting or reordering entries changes
	/// the type of items already saved in scenes and prefabs.
	/// </summary>
	public enum TypeItem{
		Null,
		Coin,
		Bill,
		Obstacle,
		ItemSprint,
		ItemMagnet,
		ItemMultiplyX2,
		Moving_Obstacle,
		Obstacle_Barricade,
		Tunnel,
		Throw,
		Mission,
		Cross_Moving_Obstacle,
		Vertical_Obstacle,
		Vertical_Coins,
		TunnelEntrance,
		TunnelCorridor,
		TunnelExit,
		Magic_Box,
		Collect,
		TunnelWall,
		TunnelEntrance2R,
		TunnelCorridor2R,
		TunnelExit2R,
		TunnelEntrance2L,
		TunnelCorridor2L,
		TunnelExit2L,
		ItemShield,
		ItemCoinMultiplyX2,
		ItemBillMultiply,
		ItemBooster,
		ItemMultiplyX5,
		ItemMultiplyX10,
		ItemCoinMultiplyX5,
		ItemCoinMultiplyX10,}

	// Use this for initialization
	protected void Start () {
		boxCol=GetComponent<BoxCollider>();
		meshCol=GetComponent<MeshCollider>();
		SetParticles();
		SetHasObstacleFall();
	}

	protected void SetParticles(){
		// includeInactive is true so systems switched off by HideObj are still found.
		particles=transform.GetComponentsInChildren<ParticleSystem>(true);
	}

	protected virtual void SetItemType(){
	}

	public virtual void ItemGet(Controller controller){
	}

	/// <summary>
	/// For unit vectors, a dot product above 0.9 means within about 26 degrees of right. A vector
	/// close to sideways passes neither test, and callers then fall through to their neither case.
	/// </summary>
	public bool LookRight(Vector3 fw,Vector3 right){
		return Vector3.Dot(fw,right)>0.9f;
	}

	public bool LookLeft(Vector3 fw,Vector3 right){
		return Vector3.Dot(fw,right)<-0.9f;
	}

	/// <summary>
	/// The box branch scales the local center by localScale only, ignoring rotation, so the result
	/// is an offset along the object's own axes.
	/// </summary>
	public Vector3 GetBoxCenter(){
		if(boxCol!=null){
			return new Vector3(boxCol.center.x*transform.localScale.x,
				boxCol.center.y*transform.localScale.y,
				boxCol.center.z*transform.localScale.z);
		}else if(meshCol!=null){
			// World-space bounds already hold the scale and the position, so the offset from the
			// pivot is taken as is.
			return meshCol.bounds.center-transform.position;
		}
		return Constants.VectorZero;
	}

	/// <summary>
	/// The box branch gives size along the object's own axes; the mesh branch gives world
	/// axis-aligned bounds. Zero before Start has cached a collider.
	/// </summary>
	public Vector3 GetBoxSize(){
		if(boxCol!=null){
			return new Vector3(boxCol.size.x*transform.localScale.x,
				boxCol.size.y*transform.localScale.y,
				boxCol.size.z*transform.localScale.z);
		}else if(meshCol!=null){
			return meshCol.bounds.size;
		}
		return Constants.VectorZero;
	}

	/// <summary>
	/// Unlike the box branches of the size and center queries, these use world-space bounds with no
	/// extra scaling.
	/// </summary>
	public Vector3 GetBoxMax(){
		if(boxCol!=null){
			return new Vector3(boxCol.bounds.max.x,
				boxCol.bounds.max.y,
				boxCol.bounds.max.z);
		}else if(meshCol!=null){
			return new Vector3(meshCol.bounds.max.x,
				meshCol.bounds.max.y,
				meshCol.bounds.max.z);
		}
		return Constants.VectorZero;
	}

	public Vector3 GetBoxMin(){
		if(boxCol!=null){
			return new Vector3(boxCol.bounds.min.x,
				boxCol.bounds.min.y,
				boxCol.bounds.min.z);
		}else if(meshCol!=null){
			return new Vector3(meshCol.bounds.min.x,
				meshCol.bounds.min.y,
				meshCol.bounds.min.z);
		}
		return Constants.VectorZero;
	}

	/// <summary>
	/// With useAbsorb set, nothing moves. Unparenting first makes localPosition the world position;
	/// for a booster, its wrapper parent is moved instead, leaving the item under it.
	/// </summary>
	protected virtual void HideObj(){
		if(!useAbsorb){
			if(!IsGenericBooster()){
				transform.parent=null;
				transform.localPosition=new Vector3(-100,-100,-100);
				foreach(ParticleSystem system in particles){
					system.gameObject.SetActive(false);
				}
			}else{
				transform.parent.parent=null;
				transform.parent.localPosition=new Vector3(-100,-100,-100);
			}
		}
	}

	bool IsGenericBooster(){
		// The Unity component converts to true when the parent has a Booster.
		return transform.parent!=null && transform.parent.GetComponent<Booster>();
	}

	/// <summary>
	/// Only direct children are scanned.
	/// </summary>
	public bool SetHasObstacleFall(){
		hasObstacleFall=false;
		foreach(Transform t in transform){
			if(t.GetComponent<ObstacleFall>()!=null){
				hasObstacleFall=true;
				return true;
			}
		}
		return false;
	}

	public bool HasObstacleFall(){
		return hasObstacleFall;
	}

	public virtual void Enable(){
		SetItemActive(true);
		// Particles are fetched here when Enable runs before Start.
		if(particles==null){
			SetParticles();
		}
		for(int i=0;i<particles.Length;i++){
			particles[i].gameObject.SetActive(true);
		}
		MaterialSelector materialSelector=GetComponent<MaterialSelector>();
		if(materialSelector!=null){
			materialSelector.SelectMaterial();
		}
	}

	public virtual void Disable(){
		SetItemActive(false);
	}

	public bool IsItemActive(){
		return itemActive;
	}
	public void SetItemActive(bool value){
		itemActive=value;
		gameObject.SetActive(value);
	}
}

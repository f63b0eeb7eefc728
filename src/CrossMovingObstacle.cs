/*
 * Drives a vehicle that crosses the road sideways along x on a crossroad Building, its parent.
 * Each Update, CrossMovingItem wraps it at local x limits and asks IsPositionToStop for the
 * distance to its stop line. It then halts at the line while a character is near the crossing, or
 * behind a same-direction vehicle; otherwise it brakes by lerping down from its last cruising
 * step, or cruises. The crossroad holds state shared by its vehicles: chosen stop indices,
 * per-direction stop-done flags, the vehicle registered to stop in each direction, and a crashed
 * flag. A collision or ItemGet halts the vehicle and marks the crossroad crashed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossMovingObstacle : ObstacleType {
	/// <summary>
	/// True while the vehicle is driving; ResetCrossMovingItem clears it and only
	/// UseCrossMovingItem sets it again.
	/// </summary>
	bool crossMovingItem=false;
	/// <summary>
	/// Set when the vehicle halted at a line or behind another vehicle, so the next moving frame
	/// decides whether to restart or stay halted.
	/// </summary>
	bool crossStopped=false;
	/// <summary>
	/// Parent Building, cached once in Start; every method here relies on it being set.
	/// </summary>
	Building crossRoad;
	/// <summary>
	/// Local x bounds past which a vehicle moving right or left is wrapped to the other end of the
	/// crossroad's line of vehicles.
	/// </summary>
	float crossRightLimit=8;
	float crossLeftLimit=-15;
	/// <summary>
	/// Last cruising step, used as the start of the braking lerp.
	/// </summary>
	Vector3 iniBrake=Constants.VectorZero;
	/// <summary>
	/// Distance to the line when braking began; zero means braking has not started.
	/// </summary>
	float iniBrakeDist=0;

	// Use this for initialization
	void Start () {
		base.Start();
		SetItemType();
		// The parent must carry a Building, or later calls on crossRoad throw.
		crossRoad=transform.parent.GetComponent<Building>();
	}

	/// <summary>
	/// Only an active, driving vehicle reacts. Obstacles hit directly, or through a parent tagged
	/// Item, halt it; a random-moving enemy does so only when its z minus the player's z is under
	/// distEnemyCrash, e.g. 12 against 15.
	/// </summary>
	void OnTriggerEnter(Collider collider){
		if(itemActive && crossMovingItem){
			if(collider.CompareTag("Item")){
				Item.TypeItem type=collider.transform.GetComponent<Item>().itemType;
				if(type==TypeItem.Obstacle
					|| type==TypeItem.Obstacle_Barricade
					|| type==TypeItem.Moving_Obstacle
					|| type==TypeItem.Cross_Moving_Obstacle
					|| type==TypeItem.Vertical_Obstacle
					|| type==TypeItem.TunnelWall){
					Controller controller=GameController.instance.GetPlayerController();
					if(collider.GetComponent<ControllerEnemyRandom>()==null
						|| collider.transform.position.z-controller.transform.position.z<distEnemyCrash){
						// Setting both stop-done flags sends every other driving vehicle on the
						// crossroad into the braking branch of CrossMovingItem while a character
						// is near; the crashed flag keeps halted vehicles from restarting.
						ResetCrossMovingItem();
						crossRoad.SetCrashed(true);
						crossRoad.SetStopRightDone(true);
						crossRoad.SetStopLeftDone(true);
					}
				}else if(type==TypeItem.Throw && Time.time-throwTime>1){
					collider.transform.GetComponent<Throw>().ThrowItem((collider.transform.position-transform.position).normalized,null);
				}
			}else if(collider.transform.parent!=null && collider.transform.parent.tag=="Item"){
				Item.TypeItem type=collider.transform.parent.GetComponent<Item>().itemType;
				if(type==TypeItem.Obstacle
					|| type==TypeItem.Obstacle_Barricade
					|| type==TypeItem.Moving_Obstacle
					|| type==TypeItem.Cross_Moving_Obstacle
					|| type==TypeItem.Vertical_Obstacle
					|| type==TypeItem.TunnelWall){
					Controller controller=GameController.instance.GetPlayerController();
					if(collider.GetComponent<ControllerEnemyRandom>()==null
						|| collider.transform.position.z-controller.transform.position.z<distEnemyCrash){
						ResetCrossMovingItem();
						crossRoad.SetCrashed(true);
						crossRoad.SetStopRightDone(true);
						crossRoad.SetStopLeftDone(true);
					}
				}else if(collider.tag=="Player" || (collider.tag=="Enemy" && collider.GetComponent<ControllerEnemyRandom>()!=null)){
					if(!collider.GetComponent<Rigidbody>().isKinematic){
						Controller controller=GameController.instance.GetPlayerController();
						if(collider.GetComponent<ControllerEnemyRandom>()==null
							|| collider.transform.position.z-controller.transform.position.z<distEnemyCrash){
							ResetCrossMovingItem();
							crossRoad.SetCrashed(true);
							crossRoad.SetStopRightDone(true);
							crossRoad.SetStopLeftDone(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same crash rule as the trigger, decided by the controller's exact type instead of a
	/// component lookup.
	/// </summary>
	public override void ItemGet(Controller controller){
		base.ItemGet(controller);
		Controller avatar=GameController.instance.GetPlayerController();
		if(controller.GetType()!=typeof(ControllerEnemyRandom)
			|| controller.transform.position.z-avatar.transform.position.z<distEnemyCrash){
			ResetCrossMovingItem();
			crossRoad.SetCrashed(true);
			crossRoad.SetStopRightDone(true);
			crossRoad.SetStopLeftDone(true);
		}
	}

	protected override void SetItemType(){
		itemType=TypeItem.Cross_Moving_Obstacle;
	}

	public override void Enable(){
		base.Enable();
		PatternSystem.instance.AddActiveObstacle(gameObject);
		// Enabling also starts the vehicle driving.
		UseCrossMovingItem();
	}

	void Update(){
		CrossMovingItem();
		ThrowingClon();
	}

	/// <summary>
	/// Clearing crossStopped means a fresh start never takes the restart path.
	/// </summary>
	public void UseCrossMovingItem(){
		StartAnimation();
		itemActive=true;
		crossMovingItem=true;
		crossStopped=false;
	}

	/// <summary>
	/// With crossMovingItem false, CrossMovingItem does nothing until UseCrossMovingItem runs
	/// again.
	/// </summary>
	void ResetCrossMovingItem(){
		crossMovingItem=false;
		StopAnimation();
		iniBrake=Constants.VectorZero;
		iniBrakeDist=0;
	}

	/// <summary>
	/// Resumes after a halt: asks the crossroad to ChooseStop again and clears the brake state,
	/// keeping crossMovingItem set.
	/// </summary>
	void RestartCrossMovingItem(){
		crossRoad.ChooseStop();
		StartAnimation();
		iniBrake=Constants.VectorZero;
		iniBrakeDist=0;
		crossStopped=false;
	}

	public override void Disable(){
		base.Disable();
		if(crossMovingItem){
			ResetCrossMovingItem();
		}
		PatternSystem.instance.RemoveActiveObstacle(gameObject);
	}

	/// <summary>
	/// Pausing only stops the animation and skips the frame, so the vehicle resumes afterwards;
	/// leaving play halts it through ResetCrossMovingItem.
	/// </summary>
	void CrossMovingItem(){
		if(itemActive && crossMovingItem){
			if(GameAttribute.gameAttribute.isPlaying){
				if(GameAttribute.gameAttribute.pause){
					StopAnimation();
					return;
				}
			}else{
				ResetCrossMovingItem();
				return;
			}
			if(CrossCarOutOfRight()){
				// A vehicle going right wraps behind the crossroad's leftmost vehicle, and one
				// going left behind its rightmost one, whichever way those go.
				transform.localPosition=new Vector3(GetCrossLeftPos(),transform.localPosition.y,transform.localPosition.z);
			}else if(CrossCarOutOfLeft()){
				transform.localPosition=new Vector3(GetCrossRightPos(),transform.localPosition.y,transform.localPosition.z);
			}
			// IsPositionToStop fills dist with the distance from the front to the line ahead: 0
			// when in position, 1000 when none lies ahead.
			float dist=0;
			bool isPositionToStop=IsPositionToStop(ref dist);
			// Returning here leaves iniBrake at the last cruising step, so a later brake starts
			// from that speed.
			if((GameController.instance.nearCrossStop
					&& CharacterNearCross(GameController.instance.nearCrossDistBefore,GameController.instance.nearCrossDistAfter)
				    && isPositionToStop)
				|| CrossItemNear()){
				StopAnimation();
				crossStopped=true;
				return;
			}else{
				if(crossStopped){
					// Once the crossroad has crashed, or the player has passed it in z, a halted
					// vehicle stays halted instead of restarting.
					if(crossRoad.GetCrashed() || crossRoad.transform.position.z<GameController.instance.GetPlayerController().transform.position.z){
						ResetCrossMovingItem();
						return;
					}else{
						RestartCrossMovingItem();
						// Recomputed because RestartCrossMovingItem may change the chosen stop.
						isPositionToStop=IsPositionToStop(ref dist);
					}
				}
				Vector3 move=Constants.VectorZero;
				// Braking starts 3 units before the line, or at once when this direction's stop is
				// already claimed.
				float distToBrake=3;
				if(GameController.instance.nearCrossStop
					&& CharacterNearCross(GameController.instance.nearCrossDistBefore,GameController.instance.nearCrossDistAfter)){
					if(dist<distToBrake
						|| ((LookRight(transform.forward,Vector3.right)	&& crossRoad.GetStopRightDone())
							|| (LookLeft(transform.forward,Vector3.right)	&& crossRoad.GetStopLeftDone()))){
						if(iniBrakeDist==0){
							iniBrakeDist=dist;
						}
						// iniBrakeDist stays zero when braking begins exactly on the line, where
						// the vehicle is already fully braked.
						float porc=iniBrakeDist!=0?(iniBrakeDist-dist)/iniBrakeDist:1;
						Vector3 fin=transform.forward*0.002f;
						// Fraction of the braking distance covered, clamped by Vector3.Lerp: with
						// iniBrakeDist 2.5 and dist 1, porc is 0.6, so the step is 40% of the
						// cruising step plus 60% of the 0.002 creep.
						move=Vector3.Lerp(iniBrake,fin,porc);
						// The first vehicle braking in each direction claims that direction's stop
						// and registers itself, so IsPositionToStop aims it at the chosen line
						// while the others stop at any line.
						if(LookRight(transform.forward,Vector3.right) && !crossRoad.GetStopRightDone()){
							crossRoad.SetStopRightDone(true);
							crossRoad.SetRightItemToStop(this);
						}else if(LookLeft(transform.forward,Vector3.right) && !crossRoad.GetStopLeftDone()){
							crossRoad.SetStopLeftDone(true);
							crossRoad.SetLeftItemToStop(this);
						}
						transform.Translate(move,Space.World);
						if(move.magnitude<0.001f){
							StopAnimation();
						}else{
							StartAnimation();
						}
						// Returning skips the cruising step, so iniBrake keeps the speed that
						// braking started from.
						return;
					}
				}
				// Cruising step per Update call, not scaled by frame time: speedMove 10 with a
				// total increase of 15 gives (10 + 1) × 0.02 = 0.22 units.
				move=transform.forward*(speedMove+(GameController.instance.GetSpeedTotalInc()/15))*0.02f;
				iniBrake=move;
				transform.Translate(move,Space.World);
				if(move.magnitude<0.001f){
					StopAnimation();
				}else{
					StartAnimation();
				}
			}
		}else if(crossMovingItem){
			ResetCrossMovingItem();
		}
	}

	/// <summary>
	/// Uses the parent's right axis and local x, unlike the stop logic, which uses world right and
	/// world x.
	/// </summary>
	bool CrossCarOutOfRight(){
		return LookRight(transform.forward,transform.parent.right) && transform.localPosition.x>crossRightLimit;
	}

	bool CrossCarOutOfLeft(){
		return LookLeft(transform.forward,transform.parent.right) && transform.localPosition.x<crossLeftLimit;
	}

	float GetCrossLeftPos(){
		// Only entries returned by crossRoad are considered. The direction tested is the
		// wrapping vehicle's own, so every vehicle counts. If none are returned, the result
		// comes from the sentinel 10000.
		Item[] crossItems=crossRoad.GetItems();
		float leftPos=10000;
		for(int i=0;i<crossItems.Length;i++){
			Item item=crossItems[i];
			if(LookRight(transform.forward,transform.parent.right)){
				if(item.transform.localPosition.x<leftPos){
					leftPos=item.transform.localPosition.x;
				}
			}
		}
		// Placed behind the leftmost vehicle by the vehicle's own length plus a 6-unit gap.
		return leftPos-GetCrossItemLong()-6;
	}

	/// <summary>
	/// Mirror of GetCrossLeftPos, placing the vehicle ahead of the rightmost one; with no vehicles
	/// returned, the sentinel -10000 is used.
	/// </summary>
	float GetCrossRightPos(){
		Item[] crossItems=crossRoad.GetItems();
		float rightPos=-10000;
		for(int i=0;i<crossItems.Length;i++){
			Item item=crossItems[i];
			if(LookLeft(transform.forward,transform.parent.right)){
				if(item.transform.localPosition.x>rightPos){
					rightPos=item.transform.localPosition.x;
				}
			}
		}
		return rightPos+GetCrossItemLong()+6;
	}

	/// <summary>
	/// Returns false without touching dist when stopping at crossings is off. cross is read as
	/// ordered borders, cross[0] leftmost and cross[3] rightmost. The stop index comes from
	/// crossRoad.GetStop(): stop[0] for right-facing vehicles, stop[1] for left-facing ones.
	/// </summary>
	bool IsPositionToStop(ref float dist){
		if(!GameController.Instance.nearCrossStop){
			return false;
		}

		Vector3 front=GetCrossItemFront();
		float itemLength=GetCrossItemLong();

		// Tolerance around a border within which the front counts as on the line.
		float porc=0.05f;
		float[] cross=GameController.Instance.GetCrossBorders();
		int order=-1;
		if(LookRight(transform.forward,Vector3.right)){
			order=crossRoad.GetStop().stop[0];
		}else if(LookLeft(transform.forward,Vector3.right)){
			order=crossRoad.GetStop().stop[1];
		}

		// Vehicles other than the two registered ones stop at whichever border they reach instead
		// of the chosen one. This holds once their direction's stop is claimed, or when the stop
		// index is out of range.
		if(!(this==crossRoad.GetRightItemToStop() || this==crossRoad.GetLeftItemToStop())){
			if((LookRight(transform.forward,Vector3.right) && crossRoad.GetStopRightDone()
				|| LookLeft(transform.forward,Vector3.right) && crossRoad.GetStopLeftDone())
				|| order<0 || order>=cross.Length){
				//not taking action
				bool nearPos=false;
				// A front within 0.05 of any of the four borders counts as in position. So does a
				// vehicle lying wholly left of cross[0] or wholly right of cross[3], whichever way
				// it faces.
				if(front.x>=cross[0]-porc && front.x<=cross[0]+porc
					|| front.x>=cross[1]-porc && front.x<=cross[1]+porc
					|| front.x>=cross[2]-porc && front.x<=cross[2]+porc
					|| front.x>=cross[3]-porc && front.x<=cross[3]+porc){
					nearPos=true;
				}else if((front.x<cross[0] && transform.position.x<cross[0])
					|| (front.x>cross[3] && transform.position.x>cross[3])){
					nearPos=true;
				}
				if(nearPos){
					dist=0;
					return true;
				}
				dist=1000;
				// Nearest border ahead of the front: a right-facing front at 2 with borders at 2.5
				// and 6 ahead gets 0.5.
				for(int i=0;i<cross.Length;i++){
					if(LookRight(transform.forward,Vector3.right) && cross[i]-front.x>0
						&& cross[i]-front.x<dist){
						dist=cross[i]-front.x;
					}else if(LookLeft(transform.forward,Vector3.right) && front.x-cross[i]>0
						&& front.x-cross[i]<dist){
						dist=front.x-cross[i];
					}
				}
				// Also capped by the distance from the pivot to the far border ahead.
				if(LookRight(transform.forward,Vector3.right)){
					if(cross[3]-transform.position.x>0){
						if(cross[3]-transform.position.x<dist){
							dist=cross[3]-transform.position.x;
						}
					}
				}else if(LookLeft(transform.forward,Vector3.right)){
					if(transform.position.x-cross[0]>0){
						if(transform.position.x-cross[0]<dist){
							dist=transform.position.x-cross[0];
						}
					}
				}
				return false;
			}
		}
		// On the chosen line, the pivot is snapped so the front sits exactly on it, using the same
		// length that GetCrossItemFront adds.
		if(front.x>=cross[order]-porc && front.x<=cross[order]+porc){
			//I'm in position, I'm going to center to better correct
			if(LookRight(transform.forward,Vector3.right)){
				transform.position=new Vector3(cross[order]-itemLength,transform.position.y,transform.position.z);
			}else if(LookLeft(transform.forward,Vector3.right)){
				transform.position=new Vector3(cross[order]+itemLength,transform.position.y,transform.position.z);
			}
			dist=0;
			return true;
		}
		// Stays 1000 when the chosen line is already behind the front, which keeps the vehicle
		// outside the 3-unit braking range.
		dist=1000;
		if(LookRight(transform.forward,Vector3.right) && cross[order]-front.x>0){
			dist=cross[order]-front.x;
		}else if(LookLeft(transform.forward,Vector3.right) && front.x-cross[order]>0){
			dist=front.x-cross[order];
		}
		return false;
	}

	/// <summary>
	/// Checks the player first, then the following enemy and the random enemies (only while
	/// running), then the XL random enemy. The first match wins, so only the first random enemy
	/// found near the crossing is handed this crossroad via SetCrossRoad.
	/// </summary>
	public bool CharacterNearCross(float beforeDistZ,float afterDistZ){
		Vector3 myMax=GetBoxMax();
		Vector3 myMin=GetBoxMin();
		//player
		if(CharacterNearCrossCondition(GameController.instance.GetPlayerController(),myMax,myMin,beforeDistZ,afterDistZ)){
			return true;
		}
		//Enemy follow
		if(GameController.instance.GetEnemyFollowController().IsRunning() && CharacterNearCrossCondition(GameController.instance.GetEnemyFollowController(),myMax,myMin,beforeDistZ,afterDistZ)){
			return true;
		}
		//Enemy random
		List<ControllerEnemyRandom> enemyRandomCtrls=GameController.instance.GetEnemyRandomController();
		for(int i=0;i<enemyRandomCtrls.Count;i++){
			if(enemyRandomCtrls[i].IsRunning() && CharacterNearCrossCondition(enemyRandomCtrls[i],myMax,myMin,beforeDistZ,afterDistZ)){
				enemyRandomCtrls[i].SetCrossRoad(crossRoad);
				return true;
			}
		}
		//Enemy random XL
		ControllerEnemyRandom xl=GameController.instance.GetEnemyRandomControllerXL();
		if(xl.IsRunning() && CharacterNearCrossCondition(xl,myMax,myMin,beforeDistZ,afterDistZ)){
			xl.SetCrossRoad(crossRoad);
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the character's z extent overlaps the crossing widened by beforeDistZ before and
	/// afterDistZ after: with the crossing at z 100 to 110 and distances 20 and 5, anything
	/// overlapping 80 to 115 counts.
	/// </summary>
	bool CharacterNearCrossCondition(Controller character,Vector3 myMax,Vector3 myMin,float beforeDistZ,float afterDistZ){
		Vector3 itemMax=character.GetBoxMax();
		Vector3 itemMin=character.GetBoxMin();
		if(itemMax.z>=crossRoad.GetCrossMin().z-beforeDistZ
			&& itemMin.z<=crossRoad.GetCrossMax().z+afterDistZ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only vehicles facing the same way count. The gap runs from this front to the other's pivot,
	/// and a gap under one lane width, e.g. 1.5 against 2.5, halts this vehicle.
	/// </summary>
	bool CrossItemNear(){
		Item[] allItems=crossRoad.GetItems();
		foreach(Item other in allItems){
			if(other!=this){
				if(LookRight(transform.forward,Vector3.right) && other.LookRight(other.transform.forward,Vector3.right)){
					float dist=other.transform.position.x-GetCrossItemFront().x;
					if(dist>0 && dist<GameController.instance.GetSizeLaneX()){
						return true;
					}
				}
				if(LookLeft(transform.forward,Vector3.right) && other.LookLeft(other.transform.forward,Vector3.right)){
					float dist=GetCrossItemFront().x-other.transform.position.x;
					if(dist>0 && dist<GameController.instance.GetSizeLaneX()){
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Pivot moved along x by GetCrossItemLong in the facing direction; unchanged for a vehicle
	/// facing neither way.
	/// </summary>
	public Vector3 GetCrossItemFront(){
		Vector3 front=transform.position;
		float itemLength=GetCrossItemLong();
		if(LookRight(transform.forward,Vector3.right)){
			front.x=transform.position.x+itemLength;
		}else if(LookLeft(transform.forward,Vector3.right)){
			front.x=transform.position.x-itemLength;
		}
		return front;
	}

	/// <summary>
	/// Distance from the pivot to the box front: collider length along the vehicle's own z plus the
	/// signed world-x offset from pivot to the box's rear. With length 4 and the rear 1.5 behind
	/// the pivot, the result is 2.5. Zero when facing neither way.
	/// </summary>
	public float GetCrossItemLong(){
		float itemLength=0;
		if(LookRight(transform.forward,Vector3.right)){
			itemLength=(GetBoxSize().z)+(GetBoxMin().x-transform.position.x);
		}else if(LookLeft(transform.forward,Vector3.right)){
			itemLength=(GetBoxSize().z)+(transform.position.x-GetBoxMax().x);
		}
		return itemLength;
	}

	/// <summary>
	/// Parks the vehicle at local (-100,-100,-100) but, unlike Item.HideObj, keeps its parent and
	/// leaves its particle systems alone.
	/// </summary>
	protected override void HideObj(){
		if(!useAbsorb){
			transform.localPosition=new Vector3(-100,-100,-100);
		}
	}
}

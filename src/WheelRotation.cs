/*
 * Spins this object around its local X axis while EnableRotation is on, stepping only every other
 * frame. A step runs only when no player exists, or when the object is within 25 units of the
 * player along z and inside the lanes widened by half a lane plus 3 units in x.
 */
using UnityEngine;

public class WheelRotation : MonoBehaviour {
	float t;
	float tSpeed = 0.07f;
	bool rotate;
	float updateCount = 0;
	float speedFactor = 1;

	void Update(){
		// updateCount alternates 1, 0, 1, 0, so the rotation step runs on every second frame.
		if(updateCount < 1){
			updateCount ++;
		}else{
			updateCount = 0;
		}
		if(updateCount < 1 && rotate){
			// && binds tighter than ||, so a missing player skips all the distance checks.
			if(GameController.instance.GetPlayerController() == null || Mathf.Abs(GameController.instance.GetPlayerController().transform.position.z - transform.position.z) < 25 && transform.position.x > GameController.instance.GetLeftLaneX() - (GameController.instance.GetSizeLaneX()/2) - 3 && transform.position.x < GameController.instance.GetRightLaneX() + (GameController.instance.GetSizeLaneX()/2) + 3){
				if(t < 1){
					// Example: speed 2 adds 0.14 per step, so t passes 1 after 8 steps and resets
					// to 0, one full turn.
					t += tSpeed*Mathf.Abs(speedFactor);
				}else{
					t = 0;
				}
				// A negative speed plays the same lerp backwards, turning the wheel the other way.
				if(speedFactor > 0){
					transform.localEulerAngles = Vector3.Lerp(Constants.VectorZero,new Vector3(360,0,0),t);	
				}else{
					transform.localEulerAngles = Vector3.Lerp(new Vector3(360,0,0),Constants.VectorZero,t);	
				}
			}		
		}
	}

	public void EnableRotation(float speed = 1){
		rotate = true;
		speedFactor = speed;
	}

	public void DisableRotation(){
		rotate = false;
	}

	public float GetSpeed(){
		return speedFactor;
	}
}

/*
 * Barricade obstacle whose Start sets its item type and whose Update calls the inherited
 * UpdateLights and ThrowingClon; enabling and disabling also add it to and remove it from
 * PatternSystem's active obstacles.
 */
using UnityEngine;

public class Barricade : ObstacleType {

	// Use this for initialization
	void Start () {
		base.Start();
		SetItemType();
	}
	
	protected override void SetItemType(){
		itemType=TypeItem.Obstacle_Barricade;
	}

	public override void Enable(){
		base.Enable();
		PatternSystem.instance.AddActiveObstacle(gameObject);
	}

	void Update(){
		UpdateLights();
		ThrowingClon();
	}

	public override void Disable(){
		base.Disable();
		PatternSystem.instance.RemoveActiveObstacle(gameObject);
	}
}

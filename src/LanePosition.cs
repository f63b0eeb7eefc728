/*
 * Defines the three lane positions as fixed shared instances and a lookup table of which lane a
 * left or right move leads to from each lane. Lanes are dictionary keys compared by reference,
 * since the class defines no equality of its own, so only the static instances work as lookup
 * keys. Callers get lanes through the static properties, read each lane's x offset and thresholds,
 * and call LaneOn to step between them.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanePosition {
	/// <summary>
	/// The side lanes sit laneSize units either side of the centre; only the middle lane carries
	/// non-zero thresholds.
	/// </summary>
	private static LanePosition left = new LanePosition(-1.8f, 0f, 0f);
	private static LanePosition right = new LanePosition(1.8f, 0f, 0f);
	private static LanePosition middle = new LanePosition(0f, 0.25f, 0.15f);
	private static float laneSize = 1.8f;
	/// <summary>
	/// Moving left from the left lane stays on it, and moving right goes to the middle; the
	/// right-lane table mirrors this.
	/// </summary>
	private static Dictionary<MovementDirection, LanePosition> availableLanesFromLeft = new Dictionary<MovementDirection, LanePosition> { { MovementDirection.Right, middle }, { MovementDirection.Left, left } };
	private static Dictionary<MovementDirection, LanePosition> availableLanesFromRight = new Dictionary<MovementDirection, LanePosition> { { MovementDirection.Right, right }, { MovementDirection.Left, middle } };
	private static Dictionary<MovementDirection, LanePosition> availableLanesFromMiddle = new Dictionary<MovementDirection, LanePosition> { { MovementDirection.Right, right }, { MovementDirection.Left, left } };
	/// <summary>
	/// Keyed by the shared instances, so LaneOn must be called on one of Left, Right or Middle.
	/// </summary>
	private static Dictionary<LanePosition, Dictionary<MovementDirection, LanePosition>> availableLanesFromCurrent = new Dictionary<LanePosition, Dictionary<MovementDirection, LanePosition>> { { middle, availableLanesFromMiddle }, { LanePosition.right, availableLanesFromRight }, { LanePosition.left, availableLanesFromLeft } };

	private float centralLanePosition;
	private float movementThreshold;
	private float rotationThreshold;
	
	private LanePosition(float centralLanePosition, float movementThreshold, float rotationThreshold) {
		this.centralLanePosition = centralLanePosition;
		this.movementThreshold = movementThreshold;
		this.rotationThreshold = rotationThreshold;
	}

	public static LanePosition Left {
		get {
			return(left);
		}
	}

	public static LanePosition Right {
		get {
			return(right);
		}
	}
	
	public static LanePosition Middle {
		get {
			return(middle);
		}
	}
	
	public static float LaneSize {
		get {
			return(laneSize);
		}
	}
	
	public float CentralLanePosition {
		get {
			return(centralLanePosition);
		}
	}	
	
	public float MovementThreshold {
		get {
			return(movementThreshold);
		}
	}
	
	public float RotationThreshold {
		get {
			return(rotationThreshold);
		}
	}
	
	/// <summary>
	/// Builds a fresh array of the three lanes on each call from the table's keys, so changing the
	/// returned array does not affect the table.
	/// </summary>
	public static LanePosition[] Lanes {
		get {
			LanePosition[] lanes = new LanePosition[availableLanesFromCurrent.Count];
			
			availableLanesFromCurrent.Keys.CopyTo(lanes, 0);
			return(lanes);
		}
	}

	/// <summary>
	/// A null direction means no move and returns the current lane; otherwise it goes through two
	/// lookups, e.g. Middle with Left gives Left, and Left with Left gives Left again.
	/// </summary>
	public LanePosition LaneOn(MovementDirection direction) {
		return(direction == null ? this : availableLanesFromCurrent[this][direction]);
	}
}

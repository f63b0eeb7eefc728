/*
 * Holds the two road sides as fixed instances pairing a position with an angle vector; the private
 * constructor makes Left and Right the only ones.
 */
using UnityEngine;

public class RoadSide
{
    /// <summary>
    /// Left sits at x -3, z 12 with angle (0, 180, 0) and right at x 3, z 16, so the sides differ
    /// in z as well as x.
    /// </summary>
    private static readonly RoadSide left = new RoadSide(new Vector3(-3f, 0f, 12f), new Vector3(0f, 180f, 0f));
    private static readonly RoadSide right = new RoadSide(new Vector3(3f, 0f, 16f), Constants.VectorZero);
    private static readonly RoadSide[] orderedSides = new RoadSide[]
{
        left,
        right
};

    private Vector3 sidePosition;
    private Vector3 sideAngle;

    private RoadSide(Vector3 sidePosition, Vector3 sideAngle)
    {
        this.sidePosition = sidePosition;
        this.sideAngle = sideAngle;
    }

    public static RoadSide Left
    {
        get
        {
            return left;
        }
    }

    public static RoadSide Right
    {
        get
        {
            return right;
        }
    }

    /// <summary>
    /// Returns the same array instance on every call, ordered left then right.
    /// </summary>
    public static RoadSide[] OrderedSides
    {
        get
        {
            return orderedSides;
        }
    }

    public Vector3 Position
    {
        get
        {
            return sidePosition;
        }
    }

    public Vector3 Angle
    {
        get
        {
            return sideAngle;
        }
    }
}

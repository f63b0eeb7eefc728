/*
 * Defines five fixed lane positions 0.9 apart across x from -1.8 to 1.8, all at y 0 and z 15, with
 * a list of all five from left to right and a list of the three lanes that sit 1.8 apart.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadLane
{
    private static readonly RoadLane left = new RoadLane(new Vector3(-1.8f, 0f, 15f));
    private static readonly RoadLane subLeft = new RoadLane(new Vector3(-0.9f, 0f, 15f));
    private static readonly RoadLane middle = new RoadLane(new Vector3(0f, 0f, 15f));
    private static readonly RoadLane subRight = new RoadLane(new Vector3(0.9f, 0f, 15f));
    private static readonly RoadLane right = new RoadLane(new Vector3(1.8f, 0f, 15f));

    /// <summary>
    /// Static fields initialise in text order, so the five lane fields must stay above these lists,
    /// or the lists would hold nulls.
    /// </summary>
    public static readonly List<RoadLane> OrderedPositions = new List<RoadLane>
    {
        Left, SubLeft, Middle, SubRight, Right
    };

    public static readonly List<RoadLane> CirculablePositions = new List<RoadLane>
    {
        Left, Middle, Right
    };

    public static RoadLane Left
    {
        get
        {
            return left;
        }
    }

    public static RoadLane SubLeft
    {
        get
        {
            return subLeft;
        }
    }

    public static RoadLane Middle
    {
        get
        {
            return middle;
        }
    }

    public static RoadLane SubRight
    {
        get
        {
            return subRight;
        }
    }

    public static RoadLane Right
    {
        get
        {
            return right;
        }
    }

    private Vector3 position;

    /// <summary>
    /// The constructor is public, so other positions can be built, but they appear in neither list.
    /// </summary>
    public RoadLane(Vector3 position)
    {
        this.position = position;
    }

    public Vector3 Position
    {
        get
        {
            return position;
        }
    }
}

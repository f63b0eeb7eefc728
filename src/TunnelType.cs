/*
 * Enumerates the nine tunnel pieces, each pairing a building part (entrance, corridor or exit)
 * with a lane layout (three lanes, two on the left, two on the right), as fixed instances from a
 * private constructor. GetTunnel finds the instance for a pair, CorridorWith narrows that to
 * corridors, and EqualsTo checks whether an Item.TypeItem is the item kind mapped to this
 * instance.
 */
using System.Collections.Generic;

public class TunnelType
{
    public static readonly TunnelType ThreeLanesEntrance = new TunnelType(BuildingType.Entrance, LaneType.ThreeLanes);
    public static readonly TunnelType TwoLanesLeftEntrance = new TunnelType(BuildingType.Entrance, LaneType.TwoLanesLeft);
    public static readonly TunnelType TwoLanesRightEntrance = new TunnelType(BuildingType.Entrance, LaneType.TwoLanesRight);

    public static readonly TunnelType ThreeLanesCorridor = new TunnelType(BuildingType.Corridor, LaneType.ThreeLanes);
    public static readonly TunnelType TwoLanesLeftCorridor = new TunnelType(BuildingType.Corridor, LaneType.TwoLanesLeft);
    public static readonly TunnelType TwoLanesRightCorridor = new TunnelType(BuildingType.Corridor, LaneType.TwoLanesRight);

    public static readonly TunnelType ThreeLanesExit = new TunnelType(BuildingType.Exit, LaneType.ThreeLanes);
    public static readonly TunnelType TwoLanesLeftExit = new TunnelType(BuildingType.Exit, LaneType.TwoLanesLeft);
    public static readonly TunnelType TwoLanesRightExit = new TunnelType(BuildingType.Exit, LaneType.TwoLanesRight);

    /// <summary>
    /// Static fields initialise in text order, so the nine instances must stay above this list and
    /// AllTypes, or the lists would hold nulls.
    /// </summary>
    private static readonly List<KeyValuePair<TunnelType, Item.TypeItem>> tunnelTypeRelations = new List<KeyValuePair<TunnelType, Item.TypeItem>>
    {
        new KeyValuePair<TunnelType, Item.TypeItem>(ThreeLanesEntrance, Item.TypeItem.TunnelEntrance),
        new KeyValuePair<TunnelType, Item.TypeItem>(TwoLanesLeftEntrance, Item.TypeItem.TunnelEntrance2L),
        new KeyValuePair<TunnelType, Item.TypeItem>(TwoLanesRightEntrance, Item.TypeItem.TunnelEntrance2R),
        new KeyValuePair<TunnelType, Item.TypeItem>(ThreeLanesCorridor, Item.TypeItem.TunnelCorridor),
        new KeyValuePair<TunnelType, Item.TypeItem>(TwoLanesLeftCorridor, Item.TypeItem.TunnelCorridor2L),
        new KeyValuePair<TunnelType, Item.TypeItem>(TwoLanesRightCorridor, Item.TypeItem.TunnelCorridor2R),
        new KeyValuePair<TunnelType, Item.TypeItem>(ThreeLanesExit, Item.TypeItem.TunnelExit),
        new KeyValuePair<TunnelType, Item.TypeItem>(TwoLanesLeftExit, Item.TypeItem.TunnelExit2L),
        new KeyValuePair<TunnelType, Item.TypeItem>(TwoLanesRightExit, Item.TypeItem.TunnelExit2R)
    };

    public static readonly List<TunnelType> AllTypes = new List<TunnelType>
    {
        ThreeLanesEntrance, TwoLanesLeftEntrance, TwoLanesRightEntrance,
        ThreeLanesCorridor, TwoLanesLeftCorridor, TwoLanesRightCorridor,
        ThreeLanesExit, TwoLanesLeftExit, TwoLanesRightExit
    };

    /// <summary>
    /// The three lane layouts in declaration order, independent of building part.
    /// </summary>
    public static readonly TunnelType.LaneType[] LaneTypes = new TunnelType.LaneType[]
    {
        TunnelType.LaneType.ThreeLanes,
        TunnelType.LaneType.TwoLanesLeft,
        TunnelType.LaneType.TwoLanesRight
    };

    private BuildingType building;
    private LaneType laneType;

    private TunnelType(BuildingType building, LaneType laneType)
    {
        this.building = building;
        this.laneType = laneType;
    }

    public enum BuildingType
    {
        Entrance,
        Corridor,
        Exit
    }

    public enum LaneType
    {
        ThreeLanes,
        TwoLanesLeft,
        TwoLanesRight
    }

    public static TunnelType GetTunnel(BuildingType buildingType, LaneType laneType)
    {
        // All nine combinations are in AllTypes, so a defined pair always finds an instance; Find
        // returns null only for an undefined enum value.
        return AllTypes.Find((TunnelType tunnelType) => tunnelType.building == buildingType && tunnelType.laneType == laneType);
    }

    public static TunnelType CorridorWith(TunnelType.LaneType laneType)
    {
        return GetTunnel(TunnelType.BuildingType.Corridor, laneType);
    }

    public bool EqualsTo(Item.TypeItem itemType)
    {
        // Key == this compares references, which matches because TunnelType defines no equality of
        // its own and only these nine instances exist; TwoLanesLeftExit, for example, finds its
        // pair and returns true only for TunnelExit2L.
        KeyValuePair<TunnelType, Item.TypeItem> tunnelTypeRelation = tunnelTypeRelations.
            Find((KeyValuePair<TunnelType, Item.TypeItem> relation) => relation.Key == this);
        // Every instance has an entry, so the default pair Find returns on no match never occurs
        // for them.
        return tunnelTypeRelation.Value == itemType;
    }

    public LaneType TypeOfLane
    {
        get
        {
            return laneType;
        }
    }

    public BuildingType TypeOfBuilding
    {
        get
        {
            return building;
        }
    }
}

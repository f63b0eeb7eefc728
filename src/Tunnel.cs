using UnityEngine;

// A tunnel piece (entrance, corridor or exit, for three lanes or two): a runner that reaches an
// entrance or corridor is told it is in the tunnel, one that reaches an exit that it is out.
public class Tunnel : Item
{
    public override void ItemGet(Controller controller)
    {
        bool exit = TunnelType.AllTypes.Exists((TunnelType t) => t.EqualsTo(itemType) && t.TypeOfBuilding == TunnelType.BuildingType.Exit);
        controller.SendMessage(exit ? "ExitTunnel" : "EnterTunnel", SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>
/// Two fixed instances, reached through Left and Right, stand for the two directions; the private
/// constructor allows no others.
/// </summary>
public class MovementDirection
{
    private static MovementDirection left = new MovementDirection();
    private static MovementDirection right = new MovementDirection();

    private MovementDirection()
    {
    }

    public static MovementDirection Left { get { return left; } }
    public static MovementDirection Right { get { return right; } }
}

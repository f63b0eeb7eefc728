/*
 * Two audio categories: music and gameplay sound.
 */
namespace Audio
{
    public enum Type
    {
        Music,
        Gameplay
    }
}

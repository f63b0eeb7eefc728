/*
 * Declares a parameterless void delegate for timer time-out callbacks.
 */
namespace AlleTro.Timer
{
    public delegate void TimeOutEventHandler();
}

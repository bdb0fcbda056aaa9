/*
 * Tells ordinary log entries apart from errors within a Message.
 */
namespace Solvelin.LogManager.WebIO
{
    public enum MessageType
    {
        Message = 0,
        Error = 1,
    }
}

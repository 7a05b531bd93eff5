/*
 * Receives text messages, either plain or tagged with a MessageType severity.
 */
namespace ET9300Utilities.ApplicationHandler
{
    public interface ILogger
    {
        void NewMessage(string text);

        void NewMessage(MessageType type, string text);
    }
}

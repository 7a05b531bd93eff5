namespace ET9300Utilities.ApplicationHandler
{
    /// <param name="type"></param>
    /// <param name="text"></param>
    public delegate void NewParsingMessageHandler(MessageType type, string text);
}

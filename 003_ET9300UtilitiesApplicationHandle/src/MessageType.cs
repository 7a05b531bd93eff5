namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Severity of a message
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Severity rises with the value, from Info 0 to Error 2.
        /// </summary>
        Info = 0,
        Warning,
        Error
    }
}

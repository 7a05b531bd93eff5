namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Severity of a message
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Severity rises with the value, from None -1 (a plain line) to Critical 3.
        /// </summary>
        None = -1,
        Info = 0,
        Warning,
        Error,
        Critical
    }
}

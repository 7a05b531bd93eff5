namespace ET9300Utilities.ApplicationHandler
{
    /// <param name="ei"></param>
    public delegate void EntryAddedHandler(EntryInfo ei);
}

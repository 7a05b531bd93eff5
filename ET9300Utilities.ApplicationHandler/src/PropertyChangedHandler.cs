namespace ET9300Utilities.ApplicationHandler
{
    /// <param name="propName"></param>
    public delegate void PropertyChangedHandler(string propName);
}

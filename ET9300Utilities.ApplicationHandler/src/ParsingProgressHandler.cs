namespace ET9300Utilities.ApplicationHandler
{
    /// <param name="cur"></param>
    /// <param name="max"></param>
    /// <param name="text"></param>
    public delegate void ParsingProgressHandler(int cur, int max, string text);
}

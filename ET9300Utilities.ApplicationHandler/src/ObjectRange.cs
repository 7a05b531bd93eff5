namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// An object index range read from a profile headline, e.g. "0x6000 - 0x6FFF Inputs".
    /// </summary>
    public class ObjectRange
    {
        public string Name { get; set; }

        public string IndexString { get; set; }

        public int Start { get; set; }

        public int Stop { get; set; }

        /// <summary>
        /// Index increment per module; -1 when not set.
        /// </summary>
        public int IndexIncr { get; set; }
    }
}

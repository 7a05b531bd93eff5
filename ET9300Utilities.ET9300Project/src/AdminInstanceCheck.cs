namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// Base class of the code generator.
    /// </summary>
    public class AdminInstanceCheck
    {
        /// <summary>
        /// Creates a new Admin Instance Check object.
        /// </summary>
        public AdminInstanceCheck()
        {
        }
        
    }
}

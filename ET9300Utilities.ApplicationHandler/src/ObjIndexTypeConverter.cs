using System.ComponentModel;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Type converter named by the Index property of an object.
    /// </summary>
    internal class ObjIndexTypeConverter : TypeConverter
    {
    }
}

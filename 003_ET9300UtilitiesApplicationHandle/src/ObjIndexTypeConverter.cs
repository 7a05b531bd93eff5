using System;
using System.ComponentModel;
using System.Globalization;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Shows an object index as hex ("0x1000") and reads it back from hex or decimal text.
    /// </summary>
    internal class ObjIndexTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    return UInt16.Parse(text.Substring(2), NumberStyles.AllowHexSpecifier);
                }
                return UInt16.Parse(text);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ushort)
            {
                return "0x" + ((ushort)value).ToString("X4");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// Resolves a value that names another setting. A value that is exactly the name of a setting,
    /// for example "DEF_MBX_SIZE", gives that setting's current value; any other value is returned
    /// as it is. For ESI text the C hex prefix "0x" becomes "#x", so "0xE0000002" gives
    /// "#xE0000002".
    /// </summary>
    internal static class ValueExpression
    {
        internal static string GetValue(string value, SlaveSettingCollection settings, bool bEsiFormat)
        {
            return GetValue(value, settings.DefineCollection, bEsiFormat);
        }

        internal static string GetValue(string value, DefineCollection defines, bool bEsiFormat)
        {
            string result = value;
            if (defines.Contains(value.Trim()))
            {
                result = defines[value.Trim()].Value;
            }

            if (bEsiFormat && result.StartsWith("0x"))
            {
                result = "#x" + result.Substring(2);
            }
            return result;
        }
    }
}

/*
 * Holds one profile's settings, read from the key/value rows at the top of its table slice. In
 * those rows, column 0 names the setting, column 1 holds its value and column 2 holds an optional
 * name. The constructor scans rows until the first headline, passes that headline to the table's
 * HeaderColumns and stops. A value that fails to parse throws an Exception quoting it.
 * ObjectRangeCollection later reads Table, PdoIndexIncrement and IndexIncrement from this object.
 */
using System;
using System.Data;

namespace ET9300Utilities.ApplicationHandler
{
    public class ProfileRange
    {
        private string _Name;
        private UInt16 _DeviceProfile;
        private UInt16 _ModuleProfile;
        private UInt16 _SubModuleProfile;
        private UInt16 _TestFileId;
        /// <summary>
        /// Defaults to new Version(), i.e. 0.0, when no version row is present.
        /// </summary>
        private Version _Version;
        private string _ReferenceOD;
        /// <summary>
        /// Both increments default to 0 when no row sets them, and ObjectRangeCollection then uses
        /// that 0 as the range increment.
        /// </summary>
        private UInt16 _PdoIndexIncrement;
        private UInt16 _IndexIncrement;
        private DataTable _Table;

        public string Name{ get { return _Name;} }
        public UInt16 DeviceProfile { get { return _DeviceProfile; } }
        public UInt16 ModuleProfile { get { return _ModuleProfile; } }
        public UInt16 SubModuleProfile { get { return _SubModuleProfile; } }
        public UInt16 TestFileId { get { return _TestFileId; } }
        public Version Version { get { return _Version; } }
        public string ReferenceOD { get { return _ReferenceOD; } }
        public UInt16 PdoIndexIncrement { get { return _PdoIndexIncrement; } }
        public UInt16 IndexIncrement { get { return _IndexIncrement; } }
        /// <summary>
        /// Device 5001, module 0 and sub-module 0 give "5001.0.0"; ToString appends Name when one
        /// is set.
        /// </summary>
        public string ProfileIdString
        {
            get
            {
                return string.Format("{0}.{1}.{2}",this.DeviceProfile, this.ModuleProfile, this.SubModuleProfile);
            }
        }
        public DataTable Table { get { return _Table; } }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
                return string.Format("{0}", ProfileIdString);
            return string.Format("{0} {1}", ProfileIdString, Name);
        }


        public ProfileRange(DataTable dt)
        {
            _Table = dt;
            _DeviceProfile = 0;
            _ModuleProfile = 0;
            _SubModuleProfile = 0;
            _Name = string.Empty;
            _TestFileId = 0;
            _Version = new Version();
            _ReferenceOD = string.Empty;
            _PdoIndexIncrement = 0;
            _IndexIncrement = 0;

            UInt16 tmpUint16;
            // Settings are matched by prefix and may appear in any order, with later rows
            // overwriting earlier values. The "IndexIncrement" prefix does not match a
            // "PdoIndexIncrement" row, so those two keys stay apart.
            for (int cnt = 0; cnt < _Table.RowCount; cnt++)
            {
                if (_Table[cnt].IsHeadline)
                {
                    // Headlines are immediately evaluated
                    _Table.HeaderColumns.Update(_Table[cnt]);
                    // Rows after the first headline are never read as settings.
                    break;
                }
                else if (dt[cnt][0].StartsWith("Device Profile"))
                {
                    if (DataTable.TryToConvertStringToUint16(dt[cnt][1], out tmpUint16))
                    {
                        _DeviceProfile = tmpUint16;
                    }
                    else
                    {
                        throw new Exception("Failed to parse the 'Device Profile' : " + dt[cnt][1]);
                    }
                    // The device row supplies the name only while none is set. A non-zero module
                    // or sub-module row with a name always overwrites it, so the last such row
                    // wins.
                    if (string.IsNullOrEmpty(_Name))
                        _Name = dt[cnt][2];
                }
                else if (dt[cnt][0].StartsWith("Module Profile") || dt[cnt][0].StartsWith("Modul Profile"))
                {
                    if (DataTable.TryToConvertStringToUint16(dt[cnt][1], out tmpUint16))
                    {
                        _ModuleProfile = tmpUint16;
                    }
                    else if (dt[cnt][1] == "xxx")
                    {
                        // "xxx" counts as module profile 0, so that row never renames the profile.
                        _ModuleProfile = 0;
                    }
                    else
                    {
                        throw new Exception("Failed to parse the 'Module Profile' : " + dt[cnt][1]);
                    }
                    if ((_ModuleProfile != 0) && (!string.IsNullOrEmpty(dt[cnt][2])))
                        _Name = dt[cnt][2];
                }
                else if (dt[cnt][0].StartsWith("Sub Module Profile") || dt[cnt][0].StartsWith("Sub Modul Profile"))
                {
                    if (DataTable.TryToConvertStringToUint16(dt[cnt][1], out tmpUint16))
                    {
                        _SubModuleProfile = tmpUint16;
                    }
                    else
                    {
                        throw new Exception("Failed to parse the 'Sub Module Profile' : " + dt[cnt][1]);
                    }
                    if ((_SubModuleProfile != 0) && (!string.IsNullOrEmpty(dt[cnt][2])))
                        _Name = dt[cnt][2];
                }
                else if (dt[cnt][0].StartsWith("OD_Reference"))
                {
                    _ReferenceOD = dt[cnt][1];
                }
                else if (dt[cnt][0].StartsWith("Test File ID"))
                {
                    // An empty Test File ID or version value is skipped and the default is kept,
                    // while a non-empty value that fails to parse throws.
                    if (!string.IsNullOrEmpty(dt[cnt][1]))
                    {
                        if (DataTable.TryToConvertStringToUint16(dt[cnt][1], out tmpUint16))
                        {
                            _TestFileId = tmpUint16;
                        }
                        else
                        {
                            throw new Exception("Failed to parse the 'Test File ID' : " + dt[cnt][1]);
                        }
                    }
                }
                else if (dt[cnt][0].StartsWith("Version") || dt[cnt][0].StartsWith("File Version"))
                {
                    if (!string.IsNullOrEmpty(dt[cnt][1]))
                    {
                        Version tmpVer = new Version();
                        if (Version.TryParse(dt[cnt][1], out tmpVer))
                        {
                            _Version = tmpVer;
                        }
                        else
                        {
                            throw new Exception("Failed to parse the '(file) version' : " + dt[cnt][1]);
                        }
                    }
                }
                else if (dt[cnt][0].StartsWith("IndexIncrement"))
                {
                    if (DataTable.TryToConvertStringToUint16(dt[cnt][1], out tmpUint16))
                    {
                        _IndexIncrement = tmpUint16;
                    }
                    else
                    {
                        throw new Exception("Failed to parse the 'Index Increment' : " + dt[cnt][1]);
                    }
                }
                else if (dt[cnt][0].StartsWith("PdoIndexIncrement"))
                {
                    if (DataTable.TryToConvertStringToUint16(dt[cnt][1], out tmpUint16))
                    {
                        _PdoIndexIncrement = tmpUint16;
                    }
                    else
                    {
                        throw new Exception("Failed to parse the 'Pdo Index Increment' : " + dt[cnt][1]);
                    }
                }
            }
        }
    }
}

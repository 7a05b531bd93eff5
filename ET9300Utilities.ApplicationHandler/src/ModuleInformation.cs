/*
 * Builds read-only identification values for a module from a file name and a ProfileRange. The
 * constructor does all the work: regular expressions take a device profile number and a spec
 * version from the file name, then the sub-profile's nonzero numbers supply or override the
 * module, sub-module and device profile numbers. A compact module profile name is then derived
 * from the sub-profile name, using the module number found earlier. Values are fixed once
 * construction ends, since no property has a setter.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;


namespace ET9300Utilities.ApplicationHandler
{
    public class ModuleInformation
    {
        #region Properties
        public string SpecVersion
        {
            get
            {
                return _SpecVersion;
            }
        }
        private string _SpecVersion = string.Empty;

        public string FileVersion
        {

            get
            {
                return _FileVersion;
            }
        }
        private string _FileVersion = string.Empty;

        public string ModuleProfileName
        {
            get
            {
                return _ModuleProfileName;
            }
        }
        private string _ModuleProfileName = string.Empty;

        public string ProfileAbreviation
        {
            get
            {
                return _ProfileAbreviation;
            }
        }
        private string _ProfileAbreviation = string.Empty;

        public string DeviceProfileNumber
        {
            get
            {
                return _DeviceProfileNumber;
            }
        }
        private string _DeviceProfileNumber = string.Empty;

        public string ModuleProfileNumber
        {
            get
            {
                return _ModuleProfileNumber;
            }
        }
        private string _ModuleProfileNumber = string.Empty;

        public string SubModuleProfileNumber
        {
            get
            {
                return _SubModuleProfileNumber;

            }
        }
        private string _SubModuleProfileNumber = string.Empty;
        #endregion
        #region Constructor
        public ModuleInformation(string file, ProfileRange SubProfile)
        {
            //  Extract Device Profile number from file
            Match m = Regex.Match(file, @"ETG(?<Profile>[0-9]+)_.*");
            // The pattern is not anchored, so "ETG" may appear anywhere; for "ETG5001_Drive.xml"
            // the greedy digit run gives "5001".
            if (m.Success)
            {
                _DeviceProfileNumber = m.Groups["Profile"].Value;
            }

            //  Get Spec Version from file
            m = Regex.Match(file, @"V(?<version>[0-9i]+)_");
            // Matching is case-sensitive and takes the first "V" followed by digits or "i" and an
            // underscore.
            if (m.Success)
            {
                string version = m.Groups["version"].Value;
                if (!string.IsNullOrEmpty(version))
                {
                    // Each "i" stands for a dot, so "V1i0i2_" yields "1.0.2".
                    version = version.Replace("i", ".");
                    _SpecVersion = version;
                }
            }
            //  Extract Module Profile and Sub profile from SubProfile info
            if (SubProfile.ModuleProfile != 0)
            {
                _ModuleProfileNumber = SubProfile.ModuleProfile.ToString();
            }
            else
            {
                //  See if Module name contains profile number
                m = Regex.Match(SubProfile.Name, @"(?<ModuleProfile>[0-9]{4})");
                // Takes the first run of four digits, so "Axis 12345" yields "1234".
                if (m.Success)
                {
                    _ModuleProfileNumber = m.Groups["ModuleProfile"].Value;
                }
            }
            // A zero sub-module profile counts as unset and leaves the number empty.
            if (SubProfile.SubModuleProfile != 0)
            {
                _SubModuleProfileNumber = SubProfile.SubModuleProfile.ToString();
            }
            else
            {
                _SubModuleProfileNumber = string.Empty;
            }

            // The sub-profile's device profile replaces a number taken from the file name above
            // when it is set.
            if (SubProfile.DeviceProfile != 0)
            {
                _DeviceProfileNumber = SubProfile.DeviceProfile.ToString();
            }
            int index = SubProfile.Name.IndexOf("(");
            _ModuleProfileName = "NotSpecified";

            // A "(" at position zero is treated like no parenthesis, so only text before a later
            // "(" is kept: "Servo Drive (5001)" gives "Servo Drive".
            if (index > 0)
            {
                _ModuleProfileName = SubProfile.Name.Substring(0, index).Trim();
            }
            else if (string.IsNullOrEmpty(ModuleProfileNumber))
            {
                _ModuleProfileName = SubProfile.Name.Trim();
            }
            else
            {
                // Removes the module number from the name, so "1234 Axis" with number "1234" gives
                // "Axis".
                _ModuleProfileName = SubProfile.Name.Replace(ModuleProfileNumber, "").Trim();
            }
            // Colons become hyphens and all spaces are dropped, so "Servo Drive: A" becomes
            // "ServoDrive-A".
            _ModuleProfileName = ModuleProfileName.Replace(":", "-").Replace(" ", "");

        }
        #endregion
    }
}

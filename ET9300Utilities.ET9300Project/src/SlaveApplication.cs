using System.Collections.ObjectModel;
using System.Xml;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// A user application of the project: its name and object dictionary. Its sources are
    /// "&lt;Name&gt;.c" and "&lt;Name&gt;.h", its object header "&lt;Name&gt;Objects.h".
    /// </summary>
    public class SlaveApplication
    {
        private string _ApplicationName;
        private ObjectInfoCollection _ObjectDictionary;

        public string ApplicationName
        {
            get { return _ApplicationName; }
        }

        public ObjectInfoCollection ObjectDictionary
        {
            get { return _ObjectDictionary; }
        }

        /// <summary>
        /// Base name of the application .c and .h files.
        /// </summary>
        public string ApplicationFileName
        {
            get { return _ApplicationName; }
        }

        /// <summary>
        /// Base name of the object dictionary header.
        /// </summary>
        public string ApplicationOdFileName
        {
            get { return _ApplicationName + "Objects"; }
        }

        public SlaveApplication(string name, ObjectInfoCollection od)
        {
            _ApplicationName = name;
            _ObjectDictionary = od;
        }

        /// <summary>
        /// Writes the "Application" element the project reads: the name, the profile attributes and
        /// the object dictionary as an ESI dictionary in "Dict". Needs a ConfigXmlDoc owner,
        /// otherwise false is returned.
        /// </summary>
        internal bool CreateXmlElemet(XmlNode xDocNode)
        {
            ConfigXmlDoc xDoc;
            if (xDocNode.OwnerDocument is ConfigXmlDoc)
            {
                xDoc = (ConfigXmlDoc)xDocNode.OwnerDocument;
            }
            else
            {
                return false;
            }

            XmlElement appNode = xDoc.CreateElement("Application");
            appNode.SetAttribute("Name", _ApplicationName);
            appNode.SetAttribute("DeviceProfile", _ObjectDictionary.DeviceProfile.ToString());
            appNode.SetAttribute("ModuleProfile", _ObjectDictionary.ModuleProfile.ToString());
            appNode.SetAttribute("ObjectIndexIncrement", _ObjectDictionary.ObjectIndexIncrement.ToString());
            appNode.SetAttribute("PdoMappingObjectIndexIncrement", _ObjectDictionary.PdoMappingObjectIndexIncrement.ToString());
            XmlElement dictNode = xDoc.CreateElement("Dict");
            dictNode.AppendChild(xDoc.ImportNode(EsiFileHandler.CreateOfflineDictionary(_ObjectDictionary, false, false), true));
            appNode.AppendChild(dictNode);
            xDocNode.AppendChild(appNode);
            return true;
        }
    }

    /// <summary>
    /// The applications of a project, keyed by name.
    /// </summary>
    public class SlaveApplicationCollection : KeyedCollection<string, SlaveApplication>
    {
        protected override string GetKeyForItem(SlaveApplication item)
        {
            return item.ApplicationName;
        }
    }
}

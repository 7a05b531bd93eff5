/*
 * Reads migration steps from a Migrations XML node and writes them back. Each SettingMigration
 * holds one step: the From and To versions, a reference to its Settings child node, two
 * interface-change flags and an optional info text. The constructor reads these, and
 * CreateXmlElemet writes the same shape into a ConfigXmlDoc. SettingMigrationCollection builds one
 * SettingMigration per child of the Migrations node and reports the To that sorts last as
 * TargetVersion. It also checks whether a chain of steps leads from one version to another.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;

namespace ET9300Utilities.ET9300Project
{
    internal class SettingMigration : AdminInstanceCheck
    {
        private string _From;
        private string _To;
        /// <summary>
        /// Holds a reference to the source document's Settings element, not a copy; CreateXmlElemet
        /// copies its inner XML when writing.
        /// </summary>
        private XmlNode _SettingsNode;
        private bool _HwInterfaceChanged;
        private bool _ApplInterfaceChanged;
        /// <summary>
        /// Stays null when the Migration node has no text child; when there are several, the last
        /// text child wins.
        /// </summary>
        private string _InfoText;

        internal string From { get { return _From; } }
        internal string To { get { return _To; } }
        internal XmlNode SettingsNode { get { return _SettingsNode; } }
        internal bool HwInterfaceChanged { get { return _HwInterfaceChanged; } }
        internal bool ApplInterfaceChanged { get { return _ApplInterfaceChanged; } }
        internal string InfoText { get { return _InfoText; } }

        internal SettingMigration(XmlNode xnode)
        {
            // These defaults remain when the node is not named Migration, so callers see empty
            // From and To rather than null.
            _From = string.Empty;
            _To = string.Empty;
            _SettingsNode = null;
            _HwInterfaceChanged = false;
            _ApplInterfaceChanged = false;
            if (xnode.Name.Equals("Migration"))
            {
                try
                {
                    if (xnode.Attributes != null)
                    {
                        XmlAttribute xatt = xnode.Attributes["From"];
                        if (xatt != null)
                        {
                            _From = xatt.Value;
                        }
                        xatt = xnode.Attributes["To"];
                        if (xatt != null)
                        {
                            _To = xatt.Value;
                        }
                    }
                    if (xnode.HasChildNodes)
                    {
                        foreach (XmlNode xsubNode in xnode.ChildNodes)
                        {
                            if (xsubNode.Name.Equals("Settings"))
                            {
                                _SettingsNode = xsubNode;
                            }
                            else if (xsubNode.Name.Equals("InterfaceChanges"))
                            {
                                if (xsubNode.Attributes != null)
                                {
                                    // Reset for each InterfaceChanges element, so only the last
                                    // such element counts if there are several.
                                    _HwInterfaceChanged = false;
                                    _ApplInterfaceChanged = false;
                                    string sAttValue = string.Empty;
                                    for (int i = 0; i < xsubNode.Attributes.Count; i++)
                                    {
                                        sAttValue = xsubNode.Attributes[i].Value;
                                        // The value is compared upper-cased, so "true", "True" and
                                        // "TRUE" all set the flag; any other value or a missing
                                        // attribute leaves it false.
                                        if (xsubNode.Attributes[i].Name.Equals("HwInterface") && sAttValue.ToUpper().Equals("TRUE"))
                                        {
                                            _HwInterfaceChanged = true;
                                        }
                                        else if (xsubNode.Attributes[i].Name.Equals("ApplInterface") && sAttValue.ToUpper().Equals("TRUE"))
                                        {
                                            _ApplInterfaceChanged = true;
                                        }
                                    }
                                }
                            }
                            else if (xsubNode.NodeType == XmlNodeType.Text)
                            {
                                _InfoText = xsubNode.InnerText;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, which leaves whatever fields were read
                    // before the failure.
                    OnDumpToLogStream(LogLevel.Error, "Failed to create Setting Migration Instance " + ex.Message);
                }
            }
        }
        internal bool CreateXmlElemet(XmlNode xDocNode)
        {
            ConfigXmlDoc xDoc;
            // Only nodes owned by a ConfigXmlDoc are accepted; for any other owner nothing is
            // written and false is returned.
            if (xDocNode.OwnerDocument is ConfigXmlDoc)
            {
                xDoc = (ConfigXmlDoc)xDocNode.OwnerDocument;
            }
            else
            {
                return false;
            }
            XmlNode migNode = xDoc.CreateNode(XmlNodeType.Element, "Migration", null);
            XmlAttribute xatt = xDoc.CreateAttribute("From");
            xatt.Value = From.Trim();
            migNode.Attributes.Append(xatt);
            xatt = xDoc.CreateAttribute("To");
            xatt.Value = To;
            migNode.Attributes.Append(xatt);
            XmlNode subNode = xDoc.CreateNode(XmlNodeType.Element, "InterfaceChanges", null);
            xatt = xDoc.CreateAttribute("HwInterface");
            // bool.ToString gives "True" or "False", which the constructor's upper-cased
            // comparison reads back as the same flag.
            xatt.Value = _HwInterfaceChanged.ToString();
            subNode.Attributes.Append(xatt);
            xatt = xDoc.CreateAttribute("ApplInterface");
            xatt.Value = _ApplInterfaceChanged.ToString();
            subNode.Attributes.Append(xatt);
            migNode.AppendChild(subNode);
            if (SettingsNode != null)
            {
                subNode = xDoc.CreateNode(XmlNodeType.Element, "Settings", null);
                // Copying InnerXml re-parses the stored settings into this document, so a Settings
                // node taken from another document can be written here.
                subNode.InnerXml = SettingsNode.InnerXml;
                migNode.AppendChild(subNode);
            }
            if (!string.IsNullOrEmpty(InfoText))
            {
                subNode = xDoc.CreateNode(XmlNodeType.Text, "Text", null);
                subNode.Value = InfoText;
                migNode.AppendChild(subNode);
            }
            xDocNode.AppendChild(migNode);
            return true;
        }
        /// <summary>
        /// Dump all information into the logger
        /// </summary>
        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }
    }

    internal class SettingMigrationCollection : Collection<SettingMigration>
    {
        /// <summary>
        /// Values are compared with string.CompareTo, so the result is the To that sorts last as
        /// text, e.g. "5.12" over "5.11"; an empty collection yields an empty string.
        /// </summary>
        public string TargetVersion
        {
            get
            {
                string Vers = string.Empty;
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Vers.CompareTo(Items[i].To) < 0)
                    {
                        Vers = Items[i].To;
                    }
                }
                return Vers;
            }
        }
        internal SettingMigrationCollection(XmlNode xnode)
        {
            Items.Clear();
            if (xnode.Name.Equals("Migrations"))
            {
                // Every child node becomes an entry, so children not named Migration give entries
                // with empty From and To. A node not named Migrations leaves the collection empty.
                foreach (XmlNode item in xnode.ChildNodes)
                {
                    Add(new SettingMigration(item));
                }
            }
        }
        /// <summary>
        /// Raised only on clearing and removal; InsertItem and SetItem are not overridden, so
        /// adding items does not raise it.
        /// </summary>
        private event EventHandler ItemsChanged;
        internal virtual void OnItemsChanged()
        {
            if (ItemsChanged != null)
            {
                ItemsChanged(this, EventArgs.Empty);
            }
        }
        protected override void ClearItems()
        {
            base.ClearItems();
            OnItemsChanged();
        }
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnItemsChanged();
        }
        /// <summary>
        /// Follows the chain of steps from 'from' until it reaches 'to', one step per pass as the
        /// migration applies them. With steps 1.0-&gt;1.1 and 1.1-&gt;1.2, the first pass moves 1.0
        /// to 1.1 and the second to 1.2. The pass limit of 30 makes cyclic chains such as A-&gt;B,
        /// B-&gt;A stop.
        /// </summary>
        internal bool IsMigrationDefined(string from, string to)
        {
            int stepsLeft = 30;
            string actFrom = from;
            bool bFound = false;
            do
            {
                bFound = false;
                // A from equal to to counts as defined without any step.
                if (actFrom.Equals(to))
                {
                    return true;
                }
                for (int i = 0; i < Items.Count; i++)
                {
                    // The first item whose From matches wins, so item order decides between
                    // alternative steps; matching is exact and case-sensitive.
                    if (actFrom.Equals(Items[i].From))
                    {
                        actFrom = Items[i].To;
                        bFound = true;
                        break;
                    }
                }
                stepsLeft--;
            } while (bFound && stepsLeft > 0);
            // Reached when no step continues the chain or the pass limit ran out; in the second
            // case the last step taken may still have landed on to.
            if (actFrom.Equals(to))
            {
                return true;
            }
            return false;
        }
    }
}

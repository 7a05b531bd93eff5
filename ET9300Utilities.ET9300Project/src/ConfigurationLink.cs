/*
 * Holds one vendor/configuration pair read from the attributes of an XML Vendor element and one of
 * its Config children, plus a keyed collection of such pairs. The collection's XML constructor
 * reads every Vendor/Config pair below a node, and CreateConfigLinksNode writes the collection
 * back as a ConfigurationLinks element in the same attribute layout, with VendorID in the "#x" hex
 * form the constructor parses. Items are keyed by VendorName and CfgName joined with "__".
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;


namespace ET9300Utilities.ET9300Project
{
    public class ConfigurationLink 
    {
        #region membervariables
		private string _VendorName;
        /// <summary>
        /// Stays 0 when the Vendor element has no VendorID attribute.
        /// </summary>
        private uint _VendorID;
        
        private string _CfgName;
        private string _Info;
        private string _Path;
        #endregion
		

        #region properties
        public string VendorName
        {
            get { return _VendorName; }
        }
        public uint VendorID
        {
            get { return _VendorID; }
        }


        public string CfgName
        {
            get { return _CfgName; }
        }

        
        public string Info
        {
            get { return _Info; }
            
        }
        public string Path
        {
            get { return _Path; }
            
        }


        #endregion

        #region methods
        /// <summary>
        /// Formats as the configuration name followed by the vendor in angle brackets, e.g. "Cfg1
        /// &lt;VendorA&gt;".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{1} <{0}>", _VendorName, _CfgName);
        }


        #endregion
        public ConfigurationLink(System.Xml.XmlNode xVendor, System.Xml.XmlNode xCfg) 
        {
            if (xVendor == null) throw new ArgumentNullException("xVendor shall not be null");
            if (xCfg == null) throw new ArgumentNullException("xVendor shall not be null");

            // Absent attributes become empty strings rather than null.
            _VendorName =  xVendor.Attributes["VendorName"]==null? string.Empty : xVendor.Attributes["VendorName"].Value;

            //get id
            if (xVendor.Attributes["VendorID"] != null)
            {
                // A "#x" prefix selects hex, so "#x1A" gives 26; otherwise the text is read as
                // decimal, and invalid or out-of-range text throws.
                if (xVendor.Attributes["VendorID"].Value.StartsWith("#x"))
                {
                    _VendorID = UInt32.Parse(xVendor.Attributes["VendorID"].Value.Replace("#x", ""), System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    _VendorID = UInt32.Parse(xVendor.Attributes["VendorID"].Value);
                }
                
            }
                        
            _CfgName = xCfg.Attributes["Name"] == null ? string.Empty : xCfg.Attributes["Name"].Value;
            _Info = xCfg.Attributes["Info"] == null ? string.Empty : xCfg.Attributes["Info"].Value;
            _Path = xCfg.Attributes["Path"] == null ? string.Empty : xCfg.Attributes["Path"].Value;
        }

        public string GetInfoText()
        {
            System.Text.StringBuilder info = new StringBuilder();

            // For any vendor ID other than these two, the text starts with the vendor name, the ID
            // in hex and a license notice.
            if (VendorID != 0x00000002 && VendorID != 0xE0000002)
            {
                info.AppendLine("Vendor: " + this.VendorName + " (0x" + VendorID.ToString("X") + ")." + Environment.NewLine + "NOTE: This configuration is not provided by Privalix Automation " +
                    "and files or file fragments may be added which are NOT covered by the license from Privalix Automation GmbH & Co. KG." + Environment.NewLine);
            }

            // AppendLine adds a third line break after the two appended ones.
            info.AppendLine(this.Info + Environment.NewLine + Environment.NewLine);

            return info.ToString();
        }

    }

    public class ConfigurationLinkCollection : System.Collections.ObjectModel.KeyedCollection<string, ConfigurationLink>
    {
        protected override string GetKeyForItem(ConfigurationLink item)
        {
            // Links with the same vendor name and configuration name share a key, e.g.
            // "VendorA__Cfg1".
            return item.VendorName + "__" +item.CfgName;
        }

        public ConfigurationLinkCollection() 
        { 
        
        }

        public ConfigurationLinkCollection(XmlNode xNode)
        {
            // A null node leaves the collection empty.
            if (xNode == null)
                return;

            //get vendors
            XmlNodeList Vendors = xNode.SelectNodes("Vendor");

            foreach (XmlNode xVendor in Vendors)
            {
                //get configs
                XmlNodeList Cfgs = xVendor.SelectNodes("Config");
                foreach (XmlNode xCfg in Cfgs)
                {
                    try
                    {
                        ConfigurationLink entry = new ConfigurationLink(xVendor, xCfg);

                        // A new entry is a different object from any stored one, so a duplicate
                        // key shows up as the exception from Add; the empty catch drops it, as it
                        // does an entry whose VendorID cannot be parsed, so the first of
                        // duplicates is kept.
                        if (!this.Contains(entry))
                        {
                            this.Add(entry);
                        }
                    }
                    catch { }
                }
            }
        }

        public void CreateConfigLinksNode(XmlNode xParent)
        {
            if (xParent == null) return;

            // xParent must belong to a document: an XmlDocument's own OwnerDocument is null, so
            // passing the document node itself fails here.
            XmlNode xConfigLinks =  xParent.OwnerDocument.CreateElement("ConfigurationLinks");
            XmlNode Vendor = null;
            XmlNode cfg = null;

            foreach (ConfigurationLink cLink in this)
            {
                //add vendor
                Vendor = xParent.OwnerDocument.CreateElement("Vendor");
                Vendor.Attributes.Append(xParent.OwnerDocument.CreateAttribute("VendorName"));
                Vendor.Attributes["VendorName"].Value = cLink.VendorName;
                Vendor.Attributes.Append(xParent.OwnerDocument.CreateAttribute("VendorID"));
                // Written in the "#x" hex form that the constructor reads back.
                Vendor.Attributes["VendorID"].Value = "#x" + cLink.VendorID.ToString("X");


                //add config
                cfg = xParent.OwnerDocument.CreateElement("Config");

                cfg.Attributes.Append(xParent.OwnerDocument.CreateAttribute("Name"));
                cfg.Attributes["Name"].Value = cLink.CfgName;
                cfg.Attributes.Append(xParent.OwnerDocument.CreateAttribute("Info"));
                cfg.Attributes["Info"].Value = cLink.Info;
                cfg.Attributes.Append(xParent.OwnerDocument.CreateAttribute("Path"));
                cfg.Attributes["Path"].Value = cLink.Path;

                Vendor.AppendChild(cfg);
                
                xConfigLinks.AppendChild(Vendor);
            }

            //add to node
            xParent.AppendChild(xConfigLinks);   
        }

 
       
    }




}

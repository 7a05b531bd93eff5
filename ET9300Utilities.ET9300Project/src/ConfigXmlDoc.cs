/*
 * Loads a gzip-compressed XML project or configuration file into an XmlDocument, checks its root
 * element and tool version, and writes the document back in the same compressed form. The public
 * constructor runs its steps in a fixed order: existence check, extension check, decompress and
 * parse, validation, and then reading the ToolVersion and SSCVersion root attributes through
 * GetClearValue. Each rejection is logged through ProjectLogger before the exception is thrown.
 * The internal constructor leaves an empty document with both version fields null.
 */
using System;
using System.IO;
using System.Xml;
using System.IO.Compression;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// This Implements a class inherided from the XMl document to be able to read and write project files
    /// </summary>
    public class ConfigXmlDoc : XmlDocument
    {

        /// <summary>
        /// Set from the root SSCVersion attribute after a successful load. It stays null when that
        /// attribute is missing or when the internal constructor was used.
        /// </summary>
        private string _SSCVersion;
        /// <summary>
        /// Set from the root ToolVersion attribute. Validation already requires that attribute, so
        /// this is non-null once the file constructor returns.
        /// </summary>
        private string _FileVersion;

        internal string SSCVersion
        {
            get { return _SSCVersion; }
        }

        internal string FileVersion
        {
            get { return _FileVersion; }
        }

        internal ConfigXmlDoc()
            : base()
        {
            _SSCVersion = null;
            _FileVersion = null;
        }

        public ConfigXmlDoc(string configuratorfile) :
            base()
        {
            _SSCVersion = null;
            _FileVersion = null;

            if (File.Exists(configuratorfile))
            {
                FileInfo info = new FileInfo(configuratorfile);
                // The extension test is case-sensitive, so a file ending in ".ESP" is rejected as
                // invalid.
                if (info.Extension.Equals(".escfg") || info.Extension.Equals(".esp"))
                {
                    try
                    {
                        // The file is opened with FileShare.None, so loading fails while another
                        // process holds it open. Disposing the gzip stream also closes the file
                        // stream underneath it.
                        using (GZipStream gzipin = new GZipStream(new FileStream(configuratorfile, FileMode.Open, FileAccess.Read, FileShare.None), CompressionMode.Decompress))
                        {
                            Load(gzipin);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A load failure is logged and passed on to the caller.
                        OnDumpToLogStream(LogLevel.Error, "Failed load configuration file \"" + configuratorfile + "\"" + ex.Message);
                        throw;
                    }
                }
                else
                {
                    OnDumpToLogStream(LogLevel.Warning, "Invalid config file \"" + configuratorfile + "\" selected.");
                    throw new ArgumentException("Invalid config file \"" + configuratorfile + "\" selected.");
                }
            }
            else
            {
                OnDumpToLogStream(LogLevel.Warning, "File \"" + configuratorfile + "\" don't exists.");
                throw new FileNotFoundException("File \"" + configuratorfile + "\" don't exists.");
            }

            // Runs after the load so that DocumentElement is set. It throws on any problem, and
            // its return value is not used.
            ValidateDocument();

            XmlAttribute attribute = this.DocumentElement.Attributes["ToolVersion"];
            if (attribute != null)
            {
                _FileVersion = GetClearValue(attribute.Value);
            }

            attribute = this.DocumentElement.Attributes["SSCVersion"];
            if (attribute != null)
            {
                _SSCVersion = GetClearValue(attribute.Value);
            }
        }

        /// <summary>
        /// Replaces entity names written without the closing semicolon, so "a&amp;ltb" becomes
        /// "a&lt;b". "&amp;amp" is replaced first, which turns "&amp;amplt" into "&amp;lt" and then
        /// into "&lt;". Null is returned unchanged.
        /// </summary>
        public static string GetClearValue(string xmlValue)
        {
            string newString = xmlValue;
            if (xmlValue != null)
            {
                newString = newString.Replace("&amp", "&");
                newString = newString.Replace("&apos", "\'");
                newString = newString.Replace("&lt", "<");
                newString = newString.Replace("&gt", ">");
                newString = newString.Replace("&quot", "\"");
            }
            return newString;
        }

        internal void WriteConfiguratorFile(string dstfile)
        {
            try
            {
                // FileMode.Create truncates an existing file, so a failure partway through leaves
                // an incomplete file behind. The writers are closed innermost first so the
                // StreamWriter flush reaches the gzip stream before the gzip footer is written.
                using (FileStream filestream = new FileStream(dstfile, FileMode.Create, FileAccess.Write))
                using (GZipStream gzipout = new GZipStream(filestream, CompressionMode.Compress))
                using (StreamWriter xmlwriter = new StreamWriter(gzipout))
                {
                    xmlwriter.Write(InnerXml);
                }
            }
            catch (Exception e)
            {
                // Every failure, including a missing directory or denied access, reaches the
                // caller as AccessViolationException with the original exception as its inner
                // exception.
                throw new AccessViolationException("Failed to write file " + dstfile, e);
            }
        }

        /// <summary>
        /// Returns every SettingNode element anywhere in the document, in document order, wherever
        /// it sits in the tree.
        /// </summary>
        public XmlNodeList GetSettingNodeElements()
        {
            if (this.GetElementsByTagName("SettingNodes") != null)
            {
                return this.GetElementsByTagName("SettingNode");
            }
            return null;
        }

        private bool ValidateDocument()
        {
            // Only these two root names are accepted. Any other root, or a root without
            // attributes, falls through to the final exception.
            if ((this.DocumentElement.Name.Equals("SlaveCodeConfigurations")) || (this.DocumentElement.Name.Equals("SlaveConfiguratorProject")))
            {
                if ((this.DocumentElement.Attributes != null) && (this.DocumentElement.Attributes.Count > 0))
                {
                    XmlAttribute attribute = this.DocumentElement.Attributes["ToolVersion"];
                    if (attribute != null)
                    {
                        // The versions are compared part by part as numbers, so "10.0" is newer
                        // than "9.0".
                        int nRet = new Version(AssemblyInfo.AssemblyVersion).CompareTo(new Version(GetClearValue(attribute.Value)));
                        // The file is accepted when the running assembly version is equal to or
                        // newer than the file's tool version. For example, assembly 5.12 against
                        // file 5.11 gives a positive result and passes. A version string that
                        // Version cannot parse throws from its constructor instead.
                        if ((nRet == 0) || (nRet > 0))
                        {
                            return true;
                        }

                        throw new XmlException("Configuration file version (" + attribute.Value + ") is greater than the SSC Project Handler version (" +
                            AssemblyInfo.AssemblyVersion + ")." + Environment.NewLine + "Get the latest tool version (http://downloads.example/memberarea/stack_code.aspx).");

                    }
                    // Reached when the root has attributes but none of them is named ToolVersion.
                    throw new XmlException("Config file version is not defined.\nInvalid configuration file");
                }
            }
            throw new XmlException("Invalid configuration file. Content don't match");
        }

        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }

    }
}

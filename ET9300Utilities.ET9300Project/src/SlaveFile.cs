using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// Kind of a slave file. CPP and source are other names of SourceFile, H of HeaderFile.
    /// </summary>
    public enum SlaveFileType
    {
        Unknown = 0,
        SourceFile = 1,
        HeaderFile = 2,
        BinaryFile = 3,
        source = SourceFile,
        CPP = SourceFile,
        H = HeaderFile
    }

    /// <summary>
    /// The Type attribute of a "File" element; the values match SlaveFileType one to one.
    /// </summary>
    public enum FileTypeType
    {
        Unknown = 0,
        Source = 1,
        Header = 2,
        Binary = 3
    }

    /// <summary>
    /// Classification of a slave file. A user file (ExcludeFromDocumentation) is not evaluated by
    /// the code generator and is carried over when the project is adapted; ApplFile
    /// (ApplicationRelated) marks the files of the selected application.
    /// </summary>
    [Flags]
    public enum FileFlags
    {
        None = 0,
        UserFile = 1,
        ApplFile = 2,
        HardwareSpecific = 4,
        ExcludeFromDocumentation = UserFile,
        ApplicationRelated = ApplFile
    }

    /// <summary>
    /// One file of the slave project: a source or header file held as lines, or a binary file held
    /// as bytes. In configuration and project files it is a "File" element:
    /// <code>
    /// &lt;File Name="ecatappl.c" Type="Source" Version="5.12" ActiveExpression="MAILBOX_SUPPORTED"&gt;
    ///   Summary text
    ///   &lt;Flags UserFile="true" ApplFile="true" HwFile="true" /&gt;
    ///   &lt;Content&gt;the lines&lt;/Content&gt;
    /// &lt;/File&gt;
    /// </code>
    /// A binary file has a "BinaryContent" element in base64 instead of "Content". A project file
    /// also keeps the LocalFile attribute.
    /// </summary>
    public class SlaveFile : INotifyPropertyChanged
    {
        private string _Name = string.Empty;
        private string _Version = string.Empty;
        private string _Summary = string.Empty;
        private string _ActiveExpression = string.Empty;
        private string _LocalFile = string.Empty;
        private object _Content;
        private FileFlags _Flags = FileFlags.None;
        private SlaveFileType _FileType = SlaveFileType.Unknown;
        private DateTime _LastChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        public string Name
        {
            get { return _Name; }
        }

        public string Version
        {
            get { return _Version; }
        }

        public string Summary
        {
            get { return _Summary; }
        }

        public Image FileImage
        {
            get { return Properties.Resources.blank_icon_16x16; }
        }

        /// <summary>
        /// The lines (string[]) of a text file or the bytes (byte[]) of a binary file.
        /// </summary>
        public object Content
        {
            get { return _Content; }
        }

        /// <summary>
        /// The file is used only while this expression holds; empty means always.
        /// </summary>
        public string ActiveExpression
        {
            get { return _ActiveExpression; }
        }

        public FileFlags Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }

        public SlaveFileType FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }

        /// <summary>
        /// The file on the local file system the content was last read from or written to.
        /// </summary>
        public string LocalFile
        {
            get { return _LocalFile; }
        }

        /// <summary>
        /// When the content was last set.
        /// </summary>
        public DateTime LastChanged
        {
            get { return _LastChanged; }
        }

        /// <summary>
        /// A copy of the file with other content, as the code generator makes it.
        /// </summary>
        public SlaveFile(SlaveFile file, string[] content)
        {
            _Name = file._Name;
            _Version = file._Version;
            _Summary = file._Summary;
            _ActiveExpression = file._ActiveExpression;
            _LocalFile = file._LocalFile;
            _Flags = file._Flags;
            _FileType = file._FileType;
            _Content = content;
            _LastChanged = DateTime.Now;
        }

        /// <summary>
        /// Reads a local file. ".c" and ".cpp" give a source file, ".h" a header file, any other
        /// extension a binary file.
        /// </summary>
        public SlaveFile(string path, bool bUserFile)
        {
            _Name = Path.GetFileName(path);
            string extension = Path.GetExtension(path).ToLower();
            if (extension == ".c" || extension == ".cpp")
                _FileType = SlaveFileType.SourceFile;
            else if (extension == ".h")
                _FileType = SlaveFileType.HeaderFile;
            else
                _FileType = SlaveFileType.BinaryFile;
            if (bUserFile)
                _Flags |= FileFlags.UserFile;
            ReadFileContent(path);
        }

        /// <summary>
        /// Reads a "File" element. With a path the local file is that folder joined with the name;
        /// bReadLocalFile takes the content from there instead of from the element.
        /// </summary>
        public SlaveFile(XmlNode fileNode, string path, bool bReadLocalFile, bool bUserFile)
        {
            _Name = fileNode.Attributes["Name"].Value;
            XmlAttribute xatt = fileNode.Attributes["Type"];
            if (xatt != null)
                _FileType = (SlaveFileType)(FileTypeType)Enum.Parse(typeof(FileTypeType), xatt.Value);
            xatt = fileNode.Attributes["Version"];
            if (xatt != null)
                _Version = xatt.Value;
            xatt = fileNode.Attributes["ActiveExpression"];
            if (xatt != null)
                _ActiveExpression = ConfigXmlDoc.GetClearValue(xatt.Value);
            xatt = fileNode.Attributes["LocalFile"];
            if (xatt != null)
                _LocalFile = xatt.Value;
            if (!string.IsNullOrEmpty(path))
                _LocalFile = Path.Combine(path, _Name);

            foreach (XmlNode xsubNode in fileNode.ChildNodes)
            {
                if (xsubNode.NodeType == XmlNodeType.Text)
                {
                    _Summary = xsubNode.Value.Trim();
                }
                else if (xsubNode.Name.Equals("Flags"))
                {
                    if (SlaveSetting.GetTristate(xsubNode.Attributes["UserFile"]) == Tristate.True)
                        _Flags |= FileFlags.UserFile;
                    if (SlaveSetting.GetTristate(xsubNode.Attributes["ApplFile"]) == Tristate.True)
                        _Flags |= FileFlags.ApplFile;
                    if (SlaveSetting.GetTristate(xsubNode.Attributes["HwFile"]) == Tristate.True)
                        _Flags |= FileFlags.HardwareSpecific;
                }
                else if (xsubNode.Name.Equals("Content"))
                {
                    _Content = xsubNode.InnerText.Split('\n');
                }
                else if (xsubNode.Name.Equals("BinaryContent"))
                {
                    _Content = Convert.FromBase64String(xsubNode.InnerText);
                }
            }
            _LastChanged = DateTime.Now;

            if (bUserFile)
                _Flags |= FileFlags.UserFile;
            if (bReadLocalFile)
                ReadFileContent(_LocalFile);
        }

        /// <summary>
        /// Reads the content from the file, as bytes for a binary file and as lines otherwise; the
        /// file becomes the local file. A file that cannot be read throws FileLoadException.
        /// </summary>
        public void ReadFileContent(string file)
        {
            try
            {
                if (_FileType == SlaveFileType.BinaryFile)
                    _Content = File.ReadAllBytes(file);
                else
                    _Content = File.ReadAllLines(file);
            }
            catch (Exception ex)
            {
                throw new FileLoadException("Failed to read file \"" + file + "\". " + ex.Message, file, ex);
            }
            _LocalFile = file;
            _LastChanged = DateTime.Now;
            NotifyPropertyChanged("Content");
        }

        public void UpdateSourceFileContent(string[] content)
        {
            _Content = content;
            _LastChanged = DateTime.Now;
            NotifyPropertyChanged("Content");
        }

        public void UpdateFileFlags(FileFlags flags)
        {
            _Flags = flags;
            NotifyPropertyChanged("Flags");
        }

        /// <summary>
        /// Writes the content into the folder. Without a folder it is written to the local file,
        /// or, if there is none yet, to the temp folder, which then becomes the local file.
        /// </summary>
        public void CreateLocalFile(string outfolder)
        {
            string file = _LocalFile;
            if (!string.IsNullOrEmpty(outfolder))
            {
                file = Path.Combine(outfolder, _Name);
            }
            else if (string.IsNullOrEmpty(file))
            {
                file = Path.Combine(Path.GetTempPath(), _Name);
                _LocalFile = file;
            }

            if (_Content is byte[])
                File.WriteAllBytes(file, (byte[])_Content);
            else
                File.WriteAllLines(file, (string[])_Content);
        }

        /// <summary>
        /// Writes the "File" element; bProjectFile adds the local file. Needs a ConfigXmlDoc owner,
        /// otherwise false is returned.
        /// </summary>
        internal bool CreateXmlElement(XmlNode xDocNode, bool bProjectFile)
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

            XmlElement fileNode = xDoc.CreateElement("File");
            fileNode.SetAttribute("Name", _Name);
            fileNode.SetAttribute("Type", ((FileTypeType)_FileType).ToString());
            if (!string.IsNullOrEmpty(_Version))
                fileNode.SetAttribute("Version", _Version);
            if (!string.IsNullOrEmpty(_ActiveExpression))
                fileNode.SetAttribute("ActiveExpression", _ActiveExpression);
            if (bProjectFile && !string.IsNullOrEmpty(_LocalFile))
                fileNode.SetAttribute("LocalFile", _LocalFile);

            if (!string.IsNullOrEmpty(_Summary))
                fileNode.AppendChild(xDoc.CreateTextNode(_Summary));

            if (_Flags != FileFlags.None)
            {
                XmlElement flagsNode = xDoc.CreateElement("Flags");
                if (_Flags.HasFlag(FileFlags.UserFile))
                    flagsNode.SetAttribute("UserFile", "true");
                if (_Flags.HasFlag(FileFlags.ApplFile))
                    flagsNode.SetAttribute("ApplFile", "true");
                if (_Flags.HasFlag(FileFlags.HardwareSpecific))
                    flagsNode.SetAttribute("HwFile", "true");
                fileNode.AppendChild(flagsNode);
            }

            if (_Content is byte[])
            {
                XmlElement contentNode = xDoc.CreateElement("BinaryContent");
                contentNode.InnerText = Convert.ToBase64String((byte[])_Content);
                fileNode.AppendChild(contentNode);
            }
            else if (_Content is string[])
            {
                XmlElement contentNode = xDoc.CreateElement("Content");
                contentNode.InnerText = string.Join("\n", (string[])_Content);
                fileNode.AppendChild(contentNode);
            }

            xDocNode.AppendChild(fileNode);
            return true;
        }

        /// <summary>
        /// Files with the same Name compare equal, so a collection finds a file by its name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SlaveFile)
                return (this.Name == ((SlaveFile)obj).Name);
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return _Name;
        }
    }

    /// <summary>
    /// The files of a project, keyed by name. Adding, removing and clearing raise
    /// CollectionChanged; a property change of a contained file is passed on as
    /// FilePropertyChanged.
    /// </summary>
    public class SlaveFileCollection : KeyedCollection<string, SlaveFile>
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler FilePropertyChanged;

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        private void File_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (FilePropertyChanged != null)
                FilePropertyChanged(sender, e);
        }

        protected override string GetKeyForItem(SlaveFile item)
        {
            return item.Name;
        }

        protected override void InsertItem(int index, SlaveFile item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += File_PropertyChanged;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        protected override void RemoveItem(int index)
        {
            SlaveFile item = this[index];
            base.RemoveItem(index);
            item.PropertyChanged -= File_PropertyChanged;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        protected override void ClearItems()
        {
            foreach (SlaveFile item in this)
                item.PropertyChanged -= File_PropertyChanged;
            base.ClearItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}

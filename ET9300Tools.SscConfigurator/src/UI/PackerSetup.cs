namespace ET9300Tools.SscConfigurator.UI
{
    /// <summary>
    /// An external packer: its display name, the path of its program and the argument line with the
    /// archive and destination folder placeholders of SelectPackerDialog.
    /// </summary>
    internal class PackerSetup
    {
        private string _Name;
        private string _ExeFile;
        private string _Argument;

        internal PackerSetup(string name, string exeFile, string argument)
        {
            this._Name = name;
            this._ExeFile = exeFile;
            this._Argument = argument;
        }

        internal string Name
        {
            get { return _Name; }
        }

        internal string ExeFile
        {
            get { return _ExeFile; }
            set { _ExeFile = value; }
        }

        internal string Argument
        {
            get { return _Argument; }
            set { _Argument = value; }
        }
    }
}

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// State of a pre-processor block while the code generator walks a source file.
    /// </summary>
    internal enum SrcCodeType
    {
        /// <summary>
        /// The condition names a define that is not in the setting list; the block is copied as it is.
        /// </summary>
        unknown,
        /// <summary>
        /// The condition holds; the block content is kept and its directives are dropped.
        /// </summary>
        active,
        /// <summary>
        /// The condition fails; the block is dropped.
        /// </summary>
        inactive,
        /// <summary>
        /// Top level of a file, outside any block.
        /// </summary>
        unmanaged,
        /// <summary>
        /// The condition could not be evaluated; the file keeps its original content.
        /// </summary>
        unexpected
    }

    /// <summary>
    /// A setting flag that a configuration may leave unspecified.
    /// </summary>
    public enum Tristate
    {
        /// <summary>
        /// Unspecified is 0, so "!= 0" tests whether the flag was given.
        /// </summary>
        Unspecified = 0,
        True,
        False
    }

    /// <summary>
    /// Severity of a settings conflict.
    /// </summary>
    public enum ConflictType
    {
        Error,
        Warning,
        Info
    }

    /// <summary>
    /// The vendor IDs of the tool's own configurations.
    /// </summary>
    internal enum ProductCode : uint
    {
        PrivalixAutomationGmbH = 0x00000002,
        PrivalixAutomationGmbHDevKit = 0xE0000002
    }

    /// <summary>
    /// Which settings are recalculated when a setting value changes; read-only settings are always
    /// recalculated. The names are stored in the options file.
    /// </summary>
    public enum DependentSettingChange
    {
        /// <summary>
        /// Recalculate every other setting.
        /// </summary>
        ApplyAll
    }

    /// <summary>
    /// Severity of a log message.
    /// </summary>
    public enum LogLevel
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Reports the progress of a longer operation.
    /// </summary>
    public delegate void ProgressUpdateHandler(int cur, int max, string text);

    /// <summary>
    /// Sends a status message with the background colour to show it in.
    /// </summary>
    public delegate void DumpStatusInformationHandler(string text, System.Drawing.Color backColor);

    /// <summary>
    /// Tells that the named option has changed.
    /// </summary>
    public delegate void OptionChangedEventHandler(string optionName);

    /// <summary>
    /// Result of a settings migration.
    /// </summary>
    public struct MigrationResult
    {
        public bool succeed;
        public string ResultText;
        public bool ApplInterfaceChanged;
        public bool HwInterfaceChanged;
        public int Steps;
    }

    /// <summary>
    /// The settings of one file area; the code generator writes them where "[Name]" stands in the
    /// ecat_def.h structure.
    /// </summary>
    internal class DefineGroup
    {
        private string _Name;

        internal string Name
        {
            get { return _Name; }
        }

        internal System.Collections.Generic.List<SlaveSetting> SettingList { get; set; }

        internal DefineGroup(string name)
        {
            _Name = name;
        }
    }

    /// <summary>
    /// Questions and dialogs a user interface answers while a configuration is applied.
    /// </summary>
    public interface IApplyCfgUi
    {
        /// <summary>
        /// Asks the question; true to proceed.
        /// </summary>
        bool ProceedYesNo(string message);

        /// <summary>
        /// Tells why the operation is aborted.
        /// </summary>
        void ShowAbortDialog(string message);

        /// <summary>
        /// Lets the user pick a file; gives its path or an empty string.
        /// </summary>
        string ShowFileSelectDialog(string title);

        /// <summary>
        /// Lets the user pick one of the folders; gives its path or an empty string.
        /// </summary>
        string ShowFolderSelectDialog(string[] paths);
    }
}

/*
 * Generates source and description files for a slave project and keeps the application-related
 * settings in line with the selected application. The output-folder path keeps only the settings
 * flagged for evaluation. It then either runs the code generator over the project files or copies
 * them unchanged, and writes the slave config source file. When enabled, it also builds an EEPROM
 * header from a temporary ESI file that CreateDeviceDescription writes. Progress events from the
 * code and ESI generators are forwarded through gen_ProgressChanged, and messages go to
 * ProjectLogger.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using System.Drawing;
using System.Linq;
namespace ET9300Utilities.ET9300Project
{
    public partial class SlaveProject : AdminInstanceCheck
    {
        #region "pub methods"

        /// <summary>
        /// Does nothing when no application is selected or the selected name is not in
        /// _Applications. Otherwise it zeroes the sample/test application switches and makes them
        /// read-only, so the selected application's header is the one included.
        /// </summary>
        public void UpdateApplicationRelatedProjectSettings()
        {
            if (string.IsNullOrEmpty(_SelectedApplication)) return;
            if (!_Applications.Contains(_SelectedApplication)) return;

            SlaveApplication selApplication = _Applications[_SelectedApplication];

            //adjust Settings
            SlaveSettings[SettingNames.TestApplication].Value = "0";
            // The flags are read out, changed and assigned back, so the read-only change reaches
            // the setting even if SettingFlags is a value type.
            SettingFlags SSFlags = SlaveSettings[SettingNames.TestApplication].Flags;
            SSFlags.bReadOnly = Tristate.True;
            SlaveSettings[SettingNames.TestApplication].Flags = SSFlags;

            SlaveSettings[SettingNames.El9800Application].Value = "0";
            SSFlags = SlaveSettings[SettingNames.El9800Application].Flags;
            SSFlags.bReadOnly = Tristate.True;
            SlaveSettings[SettingNames.El9800Application].Flags = SSFlags;

            SlaveSettings[SettingNames.Cia402Device].Value = "0";
            SSFlags = SlaveSettings[SettingNames.Cia402Device].Flags;
            SSFlags.bReadOnly = Tristate.True;
            SlaveSettings[SettingNames.Cia402Device].Flags = SSFlags;

            SlaveSettings[SettingNames.SampleApplication].Value = "0";
            SSFlags = SlaveSettings[SettingNames.SampleApplication].Flags;
            SSFlags.bReadOnly = Tristate.True;
            SlaveSettings[SettingNames.SampleApplication].Flags = SSFlags;

            SlaveSettings[SettingNames.SampleApplicationInterface].Value = "0";
            SSFlags = SlaveSettings[SettingNames.SampleApplicationInterface].Flags;
            SSFlags.bReadOnly = Tristate.True;
            SlaveSettings[SettingNames.SampleApplicationInterface].Flags = SSFlags;


            // For an application named MyApp the setting becomes #include "MyApp.h".
            SlaveSettings[SettingNames.ApplicationFile].Value = "#include \"" + selApplication.ApplicationName + ".h\"";
            SSFlags = SlaveSettings[SettingNames.ApplicationFile].Flags;
            SSFlags.bReadOnly = Tristate.True;
            SlaveSettings[SettingNames.ApplicationFile].Flags = SSFlags;


            // In the EtherCAT object dictionary 0x1C12 and 0x1C13 are the SyncManager 2 and 3 PDO
            // assignment objects. Each length is rounded up to a multiple of 4, so 13 gives
            // (13+3)/4*4 = 16, written as "0x10". Convert.ToUInt16 throws for results above 65535.
            SlaveSettings[SettingNames.MaxPdOutSize].Value = String.Format("0x{0:X}", Convert.ToUInt16((selApplication.ObjectDictionary.GetProcessDataLength(0x1C12) + 3) / 4 * 4));
            SlaveSettings[SettingNames.MaxPdInSize].Value = String.Format("0x{0:X}", Convert.ToUInt16((selApplication.ObjectDictionary.GetProcessDataLength(0x1C13) + 3) / 4 * 4));



            // Only index 0x1000 is handled here. An exception for one object is logged and the
            // loop goes on with the next.
            foreach (ushort ObjIndex in GetDefaultSscObjects())
            {
                try
                {
                    if (ObjIndex == 0x1000)
                    {
                        // Module profile fills the high four hex digits and device profile the low
                        // four, e.g. 0x0002 and 0x0010 give "0x00020010".
                        SlaveSettings[SettingNames.DeviceProfile0x1000].Value = String.Format("0x{0:X4}{1:X4}", selApplication.ObjectDictionary.ModuleProfile, selApplication.ObjectDictionary.DeviceProfile);
                    }
                }
                catch (System.Exception ex)
                {
                    ProjectLogger.AppendToLogger(LogLevel.Error, String.Format("Failed to apply setting for object 0x{0:X} : {1}",ObjIndex,ex.Message));
                }
                

            }
        }

        /// <summary>
        /// Returns the generated files as a collection instead of writing them to a folder.
        /// </summary>
        public SlaveFileCollection CreateNewSourceFiles()
        {
            CodeGenerator Generator = new CodeGenerator();

            Generator.ProgressChanged += new ProgressUpdateHandler(gen_ProgressChanged);

            return Generator.CreateNewSourceFiles(this);
        }

        public void CreateNewSourceFiles(string outfolder)
        {
            CreateNewSourceFiles(outfolder, false);
        }

        /// <summary>
        /// The public overload always passes false, so the precompiler runs on that path.
        /// </summary>
        private void CreateNewSourceFiles(string outfolder, bool doNotRunPrecompiler)
        {
            CodeGenerator Generator = new CodeGenerator();
            SlaveSettingCollection EvaluatedSettings = new SlaveSettingCollection();
            Generator.ProgressChanged += new ProgressUpdateHandler(gen_ProgressChanged);
            // Only settings whose bEvaluate flag is True take part in evaluating the source files.
            for (int i = 0; i < _SlaveSettings.Count; i++)
            {
                if (_SlaveSettings[i].Flags.bEvaluate == Tristate.True)
                {
                    EvaluatedSettings.Add(_SlaveSettings[i]);
                }
            }
            if (doNotRunPrecompiler)
            {
                // Skips evaluation and writes each project file to the folder as it is.
                for (int i = 0; i < _SlaveFiles.Count; i++)
                {
                    _SlaveFiles[i].CreateLocalFile(outfolder);
                }
            }
            else
                Generator.GenerateCode(_SlaveFiles, EvaluatedSettings, outfolder, _Options);

            // The config source file gets the full _SlaveSettings, not the filtered set.
            Generator.CreateSlaveCfgSourceFile(_SlaveSettings, null, outfolder, false, Version);

            string eepromEsiFile = String.Empty;
            // If EEPROM content is not requested, eepromEsiFile stays empty, File.Exists returns
            // false and the whole EEPROM block is skipped.
            if (CodeGenerator.EvaluateBooleanExpression(null, SettingNames.CreateEepromContent, SlaveSettings))
            {
                eepromEsiFile = Path.GetTempPath() + "\\EcatSlaveESI.xml";
                CreateDeviceDescription(eepromEsiFile);
            }
            // Also skips the block when ESI generation did not leave a file behind.
            if (File.Exists(eepromEsiFile))
            {
                OnDumpToLogStream(LogLevel.Info, "Create header file for EEPORM content");
                try
                {

                    List<DeviceDescription> devDescrForEEPROM = EsiSiiHandler.GetDeviceDescriptions(eepromEsiFile);
                    byte[] EEPROMContent = null;
                    if (devDescrForEEPROM == null || devDescrForEEPROM.Count == 0)
                    {
                        OnDumpToLogStream(LogLevel.Error, "The generated ESI file \"" + eepromEsiFile + "\" doesn't contain a device description");
                        ProjectLogger.AppendToLogger(LogLevel.Error, "File \"" + eepromEsiFile + "\" doesn't contain a device description");
                    }
                    else
                    {
                        // Only the first description is used; the extra ones are reported.
                        if (devDescrForEEPROM.Count > 1)
                        {
                            OnDumpToLogStream(LogLevel.Error, "The generated ESI file \"" + eepromEsiFile + "\" contains multiple device description (the first one will be used).");
                            ProjectLogger.AppendToLogger(LogLevel.Warning, "File \"" + eepromEsiFile + "\" contains multiple device description (the first one will be used).");
                        }
                        try
                        {
                            EEPROMContent = EsiSiiHandler.GetEEPROMContent(devDescrForEEPROM[0]);
                        }
                        catch (Exception ex)
                        {
                            OnDumpToLogStream(LogLevel.Error, string.Format("Create EEPROM data failed. {0}", ex.Message));
                            ProjectLogger.AppendToLogger(LogLevel.Error, "Create EEPROM data failed.");
                        }


                    }
                    // EEPROMContent is still null here when no description was found or
                    // GetEEPROMContent threw.
                    if (EEPROMContent != null)
                    {
                        // EepromSize is stored as hex text, e.g. "0x800" parses to 2048. A
                        // malformed value throws and is caught by the outer handler below.
                        int size = int.Parse(SlaveSettings[SettingNames.EepromSize].Value.Replace("0x", ""), System.Globalization.NumberStyles.AllowHexSpecifier);
                        EsiSiiHandler.CreateSscEepromHeader(EEPROMContent, Path.Combine(outfolder, "eeprom.h"), size, "/*" + Environment.NewLine + "The EEPROM data is created based on the information in the file \"" + eepromEsiFile + "\"" + Environment.NewLine + "*/");
                        OnDumpToLogStream(LogLevel.Info, "Create header file for EEPORM content finished");
                    }
                    else
                    {
                        OnDumpToLogStream(LogLevel.Error, "Create header file for EEPORM content failed (device description empty)");
                        ProjectLogger.AppendToLogger(LogLevel.Error, "Create header file for EEPORM content failed (device description empty)");
                    }
                }
                catch (Exception ex)
                {
                    ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to create eeprom content header file. " + ex.Message);
                    OnDumpToLogStream(LogLevel.Error, "Create header file for EEPORM content failed.");
                }
                //remove temporary ESI File
                try
                {
                    File.Delete(eepromEsiFile);
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Relays generator progress to this project's own progress event.
        /// </summary>
        void gen_ProgressChanged(int CurVal, int maximum, string Text)
        {
            OnProgressChanged(CurVal, maximum, Text);
        }

        public void CreateDeviceDescription(string esiFile)
        {
            ET9300Utilities.ET9300Project.ESI.EsiGenerator esiGen = new ET9300Utilities.ET9300Project.ESI.EsiGenerator();
            esiGen.ProgressChanged += new ProgressUpdateHandler(gen_ProgressChanged);
            esiGen.CreateDeviceDescription(this, esiFile);
        }

        /// <summary>
        /// Raises UserInformationSend only when someone has subscribed.
        /// </summary>
        private void SendUserInformation(string StatusText, Color BackColor)
        {
            if (UserInformationSend != null)
            {
                UserInformationSend(StatusText, BackColor);
            }
        }

        /// <summary>
        /// Same as the overload above, with gray as the background colour.
        /// </summary>
        private void SendUserInformation(string StatusText)
        {
            if (UserInformationSend != null)
            {
                UserInformationSend(StatusText, Color.Gray);
            }
        }

        /// <summary>
        /// Static pass-through to ProjectLogger for the EEPROM messages.
        /// </summary>
        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }

        /// <summary>
        /// Both arguments must be absolute, because the Uri constructor throws on a relative
        /// string. fromPath is treated as a file, so from C:\proj\a.esp to C:\proj\src\x.c gives
        /// src\x.c.
        /// </summary>
        private static string MakeRelativePath(string fromPath, string toPath)
        {
            if (string.IsNullOrEmpty(fromPath))
            {
                throw new ArgumentNullException("fromPath");
            }
            if (string.IsNullOrEmpty(toPath))
            {
                throw new ArgumentNullException("toPath");
            }

            var from = new Uri(fromPath);
            var to = new Uri(toPath);

            // URIs with different schemes cannot be related, so the target is returned unchanged.
            if (from.Scheme != to.Scheme)
            { // path can't be made relative.
                return toPath;
            }

            var relativeUri = from.MakeRelativeUri(to);
            // MakeRelativeUri escapes characters such as spaces (%20), so the result is unescaped
            // back to a plain path.
            var relativePath = Uri.UnescapeDataString(relativeUri.ToString());

            if (to.Scheme.ToUpperInvariant() == "FILE")
            {
                // URIs use forward slashes; for file paths they become the platform separator.
                relativePath = relativePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }

            return relativePath;
        }

        /// <summary>
        /// Unlike MakeRelativePath, fromPath is treated as a folder here and combined directly with
        /// toPath.
        /// </summary>
        private string MakeAbsolutePath(string fromPath, string toPath)
        {
            if (string.IsNullOrEmpty(fromPath))
            {
                throw new ArgumentNullException("fromPath");
            }
            if (string.IsNullOrEmpty(toPath))
            {
                throw new ArgumentNullException("toPath");
            }
            // Only one leading backslash is removed, so "\src\x.c" from C:\proj becomes
            // C:\proj\src\x.c instead of a path rooted at the drive.
            if (toPath.StartsWith(@"\"))
            {
                toPath = toPath.Substring(1);
            }
            // Rooted paths are returned as given; only relative ones are combined and normalised
            // by GetFullPath.
            if (!Path.IsPathRooted(toPath))
            {
                toPath = Path.GetFullPath(Path.Combine(fromPath, toPath));
            }
            return toPath;
        }

        #endregion


    }

}

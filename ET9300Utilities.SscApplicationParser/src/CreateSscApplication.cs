/*
 * Builds SSC application files and ESI data from an object dictionary file, driven by command-line
 * arguments. CreateApplication reads the OD path and the optional /esi and /src options, derives
 * default folders and the application name from the OD file, and picks a parser by file extension,
 * asking the user for a worksheet when an Excel workbook has several. The parsed
 * ObjectInfoCollection gets auto-created PDO mapping and SM assign objects, is validated, and is
 * written to a header and basic source files. Then an offline dictionary is created, or selected
 * ESI objects are merged in and the ESI file is updated. Dispose must run afterwards to release an
 * Excel parser.
 */
using ET9300Utilities.ApplicationHandler;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ET9300Utilities.SscApplicationParser
{
    /// <summary>
    /// All state is static, so CreateApplication and Dispose share the parser chosen in one run.
    /// </summary>
    class CreateSscApplication
    {
        /// <summary>
        /// Stays null for the .csv path and for a successful direct .xlsx parse, which makes the
        /// generic ParseFile step below skip.
        /// </summary>
        static OdFileHandler FileParser;
        static EsiFileHandler EsiHandler;

        /// <summary>
        /// Also used by the static event handlers, so it must be set before any parser raises
        /// events.
        /// </summary>
        static ConsoleLogger Logger;


        /// <summary>
        /// Expects args[0] to be the OD file and later arguments to come in option/value pairs.
        /// </summary>
        internal static void CreateApplication(string[] args)
        {
            Logger = new ConsoleLogger();

            string OdFilePath = string.Empty;
            string EsiFilePath = string.Empty;
            string ApplSourcePath = string.Empty;
            // Kept only when the OD file does not exist; otherwise replaced by the OD file name.
            string ApplicationName = "MyAppl";

            Logger.NewMessage("Parse arguments...");
            if (args.Length > 0)
            {
                OdFilePath = args[0];
                // Steps by two, reading each option and the value after it; an unknown option is
                // logged and parsing goes on.
                for (int i = 1; i < args.Length; i += 2)
                {
                    switch (args[i])
                    {
                        case "/esi":
                            EsiFilePath = args[i + 1].Trim('"');
                            break;

                        case "/src":
                            ApplSourcePath = args[i + 1].Trim('"');
                            break;

                        default:
                            Logger.NewMessage(MessageType.Critical,"Invalid argument :" + args[i]);
                            break;
                    }
                }
                // Relative paths are resolved against the working directory, e.g. "od.xlsx" run in
                // "C:\work" becomes "C:\work\od.xlsx".
                string curDir = Environment.CurrentDirectory;
                // Create absolute path
                if (!string.IsNullOrEmpty(OdFilePath) && !Path.IsPathRooted(OdFilePath))
                    OdFilePath = Path.Combine(curDir, OdFilePath);
                if (!string.IsNullOrEmpty(EsiFilePath) && !Path.IsPathRooted(EsiFilePath))
                    EsiFilePath = Path.Combine(curDir, EsiFilePath);
                if (!string.IsNullOrEmpty(ApplSourcePath) && !Path.IsPathRooted(ApplSourcePath))
                    ApplSourcePath = Path.Combine(curDir, ApplSourcePath);

                if (File.Exists(OdFilePath))
                {
                    // E.g. "C:\proj\Drive.xlsx" gives "Drive", which names every generated file
                    // such as "DriveObjects.h".
                    ApplicationName = Path.GetFileNameWithoutExtension(OdFilePath);
                }
            }
            
            else
            {
                // With no arguments only the usage line is shown; the method waits for a key and
                // returns.
                Logger.NewMessage(Assembly.GetExecutingAssembly().GetName().Name + ".exe \"ObjectDictionary File\" [/esi \"Esi File\"] [/src \"Source file folder\"]");
                Console.ReadKey();
                return;
            }

            if (File.Exists(OdFilePath))
            {
                if (string.IsNullOrEmpty(ApplSourcePath))
                {
                    // The default source folder is "Src\" beside the OD file, or "output\" beside
                    // it when "Src\" is absent.
                    ApplSourcePath = Path.Combine(Path.GetDirectoryName(OdFilePath), "Src\\");
                    if (!Directory.Exists(ApplSourcePath))
                        // If not exits set default to "output" folder
                        ApplSourcePath = Path.Combine(Path.GetDirectoryName(OdFilePath), "output\\");
                }
                try
                {
                    if (!Directory.Exists(ApplSourcePath))
                        Directory.CreateDirectory(ApplSourcePath);
                }
                catch
                {
                    // The run stops here, since every generated file goes into this folder.
                    Logger.NewMessage(MessageType.Critical,"Failed to create '" + ApplSourcePath + "'");
                    Console.ReadKey();
                    return;
                }

                if (string.IsNullOrEmpty(EsiFilePath))
                {
                    // The default ESI file sits beside the OD file as ApplicationName + ".xml";
                    // the comparison keeps an OD file that is itself that .xml from being taken as
                    // the ESI file.
                    string EsiFile = Path.Combine(Path.GetDirectoryName(OdFilePath), ApplicationName + ".xml");
                    if (File.Exists(EsiFile) && EsiFile != OdFilePath)
                        EsiFilePath = EsiFile;
                }
            }
            ObjectInfoCollection defOD = null;

            if (File.Exists(OdFilePath))
            {
                // The handler events are static on OdFileHandler, so parser messages and progress
                // reach the console through this class's handlers.
                OdFileHandler.NewMessageEvent += new NewParsingMessageHandler(FileParser_NewMessageEvent);
                OdFileHandler.ParsingProgressChanged += new ParsingProgressHandler(FileParser_ParsingProgressChanged);

                // The extension is matched in lower case, so ".XLSX" is taken as ".xlsx".
                switch (Path.GetExtension(OdFilePath).ToLower())
                {
                    case ".csv":
                        Logger.NewMessage("Run the raw table parser");
                        try
                        {
                            defOD = new RawTableParser().ParseFile(OdFilePath);
                            // Clearing FileParser marks the OD as already parsed, so the
                            // ExcelParser and ParseFile steps below are skipped.
                            FileParser = null;
                        }
                        catch (Exception ex)
                        {
                            Logger.NewMessage(MessageType.Critical, "Failed to run the raw table parser. " + ex.Message);
                        }
                        break;
                    case ".xlsx":
                        if(!ExcelParser.IsExcelInstalled)
                        {
                            Logger.NewMessage(MessageType.Critical, "Excel shall be installed (at least version 2010).");
                        }
                        else
                        {
                            Logger.NewMessage("Run the xls(x) parser");
                            try
                            {
                                // When this direct parse throws or returns null, an ExcelParser
                                // instance is created instead and goes through worksheet selection
                                // and ParseFile below.
                                defOD = ExcelParser.ParseOdFile(OdFilePath);
                            }
                            catch
                            { defOD = null; }
                            if (defOD == null)
                                FileParser = new ExcelParser();
                        }
                        break;
                    // These Excel formats always go through an ExcelParser instance rather than
                    // the direct parse.
                    case ".xls":
                    case ".xlsm":
                    case ".xlm":
                        Logger.NewMessage("Create Excel file parser ...");
                        FileParser = new ExcelParser();
                        break;

                    case ".eds":
                        Logger.NewMessage("Create eds file parser ...");
                        FileParser = new EdsFileHandler();
                        break;

                    case ".xml":
                        Logger.NewMessage("Create xml file parser ...");
                        FileParser = new EsiFileHandler();
                        break;

                    default:
                        Logger.NewMessage(MessageType.Critical,"Invalid OD file type '" + Path.GetExtension(OdFilePath) + "'. Expect '.xlsx','.xlsm','.xls','.xlm','.eds','.xml'");
                        break;
                }

                if (FileParser is ExcelParser)
                {
                    ExcelParser excelParser = (ExcelParser)FileParser;
                    // The workbook is opened first so its worksheet names are known before
                    // parsing.
                    excelParser.Open(OdFilePath);

                    // If more than one worksheet exists, let the user chose the worksheet
                    if (excelParser.Worksheets.Length > 1)
                    {
                        
                        for (int worksheet = 0; worksheet < excelParser.Worksheets.Length; worksheet++)
                            Logger.NewMessage(worksheet + " : " + excelParser.Worksheets[worksheet]);

                        // Get the user select and set the selected worksheet index
                        Logger.NewMessage("Select a worksheet : ");
                        ConsoleKeyInfo key;
                        int selectedSheet;
                        // Only the keys 0 to 3 select a sheet; a digit at or beyond the worksheet
                        // count repeats the prompt, e.g. pressing 3 with two worksheets asks
                        // again.
                        do
                        {
                            key = Console.ReadKey();
                            selectedSheet = -1;
                            switch (key.Key)
                            {
                                case ConsoleKey.Escape:
                                    // Escape releases the Excel parser before leaving the method.
                                    Dispose();
                                    return;
                                case ConsoleKey.D0:
                                case ConsoleKey.NumPad0:
                                    selectedSheet = 0;
                                    break;
                                case ConsoleKey.D1:
                                case ConsoleKey.NumPad1:
                                    selectedSheet = 1;
                                    break;
                                case ConsoleKey.D2:
                                case ConsoleKey.NumPad2:
                                    selectedSheet = 2;
                                    break;
                                case ConsoleKey.D3:
                                case ConsoleKey.NumPad3:
                                    selectedSheet = 3;
                                    break;
                                default:
                                    Logger.NewMessage("No supported : " + key.Key);
                                    return;
                            }
                        } while ((selectedSheet < 0) || (selectedSheet >= excelParser.Worksheets.Length));
                        excelParser.SelectedWorksheet = selectedSheet;
                    }
                    // Get ranges from excel sheet
                    try
                    {
                        // A negative SelectedWorksheet, such as when the workbook has only one
                        // worksheet and none was chosen, falls back to sheet 0.
                        ProfileRangeCollection profileRanges = excelParser.GetProfileRanges(excelParser.SelectedWorksheet >= 0 ? excelParser.SelectedWorksheet : 0);

                        if ((profileRanges != null) && (profileRanges.Count > 0))
                        {
                            var profileRange = profileRanges[0];//we are assuming the one to analyze is the first profile.

                        }
                    }
                    catch
                    {
                    }
                }
                if (FileParser != null)
                {
                    try
                    {
                        // On an exception the message is logged and defOD keeps its earlier value.
                        defOD = FileParser.ParseFile(OdFilePath);
                    }
                    catch (Exception ex)
                    {
                        Logger.NewMessage(MessageType.Critical, ex.Message);
                    }
                }

                // Removing a newly built delegate works because C# delegate removal matches by
                // target method, not by instance.
                OdFileHandler.NewMessageEvent -= new NewParsingMessageHandler(FileParser_NewMessageEvent);
                OdFileHandler.ParsingProgressChanged -= new ParsingProgressHandler(FileParser_ParsingProgressChanged);

                // Nothing can be generated without a parser or a parsed OD.
                if ((FileParser == null)&&(defOD == null))
                    return;

                if (defOD != null)
                {
                    #region Create dummy Object for Tpdo and Rpdo parameter mapping
                    // Profile 402 gets an object index offset of 2048 and a PDO index offset of 16.
                    // Every other profile gets offsets of 16 and 1.
                    ushort PdoIdxOffset = 1;
                    ushort ObjIdxOffset = 16;
                    if (defOD.DeviceProfile == 402)
                    {
                        PdoIdxOffset = 16;
                        ObjIdxOffset = 2048;
                    }
                    // The offsets chosen above are passed here together with the device profile
                    // and the logger.
                    defOD.AutoCreatePdoMappingObjects(defOD.DeviceProfile, ObjIdxOffset, PdoIdxOffset, Logger, false);
                    #endregion

                    defOD.AutoCreateSmAssignObjects(Logger, false);

                    Logger.NewMessage("Check objects ...");
                    // Validation runs after both auto-create calls and before any file is written.
                    defOD.ValidateObjects(true, Logger);
                    Logger.NewMessage("Check objects finished.");
                    try
                    {
                        // E.g. application "Drive" in "C:\proj\Src\" gives
                        // "C:\proj\Src\DriveObjects.h".
                        string cFile = Path.Combine(ApplSourcePath, ApplicationName + "Objects.h");
                        Logger.NewMessage("Create application object header file '" + cFile + "' ...");
                        if (File.Exists(cFile))
                            File.Copy(cFile, cFile + ".bak", true);
                        SourceFileHandler.CreateApplicationOdHeader(cFile, ApplicationName, defOD, null);
                        Logger.NewMessage("Create application object header file finished.");
                    }
                    catch (Exception ex)
                    {
                        Logger.NewMessage(MessageType.Critical, ex.Message);
                    }
                    try
                    {
                        // The pattern "Drive.*" matches "Drive.c" or "Drive.h" but not
                        // "DriveObjects.h", so the header just written does not stop the basic
                        // files from being created once.
                        if (Directory.GetFiles(ApplSourcePath, ApplicationName + ".*").Length == 0)
                        {
                            // The folder path handed on always ends with a backslash.
                            if (!ApplSourcePath.EndsWith("\\"))
                                ApplSourcePath += "\\";
                            Logger.NewMessage("Create basic application files '" + Path.Combine(ApplSourcePath, ApplicationName + ".*") + "' ...");
                            SourceFileHandler.CreateBasicSscApplFiles(ApplSourcePath, ApplicationName, defOD);
                            Logger.NewMessage("Create basic application files finished.");
                        }
                        else
                            Logger.NewMessage("Skip create basic application files (the files '" + ApplicationName + ".*' already exists).");
                    }
                    catch (Exception ex)
                    {
                        Logger.NewMessage(MessageType.Critical, ex.Message);
                    }

                    EsiHandler = new EsiFileHandler();
                    // Handlers are attached again so the ESI handler's messages and progress reach
                    // the console; they are not removed afterwards.
                    OdFileHandler.NewMessageEvent += new NewParsingMessageHandler(FileParser_NewMessageEvent);
                    OdFileHandler.ParsingProgressChanged += new ParsingProgressHandler(FileParser_ParsingProgressChanged);

                    // An empty EsiFilePath also takes this branch, as File.Exists returns false
                    // for it.
                    if (!File.Exists(EsiFilePath))
                    {
                        try
                        {
                            // The offline dictionary always goes to "output\" beside the OD file,
                            // whatever the source folder is; CreateDirectory does nothing when the
                            // folder exists.
                            string OfflineObjectFile = Path.Combine(Path.GetDirectoryName(OdFilePath), "output\\" + ApplicationName + "Objects.xml");
                            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(OdFilePath), "output\\"));
                            if (File.Exists(OfflineObjectFile))
                                File.Copy(OfflineObjectFile, OfflineObjectFile + ".bak", true);
                            Logger.NewMessage("Create offline object dictionary '" + OfflineObjectFile + "' ...");
                            EsiHandler.CreateOfflineDictionary(OfflineObjectFile, defOD, false);
                            Logger.NewMessage("Create offline object dictionary finished");
                        }
                        catch (Exception ex)
                        {
                            Logger.NewMessage(MessageType.Critical, ex.Message);
                        }
                    }
                    else
                    {
                        ObjectInfoCollection OfflineObjects = null;
                        
                        try
                        {
                            // A parse failure is swallowed and leaves OfflineObjects null, so the
                            // ESI file is still updated but without merged objects.
                            OfflineObjects = EsiHandler.ParseFile(EsiFilePath, 1u);
                        }
                        catch
                        { }

                        try
                        {
                            if (OfflineObjects != null)
                            {
                                // Only objects whose index is in this list are taken over from the
                                // ESI file.
                                ushort[] idxToAdd = {
                                        0x1000, 
                                        0x1001, 
                                        0x1008, 
                                        0x1009, 
                                        0x100A, 
                                        0x1010, 
                                        0x1011, 
                                        0x1018, 
                                        0x10F0, 
                                        0x10F1, 
                                        0x10F3, 
                                        0x1C00,
                                        0x1C12,
                                        0x1C13
                                    };
                                foreach (ObjectInfo obj in OfflineObjects)
                                {
                                    if (idxToAdd.Contains(obj.Index))
                                    {
                                        // The existing entry is removed first so that the object
                                        // read from the ESI file takes its place in defOD.
                                        if (defOD.Contains(obj.Index))
                                        {
                                            Logger.NewMessage("Object 0x" + obj.Index.ToString("X") + " is already defined in the default SSC (the custom object definition will be discard).");
                                            defOD.Remove(obj.Index);
                                        }
                                        defOD.Add(obj);
                                    }
                                }
                            }
                            else
                                Logger.NewMessage(MessageType.None, "No offline OD defined.");
                            #region Update esi file
                            //Copy Esi file before it will be overwritten
                            File.Copy(EsiFilePath, EsiFilePath + ".bak", true);
                            Logger.NewMessage("Update ESI file '" + EsiFilePath + "' ...");
                            // The ESI file is rewritten from defOD, including the objects merged
                            // in above.
                            EsiHandler.UpdateEsiFile(EsiFilePath, 1u, defOD);
                            Logger.NewMessage("Update ESI file finished");
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            Logger.NewMessage(MessageType.Critical,ex.Message);
                        }
                    }
                    Logger.NewMessage("Create files finished.");
                }
                else
                    Logger.NewMessage("Failed to get OD.");
            }
            else
                Logger.NewMessage("ObjectDictionary file '" + OdFilePath + "'  doesn't exists.");
        }

        /// <summary>
        /// Prints progress such as "3\10 | text".
        /// </summary>
        static void FileParser_ParsingProgressChanged(int cur, int max, string text)
        {
            Logger.NewMessage(cur + "\\" + max + " | " + text);
        }

        static void FileParser_NewMessageEvent(MessageType type, string text)
        {
            Logger.NewMessage(type, text);
        }

        /// <summary>
        /// Only an ExcelParser holds resources to release; for other parsers this does nothing.
        /// </summary>
        internal static void Dispose()
        {
            if (FileParser is ExcelParser)
                ((ExcelParser)FileParser).Dispose();
        }
    }
}

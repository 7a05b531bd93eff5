using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;

using Microsoft.Office.Interop.Excel;

using ET9300Utilities.ApplicationHandler.Properties;
using System.Diagnostics;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// This class allows to parse the object dictionary from Excel
    /// </summary>
    public partial class ExcelParser : RawTableParser, IDisposable
    {
        #region Private members ......
        private Workbook _Workbook = null;
        private Microsoft.Office.Interop.Excel.Application _ExcelObj = null;

        private bool _bDisposed = false;
        private bool _bAttached = false;
        private int _SelectedWorksheet = -1;

        private object[,] _wsRangeData = null;
        private String[] _Worksheets = null;
        #endregion

        #region Properties ......
        public String[] Worksheets { get { return _Worksheets; } }
        public int SelectedWorksheet
        {
            get { return _SelectedWorksheet; }
            set { _SelectedWorksheet = value; }
        }

        /// <summary>
        /// This method verify if Excel is installed on the computer.
        /// </summary>
        /// <returns>True if Excel is installed.
        ///          False if not.</returns>
        public static bool IsExcelInstalled
        {
            get
            {
                // Only the ProgID registration is looked up; no Excel instance is started.
                Type excelType;
                try
                {
                    excelType = Type.GetTypeFromProgID("Excel.Application");
                }
                catch (NotImplementedException)
                {
                    // Without COM (Mono) the ProgID is looked up among the managed types of the
                    // interop assembly.
                    excelType = Array.Find(typeof(Workbook).Assembly.GetTypes(), t => System.Runtime.InteropServices.Marshal.GenerateProgIdForType(t) == "Excel.Application");
                }
                if (excelType != null)
                {
                    return true;
                }
                else
                    return false;
            }
        }
        #endregion


        #region Constructor ......
        /// <summary>
        /// This construct the class from an already opened Excel instance
        /// </summary>
        /// <param name="excel">An instance of already opened Excel instance</param>
        public ExcelParser(Microsoft.Office.Interop.Excel.Application excel)
        {
            _bAttached = true;
            _ExcelObj = excel;
        }

        /// <summary>
        /// This construct the class without any file
        /// </summary>
        public ExcelParser()
        {
            /// Check Excel install
            if (!IsExcelInstalled)
            {
                throw new Exception("Excel shall be installed (at least version 2010).");
            }

            /// Create new Excel instance
            _ExcelObj = new Microsoft.Office.Interop.Excel.Application();
            _ExcelObj.Visible = false;
        }

        /// <summary>
        /// This construct the class with an excel file
        /// </summary>
        /// <param name="excelfile">An excel file</param>
        public ExcelParser(String excelfile)
        {
            /// Check Excel install
            if (!IsExcelInstalled)
            {
                throw new Exception("Excel shall be installed (at least version 2010).");
            }

            /// Create new Excel instance
            _ExcelObj = new Microsoft.Office.Interop.Excel.Application();
            _ExcelObj.Visible = false;

            Open(excelfile);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ExcelParser()
        {
            this.Dispose();
        }
        #endregion

        #region IDisposable Members ......
        /// <summary>
        /// Dispose the class
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing. The finalizer also routes here.
            if (!_bDisposed)
            {
                // An attached Excel instance belongs to the caller, so it is neither closed nor
                // quit.
                if (!_bAttached)
                {
                    Close();

                    try
                    {
                        // Close Excel instance
                        if (_ExcelObj != null)
                        {
                            // Quit application
                            _ExcelObj.Quit();
                        }
                    }
                    catch (Exception) { }
                    finally
                    {
                        // The reference is released in finally, so it is released even when Quit
                        // throws.
                        if (_ExcelObj != null && System.Runtime.InteropServices.Marshal.IsComObject(_ExcelObj))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(_ExcelObj);

                        _Workbook = null;
                    }

                    _ExcelObj = null;
                }

                _bDisposed = true;
            }
        }
        #endregion

        #region Methods ......

        /// <summary>
        /// This method allows to open an excel file if not attached.
        /// </summary>
        /// <param name="excelfile">A Full path of the excel file.</param>
        /// <returns>True if file was successfully opened. False if not</returns>
        public bool Open(String excelfile)
        {
            try
            {
                /// Opene the active workbook
                if (_bAttached)
                {
                    // When attached, the argument is ignored and the caller's active workbook is
                    // used as it is.
                    _Workbook = _ExcelObj.ActiveWorkbook;
                    OdFile = _Workbook.FullName;
                }
                else
                {
                    // Check the file
                    if (String.IsNullOrEmpty(excelfile))
                    {
                        throw new ArgumentNullException("'excelfile' shall not be null.");
                    }

                    if (!File.Exists(excelfile))
                    {
                        throw new ArgumentNullException("'" + excelfile + "' shall exists.");
                    }

                    OdFile = excelfile;

                    // Close already opened workbook
                    if (_Workbook != null)
                    {
                        Close();
                    }

                    // Open workbook
                    OdFileHandler.OnNewMessage(MessageType.Info, String.Format("Excel parser | open '{0}'", excelfile));
                    // The workbook is opened read-only, without updating external links, so
                    // parsing never writes to the file.
                    _Workbook = _ExcelObj.Workbooks.Open(OdFile, 0, true, 5,
                         "", "", true, XlPlatform.xlWindows, "\t",
                            true, false, 0, true, Type.Missing, Type.Missing);
                }

                // List all worksheets
                List<String> worksheetNames = new List<string>();

                if(_Workbook != null)
                {
                    foreach (Worksheet ws in _Workbook.Worksheets)
                    {
                        worksheetNames.Add(ws.Name);
                    }
                }

                _Worksheets = worksheetNames.ToArray();
            }
            catch (Exception e)
            {
                // Any failure is logged and returns false. Worksheet names already listed stay as
                // they were.
                OdFileHandler.OnNewMessage(MessageType.Error, String.Format("Failed to get handle on Workbook {0}", e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Close the excel instance
        /// </summary>
        public void Close()
        {
            try
            {
                if (_Workbook != null)
                {
                    _Workbook.Close(false, Type.Missing, Type.Missing);
                }

                // Resetting the selection makes the next parse of another workbook start at its
                // first sheet.
                SelectedWorksheet = -1;
            }
            catch (Exception) { }
            finally
            {
                // Errors from Close are swallowed, but the COM reference is always released and
                // the field cleared.
                if (_Workbook != null && System.Runtime.InteropServices.Marshal.IsComObject(_Workbook))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_Workbook);
                }
                _Workbook = null;
            }
        }

        /// <summary>
        /// Set the <see cref="Object"/> to be a String that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>A String that represents the current <see cref="Object"/>.</returns>
        public override string ToString()
        {
            if (File.Exists(OdFile))
            {
                return OdFile;
            }

            return base.ToString();
        }

        /// <summary>
        /// This method allows to get list of non-standard Profiles on the selected WorkSheet
        /// </summary>
        /// <param name="worksheetIndex">The worksheet index</param>
        /// <returns>A collection of <see cref="ProfileRange"/></returns>
        public ProfileRangeCollection GetProfileRanges(int worksheetIndex)
        {
            return GetProfileRanges(GetWorksheet(worksheetIndex));
        }

        /// <summary>
        /// This method allows to get list of Profiles from the specified <see cref="Worksheet"/>.
        /// </summary>
        /// <param name="worksheet">The Worksheeet in which to retrieved the Profiles.
        /// <para>Use <see cref="GetWorksheet(string)"/> and <see cref="GetWorksheet(int)"/> method to retrieved this object related to the workbook.</para></param>
        /// <returns>A collection of <see cref="ProfileRange"/>. Null if problem occured.</returns>
        public ProfileRangeCollection GetProfileRanges(Worksheet worksheet)
        {
            // A null worksheet throws. Any other failure while reading is logged and yields null.
            if (worksheet == null)
            {
                throw new ArgumentNullException("'worksheet' shall not be null.");
            }

            try
            {
                return new ProfileRangeCollection(GetRawData(worksheet));
            }
            catch (Exception ex)
            {
                OdFileHandler.OnNewMessage(string.Format("Failed to Get Profile ranges. Reload Excel file.{0}{1}", Environment.NewLine, ex.Message));
            }

            return null;
        }

        /// <summary>
        /// This method allows to copy a template excel file from ressource file to the specified file path and open it.
        /// <para>The specified file name would be create if not exists.</para>
        /// <para>If the file extension is not specified, it will be set to xlsx automaticaly</para>
        /// </summary>
        public static Process CreateAndOpenExcelFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("'filePath' shall not be null or empty.");
            }

            // Copy file
            try
            {
                // A bare file name has an empty directory part, which fails this check. Every
                // failure in this block is rethrown as the generic creation error.
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    throw new DirectoryNotFoundException(string.Format("The directory '{0}' not found.", Path.GetDirectoryName(filePath)));
                }

                // A path without an extension gets ".xlsx". For example, "C:\od\device" becomes
                // "C:\od\device.xlsx".
                if (string.IsNullOrEmpty(Path.GetExtension(filePath)))
                {
                    filePath += ".xlsx";
                }

                // An existing file is opened as it is. The template is written only when the file
                // is missing.
                if(!File.Exists(filePath))
                {
                    File.WriteAllBytes(filePath, Resource.MyApplication_xlsx_SscWizard);
                }
            }
            catch
            {
                throw new Exception(String.Format("Failed to create the temporary excel file '{0}'.", filePath)); 
            }

            // Open file
            try
            {
                // The file is opened with the application the shell associates with its extension.
                return Process.Start(filePath);
            }
            catch
            {
                throw new Exception("Failed to open Excel template file.");
            }
        }

        /// <summary>
        /// This method create an excel template in %TEMP%
        /// </summary>
        public static void OpenNewExcelTemplate(String name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("'name' shall not be null or empty.");
            }

            // For example, name "Device" gives "<temp folder>\Device.xltx". An existing file of
            // that name is overwritten.
            String excelfile = Path.Combine(Path.GetTempPath(), name + ".xltx");

            /// Create template file in %TEMP%
            /// Copy template file
            try
            {
                File.WriteAllBytes(excelfile, Resource.MyApplication);
            }
            catch
            {
                throw new Exception(String.Format("Failed to create the temporary excel file '{0}'.", excelfile));
            }

            // Open file
            try
            {
                Process.Start(excelfile);
            }
            catch
            {
                throw new Exception("Failed to open Excel template file.");
            }

            // Delete file
            try
            {
                // The temporary copy is removed once the start call has returned.
                if (File.Exists(excelfile))
                {
                    File.Delete(excelfile);
                }
            }
            catch
            {
                throw new Exception("Failed to delete the temporary excel file.");
            }
        }

        public override ObjectInfoCollection ParseFile(string odFile)
        {
            // Verify path
            if (!String.IsNullOrEmpty(odFile))
            {
                // A null or empty path reparses the workbook already open. The file is reopened
                // only when the path changes or no workbook is held; a file that fails to open
                // gives null.
                if ((OdFile != odFile || _Workbook == null) && !Open(odFile))
                {
                    return null;
                }
            }

            // Verify worksheet
            if (_Worksheets == null || _Worksheets.Length == 0)        // inexisting worksheet
            {
                OdFileHandler.OnNewMessage(String.Format("Excel Parser | File '{0}' does not contains worksheets.", odFile));
                return null;
            }

            // -1 means no sheet was chosen, and parsing then defaults to the first one.
            if (SelectedWorksheet == -1)                               // default 1st worksheet
            {
                SelectedWorksheet = 0;
            }
            else if (SelectedWorksheet >= _Worksheets.Length)         // wrong worksheet index
            {
                OdFileHandler.OnNewMessage("Excel Parser | Selected worksheet index is larger than the available number of worksheets.");
                return null;
            }

            // Parse Selected worksheet
            OdFileHandler.OnNewMessage(String.Format("Excel Parser | Parse the worksheet '{0}'.", _Worksheets[_SelectedWorksheet]));
            return GetObjectDictionary(_SelectedWorksheet);
        }

        /// <summary>
        /// This method allows to get an instance of <see cref="ObjectDictionary"/> form the specified worksheet index
        /// </summary>
        /// <param name="worksheetIndex">The WorkSheet to be read. Use <see cref="GetWorksheet(string)"/> and <see cref="GetWorksheet(int)"/> to get the workbook.</param>
        /// <returns>An instance of <see cref="ObjectDictionary"/>. Null if problem occured.</returns>
        public ObjectInfoCollection GetObjectDictionary(int worksheetIndex)
        {
            Worksheet worksheet = GetWorksheet(worksheetIndex);

            // The worksheet is released only after its data has been read into od.
            ObjectInfoCollection od = GetObjectDictionary(worksheet);

            //Release com object to avoid exception
            if (System.Runtime.InteropServices.Marshal.IsComObject(worksheet))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);

            return od;
        }

        /// <summary>
        /// This method allows to get an instance of <see cref="ObjectDictionary"/> form the specified worksheet object.
        /// <para>Use <see cref="GetWorksheet(string)"/> and <see cref="GetWorksheet(int)"/> to get the workbook.</para>
        /// </summary>
        /// <param name="worksheet">The instance of <see cref="Worksheet"/>.</param>
        /// <returns>An instance of <see cref="ObjectDictionary"/>. Null if problem occured.</returns>
        public ObjectInfoCollection GetObjectDictionary(Worksheet worksheet)
        {
            return GetObjectDictionary(GetRawData(worksheet));
        }

        /// <summary>
        /// This methode allows to get an instance of <see cref="ObjectDictionary"/> from the specified "Include" referenced
        /// </summary>
        /// <param name="ParentProfile">The Excel Range that inlude another OD.</param>
        /// <returns>An instance of <see cref="ObjectDictionary"/>. Null if problem occured.</returns>
        public ObjectInfoCollection GetReferencedObjectDictionary(ProfileRange ParentProfile)
        {
            return GetReferencedObjectDictionary(ParentProfile, null);
        }

        /// <summary>
        /// Private method which allows to include recursivly the objects from one excel ranges to another Excel ranges.
        /// </summary>
        /// <param name="ParentProfile">The excel range which include another range to be included.</param>
        /// <param name="referenceStack">The include stack list</param>
        /// <returns>An instance of <see cref="ObjectDictionary"/></returns>
        private ObjectInfoCollection GetReferencedObjectDictionary(ProfileRange ParentProfile, List<String> referenceStack)
        {
            if (ParentProfile == null)
            {
                throw new ArgumentNullException("'ParentProfile' shall not be null");
            }

            // This profile does not include another OD.
            if (String.IsNullOrEmpty(ParentProfile.ReferenceOD))
            {
		        return new ObjectInfoCollection();
            }

            // Find the excel file where is find the referenced OD
            if (referenceStack != null && referenceStack.Count > 3)
            {
                throw new Exception("Too much object dictionaries are referenced (max. 3).");
            }

            String refOD = ParentProfile.ReferenceOD;
            String rangeOdFile = string.Empty;

            // search for "(file: ...)" in the od range
            OdFileHandler.OnNewMessage(String.Format("Include '{0}'.", ParentProfile.ReferenceOD));

            if (ParentProfile.ReferenceOD.ToUpper().Contains("(FILE:"))
            {
                // The text after "(FILE:" (six characters) is the file and the text before it is
                // the profile id. For example, "4096.1 (file: sub.xlsx)" gives rangeOdFile
                // "sub.xlsx" and refOD "4096.1". Every ")" in the file part is removed, not only
                // the closing one.
                rangeOdFile = ParentProfile.ReferenceOD.Substring(ParentProfile.ReferenceOD.ToUpper().IndexOf("(FILE:") + 6).Replace(")", String.Empty).Trim();
                refOD = ParentProfile.ReferenceOD.Substring(0, ParentProfile.ReferenceOD.ToUpper().IndexOf("(FILE:")).Trim();

                // the file might be relative to the referencing file
                if (!Path.IsPathRooted(rangeOdFile))
                {
                    // A relative include path is resolved against the folder of the workbook now
                    // open. OdFile is first reset to that workbook's full name, so the "excelFile
                    // == OdFile" test in the next overload compares against the real open file.
                    OdFile = this._Workbook.FullName;
                    rangeOdFile = Path.Combine(Path.GetDirectoryName(OdFile), rangeOdFile);
                }
            }

            // An empty refOD, as in "(file: sub.xlsx)" with no id before it, splits into one empty
            // element. The DeviceProfile conversion below then throws.
            String[] referenceOd = refOD.Split(new char[]{'.'});

            UInt16 deviceProfile = 0, moduleProfile = 0, subModuleProfile = 0;

            if (referenceOd.Length == 0)
            {
                throw new Exception(String.Format("Invalid Reference OD Syntax '{0}' (expect \"[DeviceProfile].[ModuleProfile].[SubModuleProfile]\"", ParentProfile.ReferenceOD));
            }

            // Each part must fit in UInt16 (0 to 65535). "70000" or "A1" throws here rather than
            // being truncated.
            if (!UInt16.TryParse(referenceOd[0], out deviceProfile))
            {
                throw new Exception(String.Format("Failed to convert DeviceProfile to UINT16 ('{0}')", referenceOd[0]));
            }

            if (referenceOd.Length > 1 && !UInt16.TryParse(referenceOd[1], out moduleProfile))
            {
                throw new Exception(String.Format("Failed to convert ModuleProfile to UINT16 ('{0}')", referenceOd[1]));
            }

            if (referenceOd.Length > 2 && !UInt16.TryParse(referenceOd[2], out subModuleProfile))
            {
                throw new Exception(String.Format("Failed to convert SubModuleProfile  to UINT16 ('{0}')", referenceOd[2]));
            }

             // Check whether self reference
            if (ParentProfile.DeviceProfile == deviceProfile && ParentProfile.ModuleProfile == moduleProfile && ParentProfile.SubModuleProfile == subModuleProfile )
            {
                throw new Exception(String.Format("The Profile '{0}' reference itself.", ParentProfile.ProfileIdString));                
            }

            // Omitted parts stay 0, so "4096" looks up profile 4096.0.0. This is also the triple
            // that the self-reference test above compared against.
            return GetReferencedObjectDictionary(rangeOdFile, deviceProfile, moduleProfile, subModuleProfile, referenceStack);
        }

        /// <summary>
        /// Private method which allows to include recursivly the objects from one excel file to another Excel file.
        /// </summary>
        /// <param name="excelFile">The excel file which include another file to be included.</param>
        /// <param name="DeviceProfile">The tri-partite Profile : DeviceProfile</param>
        /// <param name="ModuleProfile">The tri-partite Profile : ModuleProfile</param>
        /// <param name="SubModuleProfile">The tri-partite Profile : SubModuleProfile</param>
        /// <param name="IncludeStack">The stack of Include</param>
        /// <returns>An instance of <see cref="ObjectDictionary"/></returns> 
        private ObjectInfoCollection GetReferencedObjectDictionary(string excelFile, ushort DeviceProfile, ushort ModuleProfile, ushort SubModuleProfile, List<String> IncludeStack)
        {
            ObjectInfoCollection od = null;

            // the included profile is in the current file
            if (String.IsNullOrEmpty(excelFile) || excelFile == OdFile)
            {
                if (IncludeStack == null)
                {
                    IncludeStack = new List<string>();
                }

                ProfileRange range;
                if (TryToGetProfile(out range, DeviceProfile, ModuleProfile, SubModuleProfile))
                {
                    // The recorded ids make up the not-found message. For example, the stack
                    // ["1.0.0", "2.0.0"] reports "Profile 1.0.0 -> 2.0.0 -> 3.0.0 not found".
                    IncludeStack.Add(range.ProfileIdString);

                    // Deeper includes are resolved first, with the same stack, before this
                    // profile's own objects are read.
                    ObjectInfoCollection refod = GetReferencedObjectDictionary(range, IncludeStack);
                    od = GetObjectDictionary(range);

                    OdFileHandler.OnNewMessage(String.Format("The included Profile '{0}.{1}.{2}' contains {3} Object(s).", DeviceProfile, ModuleProfile, SubModuleProfile, od.Count));

                    // This profile's own objects take precedence. An included object whose index
                    // is already present is dropped with a warning, not merged.
                    foreach (ObjectInfo i in refod)
                    {
                        if (od.Contains(i.Index))
                        {
                            OdFileHandler.OnNewMessage(MessageType.Warning, "Profile '" + range.ProfileIdString + "' : included object 0x" + i.Index.ToString("X") + " is overwritten.");
                        }
                        else
                        {
                            od.Add(i);
                        }
                    }

                    return od;
                }
                else
                {
                    String includes = String.Empty;

                    foreach (String profile in IncludeStack)
                    {
                        includes += profile + " -> ";
                    }

                    throw new Exception(String.Format("Profile {0}{1}.{2}.{3} not found", includes, DeviceProfile, ModuleProfile, SubModuleProfile));
                }
            }
            else  
            {
                // include with or without file path
                if (!File.Exists(excelFile))
                {
                    throw new FileNotFoundException((String.Format("The file '{0}' does not exists.", excelFile)));
                }

                OdFileHandler.OnNewMessage(String.Format("Open Excel file '{0}'", excelFile));
                // The using block quits the separate Excel instance that this constructor started,
                // even when the lookup throws.
                using (ExcelParser parser = new ExcelParser(excelFile))
                {
                    // The child parser's OdFile was set by its constructor's Open to this same
                    // path. So the call takes the current-file branch inside that file. The shared
                    // stack carries the chain of profile ids across files.
                    ObjectInfoCollection includedOd = parser.GetReferencedObjectDictionary(excelFile, DeviceProfile, ModuleProfile, SubModuleProfile, IncludeStack);
                    parser.Close();
                    return includedOd;
                }
            }
        }

        /// <summary>
        /// This method allows to get a Range which representing the specified Profile
        /// </summary>
        /// <param name="range">An instance of <see cref="Range"/> which representing the profile</param>
        /// <param name="DeviceProfile">The tri-partite Profile : DeviceProfile</param>
        /// <param name="ModuleProfile">The tri-partite Profile : ModuleProfile</param>
        /// <param name="SubModuleProfile">The tri-partite Profile : SubModuleProfile</param>
        /// <returns>True if profile ws found. False instead.</returns>
        private bool TryToGetProfile(out ProfileRange range, UInt16 DeviceProfile, UInt16 ModuleProfile, UInt16 SubModuleProfile)
        {
            int wsIndex = -1;
            // Sheets are searched in workbook order and the first matching triple wins. Duplicate
            // profile ids on later sheets are never reached.
            foreach (Worksheet ws in _Workbook.Worksheets)
            {
                wsIndex++;

                ProfileRangeCollection profiles = GetProfileRanges(ws);
                for (int i = 0; profiles != null && i < profiles.Count; i++)
                {
                    if (profiles[i].DeviceProfile == DeviceProfile &&
                        profiles[i].ModuleProfile == ModuleProfile &&
                        profiles[i].SubModuleProfile == SubModuleProfile)
                    {
                        range = profiles[i];
                        return true;
                    }
                }
            }

            range = null;
            return false;
        }

        /// <summary>
        /// This method allows to get datatable from an array of data
        /// </summary>
        /// <param name="data">The array of data.</param>
        /// <returns>An instance of <see cref="DataTable"/>.</returns>
        private DataTable GetRawData(Object[,] data)
        {
            if (data == null)
            {
                return null;
            }

            return new DataTable(data);
        }
        #endregion

        #region Static excel parser ......
        /// <summary>
        /// This static method allows to parse xlsx and csv file
        /// </summary>
        /// <param name="file">The excel file name to be parsed.</param>
        /// <returns>An instance of <see cref="ObjectInfoCollection"/> if succeded else returns null</returns>
        public static ObjectInfoCollection ParseOdFile(String file)
        {
            try
            {
                // file not found
                if (!File.Exists(file))
                {
                    throw new FileNotFoundException(String.Format("The file '{0}' does not exist.", file));
                }

                // parse as .csv
                if (Path.GetExtension(file).Equals(".csv"))
                {
                    RawTableParser parser = new RawTableParser();
                    return parser.ParseFile(file);
                }
                else if (Path.GetExtension(file).Equals(".xlsx"))                                       // parse as xlsx
                {
                    // The parameterless constructor starts a hidden Excel instance, which the
                    // using block quits on exit.
                    using (ExcelParser excelParser = new ExcelParser())
                    {
                        object[,] cellData = null;
                        // HDR=No reads the first row as data rather than column names. IMEX=1
                        // reads mixed-type columns as text.
                        using (OleDbConnection myCon = new OleDbConnection
                            ("Provider=Microsoft.ACE.OLEDB.12.0;Extended Properties='Excel 12.0 XML;HDR=No;IMEX=1';Data Source=" + file))
                        {
                            myCon.Open();

                            OleDbCommand myCommand = new OleDbCommand();
                            myCommand.Connection = myCon;

                            foreach(System.Data.DataRow row in myCon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null).Rows)
                            {
                                String tableName = row["TABLE_NAME"].ToString();

                                // Worksheets are listed as table names ending in "$", or "$'" when
                                // quoted. Other tables, such as named ranges, are skipped.
                                if(tableName.EndsWith("$") || tableName.EndsWith("$'"))
                                {
                                    // A "]" inside a sheet name is doubled so the bracketed
                                    // identifier stays intact.
                                    myCommand.CommandText = "SELECT * FROM [" + tableName.Replace("]", "]]") + "]";

                                    System.Data.DataTable ws = new System.Data.DataTable();
                                    ws.TableName = tableName;

                                    OleDbDataAdapter adapter = new OleDbDataAdapter(myCommand);
                                    adapter.Fill(ws);

                                    int rowsCount = ws.Rows.Count;
                                    int columnsCount = ws.Columns.Count;

                                    // Copy datas
                                    cellData = Array.CreateInstance(typeof(object), new int[] { rowsCount, columnsCount }, new int[] { 1, 1 }) as object[,];
                                    for (int rows = 1; rows <= rowsCount; rows++)
                                    {
                                        for (int columns = 1; columns <= columnsCount; columns++)
                                        {
                                            cellData[rows, columns] = ws.Rows[rows - 1][columns - 1];
                                        }
                                    }
                                    // Only the first worksheet listed is parsed.
                                    break;
                                }
                            }

                            myCommand = null;
                            myCon.Close();
                        }


                        RawTableParser rawTableParser = new RawTableParser();

                        // If no worksheet table was found, cellData stays null, GetRawData returns null,
                        // and that null reaches the parser.
                        return rawTableParser.GetObjectDictionary(excelParser.GetRawData(cellData));
                    }
                }
                else
                    throw new FileLoadException(String.Format("The extension '{0}' is not supported", Path.GetExtension(file)));
            }
            catch (Exception)
            { }

            return null;
        }
        #endregion
    }
}

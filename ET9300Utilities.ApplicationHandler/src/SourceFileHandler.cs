/*
 * Generates C source for a slave stack application from an object dictionary.
 * CreateApplicationOdHeader builds an objects header line by line, and CreateBasicSscApplFiles
 * fills embedded .c and .h templates with callback stubs. Both collect distinct CoE read and write
 * callback names from the dictionary in first-seen order. Both pass their finished lines through
 * ReplaceTemplateVariables, which swaps the bracketed placeholders for forms of the application
 * name and the output file name just before writing. The two public methods share no state and can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// provides methods to create the source files based on the generated object dictionary
    /// </summary>
    public static class SourceFileHandler
    {
        /// <summary>
        /// creates a Slave-Stack-application Header file, containing the object definitions. 
        /// </summary>
        /// <param name="file">file to write the OD header to</param>
        /// <param name="applName">name of the current application</param>
        /// <param name="od">object dictionary</param>
        public static void CreateApplicationOdHeader(string file,  string applName, ObjectInfoCollection od, ObjectInfoCollection sscDefaultObjects)        
        {
            // These hold distinct callback names, filled during the first pass over od; they drive
            // the PROTO prototypes emitted after all object definitions.
            List<string> readCallbacks = new List<string>();
            List<string> writeCallbacks = new List<string>();

            // An empty name is rejected as well as null, since the name feeds every placeholder.
            // The message text is passed as the exception's parameter name.
            if (string.IsNullOrEmpty(applName))
                throw new ArgumentNullException("The parameter 'applName' shall be set.");



            #region copyright header
            // Lines keep bracketed placeholders such as [ApplName] and [File] until the list is
            // written at the end, so any new line that uses them must be added before that write.
            List<string> appl_h = new List<string>();
            appl_h.Add(@"/*");
            appl_h.Add(@"* This source file is part of the EtherCAT Slave Stack Code licensed by Privalix Automation GmbH & Co KG, 12345 Sampletown, Germany.");
            appl_h.Add(@"* The corresponding license agreement applies. This hint shall not be removed.");
            appl_h.Add(@"*/");


            //Group info for doc generation
            appl_h.Add("");
            appl_h.Add("/**");
            appl_h.Add(@"* \addtogroup [ApplName] [Appl Name]");
            appl_h.Add("* @{");
            appl_h.Add("*/" + Environment.NewLine);

            appl_h.Add("/**");
            appl_h.Add(@"\file [File]");
            // The author line joins the product name with the four-part assembly version; the
            // product name is empty if the assembly lacks the product attribute.
            appl_h.Add(@"\author " + AssemblyProduct + @" (Version " + AssemblyVersion + @") | EthercatSSC@vendor.example" + Environment.NewLine);


            appl_h.Add(@"\brief [Appl Name] specific objects<br>");
            appl_h.Add(@"\brief NOTE : This file will be overwritten if a new object dictionary is generated!<br>");



            EntryInfo versionEntry = null;
            // Any exception here is swallowed and the \version line is simply left out, for
            // example when object 0x100A has no entries and First throws. Double quotes are
            // stripped from the formatted default value so the line is bare text.
            try
            {
                if (od.Contains(0x100A))
                {
                    //in this case we do know that there is an object... so use it
                    versionEntry = od[(ushort)0x100A].Entries.First();
                    appl_h.Add(@"\version " + BaseDataTypeHandler.GetDataSscSyntax(versionEntry.DataTypeId, versionEntry.DefaultData).Replace("\"", ""));
                }
            }
            catch
            {

            }


            appl_h.Add(@"*/" + Environment.NewLine);
            #endregion



            #region protocol header

            // extern or PROTO declaration
            appl_h.Add(@"#if defined(_[APPL_NAME]_) && (_[APPL_NAME]_ == 1)");
            // The including file that defines _[APPL_NAME]_ as 1 gets an empty PROTO, so the
            // declarations below become definitions there; every other file sees them as extern.
            // The #undef at the end keeps PROTO from leaking into later headers.
            appl_h.Add(@"#define PROTO");
            appl_h.Add(@"#else");
            appl_h.Add(@"#define PROTO extern");
            appl_h.Add(@"#endif");
            #endregion

            
            // The first pass writes object definitions and collects callbacks. Indices 0x0400
            // through 0x04FF are skipped in both passes. Objects that sscDefaultObjects already
            // holds get only a placeholder comment, so they are not defined twice, but their
            // callbacks are still collected.
            foreach (var oi in od)
            {
                if (oi.Index < 0x0400 || oi.Index > 0x04FF)
                {
                    if (sscDefaultObjects != null && sscDefaultObjects.Contains(oi))
                        appl_h.Add(@"/* Object 0x" + oi.Index.ToString("X4") + @" already defined in the default SSC sources. */");
                    else
                        appl_h.AddRange(oi.CreateObjectDefCode());

                    // The Contains check keeps each name once, in first-seen order, so objects
                    // that share a callback produce a single prototype.
                    if (!string.IsNullOrEmpty(oi.CoeReadCallback) && !readCallbacks.Contains(oi.CoeReadCallback))
                        readCallbacks.Add(oi.CoeReadCallback);

                    if (!string.IsNullOrEmpty(oi.CoeWriteCallback) && !writeCallbacks.Contains(oi.CoeWriteCallback))
                        writeCallbacks.Add(oi.CoeWriteCallback);
                }
            }

            //Add callback declarations
            appl_h.Add(Environment.NewLine);
            foreach (var cbName in readCallbacks)
            {
                // Read and write prototypes use the same signature as the stubs generated by
                // CreateBasicSscApplFiles.
                appl_h.Add(@"PROTO UINT8 " + cbName + @"(UINT16 index, UINT8 subindex, UINT32 dataSize, UINT16 MBXMEM * pData, UINT8 bCompleteAccess);");
            }
            foreach (var cbName in writeCallbacks)
            {
                appl_h.Add(@"PROTO UINT8 " + cbName + @"(UINT16 index, UINT8 subindex, UINT32 dataSize, UINT16 MBXMEM * pData, UINT8 bCompleteAccess);");
            }

            appl_h.Add(Environment.NewLine);
            appl_h.Add(@"#if COE_SUPPORTED" + Environment.NewLine + @"#ifdef _OBJD_");
            appl_h.Add(@"TOBJECT    OBJMEM ApplicationObjDic[] = {");

            // The second pass uses the same filter to build the ApplicationObjDic table entries,
            // so table order follows od's enumeration order, as the definitions do.
            foreach (var oi in od)
            {
                if (oi.Index < 0x0400 || oi.Index > 0x04FF)
                {
                    if (sscDefaultObjects != null && sscDefaultObjects.Contains(oi))
                        appl_h.Add(@"/* Object 0x" + oi.Index.ToString("X4") + @" already defined in the default SSC sources. */");
                    else
                        appl_h.AddRange(oi.CreateObjectDictionaryEntry());
                }
            }

            // This closing row of NULL pointers with index 0xFFFF ends the array initializer and
            // must stay the last entry.
            appl_h.Add(@"{NULL,NULL, 0xFFFF, {0, 0}, NULL, NULL, NULL, NULL}};");

            appl_h.Add(@"#endif    //#ifdef _OBJD_" +
                Environment.NewLine + @"#endif");

            appl_h.Add(@"#undef PROTO" +
                Environment.NewLine);


            //End group info for doc generation
            appl_h.Add("/** @}*/");


            // This define comes after the group close; for a name upper-cased to MY_APP it becomes
            // _MY_APP_OBJECTS_H_.
            appl_h.Add(@"#define _[APPL_NAME]_OBJECTS_H_");

            // Placeholders are replaced here. [File] gets the output name without its extension,
            // so "out/myobjects.h" gives "myobjects".
            File.WriteAllLines(file, ReplaceTemplateVariables(appl_h.ToArray(), applName, Path.GetFileNameWithoutExtension(file)));
        }


        /// <summary>
        /// creates the basic slave-stack application files
        /// </summary>
        /// <param name="filePath">file path including filename without extension to write .c and .h files to</param>
        /// <param name="applName">name of the current application</param>
        /// <param name="OD">object dictinoary</param>
        public static void CreateBasicSscApplFiles(string filePath, string applName, ObjectInfoCollection OD)
        {
            var readCB = new List<string>();
            var writeCB = new List<string>();

            // A null OD is allowed: then no stubs are generated and the template's callback marker
            // is replaced by an empty string.
            if (OD != null)
            {
                foreach (var o in OD)
                {
                    if (!string.IsNullOrEmpty(o.CoeReadCallback) && !readCB.Contains(o.CoeReadCallback))
                        readCB.Add(o.CoeReadCallback);

                    if (!string.IsNullOrEmpty(o.CoeWriteCallback) && !writeCB.Contains(o.CoeWriteCallback))
                        writeCB.Add(o.CoeWriteCallback);
                }
            }
            string cBuffer = string.Empty;
            foreach (var cbName in readCB)
            {
                cBuffer +=
                    Environment.NewLine + "/////////////////////////////////////////////////////////////////////////////////////////" +
                    Environment.NewLine + "/**" +
                    Environment.NewLine +
                        @"\param     index               index of the requested object." + Environment.NewLine +
                        @"\param     subindex            subindex of the requested object." + Environment.NewLine +
                        @"\param     objSize             size of the requested object data, calculated with OBJ_GetObjectLength" + Environment.NewLine +
                        @"\param     pData               Pointer to the buffer where the data can be copied to" + Environment.NewLine +
                        @"\param     bCompleteAccess     Indicates if a complete read of all subindices of the" + Environment.NewLine +
                        @"                               object shall be done or not" + Environment.NewLine + Environment.NewLine +
                        @" \return    result of the read operation (0 (success) or an abort code (ABORTIDX_.... defined in" + Environment.NewLine +
                        @"            sdosrv.h))" + Environment.NewLine +

                        @" *////////////////////////////////////////////////////////////////////////////////////////" + Environment.NewLine +

                        @"UINT8 " + cbName + @"(UINT16 index, UINT8 subindex, UINT32 dataSize, UINT16 MBXMEM * pData, UINT8 bCompleteAccess) {" +
                        Environment.NewLine + @"#if _WIN32" + Environment.NewLine + @"#pragma message (""Warning: Implement CoE read callback"")" + Environment.NewLine +
                         @"#else" + Environment.NewLine +  @" #warning ""Implement CoE read callback""" + Environment.NewLine +  @"#endif" + Environment.NewLine +
                        @" return 0;" + Environment.NewLine + 
                    @"}";
            }


            foreach (var cbName in writeCB)
            {
                cBuffer +=
                    Environment.NewLine + "/////////////////////////////////////////////////////////////////////////////////////////" +
                    Environment.NewLine + "/**" +
                    Environment.NewLine +
                        @"\param     index               index of the requested object." + Environment.NewLine +
                        @"\param     subindex            subindex of the requested object." + Environment.NewLine +
                        @"\param     objSize             size of the requested object data, calculated with OBJ_GetObjectLength" + Environment.NewLine +
                        @"\param     pData               Pointer to the buffer where the data can be copied to" + Environment.NewLine +
                        @"\param     bCompleteAccess     Indicates if a complete read of all subindices of the" + Environment.NewLine +
                        @"                               object shall be done or not" + Environment.NewLine + Environment.NewLine +
                        @" \return    result of the read operation (0 (success) or an abort code (ABORTIDX_.... defined in" + Environment.NewLine +
                        @"            sdosrv.h))" + Environment.NewLine +

                        @" *////////////////////////////////////////////////////////////////////////////////////////" + Environment.NewLine +

                        @"UINT8 " + cbName + @"(UINT16 index, UINT8 subindex, UINT32 dataSize, UINT16 MBXMEM * pData, UINT8 bCompleteAccess) {" +
                        Environment.NewLine + @"#if _WIN32" + Environment.NewLine + @"#pragma message (""Warning: Implement CoE write callback"")" + Environment.NewLine +
                         @"#else" + Environment.NewLine + @" #warning ""Implement CoE write callback""" + Environment.NewLine + @"#endif" + Environment.NewLine +
                        @" return 0;" + Environment.NewLine +
                    @"}";
            }

            #region create .c file

            string templateCode = ET9300Utilities.ApplicationHandler.Properties.Resource.CustomApplication_c;
            // Stubs are inserted at the //[COE_CALLBACK] marker before the split, so their
            // Environment.NewLine breaks become separate output lines.
            templateCode = templateCode.Replace("//[COE_CALLBACK]", cBuffer);

            var templateCodeList = templateCode.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            // A path with no file-name part, such as "out/" with applName "MyApp", becomes
            // "out/MyApp". Otherwise any extension is dropped, so "out/appl.x" becomes "out/appl".
            // The .c and .h names are then built from this base.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(filePath)))
                filePath = Path.Combine(filePath, applName);
            else
                filePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath));

            File.WriteAllLines(filePath + ".c", ReplaceTemplateVariables(templateCodeList, applName, Path.GetFileNameWithoutExtension(filePath + ".c")));

            #endregion

            #region create .h file
            // The .h template gets no callback insertion, only placeholder replacement.
            templateCodeList = ET9300Utilities.ApplicationHandler.Properties.Resource.CustomApplication_h.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            File.WriteAllLines(filePath + ".h", ReplaceTemplateVariables(templateCodeList, applName, Path.GetFileNameWithoutExtension(filePath + ".h")));
            #endregion
        }

        /// <summary>
        /// gets the assemblies product name using reflection
        /// </summary>
        private static string AssemblyProduct
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // Returns an empty string when the executing assembly carries no product
                // attribute.
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// gets the assembly version using reflection
        /// </summary>
        private static string AssemblyVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }


        private static string[] ReplaceTemplateVariables(string[] srcCode, string appl_Name, string fileNameWithoutExt)
        {
            List<string> buffer = new List<string>();
            // Three name forms are produced. [Appl Name] gets the name as given, [ApplName] the
            // name with spaces removed, and [APPL_NAME] the underscore-separated upper-case form
            // built below.
            string applName = appl_Name.Replace(" ", "");

            string _APPL_NAME_ = string.Empty;
            char[] apNameAr = appl_Name.ToCharArray();
            byte actValue = 0;
            byte prevValue = 0;
            // An underscore goes before each uppercase ASCII letter (65 to 90) that follows a
            // non-uppercase character, but never before the first character. So "MyApp" gives
            // "My_App", "ABC" stays "ABC", and "My App" gives "My _App", before
            // GetSourceCodeFriendlyName and upper-casing. A character above 255 makes
            // Convert.ToByte throw OverflowException.
            foreach (var letter in apNameAr)
            {
                actValue = Convert.ToByte(letter);
                if (!string.IsNullOrEmpty(_APPL_NAME_) && actValue >= 65 && actValue <= 90 && (prevValue < 65 || prevValue > 90))
                    _APPL_NAME_ += "_";

                _APPL_NAME_ += letter.ToString();
                prevValue = actValue;
            }

            _APPL_NAME_ = ObjectInfo.GetSourceCodeFriendlyName(_APPL_NAME_);

            _APPL_NAME_ = _APPL_NAME_.ToUpper();
            

            // [APPL_NAME] and [ApplName] differ only in case. String.Replace is ordinal and
            // case-sensitive, so each placeholder matches only its own spelling.
            for (int i = 0; i < srcCode.Length; i++)
                buffer.Add(srcCode[i].Replace("[APPL_NAME]", _APPL_NAME_).Replace("[ApplName]", applName).Replace("[Appl Name]", appl_Name).Replace("[File]", fileNameWithoutExt));

            return buffer.ToArray();
        }
    }
}

/*
 * Produces copies of C source files with their preprocessor blocks resolved: GenerateCode makes
 * sure the output folder exists, CreateNewSourceFiles builds each new content in memory, and each
 * result is then written as text or bytes. HandleIfBlock and HandleCodeBlock call each other
 * recursively, keeping the body of a true branch without its directives, dropping false branches
 * and copying unresolved ones unchanged. ComputeCompilerCommand grades a directive through
 * EvaluateExpression, which turns each known identifier into 0 or 1 for DataTable.Compute. The
 * static Progress and MaxProgress are shared by all instances and go out with every
 * ProgressChanged message. CreateSlaveCfgSourceFile fills an embedded template to write
 * ecat_def.h.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Data;
using ET9300Utilities.ET9300Project.Properties;
using System.Linq;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// Derives from AdminInstanceCheck, whose shown body holds only an empty constructor.
    /// </summary>
    public class CodeGenerator : AdminInstanceCheck
    {
        #region fields

        /// <summary>
        /// Matches identifiers that begin with an uppercase letter or underscore and have at least
        /// two characters, so "CFG_A" or "_X" match while a single-letter name such as "A" does
        /// not, and a word of lowercase letters only never matches.
        /// </summary>
        private const string RegExPattern = "(?<define>[A-Z_][A-Za-z0-9_]+)";

        /// <summary>
        /// Static, so shared by all instances: Progress counts the files handled so far and
        /// MaxProgress holds the total, and both are passed along with every ProgressChanged
        /// message.
        /// </summary>
        static int Progress;
        static int MaxProgress;
        static Assembly _ET9300HelperDll;

        #endregion
    
    
        /// <summary>
        /// Raised by OnProcessChanged with Progress, MaxProgress and a message; with no subscriber
        /// the message is simply dropped.
        /// </summary>
        public event ProgressUpdateHandler ProgressChanged;

        #region constructor
     
        /// <summary>
        /// The counters are static, so resetting them here also resets them for any other instance.
        /// </summary>
        public CodeGenerator()
        {
            Progress = 0;
            MaxProgress = 0;
        }
        #endregion


        /// <summary>
        /// Unpacks a SlaveProject into its files, settings and options.
        /// </summary>
        private bool GenerateCode(SlaveProject project, string outputfolder)
        {
            return GenerateCode(project.SlaveFiles, project.SlaveSettings, outputfolder,project.Options );
        }



        /// <summary>
        /// Generates source code from the given files and settings.
        /// The new files will be written into the output folder.
        /// </summary>
        /// <param name="InputFiles"></param>
        /// <param name="ConfigDefines"></param>
        /// <param name="OutputFolder"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        internal bool GenerateCode(SlaveFileCollection InputFiles, SlaveSettingCollection ConfigDefines, string OutputFolder, Options options)
        {
            // Stays true unless one of the writes fails; a failed file does not stop the remaining
            // files from being written.
            bool rv = true;

            //does the folder exisit
            if (Directory.Exists(OutputFolder) == false)
            {
                // A folder that cannot be created surfaces as an exception wrapping the cause, not
                // as a false return.
                try
                {
                    Directory.CreateDirectory(OutputFolder);
                }
                catch(Exception e )
                {
                    throw new Exception("create source files output folder failed", e);
                }
                
            }

            // Checked again so that the else branch reports and returns false when the folder is
            // still absent.
            if (Directory.Exists(OutputFolder))
            {
                //create new files
                SlaveFileCollection NewSourceFiles = CreateNewSourceFiles(InputFiles, ConfigDefines,options);
        
                
                
                // CreateNewSourceFiles returns null when the settings collection is empty; then
                // nothing is written and the method still returns true.
                if (NewSourceFiles != null && NewSourceFiles.Count > 0)
                {
                    Progress = 0;
                    // Progress restarts at 0 and climbs to the number of new files as each one is
                    // handled.
                    MaxProgress = NewSourceFiles.Count;
                    foreach (SlaveFile file in NewSourceFiles)
                    {
                         bool res = true;
                        Progress++;
                         // The content type selects the write: string[] goes line by line through
                         // WriteNewFile, byte[] is written unchanged, and content of any other
                         // type is skipped without counting as a failure.
                         if (file.Content is string[])
                         {
                             // The path joins folder and name with a backslash, e.g. "out" and
                             // "main.c" give "out\main.c".
                             res = WriteNewFile(OutputFolder + "\\" + file.Name, (string[])file.Content);
                             if (res)
                             {
                                 OnProcessChanged("\"" + file.Name + "\" : new file written");
                             }

                         }
                         else if (file.Content is byte[])
                         {
                             try
                             {
                               File.WriteAllBytes(OutputFolder + "\\" + file.Name, (byte[])file.Content);
                             }
                             catch (Exception )
                             {
                                 res=false;
                                 // A binary write failure is reported here; text write failures
                                 // are reported inside WriteNewFile.
                                 OnProcessChanged("\"" + file.Name + "\" :  failed to create binary file");
                             }
                         }
                         
                         if (res==false)
                         {
                             // One failure is enough to make the overall result false.
                             rv = false;
                         }

                    }

                }
            }
            else
            {
                OnProcessChanged("--> Output folder don't exits and create output folder failed => Create new files abort");
                rv = false;
            }            


            return rv;
        }



        /// <summary>
        /// Builds the new contents in memory for a whole project without writing anything to disk.
        /// </summary>
        internal SlaveFileCollection CreateNewSourceFiles(SlaveProject project)
        {
            return CreateNewSourceFiles(project.SlaveFiles, project.SlaveSettings,project.Options);
        }


 
        /// <summary>
        /// Each input file appears at most once in the result: skipped files and ecat_def.h are
        /// left out, binary and user files pass through as they are, and text files are replaced by
        /// their evaluated copy, or kept unchanged when evaluation fails.
        /// </summary>
        private SlaveFileCollection CreateNewSourceFiles(SlaveFileCollection InputFiles, SlaveSettingCollection ConfigDefines, Options options)
        {
            SlaveFileCollection new_sourcefiles = new SlaveFileCollection();
            // The product name of the executing assembly marks the optional comments that record
            // deleted lines.
            string source_code_marker = AssemblyInfo.AssemblyProduct;

            // Only Progress is reset here; MaxProgress keeps whatever value it last had, so
            // messages from this pass carry that earlier total.
            Progress = 0;

            if (ConfigDefines != null && ConfigDefines.Count > 0)
            {
                
                new_sourcefiles.Clear();
               

                foreach (SlaveFile file in InputFiles)
                {
                    Progress++;

                    //run only over needed files
                    if (!file.ActiveExpression.Equals(string.Empty) && ComputeCompilerCommand(NormalizeLine(file.ActiveExpression, true, true), ConfigDefines) == SrcCodeType.inactive)
                    {
                        // Reached when the file has a non-empty ActiveExpression that evaluates to
                        // inactive; an unknown or unexpected result still lets the file through.
                        // The expression is normalized with all whitespace removed before it is
                        // evaluated.
                        OnProcessChanged("\"" + file.Name + "\" :  skipped (" + file.ActiveExpression + ")");
                    }
                    else if (file.Name.Equals("ecat_def.h"))
                    {
                        // ecat_def.h is not taken over into the new files
                    }
                    else
                    {
                        // Binary content holds no directives to evaluate, so the file is taken
                        // over unchanged.
                        if (file.Content is byte[])
                        {
                            new_sourcefiles.Add(file);
                        }
                        else
                        {


                            //get source file content
                            OnProcessChanged("\"" + file.Name + "\" : start evaluate file ");

                            List<string> new_file_lines = new List<string>();

                            // Cleared when a block handler returns -1, so that the original
                            // content is kept instead of a partial result.
                            bool givenFileHasBeenProcessedSuccessfully = true;

                            if (file.Content is string[])
                            {
                                // User files pass through unevaluated; the continue also skips the
                                // "evaluate file finished" message.
                                if (file.Flags.HasFlag(FileFlags.UserFile))
                                {
                                    new_sourcefiles.Add(file);
                                    OnProcessChanged("\"" + file.Name + "\" : was not evaluated (user file)");
                                    continue;
                                }

                                string[] content = (string[])file.Content;

                                //go step by step over the file
                                for (int i = 0; i < content.Length; i++)
                                {
                                    //find "#if" blocks
                                    if (NormalizeLine(content[i], true, false).Contains("#if"))
                                    {
                                        // The check runs on the line with comments removed, so an
                                        // #if inside a comment is ignored, and it also catches
                                        // #ifdef and #ifndef. The handler consumes the whole block
                                        // and returns the index of its #endif, which the loop's
                                        // i++ then steps past, or -1 on failure.
                                        i = HandleIfBlock(ref new_file_lines, SrcCodeType.unmanaged, content, i, ConfigDefines, options, source_code_marker);
                                    }
                                    //find "CODE_INSERT_START" blocks
                                    else if (content[i].Contains(@"/*CODE_INSERT_START"))
                                    {
                                        // Returns the index of the CODE_INSERT_END line, and
                                        // neither marker line is copied. If the marker does not
                                        // have the form HandleCodeBlock expects, the index comes
                                        // back unchanged and only the marker line is dropped.
                                        i = HandleCodeBlock(ref new_file_lines, SrcCodeType.unmanaged, content, i, ConfigDefines, options, source_code_marker);
                                    }
                                    else
                                    {
                                        // Lines outside any block are copied unchanged.
                                        new_file_lines.Add(content[i]);
                                    }

                                    //if (i < 0) => Error
                                    if (i < 0)
                                    {
                                        // Lines already collected for this file are discarded
                                        // along with the loop.
                                        givenFileHasBeenProcessedSuccessfully = false;
                                        break;
                                    }
                                }

                                //add new file content
                                if (givenFileHasBeenProcessedSuccessfully)
                                {
                                    // The new entry is built from the original file entry and the
                                    // evaluated lines.
                                    new_sourcefiles.Add(new SlaveFile(file, new_file_lines.ToArray()));
                                }
                                else
                                {
                                    // Use old file
                                    new_sourcefiles.Add(file);
                                }

                                OnProcessChanged("\"" + file.Name + "\" : evaluate file finished");
                            }
                        }
                    }
                }
            }
            else
            {
                // The null result tells GenerateCode that there is nothing to write.
                OnProcessChanged("--> Create new files : Code define list is empty!");
                new_sourcefiles = null;
            }



            return new_sourcefiles;
        }


        #region create files

        /// <summary>
        /// Creates the file ecat_def.h with the defines set in ConfigDefines
        /// in the directory specified in DstDir
        /// </summary>
        /// <param name="ConfigDefines">List of defines</param>
        /// <param name="ConflictList">List of setting conflicts</param>
        /// <param name="DstDir">Directory to output the file in</param>
        /// <param name="bSSCFile"></param>
        /// <param name="SscVersion"></param>
        internal void CreateSlaveCfgSourceFile(SlaveSettingCollection ConfigDefines,SettingsConflictCollection ConflictList, string DstDir, bool bSSCFile, string SscVersion)
        {
            // The template resource is split on CRLF only, so each template line must end with
            // CRLF to become its own element.
            string[] CarriageReturnLineFeed = new string[1] { "\r\n" };

            List<string> OutputFileStructure = new List<string>();

            // The file is created or overwritten at once, in ASCII, before the template is
            // processed.
            TextWriter output_stream = new StreamWriter(DstDir + "\\ecat_def.h", false, Encoding.ASCII);
            bool codelineOk = false;
            List<DefineGroup> group_list = new List<DefineGroup>();
            int group_index = -1;
            string[] SscVersionArray = null;
            
            // A version such as "5.12" is split into "5" and "12" for the major and minor defines;
            // parts after the second are ignored, and a null version gives no parts.
            if (SscVersion != null)
            {
                SscVersionArray = SscVersion.Split(new char[] { '.' });
            }
            else
            {
                SscVersionArray = new string[0];
            }

            string[] CurrentFileStructure = Properties.Resources.CfgSourceFileStructure.Split(CarriageReturnLineFeed, StringSplitOptions.None);

            //Create new structure for codefile outputing
            for (int i = 0; i < CurrentFileStructure.Length; i++)
            {
                if (CurrentFileStructure[i].Contains(@"/*CODE_INSERT_START"))
                {
                    // Template code blocks are evaluated without options and with an empty marker,
                    // so no deletion comments are written into ecat_def.h.
                    i = HandleCodeBlock(ref OutputFileStructure, SrcCodeType.unmanaged, CurrentFileStructure, i, ConfigDefines, null, string.Empty);
                }
                else if (CurrentFileStructure[i].StartsWith("------  SSC version : ") && SscVersion != null)
                {
                    // The version is appended to the text of this template line; with a null
                    // version the line falls through to the later checks.
                    OutputFileStructure.Add(CurrentFileStructure[i] + SscVersion);
                }
                else if (CurrentFileStructure[i].Contains("[VersionDefine]"))
                {
                    // The [VersionDefine] line itself is not copied; it becomes up to two #define
                    // lines, e.g. "5.12" gives SSC_VERSION_MAJOR 5 and SSC_VERSION_MINOR 12.
                    if (SscVersionArray.Length>0)
                    {
                        OutputFileStructure.Add("#define SSC_VERSION_MAJOR " + SscVersionArray[0]);                        
                    }
                    if (SscVersionArray.Length>1)
                    {
                        OutputFileStructure.Add("#define SSC_VERSION_MINOR " + SscVersionArray[1]);
                    }
                }
                else
                {
                    OutputFileStructure.Add(CurrentFileStructure[i]);
                }
            }



            // Settings are grouped by FileArea in the order the areas first appear; a setting
            // without a FileArea lands in no group and is not written by this method.
            foreach (SlaveSetting define in ConfigDefines)
            {
                if (!string.IsNullOrEmpty(define.FileArea))
                {
                    // GetGroupIndex returns -1 for an area not seen yet, which opens a new group
                    // below.
                    group_index = this.GetGroupIndex(group_list, define.FileArea);
                    if (group_index >= 0)
                    {
                        group_list[group_index].SettingList.Add(define);
                    }
                    else
                    {
                        DefineGroup cNewGroup = new DefineGroup(define.FileArea);
                        cNewGroup.SettingList= new List<SlaveSetting>();
                        cNewGroup.SettingList.Add(define);
                        group_list.Add(cNewGroup);
                    }
                }
            }


            //Output now new structure
            foreach (string code_line in OutputFileStructure)
            {
                // The [DefineConflicts] check sits inside the group loop, so it is reached only
                // when at least one group exists; with no groups every placeholder line is copied
                // literally.
                foreach (DefineGroup defgroup in group_list)
                {
                    //is this the code line which shall be replaced
                    if (code_line.Contains("[" + defgroup.Name + "]"))
                    {
                        //create new code from define
                        foreach (SlaveSetting define in defgroup.SettingList)
                        {
                            // Each setting's lines are joined with Environment.NewLine; no
                            // separator is added between settings here.
                            output_stream.Write(string.Join(Environment.NewLine, define.CreateSourceCode(bSSCFile) ));
                        }

                        // Marks the line as handled so the placeholder text itself is not copied.
                        codelineOk = true;
                        break;
                    }
                    else if (code_line.Contains("[DefineConflicts]"))
                    {

                        // Conflict code is written only for SSC files with a conflict list;
                        // otherwise the placeholder line is dropped without output.
                        if (bSSCFile && ConflictList!=null)
                        {
                            foreach (SettingsConflict cDefine in ConflictList)
                            {
                                // A conflict that yields null code contributes nothing.
                                string[] code = cDefine.CreateSourceCode();
                                if (code != null)
                                {
                                    output_stream.Write(string.Join(Environment.NewLine, code));
                                }
                            }
                        }
                        
                        codelineOk = true;
                        break;
                    }

                    //copy code line
                    codelineOk = false;
                }

                if (!codelineOk)
                {
                    // Copied lines get Environment.NewLine appended, while generated code is
                    // written exactly as returned.
                    output_stream.Write(code_line + Environment.NewLine);
                }
            }

            //finish
            output_stream.Close();
            output_stream.Dispose();
        }

      

        /// <summary>
        /// Linear, case-sensitive search by name; returns the first matching index, or -1 for a
        /// null list or no match.
        /// </summary>
        private int GetGroupIndex(List<DefineGroup> GroupList, string GroupName)
        {
            if (GroupList != null)
            {
                for (int i = 0; i < GroupList.Count; i++)
                {
                    if (GroupList[i].Name.Equals(GroupName))
                    {
                        return i;
                    }
                }
                return -1;
            }
            else
            {
                return -1;
            }
        }
        #endregion

        #region handle if-blocks
        /// <summary>
        /// Handle if block
        /// </summary>
        /// <param name="_OutputContent"></param>
        /// <param name="_ParentCodeType"></param>
        /// <param name="Lines"></param>
        /// <param name="_CurLine"></param>
        /// <param name="ConfigDefines"></param>
        /// <param name="options"></param>
        /// <param name="_ParentToolString"></param>
        /// <returns></returns>
        private int HandleIfBlock(ref List<string> _OutputContent, SrcCodeType _ParentCodeType, string[] Lines, int _CurLine, SlaveSettingCollection ConfigDefines, Options options, string _ParentToolString = "")
        {
            // Consumes one block starting at the #if line _CurLine and returns the index of its
            // #endif, the last index when no #endif follows, or -1 on failure. Example: with A
            // "1", "#if A / x / #else / y / #endif" yields only "x" and reports #else to #endif as
            // deleted; with A "0" and "#elif B" where B is "1", the #if to #elif lines are
            // reported and the #elif body is kept. Reported indices are 0-based positions in
            // Lines.
            int curr_line = _CurLine;
            // Comments are stripped so directives are read without them, but single spaces are
            // kept so the condition text stays readable in messages.
            string line = NormalizeLine(Lines[curr_line], true, false);
            bool else_block = false;
            // Starts as the parent state; inside an inactive parent it stays inactive, so the
            // whole nested block is consumed without output.
            SrcCodeType if_type = _ParentCodeType;
            // Index of the first dropped line of the currently open deleted run, or -1 when none
            // is open; together with comment_string it feeds the "lines x to y deleted" report.
            int lineNoToDelete = -1;
            string comment_string = "";
            // Taken from options; with null options no deletion comment is written into the
            // output, though progress messages are still sent.
            bool addDeleteCommendInOutput = false;

            //Check if inside comment
            bool insideComment = false;

            if (options != null)
            {
                addDeleteCommendInOutput = options.AddDeleteComment;
            }

            // The block's own condition is evaluated only when the parent is not inactive.
            if (_ParentCodeType != SrcCodeType.inactive)
            {
                if_type = ComputeCompilerCommand(line, ConfigDefines);
                if (if_type == SrcCodeType.inactive)
                {
                    lineNoToDelete = curr_line;
                }

                comment_string = line;
            }

            //do not copy the if block lines if upper block is not wanted
            if (_ParentCodeType == SrcCodeType.unexpected)
            {
                // An unexpected parent aborts evaluation of the whole file.
                return -1;
            }
            else if (_ParentCodeType != SrcCodeType.inactive)
            {
                // The #if line is copied only when its state is unknown or unexpected; an active
                // #if disappears while its body stays.
                if (if_type != SrcCodeType.active && if_type != SrcCodeType.inactive)
                {
                    _OutputContent.Add(Lines[curr_line]);
                }
            }

            //search for #else or #elif
            while ((!line.Contains("#endif") | insideComment == true) && curr_line < Lines.Length - 1)
            {

                // The loop runs until a line containing #endif outside a comment has been handled,
                // or until the last line. After a nested handler returns, line still holds the
                // nested #if text, so the nested block's #endif does not end this loop. A -1 from
                // a nested handler is passed on on the next pass.
                if (curr_line != -1)
                {
                    curr_line++;

                    line = NormalizeLine(Lines[curr_line], true, false);
                }
                else
                {
                    return -1;
                }

                if (Lines[curr_line].Contains("/*"))
                {
                    insideComment = true;
                }

                if (Lines[curr_line].Contains("*/"))
                {
                    insideComment = false;
                }

                // If line has a CodeInsert - start marker, call CodeBlock handling method
                if (Lines[curr_line].Contains(@"/*CODE_INSERT_START"))
                {
                    // The insert marker is itself a comment, so the flag is cleared before the
                    // code block handler takes over.
                    insideComment = false;
                    // The current branch state becomes the parent state, so a code block inside a
                    // dropped branch is passed over.
                    curr_line = HandleCodeBlock(ref _OutputContent, if_type, Lines, curr_line, ConfigDefines, options, _ParentToolString);
                }
                else if (line.Contains("#if") && insideComment == false)
                {
                    // Nested blocks get if_type as parent: inside a dropped branch they are
                    // consumed without output, inside a kept or unresolved branch they are
                    // evaluated on their own.
                    curr_line = HandleIfBlock(ref _OutputContent, if_type, Lines, curr_line, ConfigDefines, options, _ParentToolString);
                }
                else if (line.Contains("#elif") || line.Contains("#else") && insideComment == false)
                {
                    // first go thoru the else/elif's till one of em gets active
                    if (_ParentCodeType != SrcCodeType.inactive && if_type != SrcCodeType.unknown && !else_block)
                    {
                        // Branch selection runs only while the block is resolved and no branch has
                        // been taken yet; in an unknown block every #elif and #else is instead
                        // copied by the check further down.
                        if (if_type == SrcCodeType.active) //! this must be the first check anyways nothing else should qualify than this state
                        {

                            //after a satisfied branch all following branches are deleted
                            else_block = true;
                            if_type = SrcCodeType.inactive; // kill all else(if)s so they will not get activated

                            // The deleted run now starts at this directive and ends at #endif,
                            // where it is reported.
                            lineNoToDelete = curr_line;
                            if (line.Contains("#elif"))
                            {
                                // An #elif replaces the condition text for the report, while an
                                // #else is appended to it.
                                comment_string = line;
                            }
                            else
                            {
                                comment_string = comment_string + " " + line;
                            }

                        }
                        else if (if_type == SrcCodeType.inactive)
                        {
                            // No branch has been taken yet, so an #elif gets its own evaluation.
                            if (line.Contains("#elif"))
                            {
                                //get type of elif block
                                if_type = ComputeCompilerCommand(line, ConfigDefines);

                                if (if_type == SrcCodeType.inactive)
                                {
                                    // Consecutive false branches are merged into one deleted run
                                    // whose text lists each condition.
                                    comment_string = comment_string + " " + line;
                                    if (lineNoToDelete < 0)
                                    {
                                        lineNoToDelete = curr_line;
                                    }
                                }
                                else if (if_type == SrcCodeType.active)
                                {
                                    // This branch is taken, so the run of dropped lines from the
                                    // first false condition up to this #elif is reported and
                                    // closed.
                                    if (lineNoToDelete > 0)
                                    {
                                        if (addDeleteCommendInOutput)
                                        {
                                            _OutputContent.Add("/*" + _ParentToolString + " :(" + comment_string + ") lines " + lineNoToDelete.ToString() + " to " + curr_line.ToString() + " deleted*/");
                                        }

                                        // The same report always goes out as a tab-indented
                                        // progress message, whatever the options say.
                                        OnProcessChanged("\tdelete lines " + lineNoToDelete.ToString() + " to " + curr_line.ToString() + " (" + comment_string + ")");
                                        lineNoToDelete = -1;
                                        comment_string = "";
                                    }
                                }
                                else if (if_type == SrcCodeType.unknown)
                                {
                                    // The earlier branches were removed, so the unresolved #elif is
                                    // written as #if, in place of the copy below, and opens a
                                    // block of its own in the output; Lines stays as it is. With
                                    // if_type now unknown, every later directive up to #endif is
                                    // copied.
                                    _OutputContent.Add(Lines[curr_line].Replace("#elif", "#if"));
                                    ProjectLogger.AppendToLogger(LogLevel.Warning, "Unknown define \"" + line + "\"within known #if block");
                                    continue;
                                }									
                            }
                            else
                            {
                                // An #else after only false branches is taken, and the lines
                                // dropped since the first false condition are reported.
                                if_type = SrcCodeType.active;
                                if (lineNoToDelete > 0)
                                {
                                    if (addDeleteCommendInOutput)
                                    {
                                        _OutputContent.Add("/*" + _ParentToolString + " :(" + comment_string + ") lines " + lineNoToDelete.ToString() + " to " + curr_line.ToString() + " deleted*/");
                                    }
                                    OnProcessChanged("\tdelete lines " + lineNoToDelete.ToString() + " to " + curr_line.ToString() + " (" + comment_string + ")");
                                    lineNoToDelete = -1;
                                    comment_string = "";
                                }
                            }
                        }
                        else
                        {
                            // A branch directive in a block whose state is unexpected aborts the
                            // file.
                            return -1;
                        }

                    }

                    // Directives are copied only in an unresolved block; in a resolved one they
                    // are removed.
                    if (if_type != SrcCodeType.active && if_type != SrcCodeType.inactive)
                    {
                        _OutputContent.Add(Lines[curr_line]);
                    }
                }
                else if (line.Contains("#endif") && insideComment == false)
                {
                    // The #endif of an unresolved block is kept so the copied #if still has its
                    // closing line.
                    if (if_type != SrcCodeType.active && if_type != SrcCodeType.inactive)
                    {
                        _OutputContent.Add(Lines[curr_line]);
                    }

                    // Any deleted run still open ends at this #endif and is reported here.
                    if (lineNoToDelete > 0)
                    {
                        if (addDeleteCommendInOutput)
                        {
                            _OutputContent.Add("/*" + _ParentToolString + " :(" + comment_string + ") lines " + lineNoToDelete.ToString() + " to " + curr_line.ToString() + " deleted*/");
                        }
                        OnProcessChanged("\tdelete lines " + lineNoToDelete.ToString() + " to " + curr_line.ToString() + " (" + comment_string + ")");
                        lineNoToDelete = -1;
                        comment_string = "";
                    }
                }
                else if (if_type != SrcCodeType.inactive)
                {
                    // Ordinary lines are kept unless the current branch is inactive, so lines of
                    // an unresolved branch are kept too.
                    _OutputContent.Add(Lines[curr_line]);
                }
            }

            return curr_line;
        }
        #endregion

  

        #region handle codeblock
        /// <summary>
        /// Handle the "/*CODE_INSERT_START (<Configfield_name>)*/" block
        /// </summary>
        /// <param name="_OutputContent"></param>
        /// <param name="_ParentCodeType"></param>
        /// <param name="Lines"></param>
        /// <param name="_CurLine"></param>
        /// <param name="ConfigDefines"></param>
        /// <param name="options"></param>
        /// <param name="_ParentToolString"></param>
        /// <returns></returns>
        private int HandleCodeBlock(ref List<string> _OutputContent, SrcCodeType _ParentCodeType, string[] Lines, int _CurLine, SlaveSettingCollection ConfigDefines, Options options, string _ParentToolString = "")
        {
            // Handles a block that begins at the marker line _CurLine and returns the index of its
            // CODE_INSERT_END line, which callers do not copy. When the named setting exists with
            // a non-empty value, that value replaces the lines between the markers; otherwise
            // those lines stay as default content, with any #if blocks in them evaluated.
            int curr_line = _CurLine;
            Regex comment_start = new Regex(@"/\*CODE_INSERT_START \((?<codeblock>.*)\)\*/");
            Match match_start = comment_start.Match(Lines[curr_line], 0);
            SlaveSetting definition = null;
            SrcCodeType codetype = SrcCodeType.unknown;

            //do not copy the if block lines if upper block is not wanted
            if (_ParentCodeType == SrcCodeType.inactive)
            {
                // Inside a dropped branch the marker index comes back unchanged, so the caller
                // goes on with the block lines as ordinary dropped lines.
                return _CurLine;
            }
            else if (_ParentCodeType == SrcCodeType.unexpected)
            {
                return -1;
            }

            if (match_start.Success)
            {
                // A setting that is absent or has an empty value leaves the template lines in
                // place instead.
                if (ConfigDefines.Contains(match_start.Groups["codeblock"].Value) )
                {
                    definition = ConfigDefines[match_start.Groups["codeblock"].Value];

                    if (string.IsNullOrEmpty(definition.Value))
                    {
                        codetype = SrcCodeType.inactive;
                    }
                    else
                    {
                        codetype = SrcCodeType.active;
                    }
                }
                else
                {
                    codetype = SrcCodeType.inactive;
                }


                if (codetype == SrcCodeType.active)
                {
                    char[] CarriageReturn = new char[] { '\n' };
                    // The value is split on '\n' only, each piece becoming one output line.
                    string[] SplittedString = definition.Value.Split(CarriageReturn, StringSplitOptions.None);

                    _OutputContent.AddRange(SplittedString);

                }

                //where is the end
                curr_line++;
                // Stops at the end marker or, if none follows, at the last line, whose index is
                // then returned.
                while (!Lines[curr_line].Contains(@"/*CODE_INSERT_END*/") && curr_line < Lines.Length - 1)
                {
                    // When a value was inserted, the default lines between the markers are
                    // skipped.
                    if (codetype != SrcCodeType.active)
                    {
                        //check if if blocks exists...because we have to evaluate them to, and the nested if,with the elif ect...
                        if (NormalizeLine(Lines[curr_line], true, true).Contains("#if"))
                        {
                            // Nested #if blocks are evaluated with the state of the enclosing
                            // block, not with the code block's own state.
                            curr_line = HandleIfBlock(ref _OutputContent, _ParentCodeType, Lines, curr_line, ConfigDefines, options, _ParentToolString);
                            if (curr_line < 0)
                            {
                                return -1;
                            }
                        }
                        else
                        {
                            _OutputContent.Add(Lines[curr_line]);
                        }
                    }
                    curr_line++;
                }
            }

            return curr_line;
        }
        #endregion

        #region handle source files


        /// <summary>
        /// 
        /// </summary>
        /// <param name="File"></param>
        /// <param name="Content"></param>
        /// <returns></returns>
        private bool WriteNewFile(string File, string[] Content)
        {
            // Writes the lines with File.WriteAllLines, replacing any existing file; a failure is
            // reported through ProgressChanged and returned as false.
            try
            {
                System.IO.File.WriteAllLines(File, Content);
            }
            catch (Exception e)
            {
                OnProcessChanged("\"" + File + "\" : failed to write file (" + e.Message + ")");
                return false;
            }
            return true;
        }

        private string NormalizeLine(string InLine, bool bDeleteComments, bool bDeleteAllWhitespaces)
        {
            string rvLine = InLine;

            //delete comments
            //at end of line context
            if (bDeleteComments)
            {
                int pos;
                // A line starting with "//" becomes empty as a whole; otherwise everything from
                // the first "//" on is cut.
                pos = rvLine.IndexOf("//");
                if (pos == 0)
                {
                    return string.Empty;
                }
                else if (pos > 0)
                {
                    rvLine = rvLine.Substring(0, pos);
                }

                if (rvLine.Length == 0)
                {
                    return string.Empty;
                }

                //everywhere
                pos = rvLine.IndexOf("/*");
                while (pos >= 0)
                {
                    int endpos = rvLine.IndexOf("*/", pos + 2);

                    if (endpos > 0) //object to * for blocks like #if #endif /**/#elif!!!
                    {
                        rvLine = rvLine.Substring(0, pos) + " " + rvLine.Substring(endpos + 2);
                    }
                    else
                    {
                        rvLine = rvLine.Substring(0, pos);
                    }
                    pos = rvLine.IndexOf("/*");
                }

                pos = rvLine.IndexOf("*/");
                if (pos >= 0)
                {
                    rvLine = rvLine.Substring(pos + 2);
                }

            }

            //remove all tabs, and multiple whitespaces
            Regex muliple_whitespace = new Regex("[ ]{2,}", RegexOptions.None);
            // Tabs become spaces and runs of two or more spaces shrink to one.
            rvLine = muliple_whitespace.Replace((rvLine.Replace('\t', ' ')), " ");

            //remove all whitespaces
            if (bDeleteAllWhitespaces)
            {
                rvLine = rvLine.Replace(" ", "");
            }

            return rvLine.Trim();
        }


        /// <summary>
        /// Evaluates the if- and elif-block
        /// </summary>
        /// <param name="NormLine"></param>
        /// <param name="ConfigDefines"></param>
        /// <returns></returns>
        private SrcCodeType ComputeCompilerCommand(string NormLine, SlaveSettingCollection ConfigDefines)
        {

            // Maps an #if, #ifndef or #elif line to a block state. True or a positive int gives
            // active and false gives inactive. Null (an unknown identifier or a failed evaluation)
            // and KeyNotFoundException give unknown. Any other exception, including the recursion
            // guard, gives unexpected, which makes the file keep its original content. #ifndef is
            // stripped before #if; the other order would leave "ndef" in front of the expression.
            // The truth of an #ifndef expression is negated.
            object result;
            bool negate = NormLine.StartsWith("#ifndef");

            //remove the "#if","#ifndef" & "#elif" from commmand
            NormLine = NormLine.Replace("#ifndef", "").Replace("#if", "").Replace("#elif", "");

            try
            {

                result = EvaluateExpression(null, NormLine, ConfigDefines);
                if (negate && result is Boolean)
                {
                    result = !(Boolean)result;
                }

                if (result is Boolean && (Boolean)result)
                {
                    return SrcCodeType.active;
                }
                else if (result is int && (int)result > 0)
                {
                    return SrcCodeType.active;
                }
                else
                {
                    if (result == null)
                    {
                        return SrcCodeType.unknown;
                    }
                    else
                    {
                        return SrcCodeType.inactive;
                    }

                }
            }
            catch (KeyNotFoundException e)
            {
                // This failure goes to the project log rather than to ProgressChanged, and the
                // block stays unresolved.
                OnDumpToLogStream(LogLevel.Warning, "KeyNotFoundException during evaluate line : \"" + NormLine + "\" " + e.Message);
                return SrcCodeType.unknown;
            }
            catch (Exception e)
            {
                OnProcessChanged("--> ComputeCompilerCommand: Exception " + e.Message + Environment.NewLine + " while checking expression : " + NormLine);
                return SrcCodeType.unexpected;
            }
        }

        /// <summary>
        /// Checks if the source file has no active code lines besides includes.
        /// </summary>
        /// <param name="sf"></param>
        /// <returns></returns>
        private bool IsFileSourceFileObsolete(SlaveFile sf)
        {
            // Only text files of type source are checked; any other file counts as not obsolete. A
            // file is obsolete when every line outside comments is blank or an #include.
            if (sf.FileType == SlaveFileType.source && sf.Content is string[])
            {
                bool error = false;
                bool comment = false;

                foreach (string line in (string[])sf.Content)
                {
                    // Comments are kept here because this method tracks them itself.
                    string check_line = NormalizeLine(line, false, false);

                    if (check_line.StartsWith("//"))
                    {
                        //code line skipped
                        continue;
                    }
                    else if (check_line.StartsWith("/*"))
                    {

                        if (check_line.Contains("*/") == false)
                        {
                            comment = true;
                            continue;
                        }
                        else if (check_line.IndexOf("*/") == check_line.Length - 2)
                        {
                            comment = false;
                            continue;
                        }
                        else
                        {
                            check_line = check_line.Substring(check_line.IndexOf("*/"));
                        }

                    }

                    check_line = check_line.Trim();
                    if (check_line.Contains("*/"))
                    {
                        if (check_line.IndexOf("*/") == check_line.Length - 2)
                        {
                            comment = false;
                            continue;
                        }
                        else
                        {
                            check_line = check_line.Substring(check_line.IndexOf("*/"));
                        }
                    }

                    check_line = check_line.Trim();
                    // The first line with any other text marks the file as still needed and ends
                    // the scan.
                    if (!comment && !check_line.Equals("") && !check_line.StartsWith("#include"))
                    {
                        error = true;
                        break;
                    }
                }

                if (!error)
                {
                    OnProcessChanged("\"" + sf.Name + "\" : file is obsolete");
                }

                return !error;
            }

            return false;
        }



        /// <summary>
        /// Return all subsequent header files of the current sourcefile.
        /// </summary>
        /// <param name="PreCompiledSourcefile"></param>
        /// <returns></returns>
        private string[] GetIncludedHeaderFiles(SlaveFile PreCompiledSourcefile)
        {
            // Collects include targets: spaces and double quotes are removed, so #include "foo.h"
            // gives foo.h, while angle brackets stay, so #include <stdio.h> gives <stdio.h>.
            bool comment = false;
            string include_string = "#include";
            List<string> found_include_files = new List<string>();


            // Content that is not a string array, such as binary data, gives null instead of a
            // list.
            if (!PreCompiledSourcefile.Content.GetType().Equals(typeof(string[])))
                return null;


            foreach (string FileLine in (string[])PreCompiledSourcefile.Content)
            {
                string check_line = NormalizeLine(FileLine, false, false);

                if (check_line.StartsWith("//"))
                {
                    //do nothing here, code line skipped
                }
                else
                {
                    if (check_line.StartsWith("/*"))
                    {
                        comment = true;
                    }

                    if (check_line.Contains("*/") && comment)
                    {
                        comment = false;
                        if (check_line.IndexOf("*/") < check_line.Length + 2)
                        {
                            check_line = check_line.Substring(check_line.IndexOf("*/") + 2).Trim();
                        }
                    }


                    if (comment==false && check_line.StartsWith(include_string))
                    {
                        found_include_files.Add(check_line.Substring(check_line.IndexOf(include_string) + include_string.Length).Replace(" ", "").Replace("\"", ""));
                    }

                }
            }

            return found_include_files.ToArray();
        }
        #endregion

        #region events

        private void OnProcessChanged(string Text)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(Progress, MaxProgress, Text);
            }
        }


        private static void OnDumpToLogStream(LogLevel level, string message)
        {
            ProjectLogger.AppendToLogger(level, message);
        }

        #endregion

        #region evaluate


        /// <summary>
        /// 
        /// </summary>
        /// <param name="TriggerDefine"> use for stacktracing or null if not needed</param>
        /// <param name="expression"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        internal static bool EvaluateBooleanExpression(Define TriggerDefine, string expression, DefineCollection settings)
        {
            //use datatable compute
            object result = EvaluateExpression(TriggerDefine, expression, settings);

            // Only a Boolean true counts; the null from an unknown identifier or a failed
            // evaluation gives false. The recursion-guard exception from EvaluateExpression is not
            // caught here and reaches the caller.
            if (result != null && result is Boolean && ((Boolean)result) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //### STATIC METHODS

        public static bool EvaluateBooleanExpression(Define TriggerDefine,string expression, SlaveSettingCollection settings)
        {
            // Evaluates against the DefineCollection held by the settings.
            return EvaluateBooleanExpression(TriggerDefine, expression, settings.DefineCollection);
        }



        internal static object EvaluateExpression(Define TriggerDefine, string expression, SlaveSettingCollection settings)
        {
            return EvaluateExpression(TriggerDefine, expression, settings.DefineCollection);
        }

        private static object EvaluateExpression(Define TriggerDefine, string expression, DefineCollection settings)
        {
            // Returns a Boolean, or null when an identifier is absent from settings, a lookup
            // fails, the expression is empty or DataTable.Compute fails. Example: "A && !B" with A
            // "1" and B "0" becomes "1 && !0", then "True AND NOT False" (spacing aside), which
            // computes to true.
            object rvResult = null;
            Regex DefineExp = new Regex(RegExPattern);
            string stringValue = "1";
            Define define = null;
            
            // Matches are found once on the original text; each handled identifier has already
            // become a digit, which the pattern cannot match, so replacing the first remaining
            // match handles the identifier of the current pass.
            foreach (Match match in DefineExp.Matches(expression))
            {
                // Each pass looks up one identifier; an identifier absent from settings makes the
                // whole result null, which ComputeCompilerCommand maps to unknown.
                stringValue = "1";
                define = null;

                //try get setting and catch if is not there
                if (settings.Contains(match.Groups["define"].Value.Trim()))
                {
                    try
                    {
                        
                        define = settings[match.Groups["define"].Value.Trim()];
                    }
                    catch (Exception e)
                    {
                        OnDumpToLogStream(LogLevel.Error, "Failed to get setting \"" + match.Groups["define"].Value + "\"" + e.Message);
                        define = null;
                    }
                }
                else
                {
                    //setting define not present
                    return null;
                }

                //evaluate define expression
                if (define != null)
                {
                    //prevent recursive parsing -> dead lock
                    if (define.Equals(TriggerDefine))
                    {
                        // A define reached again as the trigger of the current evaluation throws
                        // here; ComputeCompilerCommand turns this into unexpected.
                        throw new StackOverflowException("Deadlock. Define value expression link to parent define.");
                    }


                    if (define.Value == null)
                    {
                        if (TriggerDefine == null)
                        {
                            // The first define computed this way becomes the TriggerDefine handed
                            // to CalculateValue.
                            TriggerDefine = define;
                        }

                        // A define without a fixed value is computed from its own expression.
                        stringValue = define.CalculateValue(TriggerDefine, settings, false);
                    }
                    else
                    {
                        stringValue = define.Value;
                    }


                    //handle 0x0 and "" for false
                    if (stringValue == "0" || stringValue == "0x0" || String.IsNullOrEmpty(stringValue))
                    {
                        // Values "0", "0x0" and empty count as false; anything else, e.g. "2",
                        // "0x00" or "FALSE", counts as true.
                        stringValue = "0";
                    }
                    else
                    {
                        stringValue = "1";
                    }

                    // replace define by 0 or 1
                    expression = DefineExp.Replace(expression, stringValue, 1);

                }
                else
                {
                    return null;
                }
            }



            // An empty expression, as left by a bare #if, is not computed and gives null.
            if (!expression.Equals(string.Empty))
            {
                //replace some string to dodge data table eval limitations
                if (expression.Contains('!') || expression.Contains("&&") || expression.Contains("||"))
                {
                    // Fixed comparisons of 0 and 1 become truth values before the digits
                    // themselves turn into True and False; this rewriting happens only when the
                    // expression holds !, && or ||, so "1 > 0" alone stays numeric.
                    expression = expression.Replace("1 > 0","True").Replace("0 > 1","False").Replace("0 > 0", "False").Replace("1 > 1", "False").Replace("0 != 1", "True");
                    // After this, !, && and || read as NOT, AND and OR, and every 1 and 0
                    // character as True and False.
                    expression = expression.Replace("!", " NOT ").Replace("&&", " AND ").Replace("||", " OR ").Replace("1", "True").Replace("0", "False");
                }

                // C-style == becomes the single = that DataTable expressions use for equality.
                expression = expression.Replace("==", "=");
                //evaluate expression
                try
                {                    
                    //Use DataTable Compute to evaluate boolean expression

                    using (DataTable dt = new DataTable())
                    {
                        // A numeric result is converted to Boolean too, so a lone set define ("1")
                        // gives true, and "#if 0" gives false.
                        rvResult = Convert.ToBoolean(dt.Compute(expression, ""));
                        return Convert.ToBoolean(rvResult);
                    }
                }
                catch (Exception e)
                {
                    // The failure is logged and rvResult stays null.
                    OnDumpToLogStream(LogLevel.Error, "Failed to evaluate Expression \"" + expression + "\"" + e.Message);
                }
            }

            return rvResult;
        }
        #endregion 
    }
}

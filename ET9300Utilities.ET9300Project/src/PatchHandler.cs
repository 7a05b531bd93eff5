namespace ET9300Utilities.ET9300Project
{
	using System;
	using System.IO;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Handler class to apply LTRX patches
	/// </summary>
	public static class PatchHandler
	{
		/// <summary>
		/// Applies the ltrx patch file to the collection.
		/// </summary>
		/// <param name="files">The files.</param>
		/// <param name="patchfile">The location of the patch file.</param>
		public static void ApplyPatch(SlaveFileCollection files, string patchfile)
		{
			bool success = false;
			string message = "patch file structure not supported.";

			if (files == null)
			{
				throw new ArgumentNullException("File collection shall not be null");
			}

			if (string.IsNullOrEmpty(patchfile))
			{
				throw new ArgumentNullException("patchfile shall not be null or empty");
			}

			if (!File.Exists(patchfile))
			{
				throw new FileLoadException("\""+patchfile+"\" doens't exists.");
			}

			// A new file section starts with a line such as "diff -Nup A/x.c " or "Index: x.h".
			// Only .c and .h files are recognised, and every other line is gathered as a patch
			// command for the current file.
			Regex fileidentify = new Regex(@"(diff -Nup A/(?<file>.+\.[ch]) )|(Index: (?<file>.+\.[ch]))");
			string file = string.Empty;

			string[] patchalllines = File.ReadAllLines(patchfile);

			System.Collections.Generic.List<string> patchcommands = new System.Collections.Generic.List<string>();
			foreach (string line in patchalllines)
			{
				//Identify new file pattern, such as 'diff -Nup A/ssc_sport.h B/ssc_sport.h' 
				if (fileidentify.IsMatch(line))
				{
					//new file has been found >> Update Collection and clear line array, with exception if its the first patch
					if (!string.IsNullOrEmpty(file))
					{
						try
						{
							string[] newsourcecontent = PatchHandler.CreatePatchedFileContent(files[file].Content as string[], patchcommands.ToArray());

							if (newsourcecontent.Length > 0)
							{
								files[file].UpdateSourceFileContent(newsourcecontent);
								file = string.Empty;
								patchcommands.Clear();
								success = true;
							}
							else
							{
								message="Failed to create patched file content for at least one source file";
								ProjectLogger.AppendToLogger(ET9300Utilities.ET9300Project.LogLevel.Error, "Failed to patch file \"" + file + "\" new file content is empty");
							}
						}
						catch (Exception e)
						{
							message="Serious error :"+e.Message;
							ProjectLogger.AppendToLogger(ET9300Utilities.ET9300Project.LogLevel.Error, "Failed to patch file \"" + file + "\" : " + e.Message);
						}
					}

					file = fileidentify.Match(line).Groups["file"].Value;
					if (!string.IsNullOrEmpty(file))
					{
						//LTRX (patch) files are including relativ path for each file, for the corresponding gencode project relativ or absolute pathes are not necessary.
						file = Path.GetFileName(file);
					}

					// An unknown file or a non-source entry stops the whole patch with an
					// exception. These are not logged and skipped like the patching errors are.
					if (!files.Contains(file))
					{
						//Throw exception > patches can not applied to code
						throw new Exception("File \"" + file + "\" doesn't exists in slave file collection.");
					}

					if (!(files[file].Content is string[]))
					{
						//Throw exception > patches can not applied to code
						throw new Exception("File \"" + file + "\" doesn't is not source file.");
					}
				}
				else    //normal line, collect all
				{
					patchcommands.Add(line);
				}

			}

			//Create content of the last file in the patch file.
			if(!string.IsNullOrEmpty(file)&&patchcommands.Count>0)
			{
				try
				{
					string[] newsourcecontent = PatchHandler.CreatePatchedFileContent(files[file].Content as string[], patchcommands.ToArray());

					if (newsourcecontent.Length > 0)
					{
						files[file].UpdateSourceFileContent(newsourcecontent);
						file = string.Empty;
						patchcommands.Clear();
						success = true;
					}
					else
					{
						message="Failed to create patched file content for at least one source file";
						ProjectLogger.AppendToLogger(ET9300Utilities.ET9300Project.LogLevel.Error, "Failed to patch file \"" + file + "\" new file content is empty");
					}
				}
				catch (Exception e)
				{
					message="Serious error :"+e.Message;
					ProjectLogger.AppendToLogger(ET9300Utilities.ET9300Project.LogLevel.Error, "Failed to patch file \"" + file + "\" : " + e.Message);
				}
			}

			// A failure for a single file is only logged. The method throws only when not one file
			// was patched, and the message then holds the last failure reason.
			if(!success)
			{
				throw new Exception(message + " (patch file : \"" + patchfile + "\")");
			}

		}

		/// <summary>
		/// Creates the patched file content.
		/// </summary>
		/// <param name="srccontent">source file content.</param>
		/// <param name="patchcommands">The patchcommands.</param>
		/// <returns> array of new source file content</returns>
		private static string[] CreatePatchedFileContent(string[] srccontent, string[] patchcommands)
		{
			if (srccontent == null)
			{
				throw new ArgumentNullException("srccontent shall not be null");
			}

			if (patchcommands == null)
			{
				throw new ArgumentNullException("patchcommands shall not be null");
			}

			System.Collections.Generic.List<string> newconent = new System.Collections.Generic.List<string>();

			// Matches a hunk header such as "@@ -12,5 +12,6 @@": startindex 12 and length 5
			// describe the old file's range.
			Regex startlinepattern = new Regex(@"@@ -(?<startindex>[0-9]+),(?<length>[0-9]+).+ @@");

			int sourceindex = 0;
			int startindex= 0;
			int length = 0;
			
			
			for (int i = 0; i < patchcommands.Length; i++)
			{
				//Found line which indicates the area (with additional information)
				if (startlinepattern.IsMatch(patchcommands[i]))
				{
					//Exception is thrown when the start-index doesn't fit to the current sourceindex
					
					//get attributes...
					startindex = Convert.ToInt32(startlinepattern.Match(patchcommands[i]).Groups["startindex"].Value); //startindex in the new file
					length = Convert.ToInt32(startlinepattern.Match(patchcommands[i]).Groups["length"].Value);//length of the area

					// A hunk that starts past the end of the source throws, and ApplyPatch logs
					// this for that file.
					if (startindex <= srccontent.Length)
					{
						// Copies the unchanged lines that come before the hunk. startindex counts
						// from 1, so a start of 12 copies source indices up to 10, which are lines
						// 1 to 11.
						for (; sourceindex < startindex - 1; sourceindex ++)      //go through the file-content until the next index is reached
						{
							//Appended new version (LTRX patch has this commands always appended).

							if(Regex.IsMatch(srccontent[sourceindex], @"\\version [0-9\.]+"))
							{
								// A "\version 5.12" line copied in this way becomes "\version
								// 5.12.1", marking the file as patched.
								newconent.Add(srccontent[sourceindex].Trim() + ".1");
							}
							else
							{
								newconent.Add(srccontent[sourceindex]);
							}							
						}

						//Skip startindex+length
						sourceindex += length;
					}
					else
					{
						throw new Exception("Referenced line ("+ patchcommands[i] + ") in patch file don't exists in source file.");
					}
				}
				else
				{
					// Lines before the first hunk header are ignored because startindex is still
					// 0. Removed ("-") lines are dropped, and context and added lines lose their
					// one-character prefix.
					if (startindex > 0 && !patchcommands[i].StartsWith("-"))
					{
						if (patchcommands[i].StartsWith("+") || patchcommands[i].StartsWith(" "))
						{
							newconent.Add(patchcommands[i].Substring(1));
						}
						else
						{
							newconent.Add(patchcommands[i]);
						}
					}
				}
			}

			//append remaining lines
			for(;sourceindex<srccontent.Length;sourceindex++)
			{
				newconent.Add(srccontent[sourceindex]);
			}

			return newconent.ToArray();
		}

	}
}

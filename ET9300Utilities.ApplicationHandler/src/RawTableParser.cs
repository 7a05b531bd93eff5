using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using ET9300Utilities.ApplicationHandler.Properties;
using System.Linq;

namespace ET9300Utilities.ApplicationHandler
{
    /// <summary>
    /// Parses an object dictionary stored in a separator-delimited text table.
    /// </summary>
    public class RawTableParser : OdFileHandler
    {
        /// <summary>
        /// The separator of the file being read: ';' unless the file starts with a "sep=" line.
        /// </summary>
        private char _Sep = ';';

        /// <summary>
        /// Reads the text file and splits each line into a grid of cells.
        /// </summary>
        /// <param name="file"></param>
        /// <returns>The table built from the file content, or null if the file is empty</returns>
        private DataTable ConvertTextFileContent(string file)
        {
            List<string> lines = new List<string>();
            // FileShare.ReadWrite lets the file be read while another program still has it open
            // for writing.
            using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader sr = new StreamReader(fileStream, System.Text.Encoding.Default))
                {
                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        lines.Add(line);
                        line = sr.ReadLine();
                    }
                    sr.Close();
                    fileStream.Close();
                }
            }

            // An empty file gives no lines, so null is returned and no grid is built.
            if (lines == null || lines.Count == 0)
            {
                return null;
            }

            int index = 0;
            // A leading "sep=" line names the separator by its last character, for example "sep=,"
            // switches to ','.
            _Sep = ';';
            if (lines[0].StartsWith("sep="))
            {
                _Sep = lines[0].ToCharArray()[lines[0].Length - 1];
                // The "sep=" line is skipped only when counting columns; it is still copied into
                // the first grid row below.
                index++;
            }

            // get number of columns
            int maxCol = 0;
            // Column count is the highest separator count plus one, so "a;b;c" gives 2 separators
            // and 3 columns.
            for (; index < lines.Count; index++)
            {
                int colCount = lines[index].Count(f => f == _Sep);
                if (colCount > maxCol)
                {
                    maxCol = colCount;
                }
            }

            // fill grid
            string[,] strGrid = new string[lines.Count, maxCol + 1];
            // Shorter lines leave their trailing cells null rather than empty strings.
            for (int line = 0; line < lines.Count; line++)
            {
                string[] data = lines[line].Split(_Sep);
                for (int col = 0; col < data.Length; col++)
                {
                    strGrid[line, col] = data[col];
                }
            }

            return new DataTable(strGrid);
        }

        /// <summary>
        /// Parses the given object dictionary file.
        /// </summary>
        /// <param name="odFile"></param>
        /// <returns></returns>
        public override ObjectInfoCollection ParseFile(string odFile)
        {
            return this.GetObjectDictionary(ConvertTextFileContent(odFile));
        }

        /// <summary>
        /// Builds the object dictionary from the first profile range found in the table.
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        public ObjectInfoCollection GetObjectDictionary(DataTable rawData)
        {
            ProfileRangeCollection exclRange = new ProfileRangeCollection(rawData);
            // Only the first profile range is used; any further ranges in the table are ignored.
            if (exclRange == null || exclRange.Count == 0)
            {
                throw new Exception("No Profile/Object dictionary defined");
            }
            else
            {
                return this.GetObjectDictionary(exclRange[0]);
            }
        }

        /// <summary>
        /// Builds the object dictionary from the given profile range.
        /// </summary>
        /// <param name="profilerange"></param>
        /// <returns></returns>
        public ObjectInfoCollection GetObjectDictionary(ProfileRange profilerange)
        {
            if (profilerange == null)
            {
                throw new ArgumentNullException("'profilerange' shall not be null");
            }

            // A range without a name is parsed without a progress message.
            if (!string.IsNullOrEmpty(profilerange.Name))
            {
                OdFileHandler.OnNewMessage("Table parser | Parse the column '" + profilerange.Name + "'");
            }
            
            return new ObjectInfoCollection(profilerange);
        }

        /// <summary>
        /// Creates the table file from the template if it does not exist, then opens it.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static Process CreateAndOpenTable(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("'filePath' shall not be null or empty.");
            }

            try
            {
                // path not valid
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    // This exception is caught below and replaced by the generic creation failure
                    // message.
                    throw new DirectoryNotFoundException("The directory '" + Path.GetDirectoryName(filePath) + "' not found.");
                }

                // enter default extension
                if (string.IsNullOrEmpty(Path.GetExtension(filePath)))
                {
                    // A path without an extension gets ".csv", the format of the template.
                    filePath += ".csv";
                }

                // create a file if does not exist
                if (!File.Exists(filePath))
                {
                    File.WriteAllText(filePath, Resource.MyApplication_csv_SscWizard);
                }
            }
            catch
            {
                throw new Exception("Failed to create the temporary excel file '" + filePath + "'.");
            }

            try
            {
                // Opens the file with the program the shell associates with its extension.
                return Process.Start(filePath);
            }
            catch
            {
                throw new Exception("Failed to open csv template file.");
            }
        }
    }
}

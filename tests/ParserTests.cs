using System;
using System.IO;
using ET9300Utilities.SscApplicationParser;
using Xunit;

namespace ET9300.Tests
{
    /// <summary>
    /// The application parser run as its start command runs it.
    /// </summary>
    public class ParserTests
    {
        /// <summary>
        /// Copies a test input into a new folder and gives its path there.
        /// </summary>
        internal static string CopyToNewFolder(string dataFile)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ET9300Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(dataFile));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", dataFile), file);
            return file;
        }

        [Fact]
        public void CsvTableGivesObjectHeaderApplicationAndOfflineDictionary()
        {
            string odFile = CopyToNewFolder(Path.Combine("Parser", "MyDevice.csv"));
            string output = Path.Combine(Path.GetDirectoryName(odFile), "output");

            CreateSscApplication.CreateApplication(new string[] { odFile });

            string objects = File.ReadAllText(Path.Combine(output, "MyDeviceObjects.h"));
            Assert.Contains("0x6000", objects);
            Assert.Contains("Output2", objects);
            Assert.Contains("0x1600", objects);
            Assert.Contains("0x1A00", objects);
            Assert.Contains("APPL_Application", File.ReadAllText(Path.Combine(output, "MyDevice.c")));
            Assert.Contains("MyDeviceObjects.h", File.ReadAllText(Path.Combine(output, "MyDevice.h")));
            string dictionary = File.ReadAllText(Path.Combine(output, "MyDeviceObjects.xml"));
            Assert.Contains("EtherCATDict", dictionary);
            Assert.Contains("Input1", dictionary);
        }
    }
}

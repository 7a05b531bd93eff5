/*
 * Entry point: runs CreateSscApplication.CreateApplication on the arguments, then calls Dispose to
 * release any Excel parser.
 */
using ET9300Utilities.ApplicationHandler;


namespace ET9300Utilities.SscApplicationParser
{
    class Program
    {
        static ConsoleLogger Logger;


        static void Main(string[] args)
        {
            Logger = new ConsoleLogger();

            CreateSscApplication.CreateApplication(args);
            CreateSscApplication.Dispose();
       }   
     }
}

using System.Diagnostics;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project
{
    /// <summary>
    /// The log of the project tool. Messages go to the trace listeners, each line prefixed with its
    /// level, for example "Warning: File "x.c" don't exists.".
    /// </summary>
    public static class ProjectLogger
    {
        public static void AppendToLogger(LogLevel level, string message)
        {
            Trace.WriteLine(message, level.ToString());
        }
    }

    /// <summary>
    /// Passes the messages of the object dictionary functions to the project log. None and Info
    /// become Info, Error and Critical become Error.
    /// </summary>
    internal class ApplicationLogger : ILogger
    {
        public void NewMessage(string text)
        {
            NewMessage(MessageType.Info, text);
        }

        public void NewMessage(MessageType type, string text)
        {
            LogLevel level = LogLevel.Info;
            if (type >= MessageType.Error)
                level = LogLevel.Error;
            else if (type == MessageType.Warning)
                level = LogLevel.Warning;
            ProjectLogger.AppendToLogger(level, text);
        }
    }
}

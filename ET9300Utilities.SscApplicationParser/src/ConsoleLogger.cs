/*
 * Writes logger messages to the console, putting the message type in front unless the text is
 * empty or only a newline.
 */
using System;

namespace ET9300Utilities.SscApplicationParser
{
    class ConsoleLogger : ApplicationHandler.ILogger
    {
        public void NewMessage(string text)
        {
            // Untyped messages are logged with MessageType.None.
            NewMessage(ApplicationHandler.MessageType.None, text);
        }

        public void NewMessage(ApplicationHandler.MessageType type, string text)
        {
            if (string.IsNullOrEmpty(text) || text == Environment.NewLine)
                Console.WriteLine(text);
            else
                Console.WriteLine(type.ToString() + " | " + text);
        }
    }
}

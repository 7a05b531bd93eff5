/*
 * Base for object dictionary file parsers: subclasses implement ParseFile, while all instances
 * share static events for messages and parsing progress. Changing OdFile raises the per-instance
 * PropertyChanged event. The message helpers all funnel into OnNewMessage(MessageType, string),
 * which raises NewMessageEvent only when a handler is attached.
 */
using System;

namespace ET9300Utilities.ApplicationHandler
{
    public abstract class OdFileHandler
    {
        #region Events & Messages
        public static event NewParsingMessageHandler NewMessageEvent;
        public static event ParsingProgressHandler ParsingProgressChanged;
        public event PropertyChangedHandler PropertyChanged;

        public static void OnNewMessage(ObjectInfo oi, EntryInfo ei, string text)
        {
            OnNewMessage(MessageType.Info, oi, ei, text);
        }

        /// <summary>
        /// Builds a location prefix. Object index 0x1A00 with subindex 3 gives "Object 0x1A00.3 |
        /// ", an entry alone gives "Entry 3 | ", and neither gives no prefix at all.
        /// </summary>
        public static void OnNewMessage(MessageType type, ObjectInfo oi, EntryInfo ei, string text)
        {
            string prefix = string.Empty;
            if (null != oi)
            {
                prefix = "Object 0x" + oi.Index.ToString("X");
            }
            if (null != ei)
            {
                if (string.IsNullOrEmpty(prefix))
                {
                    prefix = "Entry " + ei.Subindex.ToString();
                }
                else
                {
                    prefix += "." + ei.Subindex.ToString();
                }
            }

            if (!string.IsNullOrEmpty(prefix))
                prefix += " | ";

            OnNewMessage(type, prefix + text);
        }

        public static void OnNewMessage(MessageType type, string text)
        {
            if (null != NewMessageEvent)
            {
                NewMessageEvent(type, text);
            }
        }

        public static void OnNewMessage(string text)
        {
            OnNewMessage(MessageType.Info, text);
        }
        #endregion

        private string _OdFile;

        abstract public ObjectInfoCollection ParseFile(string odFile);

        public string OdFile
        {
            get { return _OdFile; }
            set 
            { 
                // PropertyChanged fires only on an actual change, so assigning the same path again
                // raises nothing.
                if (_OdFile != value)
                {
                    _OdFile = value;
                    OnPropertyChanged("OdFile");
                }
            }
        }

        private void OnPropertyChanged(string propName)
        {
            if (null != this.PropertyChanged)
                PropertyChanged(propName);
        }

        /// <summary>
        /// Progress is reported as cur out of max plus a text, and nothing happens when no handler
        /// is attached.
        /// </summary>
        protected static void OnParsingProgressChanged(Int32 cur, Int32 max, string text)
        {
            if (null != ParsingProgressChanged)
            {
                ParsingProgressChanged(cur, max, text);
            }
        }
    }
}

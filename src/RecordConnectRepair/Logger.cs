using System;
using System.Collections.Generic;
using System.IO;

namespace RecordConnectRepair
{
    /// <summary>
    /// A class to enter relevant messages into the log file
    /// </summary>
    static class Logger
    {
        // A queue used for backup if the path is still empty
        static Queue<String> _backupMessages = new Queue<string>();
        /// <summary>
        /// An empty string means no path has been set, so every message goes to the in-memory
        /// queue.
        /// </summary>
        static string _streamPath = "";

        /// <summary>
        /// The path to the desired log files
        /// if it is empty, it will go to a backup.
        /// Once the path is set, it will dump all of the 
        /// backup messages into a new log file then continue.
        /// </summary>
        public static string StreamPath
        {
            set
            {
                _streamPath = value;
            }
        }

        /// <summary>
        /// Takes the message, prefixes a date/time stamp
        /// then enters this into a log file
        /// </summary>
        /// <param name="message">Contains the desired entry for the log</param>
        public static void Log(string message)
        {
            string toWrite = DateTime.Now.ToString("yyyy/MM/dd HH:mm - ") + message;
            // Messages logged before StreamPath is set are queued in order and carried into the
            // file later.
            if(_streamPath == "")
            {
                _backupMessages.Enqueue(toWrite);
            }
            else
            {
                // if the log file is new, dump the backup messages into it first
                if (!File.Exists(_streamPath))
                {
                    // This runs only when the file does not exist yet, so the queued lines go in
                    // once, ahead of the current entry. The queue is not cleared, so if the file
                    // is deleted later the same backlog is written again.
                    File.WriteAllLines(_streamPath, _backupMessages);
                }
                // write the actual log entry to the log file
                using (StreamWriter sw = File.AppendText(_streamPath))
                {
                    // A new writer is opened and disposed for each message, so nothing stays
                    // locked between calls.
                    sw.WriteLine(toWrite);
                }
            }
        }
    }
}

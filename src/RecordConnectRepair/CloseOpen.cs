using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;


namespace RecordConnectRepair
{
    /// <summary>
    /// Static helper for closing and relaunching RecordConnect; processes holds the result of the
    /// last StopRecordConnect call.
    /// </summary>
    static class CloseOpen
    {
        const string procName = "RecordConnect";
        static Process[] processes;

        /// <summary>
        /// Shuts down the RecordConnect process currently running if applicable
        /// </summary>
        public static void StopRecordConnect()
        {
            Logger.Log("Starting RecordConnect close");
            processes = Process.GetProcessesByName(procName);

            // With two or more instances nothing is killed; the exception makes attemptClose ask
            // the user to exit RecordConnect, so the repair does not proceed.
            if (processes.Length > 1)
            {
                Logger.Log("  There was more than 1 instance of RecordConnect");
                throw new InvalidOperationException("There was more than 1 instance of RecordConnect");
            }
            else if (processes.Length == 1)
            {
                // Kill can throw InvalidOperationException if the process has already exited;
                // attemptClose catches that and asks the user to exit instead.
                processes[0].Kill();
                // Waits before returning so later file and registry steps run only after the
                // process is gone.
                processes[0].WaitForExit();
                Logger.Log("  Waiting for RecordConnect to close");
            }
            Logger.Log("Ending RecordConnect close");
        }

        /// <summary>
        /// Launches RecordConnect through its start menu shortcut
        /// </summary>
        public static void StartRecordConnect()
        {
            Logger.Log("Starting RecordConnect open");
            // Starts the .appref-ms through the shell, the same path the user's own shortcut
            // takes.
            Process.Start(Environment.GetFolderPath(Environment.SpecialFolder.Programs) +
                "\\Brarono\\RecordConnect.appref-ms");
            Logger.Log("Ending RecordConnect open");
        }

        /// <summary>
        /// Opens the download link for RecordConnect
        /// </summary>
        public static void DownloadRecordConnect()
        {
            Logger.Log("Starting RecordConnect download");
            if(Settings.DownloadLink == null)
            {
                Logger.Log("  Download link was null");
                // The message text is passed as the parameter name argument.
                throw new ArgumentNullException("The download link was not found in the registry");
            }
            Process.Start(Settings.DownloadLink);
            Logger.Log("Ending RecordConnect download");
        }
    }
}

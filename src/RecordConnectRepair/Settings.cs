/*
 * Holds constants and static mutable values shared across the repair tool. Static fields are
 * computed when the class is first used. The property-backed fields start null until other code
 * assigns them. MainForm and CloseOpen read DownloadLink and the support link to choose how the
 * repair ends.
 */
using System;
using System.IO;

namespace RecordConnectRepair
{
    static class Settings
    {
        public const string COMPONENT_STORE_PATH = @"HKEY_CLASSES_ROOT\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0";
        /// <summary>
        /// Resolved once for the current user on first use of the class, so later changes to the
        /// environment are not picked up.
        /// </summary>
        public static string LOCAL_APP_DATA_PATH = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static string ROAMING_APP_DATA_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public const string COMPONENT_STORE_VALUE = "ComponentStore_RandomString";
        public const string STATE_STORE_PATH = @"HKEY_CLASSES_ROOT\Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0\StateManager";
        public const string STATE_STORE_VALUE = "StateStore_RandomString";
        public const string BRARONO_SUPPORT_LINK = "http://www.vendor-support.example/support/";

        public const string SIGNATURE = "5ebeab4474e182b4";
        /// <summary>
        /// Built at compile time from SIGNATURE, so changing SIGNATURE changes both names.
        /// </summary>
        public const string RECO_EXE = "reco...exe_" + SIGNATURE;
        public const string RECO_TION = "reco..tion_" + SIGNATURE;

        private static string _uploadDirectory;
        private static DirectoryInfo _dumpFolder;
        private static DirectoryInfo _fullCopyFolder;
        private static string _downloadLink;

        public static string UploadDirectory { get { return _uploadDirectory; } set { _uploadDirectory = value; } }
        public static DirectoryInfo DumpFolder { get { return _dumpFolder; } set { _dumpFolder = value; } }
        public static DirectoryInfo FullCopyFolder { get { return _fullCopyFolder; } set { _fullCopyFolder = value; } }
        /// <summary>
        /// Stays null until assigned. While it is null, attemptEnd shows the support-link page and
        /// DownloadRecordConnect throws.
        /// </summary>
        public static string DownloadLink { get { return _downloadLink; } set { _downloadLink = value; } }
    }
}

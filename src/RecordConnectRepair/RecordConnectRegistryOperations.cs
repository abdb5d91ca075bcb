/*
 * Backs up part of the registry and then removes entries under the side-by-side deployment store
 * in HKEY_CLASSES_ROOT. Every public method first calls backupRegistryKey. That method exports
 * Settings.COMPONENT_STORE_PATH with regedit into Settings.DumpFolder and then stores a download
 * link in Settings.DownloadLink, so Settings.DumpFolder must already be set, as
 * SaveRecordConnectSettings.Save does through createDumpFolders. FlagRepair then deletes one known
 * subkey. RegistryCleanUp instead walks the store recursively and deletes each subkey whose name
 * starts with a signature prefix. Missing keys are logged and skipped.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace RecordConnectRepair
{
    class RecordConnectRegistryOperations
    {
        /// <summary>
        /// Shared name prefix: joined with RC_REGISTRY_KEY_TO_DELETE it names the subkey FlagRepair
        /// deletes, and with "F_" in front it is one of the prefixes searchRecoFamilies matches.
        /// </summary>
        private const string RC_REGISTRY_SIGNATURE_APP = "reco..tion_5ebeab4474e182b4_";
        /// <summary>
        /// Partial subkey name; getDownloadLink opens the first subkey whose name contains it.
        /// </summary>
        private const string RC_REGISTRY_DOWNLOAD_REGISTRY_KEY = "0002.0001_";
        private const string RC_REGISTRY_KEY_TO_DELETE = "44295884373f72fb";

        // Registry path to folders containing RecordConnect-SideBySide folders
        private const string APP_STORE_PATH = @"Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0";

        // Common path where components are defined
        private const String PACKAGE_METADATA =
            @"\PackageMetadata\{2ec93463-b0c3-45e1-8364-327e96aea856}_";

        /// <summary>
        /// The metadata key that both FlagRepair and SetDownloadLink open below APP_STORE_PATH; it
        /// is PACKAGE_METADATA extended by a second identifier.
        /// </summary>
        private const String RC_PACKAGE_METADATA =
            @"\PackageMetadata\{2ec93463-b0c3-45e1-8364-327e96aea856}_" +
            @"{3f471841-eef2-47d6-89c0-d028f03a4ad5}";

        /// <summary>
        /// Name of the binary value that getDownloadLink turns into a link.
        /// </summary>
        private const string RC_REGISTRY_DOWNLOAD_REGISTRY_VALUE = "{2ad613da-6fdb-4671-af9e-18ab2e4df4d8}!ApplicationSourceUri";

        private const String SAVED_SETTINGS = "RecordConnect-SavedSettings";

        private const String REGISTRY_BACKUPS = "registryBackups";

        // Used for searching Registry folders
        private const String FAMILIES = "Families";




        /// <summary>
        /// Method starts the registry clean up process
        /// </summary>
        public static void FlagRepair()
        {
            Logger.Log("Starting registry operations");
            backupRegistryKey();

            String keyToSearch = RC_REGISTRY_SIGNATURE_APP + RC_REGISTRY_KEY_TO_DELETE;
            String path = APP_STORE_PATH + RC_PACKAGE_METADATA;
            // The key is opened writable because a subkey is deleted from it; OpenSubKey returns
            // null for a missing path, which keyExists logs and skips.
            using (
               RegistryKey key = Registry.ClassesRoot.OpenSubKey(path, true)
            )
            {
                if (keyExists(key))
                {
                    // A missing subkey makes DeleteSubKey throw ArgumentException, which is logged
                    // so the run still ends normally.
                    try
                    {
                        key.DeleteSubKey(keyToSearch);
                    }
                    catch (ArgumentException e)
                    {
                        Logger.Log("  There was an error deleting the registry key. " + e);
                    }
                }
            }
            Logger.Log("Ending registry operations");
        }

        /// <summary>
        /// Any exception while reading the link sets Settings.DownloadLink to null instead of
        /// stopping the backup; a missing metadata key leaves it unchanged.
        /// </summary>
        private static void SetDownloadLink()
        {
            String path = APP_STORE_PATH + RC_PACKAGE_METADATA;
            using (
               RegistryKey key = Registry.ClassesRoot.OpenSubKey(path, true)
            )
            {
                if (keyExists(key))
                {
                    try
                    {
                        getDownloadLink(key, RC_REGISTRY_DOWNLOAD_REGISTRY_KEY);
                    }
                    catch (Exception e)
                    {
                        Logger.Log("  Could not find the download link from registry. Error: " + e);
                        Settings.DownloadLink = null;
                    }    
                }
            }
        }

        /// <summary>
        /// Create a user registry copy before registry changes occur.
        /// </summary>
        private static void backupRegistryKey()
        {
           
            Logger.Log("  Starting registry backup");
            // The export file is always backup.reg in the dump folder, so Settings.DumpFolder must
            // be set before any public method runs.
            String exportPath = Settings.DumpFolder.FullName + "\\backup.reg";

            // Wrap paths in quotes.
           String exportFilePath = "\"" + exportPath + "\"";
           // Quoting keeps paths containing spaces as single regedit arguments.
           String registryKeyPath = "\"" + Settings.COMPONENT_STORE_PATH + "\"";

            Process regeditProcess = new Process();
            Logger.Log("    Path: " + exportFilePath + ". Key: " + registryKeyPath);
            try
            {
                Logger.Log("    Starting regedit");
                regeditProcess.StartInfo.FileName = "regedit.exe";
                regeditProcess.StartInfo.UseShellExecute = false;
                regeditProcess.StartInfo.Verb = "runas";

                // regedit /e writes the key and its subkeys to the file; waiting for exit ensures
                // the export is finished before any registry change that follows.
                regeditProcess = Process.Start("regedit.exe", "/e " + exportFilePath + " " + registryKeyPath);
                // Wait until the process exits.
                if (regeditProcess != null)
                regeditProcess.WaitForExit();
                Logger.Log("    Ending regedit");
            }
            finally
            {
                if (regeditProcess != null)
                    regeditProcess.Dispose();
            }
            // Every backup also refreshes Settings.DownloadLink, so all public methods set it as a
            // side effect.
            SetDownloadLink();

            Logger.Log("  Ending Registry backup");
        }

        private static void getDownloadLink(RegistryKey key, string downloadKey){ 
   
            Logger.Log("  Starting download link retrieval");
            string actualKey = downloadKey;
            // The first subkey whose name contains the partial name wins; if none does, the
            // partial name itself is opened.
            foreach (string keyName in key.GetSubKeyNames())
            {
                if (keyName.Contains(downloadKey))
                {
                    actualKey = keyName;
                    break;
                }
            }

            // A missing subkey or value leads to an exception further down, which SetDownloadLink
            // catches.
            RegistryKey downloadRegistry = key.OpenSubKey(actualKey);

            byte[] downloadByteArray = downloadRegistry.GetValue(RC_REGISTRY_DOWNLOAD_REGISTRY_VALUE) as byte[];
            downloadRegistry.Close();

            // Each byte is turned into hex text and parsed back; zero bytes are dropped and every
            // other byte becomes one character, so the bytes 68 00 74 00 give "ht".
            String[] hexBytes = BitConverter.ToString(downloadByteArray).Split('-');
            
            StringBuilder linkBuilder = new StringBuilder(hexBytes.Length);
            
            foreach (string hexString in hexBytes)
            {
                if (hexString != "00")
                {
                    int charCode = Convert.ToInt32(hexString, 16);
                    linkBuilder.Append(Char.ConvertFromUtf32(charCode));
                }
            }
            
            string linkString = linkBuilder.ToString();
            Logger.Log("    Total download link = " + linkString);

            // Everything from the first "Application%20Files" to the end is replaced, so
            // ".../Application%20Files/a/b.manifest" becomes ".../setup.exe"; a link without that
            // text is kept as is.
            String regexPattern = @"Application%20Files.*";
            Regex regex = new Regex(regexPattern);
            Settings.DownloadLink = regex.Replace(linkString, "setup.exe");
            Logger.Log("    Final download link = " + Settings.DownloadLink);
            Logger.Log("  Ending download link retrieval");
    }


        /// <summary>
        /// Saves an export of the registry before cleanUp.
        /// </summary>
        public static void SaveRegistryKey() { 
            backupRegistryKey();
        }


        /// <summary>
        /// After the backup, the walk starts at APP_STORE_PATH with delete set, so every matching
        /// key below it is removed.
        /// </summary>
        public static void RegistryCleanUp()
        {
            Logger.Log("Starting registry clean up");
            backupRegistryKey();

            recursiveSearch(Registry.ClassesRoot, APP_STORE_PATH, true);
            Logger.Log("Ending registry clean up");
        }


        /// <summary>
        /// Searches registry to find RecordConnect keys
        /// and deletes them if requested
        /// </summary>
        /// <param name="lastKey"> previously found key</param>
        /// <param name="location">the new string we will look at </param>
        private static void recursiveSearch(RegistryKey lastKey, string location, Boolean delete)
        {
            // Each level opens its child writable so matches can be deleted. Under a key named
            // Families, subkeys are only tested by searchRecoFamilies and never descended into.
            // Elsewhere a matched subkey is handled by findReco, and any other subkey is searched
            // recursively.
            using (RegistryKey key = lastKey.OpenSubKey(location, true))
            {

                if (keyExists(key))
                {
                    // The name list is taken before the loop, so deleting subkeys inside it does
                    // not disturb the iteration.
                    foreach (string subKeyName in key.GetSubKeyNames())
                    {
                        if (location == FAMILIES)
                        {
                            searchRecoFamilies(key, subKeyName, delete);
                        }
                        else
                        {
                            if (!findReco(key, subKeyName, delete))
                            {
                                recursiveSearch(key, subKeyName, delete);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves on if the subkey doesn't match Reco search 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="subKeyName"></param>
        private static bool findReco(RegistryKey key,  string subKeyName, Boolean delete)
        {
            // Names shorter than Settings.RECO_EXE cannot match; the leading characters, as many
            // as RECO_EXE has, are compared with both RECO_EXE and RECO_TION.
            if (subKeyName.Length < Settings.RECO_EXE.Length) return false;
            string prefix = subKeyName.Substring(0, Settings.RECO_EXE.Length);
            if (prefix == Settings.RECO_EXE || prefix == Settings.RECO_TION)
            {
                if (delete)
                {
                    Logger.Log("  Deleting " + subKeyName + " from " + key.Name);
                    // DeleteSubKeyTree removes the subkey together with all keys beneath it.
                    key.DeleteSubKeyTree(subKeyName);
                }
                else {
                    Logger.Log("  Found " + subKeyName + " from " + key.Name);
                }
                return true;
            }
            return false;
        }


        private static bool searchRecoFamilies(RegistryKey key, string subKeyName, Boolean delete)
        {
            String signature = "F_" + RC_REGISTRY_SIGNATURE_APP;
            String signature2 = "Gi_" + Settings.RECO_TION;
            // The compared prefix is three characters longer than Settings.RECO_EXE, and shorter
            // names are rejected first so Substring cannot go out of range.
            if (subKeyName.Length < (Settings.RECO_EXE.Length + 3)) return false;
            string prefix = subKeyName.Substring(0, Settings.RECO_EXE.Length + 3);
            if (prefix == signature || prefix == signature2)
            {
                if (delete) { 
                    Logger.Log("  Deleting " + subKeyName + " from " + key.Name);
                    key.DeleteSubKeyTree(subKeyName);
                }
                else {
                    Logger.Log("  Found " + subKeyName + " from " + key.Name);
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns false if key is null and prints log of missing key.
        /// </summary>
        private static Boolean keyExists(RegistryKey key)
        {
            if (key == null)
            {
                Logger.Log("  Could not find key ");
                return false;
            }
            return true;
        }


    }



}

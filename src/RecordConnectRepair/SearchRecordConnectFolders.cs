using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RecordConnectRepair
{
    class SearchRecordConnectFolders
    {

        private const String DATA = "Data";
        private const String CONFIG = "user.config";

        private static int _configCount =0;
        
        /// <summary>
        /// Run diagnostics on RecordConnect folders.
        /// </summary>
        public static void RunDiagnostics() { 
            findAllFolders(false);
        }

        /// <summary>
        /// Removes RecordConnect folders.
        /// </summary>
        public static void FolderCleanUp()
        {
            findAllFolders(true);
        }

        /// <summary>
        /// Used for clean up and diagnostics when removing or saving Record Connect files.
        /// </summary>
        /// <param name="delete">true if you wish to delete Recordconnect folders.</param>
        private static void findAllFolders(Boolean delete) {
            Logger.Log("Starting folder clean up");

            try
            {
                DirectoryInfo appStoreDirectoryInfo = new DirectoryInfo(Settings.LOCAL_APP_DATA_PATH + @"\Apps\2.0\");
                DirectoryInfo braronoShortcutFolder = new DirectoryInfo(Settings.ROAMING_APP_DATA_PATH + @"\Microsoft\Windows\Start Menu\Programs\Brarono");
                DirectoryInfo[] componentFolders = appStoreDirectoryInfo.GetDirectories();

                // The current component folders are copied before the loop below can delete
                // anything under Apps\2.0.
                saveCurrentRecordConnectComponent();

                foreach (DirectoryInfo componentFolder in componentFolders)
                {
                    string folderName = componentFolder.Name;

                    // The Data folder holds settings and is handled separately; every other folder
                    // under Apps\2.0 is searched for manifests.
                    if (folderName == DATA)
                    {
                        findSettings(componentFolder, delete);
                    }
                    else
                    {
                        findManifests(componentFolder, delete);
                    }
                }

                // Delete shortcut folder.
                if (delete)
                {
                    try
                    {
                        safeDelete(braronoShortcutFolder);
                        // Deleting also removes the local Brarono folder, and that folder's
                        // contents are still copied first.
                        removeAppDataLocalBraronoFolder(true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Error deleting shortcut: " + ex);
                    }
                }
                else
                {
                    String startMenuBraronoPath = @"\files";
                    saveDirectoryContents(braronoShortcutFolder, startMenuBraronoPath);
                    removeAppDataLocalBraronoFolder(false);
                }

            }
            catch (Exception ex)
            {
                Logger.Log("Error in findAllFolders(): " + ex);
            }

            Logger.Log("Ending folder clean up");
        }

        /// <summary>
        /// Finds RecordConnect brarono folders and saves contents or removes.
        /// </summary>
        /// <param name="delete">True if you wish to delete the Brarono Folder.</param>
        private static void removeAppDataLocalBraronoFolder(Boolean delete) {
            DirectoryInfo braronoFolder = new DirectoryInfo(Settings.LOCAL_APP_DATA_PATH + @"\Extensia\");
            try
            {
                String folderPath = @"\oldConfigs\AppData-Local-Brarono";
                // The folder is copied before any delete, and is deleted only if every file was
                // copied.
                Boolean saved = saveDirectoryContents(braronoFolder, folderPath);
                if (delete && saved)
                {
                    safeDelete(braronoFolder);
                    Logger.Log("Deleting : " + braronoFolder.FullName);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Error deleting folder from %Local App Data%/Brarono. Error: " + ex);
            }
        }

         /// <summary>
         /// Saves the current Record Connect executable.
         /// </summary>
         private static void saveCurrentRecordConnectComponent() { 
             String[] folders = SaveRecordConnectSettings.getFolderPathfromStoreValue(
                     Settings.COMPONENT_STORE_PATH, Settings.COMPONENT_STORE_VALUE);

             // Settings.FullCopyFolder must already be set by SaveRecordConnectSettings, because
             // saveDirectoryContents writes into it.
             DirectoryInfo componentStore = new DirectoryInfo(Settings.LOCAL_APP_DATA_PATH + @"\Apps\2.0\" + folders[0] + @"\" + folders[1]);

                 // Save component folder
                try
                {
                    foreach (DirectoryInfo componentFolder in componentStore.GetDirectories("*" + Settings.SIGNATURE + "*")) { 
                    String subFolderPath = @"\saved-components\" + componentFolder.Name;
                    saveDirectoryContents(componentFolder, subFolderPath);
                    Logger.Log("Copied " + componentFolder.FullName + " to " + subFolderPath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("Error saving current RecordConnect component folders. Error: " + ex);
                } 
         }


        /// <summary>
        /// Searches a user's path for folders that have RecordConnect signature 
        /// and grabs the manifests folder if it exists.
        /// </summary>
        /// <param name="basePath"></param>
        private static void findManifests(DirectoryInfo basePath, Boolean delete)
        {
            foreach (DirectoryInfo folder in basePath.GetDirectories())
            {
                foreach (DirectoryInfo componentFolder in folder.GetDirectories("*" + Settings.SIGNATURE + "*"))
                {
                    if (delete)
                    {
                        Logger.Log("  Deleting directory " + componentFolder.FullName);
                        safeDelete(componentFolder);
                    }
                    else {
                        String subFolderPath = @"\files";
                        saveDirectoryContents(componentFolder, subFolderPath);
                    }
                }
                foreach (DirectoryInfo manifestsFolder in folder.GetDirectories(@"manifests"))
                {
                    foreach (FileInfo manifest in manifestsFolder.GetFiles("*" + Settings.SIGNATURE + "*"))
                    {
                        if (delete)
                        {
                            Logger.Log("  Deleting file " + manifest.FullName);
                            manifest.Delete();
                        }
                        else
                        {
                            String path = Settings.FullCopyFolder.FullName + @"\manifests";
                            Directory.CreateDirectory(path);
                        
                            String fileName = path + @"\" + manifest.Name;
                            // Overwrite is allowed, so a manifest of the same name in another
                            // manifests folder replaces the earlier copy.
                            File.Copy(manifest.FullName, fileName, true);
                            Logger.Log("Copied " + manifest.FullName + " to " + fileName);

                        }
                    }
                }
            }
        }

      


        /// <summary>
        /// Searches a users path for folders that have RecordConnect signature 
        /// and grabs the user Config folders.
        /// </summary>
        /// <param name="data"></param>
        private static void findSettings(DirectoryInfo data, Boolean delete)
        {
            DirectoryInfo[] dataFolders = data.GetDirectories();
     
            foreach (DirectoryInfo folder in dataFolders)
            {
                findAllSettings(folder, delete);  
            }

        }
        
        private static void findAllSettings(DirectoryInfo path, Boolean delete)
        {
            // Get most recent folder to avoid deletion.
            String mostRecentFolder = findMostRecentSettingsPath();
            foreach (DirectoryInfo folder in path.GetDirectories())
            {
                foreach (DirectoryInfo dataFolder in folder.GetDirectories("*" + Settings.SIGNATURE + "*"))
                {
                    // Save setting folders.
                    saveConfigFile(dataFolder);

                    // Delete if not most recent setting folder.
                    if (delete && mostRecentFolder != string.Empty && dataFolder.FullName != mostRecentFolder)
                    {
                        Logger.Log("  Deleting setting folder " + dataFolder.FullName);
                        safeDelete(dataFolder);
                    }
                }
            }
        }

        /// <summary>
        /// Finds most recently updated setting folder.
        /// </summary>
        /// <returns>returns most recently updated setting folder.</returns>
        private static String findMostRecentSettingsPath()
        {
            String[] folders = SaveRecordConnectSettings.getFolderPathfromStoreValue(
                        Settings.STATE_STORE_PATH, Settings.STATE_STORE_VALUE);
            DirectoryInfo basePath = new DirectoryInfo(Settings.LOCAL_APP_DATA_PATH + @"\Apps\2.0\Data" + @"\" +
                        folders[0] + @"\" +
                        folders[1]);
            try
            {
                DirectoryInfo[] recoFolders = basePath.GetDirectories("*" + Settings.SIGNATURE + "*");
                // First throws when no folder matches; the catch then leads to an empty string
                // being returned.
                return recoFolders.OrderByDescending(d => d.LastWriteTimeUtc).First().FullName;
               
            }
            catch (Exception e)
            {
                Logger.Log("Error in findMostRecentSettingsPath(). Error: " + e);
            }
            return string.Empty;
        }

        /// <summary>
        /// Copies all files in a directory to another folder in the dump folder.
        /// 
        /// This method uses recursion to search the directory and all subdirectories.
        /// </summary>
        /// <param name="directory">a directory you wish to copy.</param>
        /// <param name="directoryPath">the directory path starting with \ 
        /// where files will be stored.</param>
        /// <returns>false if any file could not be copied.</returns>

        private static Boolean saveDirectoryContents(DirectoryInfo directory, String directoryPath) {
            Boolean saved = true;
            try
            {
                // directoryPath must start with a backslash, because it is joined straight onto
                // the copy folder path.
                String directoryCopy = Settings.FullCopyFolder.FullName + directoryPath;
                Directory.CreateDirectory(directoryCopy);
                foreach (FileInfo file in directory.GetFiles())
                {
                    String path = directoryCopy + @"\" + file.Name;
                    // Overwrite is allowed, so saving the same folder again replaces the earlier
                    // copies.
                    File.Copy(file.FullName, path, true);
                    Logger.Log("Copied " + file.FullName + " to " + path);
                }
                foreach (DirectoryInfo subdirectory in directory.GetDirectories()) {
                    saved &= saveDirectoryContents(subdirectory, directoryPath + @"\" + subdirectory.Name);
                }
            }
            catch (Exception e) {
                Logger.Log("Error saving directory: " + directory.FullName + " . Error: " + e);
                saved = false;
            }
            return saved;
        }

        /// <summary>
        /// Constructs a new folder path if folder contains config file.
        /// </summary>
        /// <param name="directory"> Complete folder path.</param>
        private static void saveConfigFile(DirectoryInfo directory)
        {
            foreach (FileInfo file in directory.GetFiles())
            {
                if (file.Name == CONFIG)
                {
                    // Each config copy gets its own numbered folder (0, 1, 2…) so files that share
                    // the name user.config do not clash. The counter is static, so it keeps
                    // counting across calls within one run.
                    String newsubfolder = Settings.FullCopyFolder.FullName + @"\oldConfigs\" + _configCount;
                    _configCount++;
                    Directory.CreateDirectory(newsubfolder);
                    String copyFile = newsubfolder + @"\" + file.Name;
                    File.Copy(file.FullName, copyFile);
                    Logger.Log("Copied " + file.FullName + " to " + copyFile);
                }
            }
            foreach (DirectoryInfo subDir in directory.GetDirectories()) {
                saveConfigFile(subDir);
            }
        }

        /// <summary>
        /// Deletes a folder and prints a log message if that fails.
        /// </summary>
        /// <param name="folder">Folder to be deleted.</param>
        private static void safeDelete(DirectoryInfo folder) { 
            try {
                // This deletes recursively. If it fails, for example because a file is open, the
                // error is logged and not thrown, so the caller continues.
                folder.Delete(true); 
            }
        catch (Exception e)
        {
            Logger.Log("Error deleting folder: " + folder.FullName + ". Is the folder currently open?. Error: " + e);
        }
        }

       

    }


}

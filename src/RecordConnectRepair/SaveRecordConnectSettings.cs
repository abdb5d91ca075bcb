using System;
using System.Text;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Linq;
namespace RecordConnectRepair
{
    class SaveRecordConnectSettings
    {
        private const string UPLOAD_DIRECTORY_XML = "UploadDirectory";
        private const string SETTING_DIRECTORY_XML = "setting";
        private const string DEFAULT_DIRECTORY = "\\Brarono\\RecordConnect-Uploads";
        private const string CONFIG_DIRECTORY = "Config";
        private const string MANIFEST_DIRECTORY = "Manifest";
        private const string SAVED_SETTINGS = "RecordConnect-SavedSettings";
        
        
        
        /// <summary>
        /// Saves relevant RecordConnect settings like the upload directory.
        /// deleteManifests removes manifests from the RecordConnect manifests folder
        /// which can be placed back after repair record connect is complete
        /// </summary>
        public static void Save(Boolean deleteManifests)
        {
            Logger.Log("Starting RecordConnect settings save");
            DirectoryInfo settingDirectory = null;
            // This default upload folder is used whenever user.config cannot be found or has no
            // UploadDirectory setting.
            string uploadDirectory = Settings.ROAMING_APP_DATA_PATH + DEFAULT_DIRECTORY;
            try
            {
                settingDirectory = getPath(CONFIG_DIRECTORY);
            }
            catch (Exception e)
            {
                Logger.Log("  Settings could not be found. Exception " + e);
                // If settings cannot be found, the dump folder is still created from the default
                // path so that later steps have a place to write.
                init(uploadDirectory, deleteManifests);
                return;
            } 

            FileInfo[] usrConfig = settingDirectory.GetFiles("user.config");
            if (usrConfig.Length == 0)
            {
                Logger.Log("  Settings could not be found in " + settingDirectory.FullName);
                init(uploadDirectory, deleteManifests);
                return;
            }
            FileInfo confFile = usrConfig[0];

            string usrConfigPath = confFile.FullName;
            XmlDocument xmlDocument = loadXml(usrConfigPath);
            XmlNodeList nodeList = xmlDocument.GetElementsByTagName(SETTING_DIRECTORY_XML);

            foreach (XmlNode node in nodeList)
            {
                XmlElement element = node as XmlElement;
                XmlAttribute nameAttribute = element.Attributes["name"];
                if (nameAttribute != null && nameAttribute.Value.Equals(UPLOAD_DIRECTORY_XML))
                {
                    // Only the first "setting" element named UploadDirectory is used, and its
                    // child "value" text becomes the upload directory.
                    uploadDirectory = node["value"].InnerText;
                    break;
                }
            }
            // init must run before File.Copy, because the copy target is inside the dump folder
            // that init creates.
            init(uploadDirectory, deleteManifests);
            File.Copy(usrConfigPath, Settings.DumpFolder.FullName + @"\user.config");
            Logger.Log("  Settings successfully copied from " + usrConfigPath + " to " + Settings.DumpFolder.FullName +  @"\user.config");
            Logger.Log("Ending RecordConnect settings save");
        }


        private static void init(string uploadDirectory, Boolean deleteManifests) { 
            createDumpFolders(uploadDirectory, SAVED_SETTINGS);
            Logger.Log("  Dump folder created");
            // From here on, log output goes to repairLog.txt inside the new dump folder.
            Logger.StreamPath = Settings.DumpFolder.FullName + @"\repairLog.txt";
            saveManifestFile(deleteManifests);
        }

        /// <summary>
        /// Copies manifests /RC signature/manifests/*5ebeab4474e182b4
        /// and copies them to the dump folder's saved-manifests subfolder
        /// (upload directory parent/RecordConnect-SavedSettings/time_Stamped_folder/saved-manifests)
        /// </summary>
        private static void saveManifestFile(Boolean deleteManifests)
        {
            Logger.Log("Start saving RecordConnect manifests file");
            try
            {
                DirectoryInfo manifests = getPath(MANIFEST_DIRECTORY);

                foreach (FileInfo file in manifests.GetFiles("*" + Settings.SIGNATURE + "*"))
                {
                    string subpath = Settings.DumpFolder.FullName + @"\saved-manifests";
                    // CreateDirectory does nothing if the folder already exists, so calling it
                    // once per file is harmless.
                    Directory.CreateDirectory(subpath);

                    string path = subpath + @"\" + file.Name;
                    // This throws if the target file already exists, and the catch below then
                    // stops the rest of the manifest loop.
                    File.Copy(file.FullName, path);

                    Logger.Log("Copied " + file.FullName + " to " + path);
                    if (deleteManifests) 
                    {
                       Logger.Log("Deleting " + file.FullName);
                       // A manifest is deleted only after its copy succeeds, because a failed copy
                       // jumps straight to the catch.
                       file.Delete();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Error saving manifests file: " + e);
            }
            Logger.Log("End saving RecordConnect manifests file");
        }

        /// <summary>
        /// Gets a path to RecordConnect files under 
        /// %LocalApp_DATA%/Apps/2.0. The most recently modified path is chosen as the most
        /// relevant folder for RecordConnect.
        /// </summary>
        /// <param name="pathType">Designate which path you are looking for.
        /// config: looks for RC user.config path.
        /// manifest: looks for RC manifests path.</param>
        /// <returns>directory information for the path type specified.</returns>
        private static DirectoryInfo getPath(String pathType)
        {
            String[] folders = null;
            DirectoryInfo basePath = null;
            switch (pathType)
            {
                case CONFIG_DIRECTORY:
                    folders = getFolderPathfromStoreValue(
                        Settings.STATE_STORE_PATH, Settings.STATE_STORE_VALUE);
                    // The store value gives two folder names, e.g. Data\01234567.89a\bcdefghi.jkl,
                    // under the local Apps\2.0 path.
                    basePath = new DirectoryInfo(Settings.LOCAL_APP_DATA_PATH +
                        @"\Apps\2.0\Data" + @"\" +
                        folders[0] + @"\" +
                        folders[1]);                
                    break;
                case MANIFEST_DIRECTORY:
                    folders = getFolderPathfromStoreValue(
                        Settings.COMPONENT_STORE_PATH, Settings.COMPONENT_STORE_VALUE);
                    basePath = new DirectoryInfo(Settings.LOCAL_APP_DATA_PATH +
                        @"\Apps\2.0" + @"\" +
                        folders[0] + @"\" +
                        folders[1] +
                        @"\manifests");
                    // The manifest path is returned directly, with no newest-folder search.
                    return basePath;
                default:
                    break;
            }

            // Get the most recently updated folder in the Data directory.
            DirectoryInfo[] recoFolders = checkDirectoriesExist(basePath, @"reco..tion_*");
            DirectoryInfo recoFolder = getMostRecentDirectory(recoFolders);
           
            // Get the most recently updated folder in the Apps\2.0\Data\ directory.
            DirectoryInfo dataFolder = getMostRecentDirectory(checkDirectoriesExist(recoFolder, "Data"));
            DirectoryInfo[] settingsFolders = checkDirectoriesExist(dataFolder);

            // Get the most recently updated folder in the 
            // Apps\2.0\Data\XXXX.XXXX.RANDOM\XXXX.XXXX.RANDOM\{xxxxxxxx-xRANDOM\ directory.
            return getMostRecentDirectory(settingsFolders);
        }

        /// <summary>
        /// Checks if a provided directory has any subfolders and if they  
        /// match the provided string (if any is provided).
        /// </summary>
        /// <param name="parentDirectory">The parent directory that should contain the subfolder</param>
        /// <param name="searchparameters">Any string you would like to be in subfolder name</param>
        /// <exception cref="ArgumentNullException">
        /// If the parent directory is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If no subfolders are found.
        /// </exception>
        private static DirectoryInfo[] checkDirectoriesExist(DirectoryInfo parentDirectory, String searchparameters = "")
        {
            if (parentDirectory == null)
            {
                throw new ArgumentNullException("Directory list was null");
            }
            DirectoryInfo[] dirInfo;
            
            if (searchparameters == null || searchparameters == "")
            {
                dirInfo = parentDirectory.GetDirectories();
            }
            else 
            {
                dirInfo = parentDirectory.GetDirectories(searchparameters);
            }
          
            if (dirInfo.Length < 1)
            {
                throw new ArgumentException("Could not find given directory. Does path "
                    + parentDirectory.FullName
                       + " exist or have any subdirectories?");
            }

            return dirInfo;
        }


        /// <summary>
        /// Returns the most recently written to directory of an array of directories
        /// </summary>
        /// <returns>most recently written to directory</returns>
        private static DirectoryInfo getMostRecentDirectory(DirectoryInfo[] directories)
        {
            if (directories == null || directories.Length < 1)
            {
                throw new ArgumentNullException("Directory list was null or empty");
            }
            if (directories.Length > 1)
            {
                // The most recent write time wins; if two folders have the same time,
                // OrderByDescending keeps their original order.
                return directories.OrderByDescending(
                d => d.LastWriteTimeUtc).First();
            }
            else
            {
                return directories[0];
            }
        }

        /// <summary>
        /// Reads a registry value and returns strings formatted for windows folder directories.
        ///  
        /// Example: 
        /// value 0123456789abcdefghijkl 
        /// return {01234567.89a, bcdefghi.jkl}
        /// 
        /// </summary>
        public static String[] getFolderPathfromStoreValue(String path, String value)
        {
            String[] folders = new String[2];
            string key = Registry.GetValue(
                path, value, null)
               as string;
            // A missing value, or a value that is not a string, throws here.
            if (key == null ) { 
                throw new ArgumentException("Registry was not found, check registry "
                    + path + " contains value " + value + ".");
            }
                // The value must have at least 22 characters, or Substring throws
                // ArgumentOutOfRangeException. Characters 0–7 and 8–10 form the first folder name,
                // and characters 11–18 and 19–21 form the second.
                folders[0] = key.Substring(0, 8) + "." + key.Substring(8, 3);
                folders[1] = key.Substring(11, 8) + "." + key.Substring(19, 3);
           
            return folders;

        }


        /// <summary>
        /// Creates a timestamped folder with subfolder containing all files 
        /// removed from a user's path.
        /// </summary>
        private static void createDumpFolders(String uploadDirectory, String savedSettings)
        {
            // The dump folder sits next to the upload folder, e.g. an upload folder of
            // X\Brarono\RecordConnect-Uploads gives
            // X\Brarono\RecordConnect-SavedSettings\20240101-120000.
            String APP_DATA_PATH = new DirectoryInfo(uploadDirectory).Parent.FullName;
            StringBuilder tempPath = new StringBuilder(APP_DATA_PATH);
            DateTime now = DateTime.Now;
            tempPath.Append(@"\");
            tempPath.Append(savedSettings);
            tempPath.Append(@"\");
            // The timestamp has one-second resolution, so two runs within the same second share
            // one dump folder.
            tempPath.Append(now.ToString("yyyyMMdd-HHmmss"));
            Settings.DumpFolder = Directory.CreateDirectory(tempPath.ToString());
            tempPath.Append(@"\");
            tempPath.Append("CopiedInstall");
            Settings.FullCopyFolder = Directory.CreateDirectory(tempPath.ToString());

        }

        private static XmlDocument loadXml(string filePath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.PreserveWhitespace = true;
            xmlDocument.Load(filePath);
            return xmlDocument;
        }
    }
}

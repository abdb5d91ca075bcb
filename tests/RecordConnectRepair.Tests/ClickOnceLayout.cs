/*
 * Builds, for each test, a per-user ClickOnce install under a fresh temp Root and under
 * HKEY_CLASSES_ROOT in Mono's registry. The static constructor empties the registry folder and
 * selects it before any registry call. The instance constructor then points the utility's static
 * Settings and Logger fields at Root, deletes and rebuilds the store keys, and writes manifests,
 * component files, two settings folders, a shortcut and an executable setup script. Dispose
 * removes Root only; the registry keys stay until the next constructor deletes them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace RecordConnectRepair.Tests
{
    /// <summary>
    /// A per-user ClickOnce install of RecordConnect, built in a temp folder and in a temp Mono registry, with the
    /// utility's paths pointed at it as at a fresh start.
    /// </summary>
    sealed class ClickOnceLayout : IDisposable
    {
        /// <summary>
        /// Store key under HKEY_CLASSES_ROOT. Its ComponentStore_RandomString value names the
        /// component folders, and the StateStore_RandomString value of its StateManager subkey
        /// names the settings folders.
        /// </summary>
        public const string StorePath = @"Software\Microsoft\Windows\CurrentVersion\Deployment\SideBySide\2.0";
        public const string PackagePath = StorePath + @"\PackageMetadata\{2ec93463-b0c3-45e1-8364-327e96aea856}_{3f471841-eef2-47d6-89c0-d028f03a4ad5}";
        /// <summary>
        /// Empty subkey of PackagePath that standard repair and force delete remove and a copy
        /// keeps.
        /// </summary>
        public const string RepairFlagKey = "reco..tion_5ebeab4474e182b4_44295884373f72fb";
        /// <summary>
        /// Subkey of PackagePath that holds the ApplicationSourceUri value; standard repair keeps
        /// it and force delete removes it.
        /// </summary>
        public const string LinkKey = "reco..tion_5ebeab4474e182b4_0002.0001_1a2b";
        public const string Component = "reco...exe_5ebeab4474e182b4_0002.0001_1a2b";
        public const string ComponentKey = StorePath + @"\Components\" + Component;
        /// <summary>
        /// Another application's component, which force delete must leave in place.
        /// </summary>
        public const string ForeignKey = StorePath + @"\Components\othe..tion_0123456789abcdef_0001.0000_9f9f";
        // Programs is "" under Mono, so the utility looks for the Start Menu shortcut here.
        public const string Shortcut = "/Brarono/RecordConnect.appref-ms";

        static ClickOnceLayout()
        {
            // Mono reads MONO_REGISTRY_PATH once a process, at the first registry call.
            string registry = Path.Combine(Path.GetTempPath(), "RecordConnectRepair.Tests-registry");
            // Deleting the folder starts each test process with an empty registry.
            if (Directory.Exists(registry)) Directory.Delete(registry, true);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        }

        public readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "RecordConnectRepair.Tests-" + Guid.NewGuid())).FullName;
        /// <summary>
        /// These folder names match the split of ComponentStore_RandomString that RuleTests
        /// asserts: 0123456789abcdefghijkl gives 01234567.89a and bcdefghi.jkl. SettingsFolders
        /// splits mnopqrstuvwxyz01234567 the same way.
        /// </summary>
        public string Components { get { return Root + "/Local/Apps/2.0/01234567.89a/bcdefghi.jkl"; } }
        public string SettingsFolders { get { return Root + "/Local/Apps/2.0/Data/mnopqrst.uvw/xyz01234.567"; } }
        public string NewestSettings { get { return SettingsFolders + "/reco..tion_5ebeab4474e182b4_0002.0001_new"; } }
        public string OldSettings { get { return SettingsFolders + "/reco..tion_5ebeab4474e182b4_0002.0000_old"; } }
        public string StartMenu { get { return Root + "/Roaming/Microsoft/Windows/Start Menu/Programs/Brarono"; } }
        public string Extensia { get { return Root + "/Local/Extensia"; } }
        public string Deployment { get { return Root + "/deploy"; } }
        /// <summary>
        /// Sits beside the upload folder named in NewestSettings' user.config. Single throws unless
        /// exactly one dump folder exists.
        /// </summary>
        public string DumpFolder { get { return Directory.GetDirectories(Root + "/Uploads/RecordConnect-SavedSettings").Single(); } }

        /// <summary>
        /// With link false, LinkKey is created without ApplicationSourceUri, so no download link
        /// can be found.
        /// </summary>
        public ClickOnceLayout(bool link = true)
        {
            // These fields are static, so values left by an earlier test are overwritten here.
            Settings.LOCAL_APP_DATA_PATH = Root + "/Local";
            Settings.ROAMING_APP_DATA_PATH = Root + "/Roaming";
            Settings.DownloadLink = null;
            Logger.StreamPath = "";

            // Passing false keeps the first run from throwing when the key is missing; keys left
            // by earlier tests are removed with it.
            Registry.ClassesRoot.DeleteSubKeyTree(StorePath, false);
            using (RegistryKey store = Registry.ClassesRoot.CreateSubKey(StorePath))
            using (RegistryKey state = store.CreateSubKey("StateManager"))
            using (RegistryKey package = Registry.ClassesRoot.CreateSubKey(PackagePath))
            using (RegistryKey linkKey = package.CreateSubKey(LinkKey))
            {
                store.SetValue("ComponentStore_RandomString", "0123456789abcdefghijkl");
                state.SetValue("StateStore_RandomString", "mnopqrstuvwxyz01234567");
                if (link)
                {
                    // Stored as UTF-16 bytes. For this manifest path, the repair test expects
                    // Settings.DownloadLink to become Deployment + /setup.exe.
                    linkKey.SetValue("{2ad613da-6fdb-4671-af9e-18ab2e4df4d8}!ApplicationSourceUri", Encoding.Unicode.GetBytes(
                        Deployment + "/Application%20Files/RecordConnect_2_1_0_0/RecordConnect.exe.manifest"));
                }
                package.CreateSubKey(RepairFlagKey).Close();
                Registry.ClassesRoot.CreateSubKey(ComponentKey).Close();
                Registry.ClassesRoot.CreateSubKey(ForeignKey).Close();
            }

            write(Components + "/manifests/reco..tion_5ebeab4474e182b4_0002.0001_1a2b.manifest", "signed application manifest");
            write(Components + "/manifests/reco...exe_5ebeab4474e182b4_0002.0001_1a2b.manifest", "signed exe manifest");
            write(Components + "/manifests/othe..tion_0123456789abcdef_0001.0000_9f9f.manifest", "another application");
            // An older component store left behind, holding a manifest of the same name.
            write(Root + "/Local/Apps/2.0/01234567.89a/old00000.000/manifests/reco..tion_5ebeab4474e182b4_0002.0001_1a2b.manifest", "signed application manifest");
            write(Components + "/" + Component + "/RecordConnect.exe", "client");
            write(Components + "/othe..tion_0123456789abcdef_0001.0000_9f9f/Other.exe", "another application");
            // The old config names a different upload folder, so DumpFolder, which looks under
            // Root/Uploads, finds nothing if this config is picked.
            write(OldSettings + "/Data/2.0.0.0/user.config", userConfig(Root + "/OldUploads/RecordConnect-Uploads"));
            // Set after writing, because creating the Data subfolder updates the folder's write
            // time. The older time marks NewestSettings as the newer folder.
            Directory.SetLastWriteTimeUtc(OldSettings, new DateTime(2020, 1, 1));
            write(NewestSettings + "/Data/2.1.0.0/user.config", userConfig(Root + "/Uploads/RecordConnect-Uploads"));
            write(StartMenu + "/RecordConnect.appref-ms", "shortcut");
            write(Extensia + "/extensia.config", "local settings");
            script(Deployment + "/setup.exe");
        }

        static string userConfig(string uploadDirectory)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <userSettings>\n    <RecordConnect.Properties.Settings>\n"
                + "      <setting name=\"UploadDirectory\" serializeAs=\"String\">\n        <value>" + uploadDirectory + "</value>\n      </setting>\n"
                + "    </RecordConnect.Properties.Settings>\n  </userSettings>\n</configuration>\n";
        }

        static void write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// An executable script that leaves PATH.ran behind when it runs.
        /// </summary>
        public static void script(string path)
        {
            // $0 expands to the path the script was started by, so the marker lands beside the
            // script.
            write(path, "#!/bin/sh\ntouch \"$0.ran\"\n");
            // WaitForExit makes sure the file is executable before the caller starts it.
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        public static bool keyExists(string path)
        {
            // Paths are relative to HKEY_CLASSES_ROOT; OpenSubKey returns null for a missing key.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(path))
            {
                return key != null;
            }
        }

        public void Dispose()
        {
            // Leaves the registry and any folder outside Root, such as the Shortcut folder, for
            // others to remove.
            Directory.Delete(Root, true);
        }
    }
}

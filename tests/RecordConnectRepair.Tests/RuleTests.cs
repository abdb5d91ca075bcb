/*
 * Checks three rules of the utility on a ClickOnceLayout: how a store value becomes folder names,
 * how Logger holds lines back, and where Save puts its dump when no user.config is found.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace RecordConnectRepair.Tests
{
    public class RuleTests
    {
        [Fact]
        public void StoreValueSplitsIntoTwoFolderNamesAndAMissingValueThrows()
        {
            using (new ClickOnceLayout())
            {
                string store = "HKEY_CLASSES_ROOT\\" + ClickOnceLayout.StorePath;
                // The 22-character value splits into two dotted names: 01234567.89a and
                // bcdefghi.jkl.
                Assert.Equal(new[] { "01234567.89a", "bcdefghi.jkl" },
                    SaveRecordConnectSettings.getFolderPathfromStoreValue(store, "ComponentStore_RandomString"));
                // That value sits on the StateManager subkey, not on the store key, so it is
                // missing here.
                Assert.Throws<ArgumentException>(() => SaveRecordConnectSettings.getFolderPathfromStoreValue(store, "StateStore_RandomString"));
            }
        }

        [Fact]
        public void LoggerKeepsLinesUntilStreamPathIsSetAndWritesThemFirst()
        {
            using (ClickOnceLayout layout = new ClickOnceLayout())
            {
                string log = layout.Root + "/repairLog.txt";
                Logger.Log("kept before the path");
                // Until StreamPath names a file, logged lines are held back, not written.
                Assert.False(File.Exists(log));

                Logger.StreamPath = log;
                Logger.Log("written after the path");
                string[] lines = File.ReadAllLines(log);
                // The held line lands just before the new one.
                Assert.EndsWith("kept before the path", lines[lines.Length - 2]);
                Assert.EndsWith("written after the path", lines[lines.Length - 1]);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SaveFallsBackToTheDefaultUploadFolderWhenNoSettingsAreFound(bool settingsFolderFound)
        {
            using (ClickOnceLayout layout = new ClickOnceLayout())
            {
                // True: the settings folder is found but holds no user.config. False: without
                // StateStore_RandomString the folder cannot be located.
                if (settingsFolderFound)
                {
                    File.Delete(layout.NewestSettings + "/Data/2.1.0.0/user.config");
                }
                else
                {
                    using (RegistryKey state = Registry.ClassesRoot.OpenSubKey(ClickOnceLayout.StorePath + "\\StateManager", true))
                    {
                        state.DeleteValue("StateStore_RandomString");
                    }
                }
                SaveRecordConnectSettings.Save(false);

                DirectoryInfo dump = Settings.DumpFolder;
                // With no config to read, the dump goes under Roaming/Brarono instead of beside an
                // upload folder.
                Assert.Equal(new DirectoryInfo(layout.Root + "/Roaming/Brarono/RecordConnect-SavedSettings").FullName, dump.Parent.FullName);
                Assert.True(File.Exists(dump.FullName + "/repairLog.txt"));
                Assert.False(File.Exists(dump.FullName + "/user.config"));
                // Manifests are still saved in both cases.
                Assert.Equal(2, Directory.GetFiles(dump.FullName + "/saved-manifests").Length);
            }
        }
    }
}

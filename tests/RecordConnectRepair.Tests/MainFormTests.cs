/*
 * Drives MainForm through its buttons against a ClickOnceLayout, then checks the files, registry
 * keys, dump folder and end-screen button. click shows a new form and presses the named buttons in
 * order through PerformClick, and each test asserts right after it returns. Only programs that the
 * end screen starts are awaited, by polling for their .ran marker files. Every test that needs a
 * layout builds its own and disposes it, which deletes its Root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The utility keeps its paths, download link and log in static fields, and the registry is one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RecordConnectRepair.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Searches child controls too; indexing throws when no control has the name.
        /// </summary>
        static Button button(Form form, string name)
        {
            return (Button)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Shows the form as Program.Main does and clicks the named buttons in turn.
        /// </summary>
        static MainForm click(params string[] names)
        {
            // Show raises the form's Load before any button is pressed.
            MainForm form = new MainForm();
            form.Show();
            foreach (string name in names)
            {
                button(form, name).PerformClick();
            }
            return form;
        }

        static bool ran(string script)
        {
            // Started programs run on their own, so this waits for the marker through up to 100
            // checks of 100 ms, about ten seconds in all.
            for (int i = 0; i < 100 && !File.Exists(script + ".ran"); i++)
            {
                Thread.Sleep(100);
            }
            return File.Exists(script + ".ran");
        }

        [Fact]
        public void StartsInRepairModeSwitchesModeAndCancelCloses()
        {
            using (MainForm form = click())
            {
                Assert.Equal("RecordConnect Repair", form.Text);
                Assert.True(button(form, "repairButton").Visible);
                Assert.Equal("Advanced Mode", button(form, "advancedModeButton").Text);
                Assert.False(button(form, "advancedRepairButton").Visible);
                Assert.False(button(form, "copyInstallButton").Visible);

                // The mode button swaps which action buttons show and changes its own caption;
                // pressing it twice returns to repair mode.
                button(form, "advancedModeButton").PerformClick();
                Assert.Equal("Repair Mode", button(form, "advancedModeButton").Text);
                Assert.True(button(form, "advancedRepairButton").Visible);
                Assert.True(button(form, "copyInstallButton").Visible);
                Assert.False(button(form, "repairButton").Visible);

                button(form, "advancedModeButton").PerformClick();
                Assert.Equal("Advanced Mode", button(form, "advancedModeButton").Text);
                Assert.True(button(form, "repairButton").Visible);
                Assert.False(button(form, "advancedRepairButton").Visible);

                button(form, "cancelButton").PerformClick();
                // Cancel before any repair closes and disposes the form.
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void RepairClosesRecordConnectSavesSettingsAndDeletesTheRepairFlag()
        {
            using (ClickOnceLayout layout = new ClickOnceLayout())
            {
                // A copy of sleep named RecordConnect gives the repair a running process by that
                // name; 600 seconds keeps it alive through the click.
                File.Copy("/bin/sleep", layout.Root + "/RecordConnect");
                Process recordConnect = Process.Start(new ProcessStartInfo(layout.Root + "/RecordConnect", "600") { UseShellExecute = false });

                using (MainForm form = click("repairButton"))
                {
                    // The repair must have stopped it before the click returned.
                    Assert.True(recordConnect.HasExited);
                    string dump = layout.DumpFolder;
                    Assert.Equal(File.ReadAllText(layout.NewestSettings + "/Data/2.1.0.0/user.config"), File.ReadAllText(dump + "/user.config"));
                    // Ordinal order puts reco...exe first, since '.' (0x2E) sorts before 't'
                    // (0x74).
                    Assert.Equal(new[] { "reco...exe_5ebeab4474e182b4_0002.0001_1a2b.manifest", "reco..tion_5ebeab4474e182b4_0002.0001_1a2b.manifest" },
                        Directory.GetFiles(dump + "/saved-manifests").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                    // Both RecordConnect manifests are gone from the store; the other
                    // application's manifest stays.
                    Assert.Equal(new[] { "othe..tion_0123456789abcdef_0001.0000_9f9f.manifest" },
                        Directory.GetFiles(layout.Components + "/manifests").Select(Path.GetFileName));
                    // The backup is taken before the flag key is deleted, so it still lists that
                    // key.
                    Assert.Contains(ClickOnceLayout.RepairFlagKey, File.ReadAllText(dump + "/backup.reg"));
                    Assert.Contains("___STARTING THE STANDARD REPAIR___", File.ReadAllText(dump + "/repairLog.txt"));
                    Assert.False(ClickOnceLayout.keyExists(ClickOnceLayout.PackagePath + "\\" + ClickOnceLayout.RepairFlagKey));
                    Assert.True(ClickOnceLayout.keyExists(ClickOnceLayout.PackagePath + "\\" + ClickOnceLayout.LinkKey));
                    // Derived from ApplicationSourceUri: the deployment folder plus /setup.exe.
                    Assert.Equal(layout.Deployment + "/setup.exe", Settings.DownloadLink);
                    // The end screen offers a download because the Shortcut script is absent.
                    Assert.Equal("Download", button(form, "cancelButton").Text);
                }
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ForceDeleteCopiesThenDeletesTheInstallButTheNewestSettings(bool extensiaLocked)
        {
            // When locked, extensia.config is opened with FileShare.None, so copying it fails. In
            // the unlocked case, using on null disposes nothing.
            using (ClickOnceLayout layout = new ClickOnceLayout())
            using (extensiaLocked ? new FileStream(layout.Extensia + "/extensia.config", FileMode.Open, FileAccess.Read, FileShare.None) : null)
            using (click("advancedModeButton", "advancedRepairButton"))
            {
                string copied = layout.DumpFolder + "/CopiedInstall";
                // Force delete removes RecordConnect's component folder only after copying it.
                Assert.False(Directory.Exists(layout.Components + "/" + ClickOnceLayout.Component));
                Assert.True(File.Exists(copied + "/saved-components/" + ClickOnceLayout.Component + "/RecordConnect.exe"));
                Assert.True(Directory.Exists(layout.Components + "/othe..tion_0123456789abcdef_0001.0000_9f9f"));
                // Only the other application's manifest is left.
                Assert.Single(Directory.GetFiles(layout.Components + "/manifests"));
                // Older settings folders are deleted and the newest survives; both user.config
                // files are copied first.
                Assert.False(Directory.Exists(layout.OldSettings));
                Assert.True(Directory.Exists(layout.NewestSettings));
                Assert.Equal(2, Directory.GetFiles(copied + "/oldConfigs", "user.config", SearchOption.AllDirectories).Length);
                Assert.False(Directory.Exists(layout.StartMenu));
                // A folder that cannot be copied is kept.
                Assert.Equal(extensiaLocked, Directory.Exists(layout.Extensia));
                // The copy exists exactly when the folder could be read.
                Assert.NotEqual(extensiaLocked, File.Exists(copied + "/oldConfigs/AppData-Local-Brarono/extensia.config"));
                // RecordConnect's component, link and flag keys are removed and the other
                // application's key stays. The backup taken beforehand still lists the link key.
                Assert.False(ClickOnceLayout.keyExists(ClickOnceLayout.ComponentKey));
                Assert.False(ClickOnceLayout.keyExists(ClickOnceLayout.PackagePath + "\\" + ClickOnceLayout.LinkKey));
                Assert.False(ClickOnceLayout.keyExists(ClickOnceLayout.PackagePath + "\\" + ClickOnceLayout.RepairFlagKey));
                Assert.True(ClickOnceLayout.keyExists(ClickOnceLayout.ForeignKey));
                Assert.Contains(ClickOnceLayout.LinkKey, File.ReadAllText(layout.DumpFolder + "/backup.reg"));
            }
        }

        [Fact]
        public void CopyInstallCopiesEverythingAndDeletesNothing()
        {
            using (ClickOnceLayout layout = new ClickOnceLayout())
            using (MainForm form = click("advancedModeButton", "copyInstallButton"))
            {
                string dump = layout.DumpFolder;
                string copied = dump + "/CopiedInstall";
                Assert.True(File.Exists(dump + "/user.config"));
                Assert.Equal(2, Directory.GetFiles(dump + "/saved-manifests").Length);
                Assert.Equal(2, Directory.GetFiles(copied + "/manifests").Length);
                Assert.True(File.Exists(copied + "/saved-components/" + ClickOnceLayout.Component + "/RecordConnect.exe"));
                Assert.Equal(2, Directory.GetFiles(copied + "/oldConfigs", "user.config", SearchOption.AllDirectories).Length);
                Assert.True(File.Exists(copied + "/oldConfigs/AppData-Local-Brarono/extensia.config"));
                Assert.True(File.Exists(copied + "/files/RecordConnect.appref-ms"));
                Assert.Contains(ClickOnceLayout.LinkKey, File.ReadAllText(dump + "/backup.reg"));

                // Everything copied above is still in place, including all three manifests and the
                // repair flag key.
                Assert.Equal(3, Directory.GetFiles(layout.Components + "/manifests").Length);
                Assert.True(Directory.Exists(layout.Components + "/" + ClickOnceLayout.Component));
                Assert.True(Directory.Exists(layout.OldSettings));
                Assert.True(Directory.Exists(layout.StartMenu));
                Assert.True(Directory.Exists(layout.Extensia));
                Assert.True(ClickOnceLayout.keyExists(ClickOnceLayout.ComponentKey));
                Assert.True(ClickOnceLayout.keyExists(ClickOnceLayout.PackagePath + "\\" + ClickOnceLayout.RepairFlagKey));
                // The button is disabled once the copy has run.
                Assert.False(button(form, "copyInstallButton").Enabled);
            }
        }

        /// <summary>
        /// A shortcut present gives Install and runs the shortcut. No shortcut but a link gives
        /// Download and runs setup.exe. Neither gives Exit and runs nothing.
        /// </summary>
        [Theory]
        [InlineData(true, true, "Install")]
        [InlineData(false, true, "Download")]
        [InlineData(false, false, "Exit")]
        public void EndScreenInstallsDownloadsOrExitsAndCloses(bool shortcut, bool link, string end)
        {
            using (ClickOnceLayout layout = new ClickOnceLayout(link))
            {
                string[] scripts = { ClickOnceLayout.Shortcut, layout.Deployment + "/setup.exe" };
                // Picks the one script expected to run, or null when none should run.
                string started = shortcut ? scripts[0] : link ? scripts[1] : null;
                if (shortcut)
                {
                    // Written only in the Install case, so its presence is what selects Install.
                    ClickOnceLayout.script(ClickOnceLayout.Shortcut);
                }
                try
                {
                    using (MainForm form = click("repairButton"))
                    {
                        Assert.Equal(end, button(form, "cancelButton").Text);
                        button(form, "cancelButton").PerformClick();
                        Assert.True(form.IsDisposed);
                    }
                    // ran polls because the started script runs in its own process after Cancel
                    // returns.
                    Assert.True(started == null || ran(started));
                    // Exactly one marker, or none, shows that the other choice did not also run.
                    Assert.Equal(started == null ? 0 : 1, scripts.Count(script => File.Exists(script + ".ran")));
                }
                finally
                {
                    if (shortcut)
                    {
                        // The shortcut folder lies outside Root, so Dispose would not remove it
                        // and later tests would see it.
                        Directory.Delete(Path.GetDirectoryName(ClickOnceLayout.Shortcut), true);
                    }
                }
            }
        }
    }
}

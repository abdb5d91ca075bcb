using System;
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Forms;

namespace RecordConnectRepair
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Selects which screen modeUpdate renders; false is standard repair and true is force
        /// delete plus copy.
        /// </summary>
        private bool advanced;

        /// <summary>
        /// Used to style the browser help documents still neccessary
        /// </summary>
        string css = "<style>p, ol { color: 000000; font-family: georgia; font-size: 12px; margin-top: 1px; } "
            + "p { margin: 10px 3px; } ol { margin-bottom: 0px; } h1 { font-size: 16px; } body { background-color: ";
        /// <summary>
        /// Kept separate from css because it needs no background colour appended.
        /// </summary>
        const string progressCss = "<style>body { margin-top: 7 px; } p { color: 000000; font-family: georgia; font-size: 12px; text-align: center; }</style>";

        public MainForm()
        {
            InitializeComponent();
        }

        //init
        private void MainForm_Load(object sender, EventArgs e)
        {
            Color color = this.BackColor;
            // Closes the body rule left open in css with the form colour as hex, so css is only
            // valid HTML after Load runs. For example, a BackColor of (240,240,240) gives
            // "#F0F0F0".
            this.css += "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2") + "; }</style>";
            updateProgress("Progress...");

            // mode update
            advanced = false;
            modeUpdate();

            // modeUpdate has just set both buttons, so this only restates what it set; the two
            // repair buttons share a cell and exactly one is shown.
            advancedRepairButton.Visible = !repairButton.Visible;
        }

        /// <summary>
        /// updates the main screen for the type of repair to be performed
        /// </summary>
        private void modeUpdate()
        {
            // Both branches set the full group of visible buttons and the mode label, so toggling
            // keeps them consistent.
            if (advanced)
            {
                infoBrowser.DocumentText = css
                    + "<h1>RecordConnect Search and Force Delete Utility</h1>"
                    + "<p>This utility should only be used as a last resort if the RecordConnect repair utility did not work.</p>"
                    + "<p>It will search for all traces of the RecordConnect install and config files "
                    + "(only leaving the most recent RecordConnect settings behind) on the local machine for the current "
                    + "user and delete them permanently. It will then trigger a fresh install of RecordConnect.</p>"
                    + "<p>The Copy Install function will search for all traces of the RecordConnect install and config files "
                    + "on the local machine for the current user and copy them to the Brarono log file directory</p>";
                repairButton.Visible = false;
                advancedRepairButton.Visible = true;
                copyInstallButton.Visible = true;
                advancedModeButton.Text = "Repair Mode";
            }
            else
            {
                infoBrowser.DocumentText = css
                    + "<h1>Welcome to the RecordConnect repair utility.</h1>"
                    + "<p>This utility should be used if you need to install a patch to your currently installed "
                    + "RecordConnect, or if RecordConnect won't install or start.</p>"
                    + "<p>This utility will trigger a download of the latest version and refresh the install for "
                    + "RecordConnect.</p>"
                    + "<p>Your configuration and all your settings will be preserved. After selecting repair, the utility will"
                    + " perform three steps.</p>"
                    + "<ol><li>Backup your settings.</li>"
                    + "<li>Reset the RecordConnect installation.</li>"
                    + "<li>Trigger a fresh install.</li></ol>";
                repairButton.Visible = true;
                advancedRepairButton.Visible = false;
                copyInstallButton.Visible = false;
                advancedModeButton.Text = "Advanced Mode";
            }
        }

        /// <summary>
        /// Attempts to close the current instance of RecordConnect without rendering the helper unusable
        /// If it cannot shut down, it will fail and return the user to the helper
        /// </summary>
        private bool attemptClose()
        {
            // Shut down RecordConnect if possible
            try
            {
                // Only InvalidOperationException is caught; any other exception from the close
                // step goes up through the click handler.
                CloseOpen.StopRecordConnect();
                return true;
            }
            catch (InvalidOperationException)
            {
                Logger.Log("Unable to close RecordConnect.");
                MessageBox.Show("Please exit RecordConnect.");
                return false;
            }
        }

        /// <summary>
        /// Updates the forms to reflect the end of the repair process
        /// </summary>
        private void attemptEnd()
        {
            repairButton.Visible = false;
            advancedRepairButton.Visible = false;
            advancedModeButton.Visible = false;

            // If the shortcut still exists, we use it to reinstall
            // This will also trigger a rebuild of the install via the appref
            if(System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Programs) +
                "\\Brarono\\RecordConnect.appref-ms"))
            {
                infoBrowser.DocumentText = css
                    + "<h1>Repair setup successful</h1>"
                    + "<p>To complete the repair of RecordConnect, the most recent version will need to be downloaded and installed.</p>"
                    + "<p>Click the install button to begin.</p>"
                    + "<p>This will start the download process via the RecordConnect shortcut.</p>"

                    + "<p>This can be triggered manually at any time. Click the red x in the top right corner of this "
                    + "window to install at a later time.</p>";

                cancelButton.Text = "Install";
                // The handler is swapped instead of added so one click runs only the install
                // action and not closeForm twice; this relies on cancelButton_Click still being
                // attached.
                cancelButton.Click -= cancelButton_Click;
                cancelButton.Click += installButton_Click;
            }
            // Otherwise, we tell the end user where to go
            else if(Settings.DownloadLink != null)
            {
                infoBrowser.DocumentText = css
                    + "<h1>Repair setup successful</h1>"
                    + "<p>To complete the repair of RecordConnect, the most recent version will need to be downloaded and installed.</p>"
                    + "<p>As the RecordConnect shortcut cannot be found, the download will need to be completed "
                        + "directly via the download link.</p>"
                    + "<p>Click the download button to download the latest version of RecordConnect.</p>"
                    + "<p>This can be triggered manually at any time by going to <a href=\"" + Settings.DownloadLink + "\">"
                        + Settings.DownloadLink + "</a></p>"
                    + "<p>Click the red x in the top right corner of this window to install at a later time.</p>";

                cancelButton.Text = "Download";
                cancelButton.Click -= cancelButton_Click;
                cancelButton.Click += downloadButton_Click;
            }
            else
            {
                infoBrowser.DocumentText = css
                    + "<h1>Repair setup successful</h1>"
                    + "<p>To complete the repair of RecordConnect, the most recent version will need to be downloaded and installed.</p>"
                    + "<p>As the RecordConnect shortcut and installation URL cannot be found on this machine, this utility "
                        + "cannot automatically trigger this final step.</p>"
                    + "<p>To proceed, either follow the original install process, or contact your support or Brarono for assistance.</p>"
                    + "<p>Brarono support can be contacted by going to <a href=\"" + Settings.BRARONO_SUPPORT_LINK + "\" "
                        + "target = \"_blank\">" + Settings.BRARONO_SUPPORT_LINK + "</a></p>";
                // No handler swap here, so Exit keeps the original cancel handler and just closes
                // the form.
                cancelButton.Text = "Exit";
            }
        }

        /// <summary>
        /// Changes the display message of progress indicator to the passed string
        /// </summary>
        /// <param name="message">What the progress indicator needs to display</param>
        private void updateProgress(string message)
        {
            // The message is inserted without escaping, so callers pass plain text only.
            progressBrowser.DocumentText = progressCss + "<p>" + message + "</p>";
        }

        // event handler for mode button
        private void advancedMode_Click(object sender, EventArgs e)
        {
            advanced = !advanced;
            modeUpdate();
        }

        // event handler for advanced repair button
        private void advancedRepairButton_Click(object sender, EventArgs e)
        {
            Logger.Log("___STARTING THE ADVANCED REPAIR___");

            // Nothing is backed up or deleted unless the close succeeded, because files held by a
            // running process could fail partway.
            if(!attemptClose())
            {
                return;
            }

            updateProgress("Saving user settings");
            bool dumpOldFiles = true;
            // Settings are saved before folders and registry entries are deleted, because the
            // clean-up removes the originals.
            SaveRecordConnectSettings.Save(dumpOldFiles);

            updateProgress("Cleaning up directories");
            // Folders are cleaned before the registry; attemptEnd afterwards checks the shortcut
            // to decide how to reinstall.
            SearchRecordConnectFolders.FolderCleanUp();

            updateProgress("Cleaning up registry");
            RecordConnectRegistryOperations.RegistryCleanUp();
            updateProgress("Clean up complete");
            attemptEnd();

            Logger.Log("___ENDING THE ADVANCED REPAIR___");
        }

        // event handler for repair button
        private void repairButton_Click(object sender, EventArgs e)
        {
            Logger.Log("___STARTING THE STANDARD REPAIR___");

            if(!attemptClose())
            {
                return;
            }

            updateProgress("Saving user settings");
            bool dumpOldFiles = true;
            // Settings are backed up before the install is flagged for repair.
            SaveRecordConnectSettings.Save(dumpOldFiles);

            updateProgress("Restarting registry");
            RecordConnectRegistryOperations.FlagRepair();
            updateProgress("Backup completed");
            attemptEnd();

            Logger.Log("___ENDING THE STANDARD REPAIR___");
        }

        // event handler for copy button
        private void copyInstall_Click(object sender, EventArgs e)
        {
            Logger.Log("___STARTING AN INSTALL COPY___");

            if(!attemptClose())
            {
                return;
            }

            // we just want to copy the current state
            copyInstallButton.Enabled = false;
            updateProgress("Running copy");

            bool dumpOldFiles = false;
            // false so the existing files are copied without being dumped, which leaves the
            // install as it was.
            SaveRecordConnectSettings.Save(dumpOldFiles);
            RecordConnectRegistryOperations.SaveRegistryKey();
            SearchRecordConnectFolders.RunDiagnostics();

            updateProgress("Copy completed");
            Logger.Log("___ENDING INSTALL COPY___");
        }

        // event handler for install button relelvant to when RecordConnect is installed properly and a shortcut exists
        // However, the repair is not yet complete as the installation is still pulling from old locations
        private void installButton_Click(object sender, EventArgs e)
        {
            updateProgress("Restarting RecordConnect");
            // Launching through the shortcut starts the reinstall, so the form closes straight
            // after.
            CloseOpen.StartRecordConnect();
            closeForm();
        }

        // event handler for download button revelant when RecordConnect is so far gone we can't use the shortcut
        // However, the repair is not yet complete as the installation is still pulling from old locations
        private void downloadButton_Click(object sender, EventArgs e)
        {
            updateProgress("Downloading RecordConnect");
            // This throws ArgumentNullException if DownloadLink was cleared after attemptEnd chose
            // this branch, and then the form stays open.
            CloseOpen.DownloadRecordConnect();
            closeForm();
        }

        // event handler for cancel button
        private void cancelButton_Click(object sender, EventArgs e)
        {
            closeForm();
        }

        /// <summary>
        /// Close this form
        /// </summary>
        private void closeForm()
        {
            this.Close();
        }
    }
}

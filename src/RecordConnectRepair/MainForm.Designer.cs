namespace RecordConnectRepair
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel mainViewPanel;
        private System.Windows.Forms.TableLayoutPanel logoProgressPanel;
        private System.Windows.Forms.TableLayoutPanel buttonViewPanel;
        private System.Windows.Forms.WebBrowser infoBrowser;
        private System.Windows.Forms.Button repairButton;
        private System.Windows.Forms.Button advancedRepairButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button advancedModeButton;
        private System.Windows.Forms.Button copyInstallButton;
        private System.Windows.Forms.PictureBox logoImage;
        private System.Windows.Forms.WebBrowser progressBrowser;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.repairButton = new System.Windows.Forms.Button();
            this.advancedRepairButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.advancedModeButton = new System.Windows.Forms.Button();
            this.copyInstallButton = new System.Windows.Forms.Button();
            this.infoBrowser = new System.Windows.Forms.WebBrowser();
            this.mainViewPanel = new System.Windows.Forms.TableLayoutPanel();
            this.logoProgressPanel = new System.Windows.Forms.TableLayoutPanel();
            this.logoImage = new System.Windows.Forms.PictureBox();
            this.buttonViewPanel = new System.Windows.Forms.TableLayoutPanel();
            this.progressBrowser = new System.Windows.Forms.WebBrowser();
            this.mainViewPanel.SuspendLayout();
            this.logoProgressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoImage)).BeginInit();
            this.buttonViewPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // repairButton
            // 
            this.repairButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.repairButton.Location = new System.Drawing.Point(383, 3);
            this.repairButton.Name = "repairButton";
            this.repairButton.Size = new System.Drawing.Size(83, 23);
            this.repairButton.TabIndex = 0;
            this.repairButton.Text = "Repair";
            this.repairButton.UseVisualStyleBackColor = false;
            this.repairButton.BackColor = this.BackColor;
            this.repairButton.Click += new System.EventHandler(this.repairButton_Click);
            // 
            // advancedRepairButton
            // 
            this.advancedRepairButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedRepairButton.Location = new System.Drawing.Point(383, 3);
            this.advancedRepairButton.Name = "advancedRepairButton";
            this.advancedRepairButton.Size = new System.Drawing.Size(83, 23);
            this.advancedRepairButton.TabIndex = 0;
            this.advancedRepairButton.Text = "Force Delete";
            this.advancedRepairButton.UseVisualStyleBackColor = false;
            this.advancedRepairButton.BackColor = this.BackColor;
            this.advancedRepairButton.Click += new System.EventHandler(this.advancedRepairButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cancelButton.Location = new System.Drawing.Point(472, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(84, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.BackColor = this.BackColor;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // advancedModeButton
            // 
            this.advancedModeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedModeButton.Location = new System.Drawing.Point(472, 3);
            this.advancedModeButton.Name = "advancedModeButton";
            this.advancedModeButton.Size = new System.Drawing.Size(84, 23);
            this.advancedModeButton.TabIndex = 2;
            this.advancedModeButton.Text = "Advanced Mode";
            this.advancedModeButton.UseVisualStyleBackColor = false;
            this.advancedModeButton.BackColor = this.BackColor;
            this.advancedModeButton.Click += new System.EventHandler(this.advancedMode_Click);
            // 
            // copyInstallButton
            // 
            this.copyInstallButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.copyInstallButton.Location = new System.Drawing.Point(472, 3);
            this.copyInstallButton.Name = "copyInstallButton";
            this.copyInstallButton.Size = new System.Drawing.Size(84, 23);
            this.copyInstallButton.TabIndex = 2;
            this.copyInstallButton.Text = "Copy Install";
            this.copyInstallButton.UseVisualStyleBackColor = false;
            this.copyInstallButton.BackColor = this.BackColor;
            this.copyInstallButton.Click += new System.EventHandler(this.copyInstall_Click);
            this.copyInstallButton.Visible = false;
            // 
            // infoBrowser
            // 
            this.infoBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoBrowser.Location = new System.Drawing.Point(3, 43);
            this.infoBrowser.Name = "infoBrowser";
            this.infoBrowser.ScrollBarsEnabled = false;
            this.infoBrowser.Size = new System.Drawing.Size(559, 231);
            this.infoBrowser.TabIndex = 2;
            // 
            // mainViewPanel
            // 
            this.mainViewPanel.ColumnCount = 1;
            this.mainViewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainViewPanel.Controls.Add(this.logoProgressPanel, 0, 0);
            this.mainViewPanel.Controls.Add(this.infoBrowser, 0, 1);
            this.mainViewPanel.Controls.Add(this.buttonViewPanel, 0, 2);
            this.mainViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainViewPanel.Location = new System.Drawing.Point(0, 0);
            this.mainViewPanel.Name = "mainViewPanel";
            this.mainViewPanel.RowCount = 3;
            this.mainViewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 13F));
            this.mainViewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 76F));
            this.mainViewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11F));
            this.mainViewPanel.Size = new System.Drawing.Size(565, 312);
            this.mainViewPanel.TabIndex = 3;
            // 
            // logoProgressPanel
            // 
            this.logoProgressPanel.ColumnCount = 3;
            this.logoProgressPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.logoProgressPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.logoProgressPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.logoProgressPanel.Controls.Add(this.logoImage, 0, 0);
            this.logoProgressPanel.Controls.Add(this.progressBrowser, 2, 0);
            this.logoProgressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logoProgressPanel.BackColor = System.Drawing.Color.White;
            this.logoProgressPanel.Location = new System.Drawing.Point(3, 3);
            this.logoProgressPanel.Name = "logoProgressPanel";
            this.logoProgressPanel.RowCount = 1;
            this.logoProgressPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.logoProgressPanel.Size = new System.Drawing.Size(559, 34);
            this.logoProgressPanel.TabIndex = 0;
            // 
            // logoImage
            // 
            this.logoImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logoImage.Image = ((System.Drawing.Image)(resources.GetObject("logoImage.Image")));
            this.logoImage.Location = new System.Drawing.Point(3, 3);
            this.logoImage.Name = "logoImage";
            this.logoImage.Size = new System.Drawing.Size(133, 28);
            this.logoImage.TabIndex = 0;
            this.logoImage.TabStop = false;
            // 
            // buttonViewPanel
            // 
            this.buttonViewPanel.ColumnCount = 5;
            this.buttonViewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.buttonViewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
            this.buttonViewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.buttonViewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16F));
            this.buttonViewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16F));
            this.buttonViewPanel.Controls.Add(this.copyInstallButton, 0, 0);
            this.buttonViewPanel.Controls.Add(this.advancedModeButton, 2, 0);
            this.buttonViewPanel.Controls.Add(this.repairButton, 3, 0);
            this.buttonViewPanel.Controls.Add(this.advancedRepairButton, 3, 0);
            this.buttonViewPanel.Controls.Add(this.cancelButton, 4, 0);
            this.buttonViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonViewPanel.Location = new System.Drawing.Point(3, 280);
            this.buttonViewPanel.Name = "buttonViewPanel";
            this.buttonViewPanel.RowCount = 1;
            this.buttonViewPanel.BackColor = System.Drawing.Color.White;
            this.buttonViewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.buttonViewPanel.Size = new System.Drawing.Size(559, 29);
            this.buttonViewPanel.TabIndex = 0;
            // 
            // progressBrowser
            // 
            this.progressBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBrowser.Location = new System.Drawing.Point(142, 0);
            this.progressBrowser.Name = "progressBrowser";
            this.progressBrowser.ScrollBarsEnabled = false;
            this.progressBrowser.Size = new System.Drawing.Size(35, 13);
            this.progressBrowser.TabIndex = 1;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(565, 312);
            this.Controls.Add(this.mainViewPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "RecordConnect Repair";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.mainViewPanel.ResumeLayout(false);
            this.logoProgressPanel.ResumeLayout(false);
            this.logoProgressPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoImage)).EndInit();
            this.buttonViewPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

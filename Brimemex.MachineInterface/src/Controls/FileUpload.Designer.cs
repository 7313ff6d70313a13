namespace Brimemex.MachineInterface.Controls
{
    partial class FileUpload
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panContainer = new System.Windows.Forms.Panel();
            this.lblScanOverlay = new System.Windows.Forms.Label();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.panProgress = new System.Windows.Forms.Panel();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.lblProgress = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnViewFolder = new System.Windows.Forms.Button();
            this.btnProcessFolder = new System.Windows.Forms.Button();
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnFinalise = new System.Windows.Forms.Button();
            this.panFooter = new System.Windows.Forms.Panel();
            this.tmrGui = new System.Windows.Forms.Timer(this.components);
            this.panContainer.SuspendLayout();
            this.panFooter.SuspendLayout();
            this.SuspendLayout();
            //
            // panContainer
            //
            this.panContainer.Controls.Add(this.lblScanOverlay);
            this.panContainer.Controls.Add(this.tbLog);
            this.panContainer.Controls.Add(this.panProgress);
            this.panContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panContainer.Location = new System.Drawing.Point(0, 0);
            this.panContainer.Name = "panContainer";
            this.panContainer.Size = new System.Drawing.Size(854, 291);
            this.panContainer.TabIndex = 5;
            //
            // lblScanOverlay
            //
            this.lblScanOverlay.BackColor = System.Drawing.Color.White;
            this.lblScanOverlay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblScanOverlay.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lblScanOverlay.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblScanOverlay.Location = new System.Drawing.Point(0, 0);
            this.lblScanOverlay.Name = "lblScanOverlay";
            this.lblScanOverlay.Size = new System.Drawing.Size(854, 291);
            this.lblScanOverlay.TabIndex = 2;
            this.lblScanOverlay.Text = "Scanning the Incoming folder...";
            this.lblScanOverlay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblScanOverlay.Visible = false;
            //
            // tbLog
            //
            this.tbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLog.Location = new System.Drawing.Point(0, 0);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbLog.Size = new System.Drawing.Size(854, 265);
            this.tbLog.TabIndex = 0;
            //
            // panProgress
            //
            this.panProgress.Controls.Add(this.pbProgress);
            this.panProgress.Controls.Add(this.lblProgress);
            this.panProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panProgress.Location = new System.Drawing.Point(0, 265);
            this.panProgress.Name = "panProgress";
            this.panProgress.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.panProgress.Size = new System.Drawing.Size(854, 26);
            this.panProgress.TabIndex = 1;
            this.panProgress.Visible = false;
            //
            // pbProgress
            //
            this.pbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbProgress.Location = new System.Drawing.Point(4, 3);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(496, 20);
            this.pbProgress.TabIndex = 0;
            //
            // lblProgress
            //
            this.lblProgress.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblProgress.Location = new System.Drawing.Point(500, 3);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(350, 20);
            this.lblProgress.TabIndex = 1;
            this.lblProgress.Text = "";
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // btnBrowse
            //
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBrowse.Location = new System.Drawing.Point(5, 7);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(100, 30);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse File";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            //
            // btnViewFolder
            //
            this.btnViewFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnViewFolder.Location = new System.Drawing.Point(111, 7);
            this.btnViewFolder.Name = "btnViewFolder";
            this.btnViewFolder.Size = new System.Drawing.Size(90, 30);
            this.btnViewFolder.TabIndex = 7;
            this.btnViewFolder.Text = "View Folder";
            this.btnViewFolder.UseVisualStyleBackColor = true;
            this.btnViewFolder.Click += new System.EventHandler(this.btnViewFolder_Click);
            //
            // btnProcessFolder
            //
            this.btnProcessFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.btnProcessFolder.Location = new System.Drawing.Point(207, 7);
            this.btnProcessFolder.Name = "btnProcessFolder";
            this.btnProcessFolder.Size = new System.Drawing.Size(115, 30);
            this.btnProcessFolder.TabIndex = 2;
            this.btnProcessFolder.Text = "Process Folder";
            this.btnProcessFolder.UseVisualStyleBackColor = true;
            this.btnProcessFolder.Click += new System.EventHandler(this.btnProcessFolder_Click);
            //
            // cboMode
            //
            this.cboMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.FormattingEnabled = true;
            this.cboMode.Items.AddRange(new object[] {
            "Select",
            "Add",
            "Override",
            "Prevent Duplicates"});
            this.cboMode.Location = new System.Drawing.Point(328, 9);
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(160, 26);
            this.cboMode.TabIndex = 3;
            this.cboMode.SelectedIndexChanged += new System.EventHandler(this.cboMode_SelectedIndexChanged);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(494, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 30);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // btnFinalise
            //
            this.btnFinalise.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.btnFinalise.Enabled = false;
            this.btnFinalise.Location = new System.Drawing.Point(590, 7);
            this.btnFinalise.Name = "btnFinalise";
            this.btnFinalise.Size = new System.Drawing.Size(95, 30);
            this.btnFinalise.TabIndex = 5;
            this.btnFinalise.Text = "Finalise";
            this.btnFinalise.UseVisualStyleBackColor = true;
            this.btnFinalise.Click += new System.EventHandler(this.btnFinalise_Click);
            //
            // panFooter
            //
            this.panFooter.Controls.Add(this.btnFinalise);
            this.panFooter.Controls.Add(this.btnCancel);
            this.panFooter.Controls.Add(this.cboMode);
            this.panFooter.Controls.Add(this.btnProcessFolder);
            this.panFooter.Controls.Add(this.btnViewFolder);
            this.panFooter.Controls.Add(this.btnBrowse);
            this.panFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panFooter.Location = new System.Drawing.Point(0, 291);
            this.panFooter.Name = "panFooter";
            this.panFooter.Size = new System.Drawing.Size(854, 44);
            this.panFooter.TabIndex = 4;
            //
            // tmrGui
            //
            this.tmrGui.Interval = 400;
            this.tmrGui.Tick += new System.EventHandler(this.tmrGui_Tick);
            //
            // FileUpload
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panContainer);
            this.Controls.Add(this.panFooter);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FileUpload";
            this.Size = new System.Drawing.Size(854, 335);
            this.Load += new System.EventHandler(this.FileUpload_Load);
            this.panContainer.ResumeLayout(false);
            this.panContainer.PerformLayout();
            this.panFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panContainer;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnViewFolder;
        private System.Windows.Forms.Button btnProcessFolder;
        private System.Windows.Forms.ComboBox cboMode;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnFinalise;
        private System.Windows.Forms.Panel panFooter;
        private System.Windows.Forms.Timer tmrGui;
        private System.Windows.Forms.TextBox tbLog;
        private System.Windows.Forms.Panel panProgress;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Label lblScanOverlay;
    }
}

namespace Brimemex.Authentication
{
    partial class AuthenticationForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.panFooter = new System.Windows.Forms.Panel();
            this.ibWindowsHello = new FontAwesomeIcons.IconButton();
            this.lblLogin = new System.Windows.Forms.Label();
            this.panHeader = new System.Windows.Forms.Panel();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this.tmrMain = new System.Windows.Forms.Timer(this.components);
            this.panUserName = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.moreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.fieldworkApplicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.systemStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aPIPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeLogToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.vPNToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.versionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panProgressBarContainer = new System.Windows.Forms.Panel();
            this.panProgressBar = new System.Windows.Forms.Panel();
            this.ibShowPassword = new FontAwesomeIcons.IconButton();
            this.cmbUserNames = new System.Windows.Forms.ComboBox();
            this.tbChangeLog = new System.Windows.Forms.TextBox();
            this.panChangeLog = new System.Windows.Forms.Panel();
            this.panFooter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ibWindowsHello)).BeginInit();
            this.panHeader.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panProgressBarContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ibShowPassword)).BeginInit();
            this.panChangeLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(25, 28, 33);
            this.label1.Location = new System.Drawing.Point(6, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "User Name:";
            // 
            // tbPassword
            // 
            this.tbPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPassword.BackColor = System.Drawing.Color.White;
            this.tbPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbPassword.ForeColor = System.Drawing.Color.FromArgb(25, 28, 33);
            this.tbPassword.Location = new System.Drawing.Point(100, 116);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(250, 15);
            this.tbPassword.TabIndex = 1;
            this.tbPassword.UseSystemPasswordChar = true;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            this.tbPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbPassword_KeyUp);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(25, 28, 33);
            this.label2.Location = new System.Drawing.Point(6, 115);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Password:";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.ForeColor = System.Drawing.Color.DarkGray;
            this.lblMessage.Location = new System.Drawing.Point(3, 4);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(332, 51);
            this.lblMessage.TabIndex = 6;
            this.lblMessage.Text = "...";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // panFooter
            // 
            this.panFooter.BackColor = System.Drawing.Color.White;
            this.panFooter.Controls.Add(this.ibWindowsHello);
            this.panFooter.Controls.Add(this.lblLogin);
            this.panFooter.Controls.Add(this.lblMessage);
            this.panFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panFooter.Location = new System.Drawing.Point(0, 142);
            this.panFooter.Name = "panFooter";
            this.panFooter.Size = new System.Drawing.Size(391, 61);
            this.panFooter.TabIndex = 8;
            this.panFooter.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // ibWindowsHello
            // 
            this.ibWindowsHello.ActiveColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibWindowsHello.BackColor = System.Drawing.Color.Transparent;
            this.ibWindowsHello.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibWindowsHello.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibWindowsHello.IconType = FontAwesomeIcons.IconType.Fingerprint;
            this.ibWindowsHello.IconWeight = default(FontAwesomeIcons.IconWeight);
            this.ibWindowsHello.InActiveColor = System.Drawing.Color.DimGray;
            this.ibWindowsHello.Location = new System.Drawing.Point(168, 12);
            this.ibWindowsHello.Name = "ibWindowsHello";
            this.ibWindowsHello.Size = new System.Drawing.Size(40, 40);
            this.ibWindowsHello.TabIndex = 25;
            this.ibWindowsHello.TabStop = false;
            this.ibWindowsHello.ToolTipText = "Sign in with Windows Hello";
            this.ibWindowsHello.Visible = false;
            this.ibWindowsHello.Click += new System.EventHandler(this.ibWindowsHello_Click);
            // 
            // lblLogin
            // 
            this.lblLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLogin.AutoSize = true;
            this.lblLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLogin.ForeColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.lblLogin.Location = new System.Drawing.Point(341, 40);
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Size = new System.Drawing.Size(40, 16);
            this.lblLogin.TabIndex = 19;
            this.lblLogin.Text = "Login";
            this.lblLogin.Click += new System.EventHandler(this.lblLogin_Click);
            // 
            // panHeader
            // 
            this.panHeader.BackColor = System.Drawing.Color.FromArgb(25, 28, 33);
            this.panHeader.Controls.Add(this.lblDate);
            this.panHeader.Controls.Add(this.lblHeading);
            this.panHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panHeader.Location = new System.Drawing.Point(0, 0);
            this.panHeader.Name = "panHeader";
            this.panHeader.Size = new System.Drawing.Size(391, 27);
            this.panHeader.TabIndex = 9;
            // 
            // lblDate
            // 
            this.lblDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDate.ForeColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this.lblDate.Location = new System.Drawing.Point(244, 5);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(141, 16);
            this.lblDate.TabIndex = 11;
            this.lblDate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this.lblHeading.Location = new System.Drawing.Point(7, 5);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(122, 16);
            this.lblHeading.TabIndex = 10;
            this.lblHeading.Text = "User Authentication";
            // 
            // tmrMain
            // 
            this.tmrMain.Enabled = true;
            this.tmrMain.Interval = 1000;
            this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
            // 
            // panUserName
            // 
            this.panUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panUserName.BackColor = System.Drawing.Color.DarkGray;
            this.panUserName.ForeColor = System.Drawing.Color.DarkGray;
            this.panUserName.Location = new System.Drawing.Point(100, 99);
            this.panUserName.Name = "panUserName";
            this.panUserName.Size = new System.Drawing.Size(250, 1);
            this.panUserName.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.DarkGray;
            this.panel1.ForeColor = System.Drawing.Color.DarkGray;
            this.panel1.Location = new System.Drawing.Point(100, 135);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(250, 1);
            this.panel1.TabIndex = 14;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moreToolStripMenuItem,
            this.changeLogToolStripMenuItem1,
            this.vPNToolStripMenuItem,
            this.versionToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 27);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(391, 25);
            this.menuStrip1.TabIndex = 16;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // moreToolStripMenuItem
            // 
            this.moreToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem4,
            this.fieldworkApplicationToolStripMenuItem,
            this.toolStripMenuItem2,
            this.systemStatusToolStripMenuItem,
            this.aPIPathToolStripMenuItem,
            this.toolStripMenuItem1,
            this.cancelToolStripMenuItem});
            this.moreToolStripMenuItem.Name = "moreToolStripMenuItem";
            this.moreToolStripMenuItem.Size = new System.Drawing.Size(53, 21);
            this.moreToolStripMenuItem.Text = "&Menu";
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(197, 6);
            // 
            // fieldworkApplicationToolStripMenuItem
            // 
            this.fieldworkApplicationToolStripMenuItem.Name = "fieldworkApplicationToolStripMenuItem";
            this.fieldworkApplicationToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.fieldworkApplicationToolStripMenuItem.Text = "&Fieldwork Application";
            this.fieldworkApplicationToolStripMenuItem.Click += new System.EventHandler(this.fieldworkApplicationToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(197, 6);
            // 
            // systemStatusToolStripMenuItem
            // 
            this.systemStatusToolStripMenuItem.Name = "systemStatusToolStripMenuItem";
            this.systemStatusToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.systemStatusToolStripMenuItem.Text = "&System Status";
            this.systemStatusToolStripMenuItem.Click += new System.EventHandler(this.systemStatusToolStripMenuItem_Click);
            // 
            // aPIPathToolStripMenuItem
            // 
            this.aPIPathToolStripMenuItem.Name = "aPIPathToolStripMenuItem";
            this.aPIPathToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.aPIPathToolStripMenuItem.Text = "API Path";
            this.aPIPathToolStripMenuItem.Click += new System.EventHandler(this.aPIPathToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(197, 6);
            // 
            // cancelToolStripMenuItem
            // 
            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            this.cancelToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.cancelToolStripMenuItem.Text = "&Cancel";
            this.cancelToolStripMenuItem.Click += new System.EventHandler(this.cancelToolStripMenuItem_Click);
            // 
            // changeLogToolStripMenuItem1
            // 
            this.changeLogToolStripMenuItem1.Name = "changeLogToolStripMenuItem1";
            this.changeLogToolStripMenuItem1.Size = new System.Drawing.Size(90, 21);
            this.changeLogToolStripMenuItem1.Text = "&Change Log";
            this.changeLogToolStripMenuItem1.Click += new System.EventHandler(this.changeLogToolStripMenuItem1_Click);
            // 
            // vPNToolStripMenuItem
            // 
            this.vPNToolStripMenuItem.Checked = true;
            this.vPNToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.vPNToolStripMenuItem.Name = "vPNToolStripMenuItem";
            this.vPNToolStripMenuItem.Size = new System.Drawing.Size(45, 21);
            this.vPNToolStripMenuItem.Text = "VPN";
            this.vPNToolStripMenuItem.Click += new System.EventHandler(this.vPNToolStripMenuItem_Click);
            // 
            // versionToolStripMenuItem
            // 
            this.versionToolStripMenuItem.Name = "versionToolStripMenuItem";
            this.versionToolStripMenuItem.Size = new System.Drawing.Size(63, 21);
            this.versionToolStripMenuItem.Text = "Version";
            this.versionToolStripMenuItem.Visible = false;
            // 
            // panProgressBarContainer
            // 
            this.panProgressBarContainer.Controls.Add(this.panProgressBar);
            this.panProgressBarContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panProgressBarContainer.Location = new System.Drawing.Point(0, 203);
            this.panProgressBarContainer.Name = "panProgressBarContainer";
            this.panProgressBarContainer.Size = new System.Drawing.Size(391, 15);
            this.panProgressBarContainer.TabIndex = 18;
            // 
            // panProgressBar
            // 
            this.panProgressBar.BackColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.panProgressBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.panProgressBar.Location = new System.Drawing.Point(0, 0);
            this.panProgressBar.Name = "panProgressBar";
            this.panProgressBar.Size = new System.Drawing.Size(1, 15);
            this.panProgressBar.TabIndex = 0;
            // 
            // ibShowPassword
            // 
            this.ibShowPassword.ActiveColor = System.Drawing.Color.Black;
            this.ibShowPassword.BackColor = System.Drawing.Color.Transparent;
            this.ibShowPassword.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibShowPassword.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibShowPassword.IconType = FontAwesomeIcons.IconType.Eye;
            this.ibShowPassword.IconWeight = default(FontAwesomeIcons.IconWeight);
            this.ibShowPassword.InActiveColor = System.Drawing.Color.DimGray;
            this.ibShowPassword.Location = new System.Drawing.Point(355, 108);
            this.ibShowPassword.Name = "ibShowPassword";
            this.ibShowPassword.Size = new System.Drawing.Size(32, 32);
            this.ibShowPassword.TabIndex = 19;
            this.ibShowPassword.TabStop = false;
            this.ibShowPassword.ToolTipText = null;
            this.ibShowPassword.Visible = false;
            this.ibShowPassword.Click += new System.EventHandler(this.ibShowPassword_Click);
            this.ibShowPassword.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ibShowPassword_MouseDown);
            this.ibShowPassword.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ibShowPassword_MouseUp);
            // 
            // cmbUserNames
            // 
            this.cmbUserNames.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbUserNames.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbUserNames.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbUserNames.FormattingEnabled = true;
            this.cmbUserNames.Location = new System.Drawing.Point(98, 76);
            this.cmbUserNames.Name = "cmbUserNames";
            this.cmbUserNames.Size = new System.Drawing.Size(252, 24);
            this.cmbUserNames.TabIndex = 0;
            this.cmbUserNames.SelectedIndexChanged += new System.EventHandler(this.cmbUserNames_SelectedIndexChanged);
            this.cmbUserNames.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cmbUserNames_KeyUp);
            // 
            // tbChangeLog
            // 
            this.tbChangeLog.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.tbChangeLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbChangeLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbChangeLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbChangeLog.ForeColor = System.Drawing.Color.DimGray;
            this.tbChangeLog.Location = new System.Drawing.Point(5, 5);
            this.tbChangeLog.Multiline = true;
            this.tbChangeLog.Name = "tbChangeLog";
            this.tbChangeLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbChangeLog.Size = new System.Drawing.Size(366, 0);
            this.tbChangeLog.TabIndex = 21;
            this.tbChangeLog.TabStop = false;
            this.tbChangeLog.Text = "core\\resources\\changelog.txt";
            this.tbChangeLog.Visible = false;
            // 
            // panChangeLog
            // 
            this.panChangeLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panChangeLog.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.panChangeLog.Controls.Add(this.tbChangeLog);
            this.panChangeLog.Location = new System.Drawing.Point(6, 175);
            this.panChangeLog.Margin = new System.Windows.Forms.Padding(10);
            this.panChangeLog.Name = "panChangeLog";
            this.panChangeLog.Padding = new System.Windows.Forms.Padding(5);
            this.panChangeLog.Size = new System.Drawing.Size(376, 0);
            this.panChangeLog.TabIndex = 22;
            // 
            // AuthenticationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(391, 218);
            this.Controls.Add(this.panChangeLog);
            this.Controls.Add(this.ibShowPassword);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panUserName);
            this.Controls.Add(this.panFooter);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panHeader);
            this.Controls.Add(this.panProgressBarContainer);
            this.Controls.Add(this.cmbUserNames);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AuthenticationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "User Authentication";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.AuthenticationForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AuthenticationForm_KeyDown);
            this.panFooter.ResumeLayout(false);
            this.panFooter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ibWindowsHello)).EndInit();
            this.panHeader.ResumeLayout(false);
            this.panHeader.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panProgressBarContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ibShowPassword)).EndInit();
            this.panChangeLog.ResumeLayout(false);
            this.panChangeLog.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Panel panFooter;
        private System.Windows.Forms.Panel panHeader;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.Panel panUserName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem moreToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cancelToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.Panel panProgressBarContainer;
        private System.Windows.Forms.Label lblLogin;
        private System.Windows.Forms.Panel panProgressBar;
        private FontAwesomeIcons.IconButton ibShowPassword;
        private FontAwesomeIcons.IconButton ibWindowsHello;
        private System.Windows.Forms.ToolStripMenuItem fieldworkApplicationToolStripMenuItem;
        private System.Windows.Forms.ComboBox cmbUserNames;
        private System.Windows.Forms.ToolStripMenuItem aPIPathToolStripMenuItem;
        private System.Windows.Forms.TextBox tbChangeLog;
        private System.Windows.Forms.Panel panChangeLog;
        private System.Windows.Forms.ToolStripMenuItem systemStatusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeLogToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem versionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vPNToolStripMenuItem;
    }
}

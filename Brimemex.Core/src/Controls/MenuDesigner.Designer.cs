using System.ComponentModel;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    partial class MenuDesigner
    {
        // ---- Designer fields ----
        private IContainer components = null;
        private SplitContainer scMain;

        // Tree pane
        private TreeView tvMenu;
        private Panel panTreeTools;
        private Button btnRefreshDesktop;
        private ContextMenuStrip cmsTab;
        private ToolStripMenuItem miAddTopLevel;
        private ToolStripMenuItem miAddChild;
        private ToolStripMenuItem miRename;
        private ToolStripMenuItem miDelete;

        // Tab details panel
        private Panel panDetails;
        private Label lblPageName, lblIcon, lblClass, lblAssembly, lblType, lblParameter, lblUrl, lblKeyWords;
        private TextBox txtPageName, txtIcon, txtClass, txtAssembly, txtParameter, txtUrl, txtKeyWords;
        private Button btnSave;

        // Status panel (badges drawn in the tree reflect these)
        private GroupBox grpStatus;
        private CheckBox chkHidden, chkDisabled, chkAdminOnly;
        private Label lblRedirect;
        private TextBox txtRedirect;
        private ComboBox cboType;

        // Permissions panel
        private GroupBox grpPermissions;
        private Label lblRoles;
        private TextBox txtRoleSearch;
        private CheckedListBox clbRoles;
        private Label lblUserSearch;
        private TextBox txtUserSearch;
        private Button btnFindUser;
        private ListBox lstUserResults;
        private Button btnAddUser;
        private Label lblGranted;
        private ListBox lstGrantedUsers;
        private Button btnRemoveUser;
        private Button btnSavePermissions;
        private Button btnCopyToSubmenus;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            // ===== Root split =====
            this.scMain = new System.Windows.Forms.SplitContainer();
            this.scMain.Name = "scMain"; this.scMain.TabIndex = 0;
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.Location = new System.Drawing.Point(0, 0);
            this.scMain.Panel2.AutoScroll = true;
            this.scMain.Size = new System.Drawing.Size(1100, 680);
            this.scMain.SplitterDistance = 320;
            this.Controls.Add(this.scMain);

            // ===== Tree pane (Panel1) =====
            this.tvMenu = new System.Windows.Forms.TreeView();
            this.tvMenu.Name = "tvMenu"; this.tvMenu.TabIndex = 0;
            this.tvMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvMenu.HideSelection = false;
            this.tvMenu.LabelEdit = true;
            this.tvMenu.AllowDrop = true;
            this.tvMenu.ItemHeight = 22;
            this.tvMenu.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvMenu_AfterLabelEdit);
            this.tvMenu.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvMenu_ItemDrag);
            this.tvMenu.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvMenu_AfterSelect);
            this.tvMenu.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvMenu_NodeMouseClick);
            this.tvMenu.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvMenu_DragDrop);
            this.tvMenu.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvMenu_DragEnter);
            this.tvMenu.DragOver += new System.Windows.Forms.DragEventHandler(this.tvMenu_DragOver);
            this.tvMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvMenu_MouseDown);
            this.scMain.Panel1.Controls.Add(this.tvMenu);

            this.panTreeTools = new System.Windows.Forms.Panel();
            this.panTreeTools.Name = "panTreeTools"; this.panTreeTools.TabIndex = 1;
            this.panTreeTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTreeTools.Height = 36;
            this.btnRefreshDesktop = new System.Windows.Forms.Button();
            this.btnRefreshDesktop.Name = "btnRefreshDesktop"; this.btnRefreshDesktop.TabIndex = 0;
            this.btnRefreshDesktop.Location = new System.Drawing.Point(4, 5);
            this.btnRefreshDesktop.Size = new System.Drawing.Size(160, 26);
            this.btnRefreshDesktop.Text = "Refresh Desktop Menu";
            this.btnRefreshDesktop.UseVisualStyleBackColor = true;
            this.btnRefreshDesktop.Click += new System.EventHandler(this.btnRefreshDesktop_Click);
            this.panTreeTools.Controls.Add(this.btnRefreshDesktop);
            this.scMain.Panel1.Controls.Add(this.panTreeTools);

            // ===== Right-click menu =====
            this.cmsTab = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miAddTopLevel = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddChild = new System.Windows.Forms.ToolStripMenuItem();
            this.miRename = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsTab.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.miAddTopLevel, this.miAddChild, this.miRename, this.miDelete });
            this.cmsTab.Opening += new System.ComponentModel.CancelEventHandler(this.cmsTab_Opening);
            this.miAddTopLevel.Name = "miAddTopLevel"; this.miAddTopLevel.Text = "Add Top-Level Page";
            this.miAddTopLevel.Click += new System.EventHandler(this.miAddTopLevel_Click);
            this.miAddChild.Name = "miAddChild"; this.miAddChild.Text = "Add Child Page";
            this.miAddChild.Click += new System.EventHandler(this.miAddChild_Click);
            this.miRename.Name = "miRename"; this.miRename.Text = "Rename";
            this.miRename.Click += new System.EventHandler(this.miRename_Click);
            this.miDelete.Name = "miDelete"; this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            this.miAddTopLevel.Size = new System.Drawing.Size(183, 22);
            this.miAddChild.Size = new System.Drawing.Size(183, 22);
            this.miRename.Size = new System.Drawing.Size(183, 22);
            this.miDelete.Size = new System.Drawing.Size(183, 22);
            this.cmsTab.Name = "cmsTab";
            this.cmsTab.Size = new System.Drawing.Size(184, 92);
            this.tvMenu.ContextMenuStrip = this.cmsTab;

            // ===== Details panel (Panel2, top) =====
            this.panDetails = new System.Windows.Forms.Panel();
            this.panDetails.Name = "panDetails"; this.panDetails.TabIndex = 0;
            this.panDetails.Dock = System.Windows.Forms.DockStyle.Top;
            this.panDetails.Height = 392;

            const int labelX = 8, inputX = 110, rowH = 32;
            int y = 12;

            this.lblPageName = new System.Windows.Forms.Label();
            this.lblPageName.Name = "lblPageName"; this.lblPageName.TabIndex = 0;
            this.lblPageName.Text = "Page Name:"; this.lblPageName.Location = new System.Drawing.Point(labelX, y + 3); this.lblPageName.AutoSize = true;
            this.txtPageName = new System.Windows.Forms.TextBox();
            this.txtPageName.Name = "txtPageName"; this.txtPageName.TabIndex = 1;
            this.txtPageName.Location = new System.Drawing.Point(inputX, y); this.txtPageName.Size = new System.Drawing.Size(400, 20);
            this.panDetails.Controls.Add(this.lblPageName); this.panDetails.Controls.Add(this.txtPageName);
            y += rowH;

            this.lblIcon = new System.Windows.Forms.Label();
            this.lblIcon.Name = "lblIcon"; this.lblIcon.TabIndex = 2;
            this.lblIcon.Text = "Icon:"; this.lblIcon.Location = new System.Drawing.Point(labelX, y + 3); this.lblIcon.AutoSize = true;
            this.txtIcon = new System.Windows.Forms.TextBox();
            this.txtIcon.Name = "txtIcon"; this.txtIcon.TabIndex = 3;
            this.txtIcon.Location = new System.Drawing.Point(inputX, y); this.txtIcon.Size = new System.Drawing.Size(400, 20);
            this.panDetails.Controls.Add(this.lblIcon); this.panDetails.Controls.Add(this.txtIcon);
            y += rowH;

            this.lblClass = new System.Windows.Forms.Label();
            this.lblClass.Name = "lblClass"; this.lblClass.TabIndex = 4;
            this.lblClass.Text = "Class:"; this.lblClass.Location = new System.Drawing.Point(labelX, y + 3); this.lblClass.AutoSize = true;
            this.txtClass = new System.Windows.Forms.TextBox();
            this.txtClass.Name = "txtClass"; this.txtClass.TabIndex = 5;
            this.txtClass.Location = new System.Drawing.Point(inputX, y); this.txtClass.Size = new System.Drawing.Size(400, 20);
            this.panDetails.Controls.Add(this.lblClass); this.panDetails.Controls.Add(this.txtClass);
            y += rowH;

            this.lblAssembly = new System.Windows.Forms.Label();
            this.lblAssembly.Name = "lblAssembly"; this.lblAssembly.TabIndex = 6;
            this.lblAssembly.Text = "Assembly:"; this.lblAssembly.Location = new System.Drawing.Point(labelX, y + 3); this.lblAssembly.AutoSize = true;
            this.txtAssembly = new System.Windows.Forms.TextBox();
            this.txtAssembly.Name = "txtAssembly"; this.txtAssembly.TabIndex = 7;
            this.txtAssembly.Location = new System.Drawing.Point(inputX, y); this.txtAssembly.Size = new System.Drawing.Size(400, 20);
            this.panDetails.Controls.Add(this.lblAssembly); this.panDetails.Controls.Add(this.txtAssembly);
            y += rowH;

            this.lblType = new System.Windows.Forms.Label();
            this.lblType.Name = "lblType"; this.lblType.TabIndex = 8;
            this.lblType.Text = "Type:"; this.lblType.Location = new System.Drawing.Point(labelX, y + 3); this.lblType.AutoSize = true;
            this.cboType = new System.Windows.Forms.ComboBox();
            this.cboType.Name = "cboType"; this.cboType.TabIndex = 9; this.cboType.FormattingEnabled = true;
            this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboType.Location = new System.Drawing.Point(inputX, y); this.cboType.Size = new System.Drawing.Size(150, 21);
            this.panDetails.Controls.Add(this.lblType); this.panDetails.Controls.Add(this.cboType);
            y += rowH;

            this.lblParameter = new System.Windows.Forms.Label();
            this.lblParameter.Name = "lblParameter"; this.lblParameter.TabIndex = 10;
            this.lblParameter.Text = "Parameter:"; this.lblParameter.Location = new System.Drawing.Point(labelX, y + 3); this.lblParameter.AutoSize = true;
            this.txtParameter = new System.Windows.Forms.TextBox();
            this.txtParameter.Name = "txtParameter"; this.txtParameter.TabIndex = 11;
            this.txtParameter.Location = new System.Drawing.Point(inputX, y); this.txtParameter.Size = new System.Drawing.Size(400, 20);
            this.panDetails.Controls.Add(this.lblParameter); this.panDetails.Controls.Add(this.txtParameter);
            y += rowH;

            this.lblUrl = new System.Windows.Forms.Label();
            this.lblUrl.Name = "lblUrl"; this.lblUrl.TabIndex = 12;
            this.lblUrl.Text = "URL:"; this.lblUrl.Location = new System.Drawing.Point(labelX, y + 3); this.lblUrl.AutoSize = true;
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.txtUrl.Name = "txtUrl"; this.txtUrl.TabIndex = 13;
            this.txtUrl.Location = new System.Drawing.Point(inputX, y); this.txtUrl.Size = new System.Drawing.Size(400, 20);
            this.panDetails.Controls.Add(this.lblUrl); this.panDetails.Controls.Add(this.txtUrl);
            y += rowH;

            // Structured fields regenerate the raw KeyWords line format, so they sync into the
            // KeyWords box on every edit (guarded against re-parsing those edits back).
            foreach (var tb in new[] { this.txtIcon, this.txtClass, this.txtAssembly, this.txtParameter, this.txtUrl })
                tb.TextChanged += new System.EventHandler(this.StructuredField_Changed);
            this.cboType.TextChanged += new System.EventHandler(this.StructuredField_Changed);

            this.lblKeyWords = new System.Windows.Forms.Label();
            this.lblKeyWords.Name = "lblKeyWords"; this.lblKeyWords.TabIndex = 14;
            this.lblKeyWords.Text = "KeyWords (raw, advanced edit):"; this.lblKeyWords.Location = new System.Drawing.Point(labelX, y + 3); this.lblKeyWords.AutoSize = true;
            y += 20;
            this.txtKeyWords = new System.Windows.Forms.TextBox();
            this.txtKeyWords.Name = "txtKeyWords"; this.txtKeyWords.TabIndex = 15;
            this.txtKeyWords.Multiline = true;
            this.txtKeyWords.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKeyWords.Location = new System.Drawing.Point(11, y); this.txtKeyWords.Size = new System.Drawing.Size(499, 90);
            this.txtKeyWords.TextChanged += new System.EventHandler(this.txtKeyWords_TextChanged);
            this.panDetails.Controls.Add(this.lblKeyWords); this.panDetails.Controls.Add(this.txtKeyWords);
            y += 90 + 8;

            this.btnSave = new System.Windows.Forms.Button();
            this.btnSave.Name = "btnSave"; this.btnSave.TabIndex = 16; this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Text = "Save"; this.btnSave.Location = new System.Drawing.Point(435, y); this.btnSave.Size = new System.Drawing.Size(75, 28);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.panDetails.Controls.Add(this.btnSave);

            // ===== Status panel =====
            this.grpStatus = new System.Windows.Forms.GroupBox();
            this.grpStatus.Name = "grpStatus"; this.grpStatus.TabIndex = 1; this.grpStatus.TabStop = false;
            this.grpStatus.Text = "Status";
            this.grpStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpStatus.Height = 124;

            this.chkHidden = new System.Windows.Forms.CheckBox();
            this.chkHidden.Name = "chkHidden"; this.chkHidden.TabIndex = 0; this.chkHidden.UseVisualStyleBackColor = true;
            this.chkHidden.Text = "Page is hidden in menu"; this.chkHidden.Location = new System.Drawing.Point(11, 24); this.chkHidden.AutoSize = true;
            this.chkDisabled = new System.Windows.Forms.CheckBox();
            this.chkDisabled.Name = "chkDisabled"; this.chkDisabled.TabIndex = 1; this.chkDisabled.UseVisualStyleBackColor = true;
            this.chkDisabled.Text = "Page is disabled"; this.chkDisabled.Location = new System.Drawing.Point(11, 48); this.chkDisabled.AutoSize = true;
            this.chkAdminOnly = new System.Windows.Forms.CheckBox();
            this.chkAdminOnly.Name = "chkAdminOnly"; this.chkAdminOnly.TabIndex = 2; this.chkAdminOnly.UseVisualStyleBackColor = true;
            this.chkAdminOnly.Text = "Visible to administrators only (set via Permissions)";
            this.chkAdminOnly.AutoCheck = false;
            this.chkAdminOnly.Location = new System.Drawing.Point(11, 72); this.chkAdminOnly.AutoSize = true;
            this.lblRedirect = new System.Windows.Forms.Label();
            this.lblRedirect.Name = "lblRedirect"; this.lblRedirect.TabIndex = 3;
            this.lblRedirect.Text = "Page redirection URL:"; this.lblRedirect.Location = new System.Drawing.Point(8, 99); this.lblRedirect.AutoSize = true;
            this.txtRedirect = new System.Windows.Forms.TextBox();
            this.txtRedirect.Name = "txtRedirect"; this.txtRedirect.TabIndex = 4;
            this.txtRedirect.Location = new System.Drawing.Point(150, 96); this.txtRedirect.Size = new System.Drawing.Size(360, 20);
            this.grpStatus.Controls.Add(this.chkHidden); this.grpStatus.Controls.Add(this.chkDisabled);
            this.grpStatus.Controls.Add(this.chkAdminOnly);
            this.grpStatus.Controls.Add(this.lblRedirect); this.grpStatus.Controls.Add(this.txtRedirect);

            // ===== Permissions group (Panel2) =====
            this.grpPermissions = new System.Windows.Forms.GroupBox();
            this.grpPermissions.Name = "grpPermissions"; this.grpPermissions.TabIndex = 1; this.grpPermissions.TabStop = false;
            this.grpPermissions.Text = "View Permissions";
            this.grpPermissions.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpPermissions.Height = 300;

            // Roles column
            this.lblRoles = new System.Windows.Forms.Label();
            this.lblRoles.Name = "lblRoles"; this.lblRoles.TabIndex = 0;
            this.lblRoles.Text = "Roles:"; this.lblRoles.Location = new System.Drawing.Point(8, 22); this.lblRoles.AutoSize = true;
            this.txtRoleSearch = new System.Windows.Forms.TextBox();
            this.txtRoleSearch.Name = "txtRoleSearch"; this.txtRoleSearch.TabIndex = 1;
            this.txtRoleSearch.Location = new System.Drawing.Point(11, 40); this.txtRoleSearch.Size = new System.Drawing.Size(250, 20);
            this.txtRoleSearch.TextChanged += new System.EventHandler(this.txtRoleSearch_TextChanged);
            this.clbRoles = new System.Windows.Forms.CheckedListBox();
            this.clbRoles.Name = "clbRoles"; this.clbRoles.TabIndex = 2; this.clbRoles.FormattingEnabled = true;
            this.clbRoles.Location = new System.Drawing.Point(11, 66); this.clbRoles.Size = new System.Drawing.Size(250, 184);
            this.clbRoles.CheckOnClick = true; this.clbRoles.IntegralHeight = false;
            this.clbRoles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbRoles_ItemCheck);
            this.grpPermissions.Controls.Add(this.lblRoles);
            this.grpPermissions.Controls.Add(this.txtRoleSearch);
            this.grpPermissions.Controls.Add(this.clbRoles);

            // User search column
            this.lblUserSearch = new System.Windows.Forms.Label();
            this.lblUserSearch.Name = "lblUserSearch"; this.lblUserSearch.TabIndex = 2;
            this.lblUserSearch.Text = "Find user:"; this.lblUserSearch.Location = new System.Drawing.Point(280, 22); this.lblUserSearch.AutoSize = true;
            this.txtUserSearch = new System.Windows.Forms.TextBox();
            this.txtUserSearch.Name = "txtUserSearch"; this.txtUserSearch.TabIndex = 3;
            this.txtUserSearch.Location = new System.Drawing.Point(283, 40); this.txtUserSearch.Size = new System.Drawing.Size(170, 20);
            this.btnFindUser = new System.Windows.Forms.Button();
            this.btnFindUser.Name = "btnFindUser"; this.btnFindUser.TabIndex = 4; this.btnFindUser.UseVisualStyleBackColor = true;
            this.btnFindUser.Text = "Find"; this.btnFindUser.Location = new System.Drawing.Point(459, 38); this.btnFindUser.Size = new System.Drawing.Size(60, 23);
            this.btnFindUser.Click += new System.EventHandler(this.btnFindUser_Click);
            this.lstUserResults = new System.Windows.Forms.ListBox();
            this.lstUserResults.Name = "lstUserResults"; this.lstUserResults.TabIndex = 5; this.lstUserResults.FormattingEnabled = true;
            this.lstUserResults.Location = new System.Drawing.Point(283, 66); this.lstUserResults.Size = new System.Drawing.Size(236, 150);
            this.lstUserResults.IntegralHeight = false;
            this.btnAddUser = new System.Windows.Forms.Button();
            this.btnAddUser.Name = "btnAddUser"; this.btnAddUser.TabIndex = 6; this.btnAddUser.UseVisualStyleBackColor = true;
            this.btnAddUser.Text = "Add selected user"; this.btnAddUser.Location = new System.Drawing.Point(283, 222); this.btnAddUser.Size = new System.Drawing.Size(120, 23);
            this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
            this.grpPermissions.Controls.Add(this.lblUserSearch);
            this.grpPermissions.Controls.Add(this.txtUserSearch);
            this.grpPermissions.Controls.Add(this.btnFindUser);
            this.grpPermissions.Controls.Add(this.lstUserResults);
            this.grpPermissions.Controls.Add(this.btnAddUser);

            // Granted user column
            this.lblGranted = new System.Windows.Forms.Label();
            this.lblGranted.Name = "lblGranted"; this.lblGranted.TabIndex = 7;
            this.lblGranted.Text = "Users with view:"; this.lblGranted.Location = new System.Drawing.Point(540, 22); this.lblGranted.AutoSize = true;
            this.lstGrantedUsers = new System.Windows.Forms.ListBox();
            this.lstGrantedUsers.Name = "lstGrantedUsers"; this.lstGrantedUsers.TabIndex = 8; this.lstGrantedUsers.FormattingEnabled = true;
            this.lstGrantedUsers.Location = new System.Drawing.Point(543, 40); this.lstGrantedUsers.Size = new System.Drawing.Size(220, 176);
            this.lstGrantedUsers.IntegralHeight = false;
            this.btnRemoveUser = new System.Windows.Forms.Button();
            this.btnRemoveUser.Name = "btnRemoveUser"; this.btnRemoveUser.TabIndex = 9; this.btnRemoveUser.UseVisualStyleBackColor = true;
            this.btnRemoveUser.Text = "Remove selected"; this.btnRemoveUser.Location = new System.Drawing.Point(543, 222); this.btnRemoveUser.Size = new System.Drawing.Size(120, 23);
            this.btnRemoveUser.Click += new System.EventHandler(this.btnRemoveUser_Click);
            this.grpPermissions.Controls.Add(this.lblGranted);
            this.grpPermissions.Controls.Add(this.lstGrantedUsers);
            this.grpPermissions.Controls.Add(this.btnRemoveUser);

            this.btnSavePermissions = new System.Windows.Forms.Button();
            this.btnSavePermissions.Name = "btnSavePermissions"; this.btnSavePermissions.TabIndex = 10; this.btnSavePermissions.UseVisualStyleBackColor = true;
            this.btnSavePermissions.Text = "Save Permissions"; this.btnSavePermissions.Location = new System.Drawing.Point(11, 256); this.btnSavePermissions.Size = new System.Drawing.Size(150, 28);
            this.btnSavePermissions.Click += new System.EventHandler(this.btnSavePermissions_Click);
            this.btnCopyToSubmenus = new System.Windows.Forms.Button();
            this.btnCopyToSubmenus.Name = "btnCopyToSubmenus"; this.btnCopyToSubmenus.TabIndex = 11; this.btnCopyToSubmenus.UseVisualStyleBackColor = true;
            this.btnCopyToSubmenus.Text = "Copy to Sub-menus"; this.btnCopyToSubmenus.Location = new System.Drawing.Point(169, 256); this.btnCopyToSubmenus.Size = new System.Drawing.Size(150, 28);
            this.btnCopyToSubmenus.Click += new System.EventHandler(this.btnCopyToSubmenus_Click);
            this.grpPermissions.Controls.Add(this.btnSavePermissions);
            this.grpPermissions.Controls.Add(this.btnCopyToSubmenus);

            // Panel2 stacking: details on top, then status, then permissions
            this.scMain.Panel2.Controls.Add(this.grpPermissions);
            this.scMain.Panel2.Controls.Add(this.grpStatus);
            this.scMain.Panel2.Controls.Add(this.panDetails);

            // UserControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MenuDesigner";
            this.Size = new System.Drawing.Size(1100, 680);
            this.Load += new System.EventHandler(this.MenuDesigner_Load);
        }
        #endregion
    }
}

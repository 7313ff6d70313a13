namespace Brimemex.UserManager.Controls
{
    partial class UserList
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblLoading = new System.Windows.Forms.Label();
            this.btnInviteUser = new System.Windows.Forms.Button();
            this.btnAddUser = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.tcUserTypes = new System.Windows.Forms.TabControl();
            this.tpActive = new System.Windows.Forms.TabPage();
            this.tpInactive = new System.Windows.Forms.TabPage();
            this.dgvUsers = new System.Windows.Forms.DataGridView();
            this.cmsUsers = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sendSMSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.activatePic2TaskLicenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tcDetail = new System.Windows.Forms.TabControl();
            this.tpUser = new System.Windows.Forms.TabPage();
            this.pgUser = new Brimemex.Core.Controls.PropertyGrid();
            this.tpRoles = new System.Windows.Forms.TabPage();
            this.dgvRoles = new System.Windows.Forms.DataGridView();
            this.SelectedRole = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Role = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSetDefaultRoles = new System.Windows.Forms.Button();
            this.btnCreateBaseRoleDescriptions = new System.Windows.Forms.Button();
            this.tpLayouts = new System.Windows.Forms.TabPage();
            this.dgvLayouts = new System.Windows.Forms.DataGridView();
            this.SelectedLayout = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Layout = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSetAsDefaultLayout = new System.Windows.Forms.Button();
            this.tpForms = new System.Windows.Forms.TabPage();
            this.dgvForms = new System.Windows.Forms.DataGridView();
            this.SelectedForm = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FormName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSetAsDefaultForms = new System.Windows.Forms.Button();
            this.tpChecklists = new System.Windows.Forms.TabPage();
            this.dgvChecklists = new System.Windows.Forms.DataGridView();
            this.SelectedChecklist = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ChecklistName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpSubUsers = new System.Windows.Forms.TabPage();
            this.dgvSubUsers = new System.Windows.Forms.DataGridView();
            this.DisplayName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpAffiliates = new System.Windows.Forms.TabPage();
            this.dgvVisibleAffiliates = new System.Windows.Forms.DataGridView();
            this.cbcAffiliates = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tbcID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tbcName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnFindAffiliates = new System.Windows.Forms.Button();
            this.tpWorksheetAccess = new System.Windows.Forms.TabPage();
            this.dgvWorksheetAccess = new System.Windows.Forms.DataGridView();
            this.cmsWorksheetAccess = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tpLog = new System.Windows.Forms.TabPage();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.panInviteUser = new System.Windows.Forms.Panel();
            this.lblEmail = new System.Windows.Forms.Label();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.lblInvalidEmail = new System.Windows.Forms.Label();
            this.lblMobile = new System.Windows.Forms.Label();
            this.tbMobile = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblSurname = new System.Windows.Forms.Label();
            this.tbSurname = new System.Windows.Forms.TextBox();
            this.cbSendEmail = new System.Windows.Forms.CheckBox();
            this.cbSendSms = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnSendInvitation = new System.Windows.Forms.Button();
            this.btnCancelAdd = new System.Windows.Forms.Button();
            this.tcUserTypes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).BeginInit();
            this.cmsUsers.SuspendLayout();
            this.tcDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRoles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLayouts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvForms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvChecklists)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubUsers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVisibleAffiliates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWorksheetAccess)).BeginInit();
            this.panInviteUser.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLoading
            // 
            this.lblLoading.Location = new System.Drawing.Point(420, 12);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(400, 20);
            this.lblLoading.TabIndex = 0;
            // 
            // btnInviteUser
            // 
            this.btnInviteUser.Location = new System.Drawing.Point(8, 6);
            this.btnInviteUser.Name = "btnInviteUser";
            this.btnInviteUser.Size = new System.Drawing.Size(120, 30);
            this.btnInviteUser.TabIndex = 1;
            this.btnInviteUser.Text = "Invite User";
            this.btnInviteUser.Click += new System.EventHandler(this.btnInviteUser_Click_1);
            // 
            // btnAddUser
            // 
            this.btnAddUser.Location = new System.Drawing.Point(134, 6);
            this.btnAddUser.Name = "btnAddUser";
            this.btnAddUser.Size = new System.Drawing.Size(120, 30);
            this.btnAddUser.TabIndex = 2;
            this.btnAddUser.Text = "Add User";
            this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(260, 6);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(150, 30);
            this.btnImport.TabIndex = 3;
            this.btnImport.Text = "Import Clipboard";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // tcUserTypes
            // 
            this.tcUserTypes.Controls.Add(this.tpActive);
            this.tcUserTypes.Controls.Add(this.tpInactive);
            this.tcUserTypes.Location = new System.Drawing.Point(8, 42);
            this.tcUserTypes.Name = "tcUserTypes";
            this.tcUserTypes.SelectedIndex = 0;
            this.tcUserTypes.Size = new System.Drawing.Size(560, 30);
            this.tcUserTypes.TabIndex = 4;
            this.tcUserTypes.SelectedIndexChanged += new System.EventHandler(this.tcUserTypes_SelectedIndexChanged);
            // 
            // tpActive
            // 
            this.tpActive.Name = "tpActive";
            this.tpActive.Tag = "ACTIVE";
            this.tpActive.Text = "Active Users";
            // 
            // tpInactive
            // 
            this.tpInactive.Name = "tpInactive";
            this.tpInactive.Tag = "INACTIVE";
            this.tpInactive.Text = "Inactive Users";
            // 
            // dgvUsers
            // 
            this.dgvUsers.AllowUserToAddRows = false;
            this.dgvUsers.AllowUserToDeleteRows = false;
            this.dgvUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.dgvUsers.BackgroundColor = System.Drawing.Color.White;
            this.dgvUsers.ContextMenuStrip = this.cmsUsers;
            this.dgvUsers.Location = new System.Drawing.Point(8, 74);
            this.dgvUsers.Name = "dgvUsers";
            this.dgvUsers.ReadOnly = true;
            this.dgvUsers.RowHeadersVisible = false;
            this.dgvUsers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvUsers.Size = new System.Drawing.Size(560, 520);
            this.dgvUsers.TabIndex = 5;
            this.dgvUsers.SelectionChanged += new System.EventHandler(this.dgvUsers_SelectionChanged);
            // 
            // cmsUsers
            // 
            this.cmsUsers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendSMSToolStripMenuItem,
            this.activatePic2TaskLicenseToolStripMenuItem});
            this.cmsUsers.Name = "cmsUsers";
            // 
            // sendSMSToolStripMenuItem
            // 
            this.sendSMSToolStripMenuItem.Name = "sendSMSToolStripMenuItem";
            this.sendSMSToolStripMenuItem.Text = "Send SMS";
            this.sendSMSToolStripMenuItem.Click += new System.EventHandler(this.sendSMSToolStripMenuItem_Click);
            // 
            // activatePic2TaskLicenseToolStripMenuItem
            // 
            this.activatePic2TaskLicenseToolStripMenuItem.Name = "activatePic2TaskLicenseToolStripMenuItem";
            this.activatePic2TaskLicenseToolStripMenuItem.Text = "Activate Pic2Task License";
            this.activatePic2TaskLicenseToolStripMenuItem.Click += new System.EventHandler(this.activatePic2TaskLicenseToolStripMenuItem_Click);
            // 
            // tcDetail
            // 
            this.tcDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tcDetail.Controls.Add(this.tpUser);
            this.tcDetail.Controls.Add(this.tpRoles);
            this.tcDetail.Controls.Add(this.tpLayouts);
            this.tcDetail.Controls.Add(this.tpForms);
            this.tcDetail.Controls.Add(this.tpChecklists);
            this.tcDetail.Controls.Add(this.tpSubUsers);
            this.tcDetail.Controls.Add(this.tpAffiliates);
            this.tcDetail.Controls.Add(this.tpWorksheetAccess);
            this.tcDetail.Controls.Add(this.tpLog);
            this.tcDetail.Location = new System.Drawing.Point(576, 42);
            this.tcDetail.Name = "tcDetail";
            this.tcDetail.SelectedIndex = 0;
            this.tcDetail.Size = new System.Drawing.Size(616, 552);
            this.tcDetail.TabIndex = 6;
            // 
            // tpUser
            // 
            this.tpUser.Controls.Add(this.pgUser);
            this.tpUser.Name = "tpUser";
            this.tpUser.Text = "User";
            // 
            // pgUser
            // 
            this.pgUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgUser.Name = "pgUser";
            this.pgUser.TabIndex = 0;
            this.pgUser.OnUserControlCellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.pgUser_OnUserControlCellMouseUp);
            // 
            // tpRoles
            // 
            this.tpRoles.Controls.Add(this.dgvRoles);
            this.tpRoles.Controls.Add(this.btnSetDefaultRoles);
            this.tpRoles.Controls.Add(this.btnCreateBaseRoleDescriptions);
            this.tpRoles.Name = "tpRoles";
            this.tpRoles.Text = "Roles";
            // 
            // dgvRoles
            // 
            this.dgvRoles.AllowUserToAddRows = false;
            this.dgvRoles.AllowUserToDeleteRows = false;
            this.dgvRoles.BackgroundColor = System.Drawing.Color.White;
            this.dgvRoles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SelectedRole,
            this.Role});
            this.dgvRoles.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvRoles.Name = "dgvRoles";
            this.dgvRoles.RowHeadersVisible = false;
            this.dgvRoles.Size = new System.Drawing.Size(600, 440);
            this.dgvRoles.TabIndex = 0;
            // 
            // SelectedRole
            // 
            this.SelectedRole.HeaderText = "Default";
            this.SelectedRole.Name = "SelectedRole";
            this.SelectedRole.Width = 60;
            // 
            // Role
            // 
            this.Role.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Role.HeaderText = "Role";
            this.Role.Name = "Role";
            this.Role.ReadOnly = true;
            // 
            // btnSetDefaultRoles
            // 
            this.btnSetDefaultRoles.Location = new System.Drawing.Point(6, 450);
            this.btnSetDefaultRoles.Name = "btnSetDefaultRoles";
            this.btnSetDefaultRoles.Size = new System.Drawing.Size(200, 30);
            this.btnSetDefaultRoles.TabIndex = 1;
            this.btnSetDefaultRoles.Text = "Set as Default Roles";
            this.btnSetDefaultRoles.Click += new System.EventHandler(this.btnSetDefaultRoles_Click);
            // 
            // btnCreateBaseRoleDescriptions
            // 
            this.btnCreateBaseRoleDescriptions.Location = new System.Drawing.Point(212, 450);
            this.btnCreateBaseRoleDescriptions.Name = "btnCreateBaseRoleDescriptions";
            this.btnCreateBaseRoleDescriptions.Size = new System.Drawing.Size(240, 30);
            this.btnCreateBaseRoleDescriptions.TabIndex = 2;
            this.btnCreateBaseRoleDescriptions.Text = "Create Base Role Descriptions";
            this.btnCreateBaseRoleDescriptions.Click += new System.EventHandler(this.btnCreateBaseRoleDescriptions_Click);
            // 
            // tpLayouts
            // 
            this.tpLayouts.Controls.Add(this.dgvLayouts);
            this.tpLayouts.Controls.Add(this.btnSetAsDefaultLayout);
            this.tpLayouts.Name = "tpLayouts";
            this.tpLayouts.Text = "Layouts";
            // 
            // dgvLayouts
            // 
            this.dgvLayouts.AllowUserToAddRows = false;
            this.dgvLayouts.AllowUserToDeleteRows = false;
            this.dgvLayouts.BackgroundColor = System.Drawing.Color.White;
            this.dgvLayouts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SelectedLayout,
            this.Layout});
            this.dgvLayouts.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvLayouts.Name = "dgvLayouts";
            this.dgvLayouts.RowHeadersVisible = false;
            this.dgvLayouts.Size = new System.Drawing.Size(600, 440);
            this.dgvLayouts.TabIndex = 0;
            // 
            // SelectedLayout
            // 
            this.SelectedLayout.HeaderText = "Default";
            this.SelectedLayout.Name = "SelectedLayout";
            this.SelectedLayout.Width = 60;
            // 
            // Layout
            // 
            this.Layout.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Layout.HeaderText = "Layout";
            this.Layout.Name = "Layout";
            this.Layout.ReadOnly = true;
            // 
            // btnSetAsDefaultLayout
            // 
            this.btnSetAsDefaultLayout.Location = new System.Drawing.Point(6, 450);
            this.btnSetAsDefaultLayout.Name = "btnSetAsDefaultLayout";
            this.btnSetAsDefaultLayout.Size = new System.Drawing.Size(200, 30);
            this.btnSetAsDefaultLayout.TabIndex = 1;
            this.btnSetAsDefaultLayout.Text = "Set as Default Layouts";
            this.btnSetAsDefaultLayout.Click += new System.EventHandler(this.btnSetAsDefaultLayout_Click);
            // 
            // tpForms
            // 
            this.tpForms.Controls.Add(this.dgvForms);
            this.tpForms.Controls.Add(this.btnSetAsDefaultForms);
            this.tpForms.Name = "tpForms";
            this.tpForms.Text = "Forms";
            // 
            // dgvForms
            // 
            this.dgvForms.AllowUserToAddRows = false;
            this.dgvForms.AllowUserToDeleteRows = false;
            this.dgvForms.BackgroundColor = System.Drawing.Color.White;
            this.dgvForms.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SelectedForm,
            this.FormName});
            this.dgvForms.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvForms.Name = "dgvForms";
            this.dgvForms.RowHeadersVisible = false;
            this.dgvForms.Size = new System.Drawing.Size(600, 440);
            this.dgvForms.TabIndex = 0;
            this.dgvForms.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvForms_CellEndEdit);
            // 
            // SelectedForm
            // 
            this.SelectedForm.HeaderText = "Assigned";
            this.SelectedForm.Name = "SelectedForm";
            this.SelectedForm.Width = 60;
            // 
            // FormName
            // 
            this.FormName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FormName.HeaderText = "Form";
            this.FormName.Name = "FormName";
            this.FormName.ReadOnly = true;
            // 
            // btnSetAsDefaultForms
            // 
            this.btnSetAsDefaultForms.Location = new System.Drawing.Point(6, 450);
            this.btnSetAsDefaultForms.Name = "btnSetAsDefaultForms";
            this.btnSetAsDefaultForms.Size = new System.Drawing.Size(200, 30);
            this.btnSetAsDefaultForms.TabIndex = 1;
            this.btnSetAsDefaultForms.Text = "Set as Default Forms";
            this.btnSetAsDefaultForms.Click += new System.EventHandler(this.btnSetAsDefaultForms_Click);
            // 
            // tpChecklists
            // 
            this.tpChecklists.Controls.Add(this.dgvChecklists);
            this.tpChecklists.Name = "tpChecklists";
            this.tpChecklists.Text = "Checklists";
            // 
            // dgvChecklists
            // 
            this.dgvChecklists.AllowUserToAddRows = false;
            this.dgvChecklists.AllowUserToDeleteRows = false;
            this.dgvChecklists.BackgroundColor = System.Drawing.Color.White;
            this.dgvChecklists.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SelectedChecklist,
            this.ChecklistName});
            this.dgvChecklists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvChecklists.Name = "dgvChecklists";
            this.dgvChecklists.RowHeadersVisible = false;
            this.dgvChecklists.TabIndex = 0;
            this.dgvChecklists.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvChecklists_CellEndEdit);
            // 
            // SelectedChecklist
            // 
            this.SelectedChecklist.HeaderText = "Assigned";
            this.SelectedChecklist.Name = "SelectedChecklist";
            this.SelectedChecklist.Width = 60;
            // 
            // ChecklistName
            // 
            this.ChecklistName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ChecklistName.HeaderText = "Checklist";
            this.ChecklistName.Name = "ChecklistName";
            this.ChecklistName.ReadOnly = true;
            // 
            // tpSubUsers
            // 
            this.tpSubUsers.Controls.Add(this.dgvSubUsers);
            this.tpSubUsers.Name = "tpSubUsers";
            this.tpSubUsers.Text = "Sub Users";
            // 
            // dgvSubUsers
            // 
            this.dgvSubUsers.BackgroundColor = System.Drawing.Color.White;
            this.dgvSubUsers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DisplayName});
            this.dgvSubUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvSubUsers.Name = "dgvSubUsers";
            this.dgvSubUsers.TabIndex = 0;
            this.dgvSubUsers.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSubUsers_CellEndEdit);
            // 
            // DisplayName
            // 
            this.DisplayName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DisplayName.HeaderText = "Sub User";
            this.DisplayName.Name = "DisplayName";
            // 
            // tpAffiliates
            // 
            this.tpAffiliates.Controls.Add(this.dgvVisibleAffiliates);
            this.tpAffiliates.Controls.Add(this.btnFindAffiliates);
            this.tpAffiliates.Name = "tpAffiliates";
            this.tpAffiliates.Text = "Affiliates";
            // 
            // dgvVisibleAffiliates
            // 
            this.dgvVisibleAffiliates.AllowUserToAddRows = false;
            this.dgvVisibleAffiliates.AllowUserToDeleteRows = false;
            this.dgvVisibleAffiliates.BackgroundColor = System.Drawing.Color.White;
            this.dgvVisibleAffiliates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cbcAffiliates,
            this.tbcID,
            this.tbcName});
            this.dgvVisibleAffiliates.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvVisibleAffiliates.Name = "dgvVisibleAffiliates";
            this.dgvVisibleAffiliates.RowHeadersVisible = false;
            this.dgvVisibleAffiliates.Size = new System.Drawing.Size(600, 440);
            this.dgvVisibleAffiliates.TabIndex = 0;
            this.dgvVisibleAffiliates.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvVisibleAffiliates_CellEndEdit);
            // 
            // cbcAffiliates
            // 
            this.cbcAffiliates.HeaderText = "Visible";
            this.cbcAffiliates.Name = "cbcAffiliates";
            this.cbcAffiliates.Width = 60;
            // 
            // tbcID
            // 
            this.tbcID.HeaderText = "ID";
            this.tbcID.Name = "tbcID";
            this.tbcID.ReadOnly = true;
            this.tbcID.Width = 60;
            // 
            // tbcName
            // 
            this.tbcName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.tbcName.HeaderText = "Affiliate";
            this.tbcName.Name = "tbcName";
            this.tbcName.ReadOnly = true;
            // 
            // btnFindAffiliates
            // 
            this.btnFindAffiliates.Location = new System.Drawing.Point(6, 450);
            this.btnFindAffiliates.Name = "btnFindAffiliates";
            this.btnFindAffiliates.Size = new System.Drawing.Size(200, 30);
            this.btnFindAffiliates.TabIndex = 1;
            this.btnFindAffiliates.Text = "Find Affiliates";
            this.btnFindAffiliates.Click += new System.EventHandler(this.btnFindAffiliates_Click);
            // 
            // tpWorksheetAccess
            // 
            this.tpWorksheetAccess.Controls.Add(this.dgvWorksheetAccess);
            this.tpWorksheetAccess.Name = "tpWorksheetAccess";
            this.tpWorksheetAccess.Text = "Worksheet Access";
            // 
            // dgvWorksheetAccess
            // 
            this.dgvWorksheetAccess.AllowUserToAddRows = false;
            this.dgvWorksheetAccess.AllowUserToDeleteRows = false;
            this.dgvWorksheetAccess.BackgroundColor = System.Drawing.Color.White;
            this.dgvWorksheetAccess.ContextMenuStrip = this.cmsWorksheetAccess;
            this.dgvWorksheetAccess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvWorksheetAccess.Name = "dgvWorksheetAccess";
            this.dgvWorksheetAccess.ReadOnly = true;
            this.dgvWorksheetAccess.RowHeadersVisible = false;
            this.dgvWorksheetAccess.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvWorksheetAccess.TabIndex = 0;
            // 
            // cmsWorksheetAccess
            // 
            this.cmsWorksheetAccess.Name = "cmsWorksheetAccess";
            // 
            // tpLog
            // 
            this.tpLog.Controls.Add(this.tbLog);
            this.tpLog.Name = "tpLog";
            this.tpLog.Text = "Import Log";
            // 
            // tbLog
            // 
            this.tbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ReadOnly = true;
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbLog.TabIndex = 0;
            // 
            // panInviteUser
            // 
            this.panInviteUser.BackColor = System.Drawing.Color.White;
            this.panInviteUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panInviteUser.Controls.Add(this.lblEmail);
            this.panInviteUser.Controls.Add(this.tbEmail);
            this.panInviteUser.Controls.Add(this.lblInvalidEmail);
            this.panInviteUser.Controls.Add(this.lblMobile);
            this.panInviteUser.Controls.Add(this.tbMobile);
            this.panInviteUser.Controls.Add(this.lblName);
            this.panInviteUser.Controls.Add(this.tbName);
            this.panInviteUser.Controls.Add(this.lblSurname);
            this.panInviteUser.Controls.Add(this.tbSurname);
            this.panInviteUser.Controls.Add(this.cbSendEmail);
            this.panInviteUser.Controls.Add(this.cbSendSms);
            this.panInviteUser.Controls.Add(this.panel2);
            this.panInviteUser.Location = new System.Drawing.Point(120, 80);
            this.panInviteUser.Name = "panInviteUser";
            this.panInviteUser.Size = new System.Drawing.Size(420, 250);
            this.panInviteUser.TabIndex = 7;
            this.panInviteUser.Visible = false;
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(10, 14);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(100, 20);
            this.lblEmail.Text = "Email";
            // 
            // tbEmail
            // 
            this.tbEmail.Location = new System.Drawing.Point(120, 12);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new System.Drawing.Size(280, 22);
            this.tbEmail.TabIndex = 0;
            this.tbEmail.TextChanged += new System.EventHandler(this.tbEmail_TextChanged);
            // 
            // lblInvalidEmail
            // 
            this.lblInvalidEmail.ForeColor = System.Drawing.Color.Red;
            this.lblInvalidEmail.Location = new System.Drawing.Point(120, 36);
            this.lblInvalidEmail.Name = "lblInvalidEmail";
            this.lblInvalidEmail.Size = new System.Drawing.Size(280, 18);
            this.lblInvalidEmail.Text = "Invalid email address";
            // 
            // lblMobile
            // 
            this.lblMobile.Location = new System.Drawing.Point(10, 60);
            this.lblMobile.Name = "lblMobile";
            this.lblMobile.Size = new System.Drawing.Size(100, 20);
            this.lblMobile.Text = "Mobile";
            // 
            // tbMobile
            // 
            this.tbMobile.Location = new System.Drawing.Point(120, 58);
            this.tbMobile.Name = "tbMobile";
            this.tbMobile.Size = new System.Drawing.Size(280, 22);
            this.tbMobile.TabIndex = 1;
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(10, 90);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(100, 20);
            this.lblName.Text = "First Name";
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(120, 88);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(280, 22);
            this.tbName.TabIndex = 2;
            // 
            // lblSurname
            // 
            this.lblSurname.Location = new System.Drawing.Point(10, 120);
            this.lblSurname.Name = "lblSurname";
            this.lblSurname.Size = new System.Drawing.Size(100, 20);
            this.lblSurname.Text = "Surname";
            // 
            // tbSurname
            // 
            this.tbSurname.Location = new System.Drawing.Point(120, 118);
            this.tbSurname.Name = "tbSurname";
            this.tbSurname.Size = new System.Drawing.Size(280, 22);
            this.tbSurname.TabIndex = 3;
            // 
            // cbSendEmail
            // 
            this.cbSendEmail.Checked = true;
            this.cbSendEmail.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSendEmail.Location = new System.Drawing.Point(120, 150);
            this.cbSendEmail.Name = "cbSendEmail";
            this.cbSendEmail.Size = new System.Drawing.Size(130, 22);
            this.cbSendEmail.TabIndex = 4;
            this.cbSendEmail.Text = "Send Email";
            // 
            // cbSendSms
            // 
            this.cbSendSms.Checked = true;
            this.cbSendSms.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSendSms.Location = new System.Drawing.Point(260, 150);
            this.cbSendSms.Name = "cbSendSms";
            this.cbSendSms.Size = new System.Drawing.Size(130, 22);
            this.cbSendSms.TabIndex = 5;
            this.cbSendSms.Text = "Send SMS";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnSendInvitation);
            this.panel2.Controls.Add(this.btnCancelAdd);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(418, 50);
            this.panel2.TabIndex = 6;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // btnSendInvitation
            // 
            this.btnSendInvitation.Enabled = false;
            this.btnSendInvitation.Location = new System.Drawing.Point(120, 10);
            this.btnSendInvitation.Name = "btnSendInvitation";
            this.btnSendInvitation.Size = new System.Drawing.Size(130, 30);
            this.btnSendInvitation.TabIndex = 0;
            this.btnSendInvitation.Text = "&Invite";
            this.btnSendInvitation.Click += new System.EventHandler(this.btnSendInvitation_Click);
            // 
            // btnCancelAdd
            // 
            this.btnCancelAdd.Location = new System.Drawing.Point(260, 10);
            this.btnCancelAdd.Name = "btnCancelAdd";
            this.btnCancelAdd.Size = new System.Drawing.Size(130, 30);
            this.btnCancelAdd.TabIndex = 1;
            this.btnCancelAdd.Text = "Cancel";
            this.btnCancelAdd.Click += new System.EventHandler(this.btnCancelAdd_Click);
            // 
            // UserList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panInviteUser);
            this.Controls.Add(this.lblLoading);
            this.Controls.Add(this.btnInviteUser);
            this.Controls.Add(this.btnAddUser);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.tcUserTypes);
            this.Controls.Add(this.dgvUsers);
            this.Controls.Add(this.tcDetail);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Name = "UserList";
            this.Size = new System.Drawing.Size(1200, 600);
            this.Load += new System.EventHandler(this.UserList_Load);
            this.tcUserTypes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvUsers)).EndInit();
            this.cmsUsers.ResumeLayout(false);
            this.tcDetail.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRoles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLayouts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvForms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvChecklists)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubUsers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVisibleAffiliates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWorksheetAccess)).EndInit();
            this.panInviteUser.ResumeLayout(false);
            this.panInviteUser.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblLoading;
        private System.Windows.Forms.Button btnInviteUser;
        private System.Windows.Forms.Button btnAddUser;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.TabControl tcUserTypes;
        private System.Windows.Forms.TabPage tpActive;
        private System.Windows.Forms.TabPage tpInactive;
        private System.Windows.Forms.DataGridView dgvUsers;
        private System.Windows.Forms.ContextMenuStrip cmsUsers;
        private System.Windows.Forms.ToolStripMenuItem sendSMSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem activatePic2TaskLicenseToolStripMenuItem;
        private System.Windows.Forms.TabControl tcDetail;
        private System.Windows.Forms.TabPage tpUser;
        private Core.Controls.PropertyGrid pgUser;
        private System.Windows.Forms.TabPage tpRoles;
        private System.Windows.Forms.DataGridView dgvRoles;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SelectedRole;
        private System.Windows.Forms.DataGridViewTextBoxColumn Role;
        private System.Windows.Forms.Button btnSetDefaultRoles;
        private System.Windows.Forms.Button btnCreateBaseRoleDescriptions;
        private System.Windows.Forms.TabPage tpLayouts;
        private System.Windows.Forms.DataGridView dgvLayouts;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SelectedLayout;
        private System.Windows.Forms.DataGridViewTextBoxColumn Layout;
        private System.Windows.Forms.Button btnSetAsDefaultLayout;
        private System.Windows.Forms.TabPage tpForms;
        private System.Windows.Forms.DataGridView dgvForms;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SelectedForm;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormName;
        private System.Windows.Forms.Button btnSetAsDefaultForms;
        private System.Windows.Forms.TabPage tpChecklists;
        private System.Windows.Forms.DataGridView dgvChecklists;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SelectedChecklist;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChecklistName;
        private System.Windows.Forms.TabPage tpSubUsers;
        private System.Windows.Forms.DataGridView dgvSubUsers;
        private System.Windows.Forms.DataGridViewTextBoxColumn DisplayName;
        private System.Windows.Forms.TabPage tpAffiliates;
        private System.Windows.Forms.DataGridView dgvVisibleAffiliates;
        private System.Windows.Forms.DataGridViewCheckBoxColumn cbcAffiliates;
        private System.Windows.Forms.DataGridViewTextBoxColumn tbcID;
        private System.Windows.Forms.DataGridViewTextBoxColumn tbcName;
        private System.Windows.Forms.Button btnFindAffiliates;
        private System.Windows.Forms.TabPage tpWorksheetAccess;
        private System.Windows.Forms.DataGridView dgvWorksheetAccess;
        private System.Windows.Forms.ContextMenuStrip cmsWorksheetAccess;
        private System.Windows.Forms.TabPage tpLog;
        private System.Windows.Forms.TextBox tbLog;
        private System.Windows.Forms.Panel panInviteUser;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.Label lblInvalidEmail;
        private System.Windows.Forms.Label lblMobile;
        private System.Windows.Forms.TextBox tbMobile;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblSurname;
        private System.Windows.Forms.TextBox tbSurname;
        private System.Windows.Forms.CheckBox cbSendEmail;
        private System.Windows.Forms.CheckBox cbSendSms;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnSendInvitation;
        private System.Windows.Forms.Button btnCancelAdd;
    }
}

namespace Brimemex.UserManager.Controls
{
    partial class AffiliateDetail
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.pgGeneral = new Brimemex.Core.Controls.PropertyGrid();
            this.pgAdmin = new Brimemex.Core.Controls.PropertyGrid();
            this.tpFinancial = new System.Windows.Forms.TabPage();
            this.pgFinancial = new Brimemex.Core.Controls.PropertyGrid();
            this.tpContacts = new System.Windows.Forms.TabPage();
            this.btnAddExistingContact = new System.Windows.Forms.Button();
            this.btnAddContact = new System.Windows.Forms.Button();
            this.btnDeleteContact = new System.Windows.Forms.Button();
            this.tcContacts = new System.Windows.Forms.TabControl();
            this.tpAddresses = new System.Windows.Forms.TabPage();
            this.btnDeleteAddress = new System.Windows.Forms.Button();
            this.tcAddresses = new System.Windows.Forms.TabControl();
            this.btnAddAddress = new System.Windows.Forms.Button();
            this.tpNotes = new System.Windows.Forms.TabPage();
            this.panNote = new System.Windows.Forms.Panel();
            this.tbNote = new Brimemex.Core.Forms.MyTextBox();
            this.notesTextBox = new System.Windows.Forms.TextBox();
            this.clientBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btnAddNote = new System.Windows.Forms.Button();
            this.tpCommunication = new System.Windows.Forms.TabPage();
            this.pgCommunication = new Brimemex.Core.Controls.PropertyGrid();
            this.ilNumbers = new System.Windows.Forms.ImageList(this.components);
            this.companyNameLabel = new System.Windows.Forms.Label();
            this.btnDeleteAffiliate = new System.Windows.Forms.Button();
            this.btnAddAffiliate = new System.Windows.Forms.Button();
            this.btnGeofenceImport = new System.Windows.Forms.Button();
            this.btnCreateContactFromUser = new System.Windows.Forms.Button();
            this.tcMain.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpFinancial.SuspendLayout();
            this.tpContacts.SuspendLayout();
            this.tpAddresses.SuspendLayout();
            this.tpNotes.SuspendLayout();
            this.panNote.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clientBindingSource)).BeginInit();
            this.tpCommunication.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMain.Controls.Add(this.tpGeneral);
            this.tcMain.Controls.Add(this.tpFinancial);
            this.tcMain.Controls.Add(this.tpContacts);
            this.tcMain.Controls.Add(this.tpAddresses);
            this.tcMain.Controls.Add(this.tpNotes);
            this.tcMain.Controls.Add(this.tpCommunication);
            this.tcMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tcMain.ImageList = this.ilNumbers;
            this.tcMain.ItemSize = new System.Drawing.Size(65, 30);
            this.tcMain.Location = new System.Drawing.Point(3, 30);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(1268, 540);
            this.tcMain.TabIndex = 0;
            // 
            // tpGeneral
            // 
            this.tpGeneral.BackColor = System.Drawing.Color.White;
            this.tpGeneral.Controls.Add(this.pgGeneral);
            this.tpGeneral.Controls.Add(this.pgAdmin);
            this.tpGeneral.Location = new System.Drawing.Point(4, 34);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(1260, 502);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            // 
            // pgGeneral
            // 
            this.pgGeneral.ClassInstance = null;
            this.pgGeneral.ClassName = null;
            this.pgGeneral.ClearSelection = false;
            this.pgGeneral.DataGridView = null;
            this.pgGeneral.DB = null;
            this.pgGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgGeneral.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.pgGeneral.GroupNameFilter = null;
            this.pgGeneral.ID = -1L;
            this.pgGeneral.Location = new System.Drawing.Point(3, 3);
            this.pgGeneral.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pgGeneral.Name = "pgGeneral";
            this.pgGeneral.OriginalValue = null;
            this.pgGeneral.Query = null;
            this.pgGeneral.Size = new System.Drawing.Size(1254, 382);
            this.pgGeneral.TabIndex = 0;
            this.pgGeneral.WhereClause = null;
            this.pgGeneral.Load += new System.EventHandler(this.pgGeneral_Load);
            // 
            // pgAdmin
            // 
            this.pgAdmin.ClassInstance = null;
            this.pgAdmin.ClassName = null;
            this.pgAdmin.ClearSelection = false;
            this.pgAdmin.DataGridView = null;
            this.pgAdmin.DB = null;
            this.pgAdmin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pgAdmin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.pgAdmin.GroupNameFilter = null;
            this.pgAdmin.ID = -1L;
            this.pgAdmin.Location = new System.Drawing.Point(3, 385);
            this.pgAdmin.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pgAdmin.Name = "pgAdmin";
            this.pgAdmin.OriginalValue = null;
            this.pgAdmin.Query = null;
            this.pgAdmin.Size = new System.Drawing.Size(1254, 114);
            this.pgAdmin.TabIndex = 1;
            this.pgAdmin.WhereClause = null;
            // 
            // tpFinancial
            // 
            this.tpFinancial.BackColor = System.Drawing.Color.White;
            this.tpFinancial.Controls.Add(this.pgFinancial);
            this.tpFinancial.Location = new System.Drawing.Point(4, 34);
            this.tpFinancial.Name = "tpFinancial";
            this.tpFinancial.Padding = new System.Windows.Forms.Padding(3);
            this.tpFinancial.Size = new System.Drawing.Size(1260, 502);
            this.tpFinancial.TabIndex = 1;
            this.tpFinancial.Text = "Financial";
            // 
            // pgFinancial
            // 
            this.pgFinancial.ClassInstance = null;
            this.pgFinancial.ClassName = null;
            this.pgFinancial.ClearSelection = false;
            this.pgFinancial.DataGridView = null;
            this.pgFinancial.DB = null;
            this.pgFinancial.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgFinancial.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.pgFinancial.GroupNameFilter = null;
            this.pgFinancial.ID = -1L;
            this.pgFinancial.Location = new System.Drawing.Point(3, 3);
            this.pgFinancial.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pgFinancial.Name = "pgFinancial";
            this.pgFinancial.OriginalValue = null;
            this.pgFinancial.Query = null;
            this.pgFinancial.Size = new System.Drawing.Size(1254, 496);
            this.pgFinancial.TabIndex = 0;
            this.pgFinancial.WhereClause = null;
            // 
            // tpContacts
            // 
            this.tpContacts.BackColor = System.Drawing.Color.White;
            this.tpContacts.Controls.Add(this.btnCreateContactFromUser);
            this.tpContacts.Controls.Add(this.btnAddExistingContact);
            this.tpContacts.Controls.Add(this.btnAddContact);
            this.tpContacts.Controls.Add(this.btnDeleteContact);
            this.tpContacts.Controls.Add(this.tcContacts);
            this.tpContacts.Location = new System.Drawing.Point(4, 34);
            this.tpContacts.Name = "tpContacts";
            this.tpContacts.Size = new System.Drawing.Size(1260, 502);
            this.tpContacts.TabIndex = 3;
            this.tpContacts.Text = "Contacts";
            // 
            // btnAddExistingContact
            // 
            this.btnAddExistingContact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddExistingContact.Location = new System.Drawing.Point(150, 468);
            this.btnAddExistingContact.Name = "btnAddExistingContact";
            this.btnAddExistingContact.Size = new System.Drawing.Size(189, 30);
            this.btnAddExistingContact.TabIndex = 8;
            this.btnAddExistingContact.Text = "Clone an Existing Contact";
            this.btnAddExistingContact.UseVisualStyleBackColor = true;
            this.btnAddExistingContact.Click += new System.EventHandler(this.btnAddExistingContact_Click);
            // 
            // btnAddContact
            // 
            this.btnAddContact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddContact.Location = new System.Drawing.Point(8, 468);
            this.btnAddContact.Name = "btnAddContact";
            this.btnAddContact.Size = new System.Drawing.Size(136, 30);
            this.btnAddContact.TabIndex = 7;
            this.btnAddContact.Text = "Add New Contact";
            this.btnAddContact.UseVisualStyleBackColor = true;
            this.btnAddContact.Click += new System.EventHandler(this.btnAddContact_Click_1);
            // 
            // btnDeleteContact
            // 
            this.btnDeleteContact.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteContact.Location = new System.Drawing.Point(540, 468);
            this.btnDeleteContact.Name = "btnDeleteContact";
            this.btnDeleteContact.Size = new System.Drawing.Size(136, 30);
            this.btnDeleteContact.TabIndex = 6;
            this.btnDeleteContact.Text = "Delete Contact";
            this.btnDeleteContact.UseVisualStyleBackColor = true;
            this.btnDeleteContact.Click += new System.EventHandler(this.btnDeleteContact_Click);
            // 
            // tcContacts
            // 
            this.tcContacts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tcContacts.ItemSize = new System.Drawing.Size(71, 30);
            this.tcContacts.Location = new System.Drawing.Point(4, 3);
            this.tcContacts.Name = "tcContacts";
            this.tcContacts.SelectedIndex = 0;
            this.tcContacts.Size = new System.Drawing.Size(1253, 459);
            this.tcContacts.TabIndex = 0;
            this.tcContacts.SelectedIndexChanged += new System.EventHandler(this.tcContacts_SelectedIndexChanged);
            // 
            // tpAddresses
            // 
            this.tpAddresses.BackColor = System.Drawing.Color.White;
            this.tpAddresses.Controls.Add(this.btnDeleteAddress);
            this.tpAddresses.Controls.Add(this.tcAddresses);
            this.tpAddresses.Controls.Add(this.btnAddAddress);
            this.tpAddresses.Location = new System.Drawing.Point(4, 34);
            this.tpAddresses.Name = "tpAddresses";
            this.tpAddresses.Size = new System.Drawing.Size(1260, 502);
            this.tpAddresses.TabIndex = 4;
            this.tpAddresses.Text = "Addresses";
            // 
            // btnDeleteAddress
            // 
            this.btnDeleteAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteAddress.Location = new System.Drawing.Point(154, 468);
            this.btnDeleteAddress.Name = "btnDeleteAddress";
            this.btnDeleteAddress.Size = new System.Drawing.Size(136, 30);
            this.btnDeleteAddress.TabIndex = 7;
            this.btnDeleteAddress.Text = "Delete Address";
            this.btnDeleteAddress.UseVisualStyleBackColor = true;
            this.btnDeleteAddress.Click += new System.EventHandler(this.btnDeleteAddress_Click);
            // 
            // tcAddresses
            // 
            this.tcAddresses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tcAddresses.ItemSize = new System.Drawing.Size(71, 30);
            this.tcAddresses.Location = new System.Drawing.Point(4, 3);
            this.tcAddresses.Name = "tcAddresses";
            this.tcAddresses.SelectedIndex = 0;
            this.tcAddresses.Size = new System.Drawing.Size(1096, 459);
            this.tcAddresses.TabIndex = 1;
            this.tcAddresses.SelectedIndexChanged += new System.EventHandler(this.tcAddresses_SelectedIndexChanged);
            // 
            // btnAddAddress
            // 
            this.btnAddAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddAddress.Location = new System.Drawing.Point(12, 468);
            this.btnAddAddress.Name = "btnAddAddress";
            this.btnAddAddress.Size = new System.Drawing.Size(136, 30);
            this.btnAddAddress.TabIndex = 6;
            this.btnAddAddress.Text = "Add Address";
            this.btnAddAddress.UseVisualStyleBackColor = true;
            this.btnAddAddress.Click += new System.EventHandler(this.btnAddAddress_Click);
            // 
            // tpNotes
            // 
            this.tpNotes.AutoScroll = true;
            this.tpNotes.BackColor = System.Drawing.Color.White;
            this.tpNotes.Controls.Add(this.panNote);
            this.tpNotes.Controls.Add(this.notesTextBox);
            this.tpNotes.Controls.Add(this.btnAddNote);
            this.tpNotes.Location = new System.Drawing.Point(4, 34);
            this.tpNotes.Name = "tpNotes";
            this.tpNotes.Size = new System.Drawing.Size(1260, 502);
            this.tpNotes.TabIndex = 2;
            this.tpNotes.Text = "Notes";
            // 
            // panNote
            // 
            this.panNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panNote.BackColor = System.Drawing.Color.White;
            this.panNote.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panNote.Controls.Add(this.tbNote);
            this.panNote.Location = new System.Drawing.Point(8, 7);
            this.panNote.Name = "panNote";
            this.panNote.Size = new System.Drawing.Size(945, 30);
            this.panNote.TabIndex = 11;
            // 
            // tbNote
            // 
            this.tbNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbNote.DelayedTextChangedTimeout = 300;
            this.tbNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.tbNote.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.tbNote.Location = new System.Drawing.Point(5, 6);
            this.tbNote.Margin = new System.Windows.Forms.Padding(0);
            this.tbNote.Name = "tbNote";
            this.tbNote.Size = new System.Drawing.Size(923, 15);
            this.tbNote.TabIndex = 0;
            this.tbNote.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbNote_KeyUp);
            // 
            // notesTextBox
            // 
            this.notesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.notesTextBox.BackColor = System.Drawing.Color.White;
            this.notesTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.notesTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.clientBindingSource, "Notes", true));
            this.notesTextBox.Location = new System.Drawing.Point(8, 43);
            this.notesTextBox.Multiline = true;
            this.notesTextBox.Name = "notesTextBox";
            this.notesTextBox.ReadOnly = true;
            this.notesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.notesTextBox.Size = new System.Drawing.Size(1087, 496);
            this.notesTextBox.TabIndex = 7;
            // 
            // clientBindingSource
            // 
            this.clientBindingSource.DataSource = typeof(Brimemex.Core.Entities.Client);
            // 
            // btnAddNote
            // 
            this.btnAddNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddNote.Location = new System.Drawing.Point(959, 7);
            this.btnAddNote.Name = "btnAddNote";
            this.btnAddNote.Size = new System.Drawing.Size(136, 30);
            this.btnAddNote.TabIndex = 6;
            this.btnAddNote.Text = "Add Note";
            this.btnAddNote.UseVisualStyleBackColor = true;
            this.btnAddNote.Click += new System.EventHandler(this.btnAddNote_Click);
            // 
            // tpCommunication
            // 
            this.tpCommunication.Controls.Add(this.pgCommunication);
            this.tpCommunication.Location = new System.Drawing.Point(4, 34);
            this.tpCommunication.Name = "tpCommunication";
            this.tpCommunication.Size = new System.Drawing.Size(1260, 502);
            this.tpCommunication.TabIndex = 5;
            this.tpCommunication.Text = "Communication";
            this.tpCommunication.UseVisualStyleBackColor = true;
            // 
            // pgCommunication
            // 
            this.pgCommunication.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pgCommunication.ClassInstance = null;
            this.pgCommunication.ClassName = null;
            this.pgCommunication.ClearSelection = false;
            this.pgCommunication.DataGridView = null;
            this.pgCommunication.DB = null;
            this.pgCommunication.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.pgCommunication.GroupNameFilter = null;
            this.pgCommunication.ID = -1L;
            this.pgCommunication.Location = new System.Drawing.Point(7, 11);
            this.pgCommunication.Margin = new System.Windows.Forms.Padding(4);
            this.pgCommunication.Name = "pgCommunication";
            this.pgCommunication.OriginalValue = null;
            this.pgCommunication.Query = null;
            this.pgCommunication.Size = new System.Drawing.Size(1089, 521);
            this.pgCommunication.TabIndex = 1;
            this.pgCommunication.WhereClause = null;
            // 
            // ilNumbers
            // 
            this.ilNumbers.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ilNumbers.ImageSize = new System.Drawing.Size(29, 20);
            this.ilNumbers.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // companyNameLabel
            // 
            this.companyNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.companyNameLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.clientBindingSource, "CompanyName", true));
            this.companyNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.companyNameLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.companyNameLabel.Location = new System.Drawing.Point(11, 4);
            this.companyNameLabel.Name = "companyNameLabel";
            this.companyNameLabel.Size = new System.Drawing.Size(1030, 23);
            this.companyNameLabel.TabIndex = 3;
            this.companyNameLabel.Text = "...";
            // 
            // btnDeleteAffiliate
            // 
            this.btnDeleteAffiliate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteAffiliate.Location = new System.Drawing.Point(149, 576);
            this.btnDeleteAffiliate.Name = "btnDeleteAffiliate";
            this.btnDeleteAffiliate.Size = new System.Drawing.Size(136, 30);
            this.btnDeleteAffiliate.TabIndex = 7;
            this.btnDeleteAffiliate.Text = "Delete Affiliate";
            this.btnDeleteAffiliate.UseVisualStyleBackColor = true;
            this.btnDeleteAffiliate.Click += new System.EventHandler(this.btnDeleteAffiliate_Click);
            // 
            // btnAddAffiliate
            // 
            this.btnAddAffiliate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddAffiliate.Location = new System.Drawing.Point(7, 576);
            this.btnAddAffiliate.Name = "btnAddAffiliate";
            this.btnAddAffiliate.Size = new System.Drawing.Size(136, 30);
            this.btnAddAffiliate.TabIndex = 8;
            this.btnAddAffiliate.Text = "Add Affiliate";
            this.btnAddAffiliate.UseVisualStyleBackColor = true;
            this.btnAddAffiliate.Click += new System.EventHandler(this.btnAddAffiliate_Click);
            // 
            // btnGeofenceImport
            // 
            this.btnGeofenceImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnGeofenceImport.Location = new System.Drawing.Point(291, 576);
            this.btnGeofenceImport.Name = "btnGeofenceImport";
            this.btnGeofenceImport.Size = new System.Drawing.Size(137, 30);
            this.btnGeofenceImport.TabIndex = 9;
            this.btnGeofenceImport.Text = "Import KML File";
            this.btnGeofenceImport.UseVisualStyleBackColor = true;
            this.btnGeofenceImport.Visible = false;
            this.btnGeofenceImport.Click += new System.EventHandler(this.btnGeofenceImport_Click);
            // 
            // btnCreateContactFromUser
            // 
            this.btnCreateContactFromUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCreateContactFromUser.Location = new System.Drawing.Point(345, 468);
            this.btnCreateContactFromUser.Name = "btnCreateContactFromUser";
            this.btnCreateContactFromUser.Size = new System.Drawing.Size(189, 30);
            this.btnCreateContactFromUser.TabIndex = 9;
            this.btnCreateContactFromUser.Text = "Create Contact from User";
            this.btnCreateContactFromUser.UseVisualStyleBackColor = true;
            this.btnCreateContactFromUser.Click += new System.EventHandler(this.btnCreateContactFromUser_Click);
            // 
            // AffiliateDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnGeofenceImport);
            this.Controls.Add(this.btnAddAffiliate);
            this.Controls.Add(this.btnDeleteAffiliate);
            this.Controls.Add(this.companyNameLabel);
            this.Controls.Add(this.tcMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Name = "AffiliateDetail";
            this.Size = new System.Drawing.Size(1274, 613);
            this.Load += new System.EventHandler(this.ClientDetail_Load);
            this.tcMain.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpFinancial.ResumeLayout(false);
            this.tpContacts.ResumeLayout(false);
            this.tpAddresses.ResumeLayout(false);
            this.tpNotes.ResumeLayout(false);
            this.tpNotes.PerformLayout();
            this.panNote.ResumeLayout(false);
            this.panNote.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clientBindingSource)).EndInit();
            this.tpCommunication.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpFinancial;
        private System.Windows.Forms.TabPage tpNotes;
        private Core.Controls.PropertyGrid pgGeneral;
        private Core.Controls.PropertyGrid pgFinancial;
        private Core.Controls.PropertyGrid pgAdmin;
        private System.Windows.Forms.TabPage tpContacts;
        private System.Windows.Forms.TabPage tpAddresses;
        private System.Windows.Forms.BindingSource clientBindingSource;
        private System.Windows.Forms.Label companyNameLabel;
        private System.Windows.Forms.TabControl tcContacts;
        private System.Windows.Forms.TabControl tcAddresses;
        private System.Windows.Forms.Button btnAddAddress;
        private System.Windows.Forms.ImageList ilNumbers;
        private System.Windows.Forms.Button btnAddNote;
        private System.Windows.Forms.TextBox notesTextBox;
        private System.Windows.Forms.Panel panNote;
        private Core.Forms.MyTextBox tbNote;
        private System.Windows.Forms.Button btnDeleteAffiliate;
        private System.Windows.Forms.TabPage tpCommunication;
        private Core.Controls.PropertyGrid pgCommunication;
        private System.Windows.Forms.Button btnDeleteContact;
        private System.Windows.Forms.Button btnDeleteAddress;
        private System.Windows.Forms.Button btnAddAffiliate;
        private System.Windows.Forms.Button btnAddContact;
        private System.Windows.Forms.Button btnAddExistingContact;
        private System.Windows.Forms.Button btnGeofenceImport;
        private System.Windows.Forms.Button btnCreateContactFromUser;
    }
}

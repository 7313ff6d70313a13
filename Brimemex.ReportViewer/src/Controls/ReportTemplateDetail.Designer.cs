namespace Brimemex.ReportViewer.Controls
{
    partial class ReportTemplateDetail
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportTemplateDetail));
            this.panTop = new System.Windows.Forms.Panel();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.pgMain = new Brimemex.Core.Controls.PropertyGrid();
            this.tpExcel = new System.Windows.Forms.TabPage();
            this.pgExcel = new Brimemex.Core.Controls.PropertyGrid();
            this.tpWord = new System.Windows.Forms.TabPage();
            this.pgWord = new Brimemex.Core.Controls.PropertyGrid();
            this.tpAdvanced = new System.Windows.Forms.TabPage();
            this.pgAdvanced = new Brimemex.Core.Controls.PropertyGrid();
            this.panfooter = new System.Windows.Forms.Panel();
            this.btnDuplicate = new System.Windows.Forms.Button();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnView = new System.Windows.Forms.Button();
            this.panTop.SuspendLayout();
            this.tcMain.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpExcel.SuspendLayout();
            this.tpWord.SuspendLayout();
            this.tpAdvanced.SuspendLayout();
            this.panfooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panTop
            // 
            this.panTop.Controls.Add(this.tcMain);
            this.panTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panTop.Location = new System.Drawing.Point(0, 0);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(834, 362);
            this.panTop.TabIndex = 1;
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpGeneral);
            this.tcMain.Controls.Add(this.tpExcel);
            this.tcMain.Controls.Add(this.tpWord);
            this.tcMain.Controls.Add(this.tpAdvanced);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.ItemSize = new System.Drawing.Size(60, 30);
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(834, 362);
            this.tcMain.TabIndex = 1;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.pgMain);
            this.tpGeneral.Location = new System.Drawing.Point(4, 34);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(826, 324);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // pgMain
            // 
            this.pgMain.ClassInstance = null;
            this.pgMain.ClassName = null;
            this.pgMain.ClearSelection = false;
            this.pgMain.DataGridView = null;
            this.pgMain.DB = null;
            this.pgMain.DirtyRecord = false;
            this.pgMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgMain.EntityIDDictionary = null;
            this.pgMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pgMain.GroupNameFilter = "";
            this.pgMain.GroupNameFilters = ((System.Collections.Generic.List<string>)(resources.GetObject("pgMain.GroupNameFilters")));
            this.pgMain.ID = -1L;
            this.pgMain.IsUpdatedAtFound = false;
            this.pgMain.IsUpdatedByFound = false;
            this.pgMain.Location = new System.Drawing.Point(3, 3);
            this.pgMain.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.pgMain.Name = "pgMain";
            this.pgMain.OriginalValue = null;
            this.pgMain.Query = null;
            this.pgMain.Size = new System.Drawing.Size(820, 318);
            this.pgMain.TabIndex = 0;
            this.pgMain.WhereClause = null;
            this.pgMain.Load += new System.EventHandler(this.pgMain_Load);
            // 
            // tpExcel
            // 
            this.tpExcel.Controls.Add(this.pgExcel);
            this.tpExcel.Location = new System.Drawing.Point(4, 34);
            this.tpExcel.Name = "tpExcel";
            this.tpExcel.Padding = new System.Windows.Forms.Padding(3);
            this.tpExcel.Size = new System.Drawing.Size(826, 324);
            this.tpExcel.TabIndex = 1;
            this.tpExcel.Text = "Excel";
            this.tpExcel.UseVisualStyleBackColor = true;
            // 
            // pgExcel
            // 
            this.pgExcel.ClassInstance = null;
            this.pgExcel.ClassName = null;
            this.pgExcel.ClearSelection = false;
            this.pgExcel.DataGridView = null;
            this.pgExcel.DB = null;
            this.pgExcel.DirtyRecord = false;
            this.pgExcel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgExcel.EntityIDDictionary = null;
            this.pgExcel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pgExcel.GroupNameFilter = "";
            this.pgExcel.GroupNameFilters = ((System.Collections.Generic.List<string>)(resources.GetObject("pgExcel.GroupNameFilters")));
            this.pgExcel.ID = -1L;
            this.pgExcel.IsUpdatedAtFound = false;
            this.pgExcel.IsUpdatedByFound = false;
            this.pgExcel.Location = new System.Drawing.Point(3, 3);
            this.pgExcel.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.pgExcel.Name = "pgExcel";
            this.pgExcel.OriginalValue = null;
            this.pgExcel.Query = null;
            this.pgExcel.Size = new System.Drawing.Size(820, 318);
            this.pgExcel.TabIndex = 1;
            this.pgExcel.WhereClause = null;
            // 
            // tpWord
            // 
            this.tpWord.Controls.Add(this.pgWord);
            this.tpWord.Location = new System.Drawing.Point(4, 34);
            this.tpWord.Name = "tpWord";
            this.tpWord.Size = new System.Drawing.Size(826, 324);
            this.tpWord.TabIndex = 2;
            this.tpWord.Text = "Word";
            this.tpWord.UseVisualStyleBackColor = true;
            // 
            // pgWord
            // 
            this.pgWord.ClassInstance = null;
            this.pgWord.ClassName = null;
            this.pgWord.ClearSelection = false;
            this.pgWord.DataGridView = null;
            this.pgWord.DB = null;
            this.pgWord.DirtyRecord = false;
            this.pgWord.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgWord.EntityIDDictionary = null;
            this.pgWord.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pgWord.GroupNameFilter = "";
            this.pgWord.GroupNameFilters = ((System.Collections.Generic.List<string>)(resources.GetObject("pgWord.GroupNameFilters")));
            this.pgWord.ID = -1L;
            this.pgWord.IsUpdatedAtFound = false;
            this.pgWord.IsUpdatedByFound = false;
            this.pgWord.Location = new System.Drawing.Point(0, 0);
            this.pgWord.Margin = new System.Windows.Forms.Padding(4);
            this.pgWord.Name = "pgWord";
            this.pgWord.OriginalValue = null;
            this.pgWord.Padding = new System.Windows.Forms.Padding(3);
            this.pgWord.Query = null;
            this.pgWord.Size = new System.Drawing.Size(826, 324);
            this.pgWord.TabIndex = 1;
            this.pgWord.WhereClause = null;
            // 
            // tpAdvanced
            // 
            this.tpAdvanced.Controls.Add(this.pgAdvanced);
            this.tpAdvanced.Location = new System.Drawing.Point(4, 34);
            this.tpAdvanced.Name = "tpAdvanced";
            this.tpAdvanced.Size = new System.Drawing.Size(826, 324);
            this.tpAdvanced.TabIndex = 3;
            this.tpAdvanced.Text = "Advanced";
            this.tpAdvanced.UseVisualStyleBackColor = true;
            // 
            // pgAdvanced
            // 
            this.pgAdvanced.ClassInstance = null;
            this.pgAdvanced.ClassName = null;
            this.pgAdvanced.ClearSelection = false;
            this.pgAdvanced.DataGridView = null;
            this.pgAdvanced.DB = null;
            this.pgAdvanced.DirtyRecord = false;
            this.pgAdvanced.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgAdvanced.EntityIDDictionary = null;
            this.pgAdvanced.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pgAdvanced.GroupNameFilter = "";
            this.pgAdvanced.GroupNameFilters = ((System.Collections.Generic.List<string>)(resources.GetObject("pgAdvanced.GroupNameFilters")));
            this.pgAdvanced.ID = -1L;
            this.pgAdvanced.IsUpdatedAtFound = false;
            this.pgAdvanced.IsUpdatedByFound = false;
            this.pgAdvanced.Location = new System.Drawing.Point(0, 0);
            this.pgAdvanced.Margin = new System.Windows.Forms.Padding(4);
            this.pgAdvanced.Name = "pgAdvanced";
            this.pgAdvanced.OriginalValue = null;
            this.pgAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.pgAdvanced.Query = null;
            this.pgAdvanced.Size = new System.Drawing.Size(826, 324);
            this.pgAdvanced.TabIndex = 2;
            this.pgAdvanced.WhereClause = null;
            // 
            // panfooter
            // 
            this.panfooter.Controls.Add(this.btnDuplicate);
            this.panfooter.Controls.Add(this.btnReplace);
            this.panfooter.Controls.Add(this.btnEdit);
            this.panfooter.Controls.Add(this.btnSave);
            this.panfooter.Controls.Add(this.btnCancel);
            this.panfooter.Controls.Add(this.btnView);
            this.panfooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panfooter.Location = new System.Drawing.Point(0, 362);
            this.panfooter.Name = "panfooter";
            this.panfooter.Size = new System.Drawing.Size(834, 49);
            this.panfooter.TabIndex = 2;
            this.panfooter.Paint += new System.Windows.Forms.PaintEventHandler(this.Panfooter_Paint);
            // 
            // btnDuplicate
            // 
            this.btnDuplicate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDuplicate.Location = new System.Drawing.Point(738, 8);
            this.btnDuplicate.Name = "btnDuplicate";
            this.btnDuplicate.Size = new System.Drawing.Size(84, 32);
            this.btnDuplicate.TabIndex = 53;
            this.btnDuplicate.Text = "Duplicate";
            this.btnDuplicate.UseVisualStyleBackColor = true;
            this.btnDuplicate.Click += new System.EventHandler(this.BtnDuplicate_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.Location = new System.Drawing.Point(171, 8);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(84, 32);
            this.btnEdit.TabIndex = 54;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.BtnEdit_Click);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.Location = new System.Drawing.Point(261, 8);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(84, 32);
            this.btnSave.TabIndex = 55;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Visible = false;
            this.btnSave.Click += new System.EventHandler(this.BtnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Location = new System.Drawing.Point(351, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 32);
            this.btnCancel.TabIndex = 56;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // btnReplace
            // 
            this.btnReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReplace.Location = new System.Drawing.Point(81, 8);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(84, 32);
            this.btnReplace.TabIndex = 52;
            this.btnReplace.Text = "Replace";
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Click += new System.EventHandler(this.BtnReplace_Click);
            // 
            // btnView
            // 
            this.btnView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnView.Location = new System.Drawing.Point(6, 8);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(69, 32);
            this.btnView.TabIndex = 51;
            this.btnView.Text = "View";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new System.EventHandler(this.BtnView_Click);
            // 
            // ReportTemplateDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panTop);
            this.Controls.Add(this.panfooter);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ReportTemplateDetail";
            this.Size = new System.Drawing.Size(834, 411);
            this.Load += new System.EventHandler(this.ReportTemplateDetail_Load);
            this.panTop.ResumeLayout(false);
            this.tcMain.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpExcel.ResumeLayout(false);
            this.tpWord.ResumeLayout(false);
            this.tpAdvanced.ResumeLayout(false);
            this.panfooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Brimemex.Core.Controls.PropertyGrid pgMain;
        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Panel panfooter;
        private System.Windows.Forms.Button btnView;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDuplicate;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpExcel;
        private System.Windows.Forms.TabPage tpWord;
        private Brimemex.Core.Controls.PropertyGrid pgExcel;
        private Brimemex.Core.Controls.PropertyGrid pgWord;
        private System.Windows.Forms.TabPage tpAdvanced;
        private Brimemex.Core.Controls.PropertyGrid pgAdvanced;
    }
}

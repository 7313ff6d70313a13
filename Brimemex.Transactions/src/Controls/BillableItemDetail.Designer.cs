namespace Brimemex.Transactions.Controls
{
    partial class BillableItemDetail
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BillableItemDetail));
            this.lblHeading = new System.Windows.Forms.Label();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.pgGeneral = new Brimemex.Core.Controls.PropertyGrid();
            this.ilIcons = new System.Windows.Forms.ImageList(this.components);
            this.lblRoot = new System.Windows.Forms.Label();
            this.tcMain.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblHeading.Location = new System.Drawing.Point(48, 4);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(1236, 23);
            this.lblHeading.TabIndex = 4;
            this.lblHeading.Text = "...";
            // 
            // tcMain
            // 
            this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMain.Controls.Add(this.tpGeneral);
            this.tcMain.ImageList = this.ilIcons;
            this.tcMain.ItemSize = new System.Drawing.Size(71, 30);
            this.tcMain.Location = new System.Drawing.Point(3, 30);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(1285, 639);
            this.tcMain.TabIndex = 5;
            // 
            // tpGeneral
            // 
            this.tpGeneral.AutoScroll = true;
            this.tpGeneral.Controls.Add(this.pgGeneral);
            this.tpGeneral.ImageKey = "(none)";
            this.tpGeneral.Location = new System.Drawing.Point(4, 34);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(1277, 601);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // pgGeneral
            // 
            this.pgGeneral.ClassInstance = null;
            this.pgGeneral.ClassName = null;
            this.pgGeneral.ClearSelection = false;
            this.pgGeneral.DataGridView = null;
            this.pgGeneral.DB = null;
            this.pgGeneral.DirtyRecord = false;
            this.pgGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgGeneral.EntityIDDictionary = null;
            this.pgGeneral.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pgGeneral.GroupNameFilter = "";
            this.pgGeneral.GroupNameFilters = ((System.Collections.Generic.List<string>)(resources.GetObject("pgGeneral.GroupNameFilters")));
            this.pgGeneral.ID = ((long)(-1));
            this.pgGeneral.IsUpdatedAtFound = false;
            this.pgGeneral.IsUpdatedByFound = false;
            this.pgGeneral.Location = new System.Drawing.Point(3, 3);
            this.pgGeneral.Margin = new System.Windows.Forms.Padding(4);
            this.pgGeneral.Name = "pgGeneral";
            this.pgGeneral.OriginalValue = null;
            this.pgGeneral.Query = null;
            this.pgGeneral.Size = new System.Drawing.Size(1271, 595);
            this.pgGeneral.TabIndex = 0;
            this.pgGeneral.WhereClause = null;
            this.pgGeneral.OnUserControlCellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.pgGeneral_OnUserControlCellEndEdit);
            // 
            // ilIcons
            // 
            this.ilIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilIcons.ImageStream")));
            this.ilIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ilIcons.Images.SetKeyName(0, "icon-blank");
            this.ilIcons.Images.SetKeyName(1, "icon-eyedropper");
            this.ilIcons.Images.SetKeyName(2, "icon-list");
            // 
            // lblRoot
            // 
            this.lblRoot.AutoSize = true;
            this.lblRoot.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblRoot.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblRoot.ForeColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.lblRoot.Location = new System.Drawing.Point(0, 0);
            this.lblRoot.Name = "lblRoot";
            this.lblRoot.Padding = new System.Windows.Forms.Padding(4);
            this.lblRoot.Size = new System.Drawing.Size(46, 24);
            this.lblRoot.TabIndex = 57;
            this.lblRoot.Text = "Back";
            this.lblRoot.Click += new System.EventHandler(this.lblRoot_Click);
            // 
            // BillableItemDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblRoot);
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.lblHeading);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "BillableItemDetail";
            this.Size = new System.Drawing.Size(1291, 672);
            this.Load += new System.EventHandler(this.BillableItemDetail_Load);
            this.tcMain.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.ImageList ilIcons;
        private Brimemex.Core.Controls.PropertyGrid pgGeneral;
        private System.Windows.Forms.Label lblRoot;
    }
}

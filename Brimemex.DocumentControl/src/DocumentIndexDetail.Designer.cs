namespace Brimemex.DocumentControl.Controls
{
    partial class DocumentIndexDetail
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpDetail = new System.Windows.Forms.TabPage();
            this.tpRecurring = new System.Windows.Forms.TabPage();
            this.tmrGUI = new System.Windows.Forms.Timer(this.components);
            this.pgMain = new Brimemex.Core.Controls.PropertyGrid();
            this.pgRecurring = new Brimemex.Core.Controls.PropertyGrid();
            this.tcMain.SuspendLayout();
            this.tpDetail.SuspendLayout();
            this.tpRecurring.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpDetail);
            this.tcMain.Controls.Add(this.tpRecurring);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.ItemSize = new System.Drawing.Size(71, 30);
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(1196, 503);
            this.tcMain.TabIndex = 0;
            // 
            // tpDetail
            // 
            this.tpDetail.Controls.Add(this.pgMain);
            this.tpDetail.Location = new System.Drawing.Point(4, 34);
            this.tpDetail.Name = "tpDetail";
            this.tpDetail.Padding = new System.Windows.Forms.Padding(3);
            this.tpDetail.Size = new System.Drawing.Size(1188, 465);
            this.tpDetail.TabIndex = 0;
            this.tpDetail.Text = "Detail";
            this.tpDetail.UseVisualStyleBackColor = true;
            this.tpDetail.Click += new System.EventHandler(this.tpDetail_Click);
            // 
            // tpRecurring
            // 
            this.tpRecurring.Controls.Add(this.pgRecurring);
            this.tpRecurring.Location = new System.Drawing.Point(4, 34);
            this.tpRecurring.Name = "tpRecurring";
            this.tpRecurring.Padding = new System.Windows.Forms.Padding(3);
            this.tpRecurring.Size = new System.Drawing.Size(1188, 465);
            this.tpRecurring.TabIndex = 1;
            this.tpRecurring.Text = "Recurring Pattern";
            this.tpRecurring.UseVisualStyleBackColor = true;
            // 
            // tmrGUI
            // 
            this.tmrGUI.Enabled = true;
            this.tmrGUI.Interval = 500;
            this.tmrGUI.Tick += new System.EventHandler(this.tmrGUI_Tick);
            // 
            // pgMain
            // 
            this.pgMain.ClassInstance = null;
            this.pgMain.ClassName = null;
            this.pgMain.ClearSelection = false;
            this.pgMain.DataGridView = null;
            this.pgMain.DB = null;
            this.pgMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pgMain.GroupNameFilter = "";
            this.pgMain.ID = -1L;
            this.pgMain.Location = new System.Drawing.Point(3, 3);
            this.pgMain.Margin = new System.Windows.Forms.Padding(4);
            this.pgMain.Name = "pgMain";
            this.pgMain.OriginalValue = null;
            this.pgMain.Query = null;
            this.pgMain.Size = new System.Drawing.Size(1182, 459);
            this.pgMain.TabIndex = 0;
            this.pgMain.WhereClause = null;
            this.pgMain.Load += new System.EventHandler(this.pgMain_Load);
            // 
            // pgRecurring
            // 
            this.pgRecurring.ClassInstance = null;
            this.pgRecurring.ClassName = null;
            this.pgRecurring.ClearSelection = false;
            this.pgRecurring.DataGridView = null;
            this.pgRecurring.DB = null;
            this.pgRecurring.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgRecurring.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pgRecurring.GroupNameFilter = "";
            this.pgRecurring.ID = -1L;
            this.pgRecurring.Location = new System.Drawing.Point(3, 3);
            this.pgRecurring.Margin = new System.Windows.Forms.Padding(4);
            this.pgRecurring.Name = "pgRecurring";
            this.pgRecurring.OriginalValue = null;
            this.pgRecurring.Query = null;
            this.pgRecurring.Size = new System.Drawing.Size(1182, 459);
            this.pgRecurring.TabIndex = 1;
            this.pgRecurring.WhereClause = null;
            // 
            // DocumentIndexDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DocumentIndexDetail";
            this.Size = new System.Drawing.Size(1196, 503);
            this.Load += new System.EventHandler(this.DocumentIndexDetail_Load);
            this.tcMain.ResumeLayout(false);
            this.tpDetail.ResumeLayout(false);
            this.tpRecurring.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpDetail;
        private System.Windows.Forms.TabPage tpRecurring;
        private System.Windows.Forms.Timer tmrGUI;
        private Core.Controls.PropertyGrid pgMain;
        private Core.Controls.PropertyGrid pgRecurring;
    }
}

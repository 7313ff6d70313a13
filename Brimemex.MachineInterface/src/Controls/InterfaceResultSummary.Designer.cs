namespace Brimemex.MachineInterface.Controls {
    partial class InterfaceResultSummary {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle gridHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle gridDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.components = new System.ComponentModel.Container();
            this.panTop = new System.Windows.Forms.Panel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblHeading = new System.Windows.Forms.Label();
            this.ibPeriod = new FontAwesomeIcons.IconButton();
            this.ibRefresh = new FontAwesomeIcons.IconButton();
            this.panBottom = new System.Windows.Forms.Panel();
            this.lblProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnProcess = new System.Windows.Forms.Button();
            this.btnCreateAll = new System.Windows.Forms.Button();
            this.btnCancelJob = new System.Windows.Forms.Button();
            this.dgvSummary = new System.Windows.Forms.DataGridView();
            this.cmsPeriod = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miWeek = new System.Windows.Forms.ToolStripMenuItem();
            this.miFortnight = new System.Windows.Forms.ToolStripMenuItem();
            this.miMonth = new System.Windows.Forms.ToolStripMenuItem();
            this.miQuarter = new System.Windows.Forms.ToolStripMenuItem();
            this.tmrLoad = new System.Windows.Forms.Timer(this.components);
            this.panTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ibPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibRefresh)).BeginInit();
            this.panBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSummary)).BeginInit();
            this.cmsPeriod.SuspendLayout();
            this.SuspendLayout();
            // 
            // panTop
            // 
            this.panTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panTop.Controls.Add(this.lblStatus);
            this.panTop.Controls.Add(this.lblHeading);
            this.panTop.Controls.Add(this.ibPeriod);
            this.panTop.Controls.Add(this.ibRefresh);
            this.panTop.Location = new System.Drawing.Point(12, 3);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(876, 28);
            this.panTop.TabIndex = 0;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblStatus.Location = new System.Drawing.Point(196, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Padding = new System.Windows.Forms.Padding(5);
            this.lblStatus.Size = new System.Drawing.Size(26, 26);
            this.lblStatus.TabIndex = 3;
            this.lblStatus.Text = "...";
            // 
            // lblHeading
            // 
            this.lblHeading.AutoSize = true;
            this.lblHeading.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblHeading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblHeading.Location = new System.Drawing.Point(36, 0);
            this.lblHeading.Margin = new System.Windows.Forms.Padding(3);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Padding = new System.Windows.Forms.Padding(10, 5, 0, 5);
            this.lblHeading.Size = new System.Drawing.Size(160, 26);
            this.lblHeading.TabIndex = 2;
            this.lblHeading.Text = "Interface Results";
            // 
            // ibPeriod
            // 
            this.ibPeriod.ActiveColor = System.Drawing.Color.Black;
            this.ibPeriod.BackColor = System.Drawing.Color.Transparent;
            this.ibPeriod.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibPeriod.Dock = System.Windows.Forms.DockStyle.Left;
            this.ibPeriod.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(204)))));
            this.ibPeriod.IconType = FontAwesomeIcons.IconType.calendar;
            this.ibPeriod.IconWeight = FontAwesomeIcons.IconWeight.Default;
            this.ibPeriod.InActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(204)))));
            this.ibPeriod.Location = new System.Drawing.Point(18, 0);
            this.ibPeriod.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibPeriod.Name = "ibPeriod";
            this.ibPeriod.Size = new System.Drawing.Size(18, 28);
            this.ibPeriod.TabIndex = 1;
            this.ibPeriod.TabStop = false;
            this.ibPeriod.ToolTipText = "Change the date range";
            this.ibPeriod.Click += new System.EventHandler(this.ibPeriod_Click);
            // 
            // ibRefresh
            // 
            this.ibRefresh.ActiveColor = System.Drawing.Color.Black;
            this.ibRefresh.BackColor = System.Drawing.Color.Transparent;
            this.ibRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibRefresh.Dock = System.Windows.Forms.DockStyle.Left;
            this.ibRefresh.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(204)))));
            this.ibRefresh.IconType = FontAwesomeIcons.IconType.sync;
            this.ibRefresh.IconWeight = FontAwesomeIcons.IconWeight.Default;
            this.ibRefresh.InActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(204)))));
            this.ibRefresh.Location = new System.Drawing.Point(0, 0);
            this.ibRefresh.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibRefresh.Name = "ibRefresh";
            this.ibRefresh.Size = new System.Drawing.Size(18, 28);
            this.ibRefresh.TabIndex = 0;
            this.ibRefresh.TabStop = false;
            this.ibRefresh.ToolTipText = "Refresh";
            this.ibRefresh.Click += new System.EventHandler(this.ibRefresh_Click);
            // 
            // panBottom
            // 
            this.panBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panBottom.Controls.Add(this.lblProgress);
            this.panBottom.Controls.Add(this.progressBar);
            this.panBottom.Controls.Add(this.btnProcess);
            this.panBottom.Controls.Add(this.btnCancelJob);
            this.panBottom.Controls.Add(this.btnCreateAll);
            this.panBottom.Location = new System.Drawing.Point(12, 453);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new System.Drawing.Size(876, 40);
            this.panBottom.TabIndex = 2;
            // 
            // lblProgress
            // 
            this.lblProgress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblProgress.Location = new System.Drawing.Point(0, 12);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(104, 18);
            this.lblProgress.TabIndex = 0;
            this.lblProgress.Text = "0/0  0%";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(110, 10);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(505, 20);
            this.progressBar.TabIndex = 1;
            // 
            // btnProcess
            // 
            this.btnProcess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProcess.Location = new System.Drawing.Point(781, 5);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(95, 30);
            this.btnProcess.TabIndex = 2;
            this.btnProcess.Text = "Process";
            this.btnProcess.UseVisualStyleBackColor = true;
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // btnCreateAll
            // 
            this.btnCreateAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateAll.Location = new System.Drawing.Point(621, 5);
            this.btnCreateAll.Name = "btnCreateAll";
            this.btnCreateAll.Size = new System.Drawing.Size(154, 30);
            this.btnCreateAll.TabIndex = 3;
            this.btnCreateAll.Text = "Calculate All";
            this.btnCreateAll.UseVisualStyleBackColor = true;
            this.btnCreateAll.Click += new System.EventHandler(this.btnCreateAll_Click);
            // 
            // btnCancelJob
            // 
            this.btnCancelJob.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelJob.ForeColor = System.Drawing.Color.Black;
            this.btnCancelJob.Location = new System.Drawing.Point(621, 5);
            this.btnCancelJob.Name = "btnCancelJob";
            this.btnCancelJob.Size = new System.Drawing.Size(154, 30);
            this.btnCancelJob.TabIndex = 4;
            this.btnCancelJob.Text = "Cancel Create Job";
            this.btnCancelJob.UseVisualStyleBackColor = true;
            this.btnCancelJob.Visible = false;
            this.btnCancelJob.Click += new System.EventHandler(this.btnCancelJob_Click);
            // 
            // dgvSummary
            // 
            this.dgvSummary.AllowUserToAddRows = false;
            this.dgvSummary.AllowUserToDeleteRows = false;
            this.dgvSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvSummary.BackgroundColor = System.Drawing.Color.White;
            this.dgvSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvSummary.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            gridHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            gridHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            gridHeaderStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            gridHeaderStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            gridHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            gridHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            gridHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvSummary.ColumnHeadersDefaultCellStyle = gridHeaderStyle;
            this.dgvSummary.ColumnHeadersHeight = 30;
            this.dgvSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            gridDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            gridDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            gridDefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            gridDefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            gridDefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            gridDefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            gridDefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvSummary.DefaultCellStyle = gridDefaultCellStyle;
            this.dgvSummary.Location = new System.Drawing.Point(12, 37);
            this.dgvSummary.Name = "dgvSummary";
            this.dgvSummary.ReadOnly = true;
            this.dgvSummary.RowHeadersWidth = 51;
            this.dgvSummary.RowTemplate.Height = 30;
            this.dgvSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSummary.Size = new System.Drawing.Size(876, 410);
            this.dgvSummary.TabIndex = 1;
            this.dgvSummary.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvSummary_CellContentClick);
            // 
            // cmsPeriod
            // 
            this.cmsPeriod.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miWeek,
            this.miFortnight,
            this.miMonth,
            this.miQuarter});
            this.cmsPeriod.Name = "cmsPeriod";
            this.cmsPeriod.Size = new System.Drawing.Size(142, 92);
            // 
            // miWeek
            // 
            this.miWeek.Name = "miWeek";
            this.miWeek.Size = new System.Drawing.Size(141, 22);
            this.miWeek.Tag = "week";
            this.miWeek.Text = "Last 7 Days";
            this.miWeek.Click += new System.EventHandler(this.PeriodMenuItem_Click);
            // 
            // miFortnight
            // 
            this.miFortnight.Name = "miFortnight";
            this.miFortnight.Size = new System.Drawing.Size(141, 22);
            this.miFortnight.Tag = "fortnight";
            this.miFortnight.Text = "Last 2 Weeks";
            this.miFortnight.Click += new System.EventHandler(this.PeriodMenuItem_Click);
            // 
            // miMonth
            // 
            this.miMonth.Name = "miMonth";
            this.miMonth.Size = new System.Drawing.Size(141, 22);
            this.miMonth.Tag = "month";
            this.miMonth.Text = "Last Month";
            this.miMonth.Click += new System.EventHandler(this.PeriodMenuItem_Click);
            // 
            // miQuarter
            // 
            this.miQuarter.Name = "miQuarter";
            this.miQuarter.Size = new System.Drawing.Size(141, 22);
            this.miQuarter.Tag = "quarter";
            this.miQuarter.Text = "Last Quarter";
            this.miQuarter.Click += new System.EventHandler(this.PeriodMenuItem_Click);
            // 
            // tmrLoad
            // 
            this.tmrLoad.Enabled = true;
            this.tmrLoad.Tick += new System.EventHandler(this.tmrLoad_Tick);
            // 
            // InterfaceResultSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panTop);
            this.Controls.Add(this.panBottom);
            this.Controls.Add(this.dgvSummary);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "InterfaceResultSummary";
            this.Size = new System.Drawing.Size(900, 500);
            this.panTop.ResumeLayout(false);
            this.panTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ibPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibRefresh)).EndInit();
            this.panBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSummary)).EndInit();
            this.cmsPeriod.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblHeading;
        private FontAwesomeIcons.IconButton ibPeriod;
        private FontAwesomeIcons.IconButton ibRefresh;
        private System.Windows.Forms.Panel panBottom;
        private System.Windows.Forms.Button btnProcess;
        private System.Windows.Forms.Button btnCreateAll;
        private System.Windows.Forms.Button btnCancelJob;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.DataGridView dgvSummary;
        private System.Windows.Forms.ContextMenuStrip cmsPeriod;
        private System.Windows.Forms.ToolStripMenuItem miWeek;
        private System.Windows.Forms.ToolStripMenuItem miFortnight;
        private System.Windows.Forms.ToolStripMenuItem miMonth;
        private System.Windows.Forms.ToolStripMenuItem miQuarter;
        private System.Windows.Forms.Timer tmrLoad;
    }
}

namespace Brimemex.Communication.Forms
{
    partial class Email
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
            System.Windows.Forms.DataGridViewCellStyle columnHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle labelCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle textBoxColumn2CellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpMessage = new System.Windows.Forms.TabPage();
            this.wbBody = new System.Windows.Forms.WebBrowser();
            this.panFooter = new System.Windows.Forms.Panel();
            this.btnRecallEmail = new System.Windows.Forms.Button();
            this.btnSendEmail = new System.Windows.Forms.Button();
            this.dgvEmail = new System.Windows.Forms.DataGridView();
            this.Key = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Label = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpPreview = new System.Windows.Forms.TabPage();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblMessage = new System.Windows.Forms.Label();
            this.tcMain.SuspendLayout();
            this.tpMessage.SuspendLayout();
            this.panFooter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEmail)).BeginInit();
            this.tpPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpMessage);
            this.tcMain.Controls.Add(this.tpPreview);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.ItemSize = new System.Drawing.Size(69, 30);
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(987, 627);
            this.tcMain.TabIndex = 0;
            this.tcMain.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tcMain_MouseClick);
            // 
            // tpMessage
            // 
            this.tpMessage.Controls.Add(this.wbBody);
            this.tpMessage.Controls.Add(this.panFooter);
            this.tpMessage.Controls.Add(this.dgvEmail);
            this.tpMessage.Location = new System.Drawing.Point(4, 34);
            this.tpMessage.Name = "tpMessage";
            this.tpMessage.Padding = new System.Windows.Forms.Padding(3);
            this.tpMessage.Size = new System.Drawing.Size(979, 589);
            this.tpMessage.TabIndex = 0;
            this.tpMessage.Text = "Message";
            this.tpMessage.UseVisualStyleBackColor = true;
            // 
            // wbBody
            // 
            this.wbBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbBody.Location = new System.Drawing.Point(3, 304);
            this.wbBody.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbBody.Name = "wbBody";
            this.wbBody.Size = new System.Drawing.Size(973, 232);
            this.wbBody.TabIndex = 27;
            this.wbBody.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.wbBody_DocumentCompleted);
            // 
            // panFooter
            // 
            this.panFooter.Controls.Add(this.btnRecallEmail);
            this.panFooter.Controls.Add(this.btnSendEmail);
            this.panFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panFooter.Location = new System.Drawing.Point(3, 536);
            this.panFooter.Name = "panFooter";
            this.panFooter.Size = new System.Drawing.Size(973, 50);
            this.panFooter.TabIndex = 28;
            // 
            // btnRecallEmail
            // 
            this.btnRecallEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRecallEmail.Location = new System.Drawing.Point(723, 10);
            this.btnRecallEmail.Name = "btnRecallEmail";
            this.btnRecallEmail.Size = new System.Drawing.Size(139, 30);
            this.btnRecallEmail.TabIndex = 31;
            this.btnRecallEmail.Text = "&Recall Message";
            this.btnRecallEmail.UseVisualStyleBackColor = true;
            this.btnRecallEmail.Visible = false;
            this.btnRecallEmail.Click += new System.EventHandler(this.btnRecallEmail_Click);
            // 
            // btnSendEmail
            // 
            this.btnSendEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSendEmail.Location = new System.Drawing.Point(868, 10);
            this.btnSendEmail.Name = "btnSendEmail";
            this.btnSendEmail.Size = new System.Drawing.Size(100, 30);
            this.btnSendEmail.TabIndex = 30;
            this.btnSendEmail.Text = "&Queue Email";
            this.btnSendEmail.UseVisualStyleBackColor = true;
            this.btnSendEmail.Click += new System.EventHandler(this.btnSendEmail_Click);
            // 
            // dgvEmail
            // 
            this.dgvEmail.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.dgvEmail.AllowUserToAddRows = false;
            this.dgvEmail.AllowUserToDeleteRows = false;
            this.dgvEmail.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvEmail.BackgroundColor = System.Drawing.Color.White;
            this.dgvEmail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvEmail.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            columnHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeadersCellStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            columnHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvEmail.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            this.dgvEmail.ColumnHeadersHeight = 30;
            this.dgvEmail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvEmail.ColumnHeadersVisible = false;
            this.dgvEmail.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Key,
            this.Label});
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvEmail.DefaultCellStyle = defaultCellStyle;
            this.dgvEmail.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvEmail.Location = new System.Drawing.Point(3, 3);
            this.dgvEmail.Name = "dgvEmail";
            this.dgvEmail.RowHeadersVisible = false;
            this.dgvEmail.RowTemplate.Height = 30;
            this.dgvEmail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvEmail.Size = new System.Drawing.Size(973, 301);
            this.dgvEmail.TabIndex = 26;
            this.dgvEmail.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvEmail_CellClick);
            this.dgvEmail.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvEmail_CellEndEdit);
            // 
            // Key
            // 
            this.Key.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Key.HeaderText = "Key";
            this.Key.Name = "Key";
            this.Key.Width = 5;
            // 
            // Label
            // 
            this.Label.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            labelCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            labelCellStyle.Format = "N2";
            labelCellStyle.NullValue = null;
            this.Label.DefaultCellStyle = labelCellStyle;
            this.Label.HeaderText = "Label";
            this.Label.Name = "Label";
            // 
            // tpPreview
            // 
            this.tpPreview.BackColor = System.Drawing.SystemColors.Control;
            this.tpPreview.Controls.Add(this.lblMessage);
            this.tpPreview.Location = new System.Drawing.Point(4, 34);
            this.tpPreview.Name = "tpPreview";
            this.tpPreview.Padding = new System.Windows.Forms.Padding(3);
            this.tpPreview.Size = new System.Drawing.Size(979, 589);
            this.tpPreview.TabIndex = 1;
            this.tpPreview.Text = "Attachment";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.HeaderText = "Key";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            textBoxColumn2CellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            textBoxColumn2CellStyle.Format = "N2";
            textBoxColumn2CellStyle.NullValue = null;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = textBoxColumn2CellStyle;
            this.dataGridViewTextBoxColumn2.HeaderText = "Label";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMessage.Location = new System.Drawing.Point(3, 3);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(16, 16);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "...";
            // 
            // Email
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(987, 627);
            this.Controls.Add(this.tcMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "Email";
            this.Text = "Send Email";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Email_Load);
            this.tcMain.ResumeLayout(false);
            this.tpMessage.ResumeLayout(false);
            this.panFooter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvEmail)).EndInit();
            this.tpPreview.ResumeLayout(false);
            this.tpPreview.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpMessage;
        private System.Windows.Forms.TabPage tpPreview;
        private System.Windows.Forms.DataGridView dgvEmail;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Key;
        private System.Windows.Forms.DataGridViewTextBoxColumn Label;
        private System.Windows.Forms.WebBrowser wbBody;
        private System.Windows.Forms.Panel panFooter;
        private System.Windows.Forms.Button btnSendEmail;
        private System.Windows.Forms.Button btnRecallEmail;
        private System.Windows.Forms.Label lblMessage;
    }
}

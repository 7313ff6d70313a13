namespace Brimemex.Controls
{
    partial class SubMenuItem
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
            this.btnSubMenu = new System.Windows.Forms.Button();
            this.ibFontAwesome = new FontAwesomeIcons.IconButton();
            this.btnCount = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ibFontAwesome)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSubMenu
            // 
            this.btnSubMenu.AutoSize = true;
            this.btnSubMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(23)))), ((int)(((byte)(24)))));
            this.btnSubMenu.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSubMenu.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSubMenu.FlatAppearance.BorderSize = 0;
            this.btnSubMenu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSubMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSubMenu.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(180)))), ((int)(((byte)(190)))));
            this.btnSubMenu.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSubMenu.Location = new System.Drawing.Point(124, 0);
            this.btnSubMenu.Margin = new System.Windows.Forms.Padding(5, 5, 0, 5);
            this.btnSubMenu.Name = "btnSubMenu";
            this.btnSubMenu.Size = new System.Drawing.Size(44, 31);
            this.btnSubMenu.TabIndex = 3;
            this.btnSubMenu.Text = "Title";
            this.btnSubMenu.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSubMenu.UseVisualStyleBackColor = false;
            this.btnSubMenu.Click += new System.EventHandler(this.btnSubMenu_Click);
            // 
            // ibFontAwesome
            // 
            this.ibFontAwesome.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ibFontAwesome.BackColor = System.Drawing.Color.Transparent;
            this.ibFontAwesome.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ibFontAwesome.Dock = System.Windows.Forms.DockStyle.Right;
            this.ibFontAwesome.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(204)))));
            this.ibFontAwesome.IconType = FontAwesomeIcons.IconType.AngleDown;
            this.ibFontAwesome.IconWeight = default(FontAwesomeIcons.IconWeight);
            this.ibFontAwesome.InActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(204)))));
            this.ibFontAwesome.Location = new System.Drawing.Point(168, 0);
            this.ibFontAwesome.Margin = new System.Windows.Forms.Padding(4);
            this.ibFontAwesome.Name = "ibFontAwesome";
            this.ibFontAwesome.Size = new System.Drawing.Size(32, 31);
            this.ibFontAwesome.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ibFontAwesome.TabIndex = 4;
            this.ibFontAwesome.TabStop = false;
            this.ibFontAwesome.ToolTipText = null;
            this.ibFontAwesome.Visible = false;
            // 
            // btnCount
            // 
            this.btnCount.AutoSize = true;
            this.btnCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(28)))), ((int)(((byte)(33)))));
            this.btnCount.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCount.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCount.FlatAppearance.BorderSize = 0;
            this.btnCount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(136)))), ((int)(((byte)(204)))));
            this.btnCount.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCount.Location = new System.Drawing.Point(0, 0);
            this.btnCount.Margin = new System.Windows.Forms.Padding(0);
            this.btnCount.Name = "btnCount";
            this.btnCount.Size = new System.Drawing.Size(10, 31);
            this.btnCount.TabIndex = 5;
            this.btnCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCount.UseVisualStyleBackColor = false;
            // 
            // SubMenuItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(23)))), ((int)(((byte)(24)))));
            this.Controls.Add(this.btnSubMenu);
            this.Controls.Add(this.ibFontAwesome);
            this.Controls.Add(this.btnCount);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SubMenuItem";
            this.Size = new System.Drawing.Size(200, 31);
            this.Load += new System.EventHandler(this.SubMenuItem_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ibFontAwesome)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSubMenu;
        private FontAwesomeIcons.IconButton ibFontAwesome;
        private System.Windows.Forms.Button btnCount;
    }
}

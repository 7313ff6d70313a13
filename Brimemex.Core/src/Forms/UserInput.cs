/*
 * Asks the user for one line of text under a heading the caller supplies. The caller sets
 * FieldTitle and Value before showing the form. On load, both are copied into the label and text
 * box, and the form's height is adjusted to fit the heading. OK or Return stores the trimmed text
 * in Value and clears IsCancel, while Cancel or Escape leaves IsCancel true. The title bar shows
 * the live character count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    public class UserInput : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblHeading;
        private TextBox tbInput;
        private Button btnCancel;
        private Button btnUpdate;

        public string Value { get; set; } = "";
        /// <summary>
        /// Starts true, so closing by the window's X button also reads as cancelled; only the OK
        /// button and Return set it false.
        /// </summary>
        public bool IsCancel { get; set; } = true;
        public string FieldTitle { get; set; } = "";

        public UserInput()
        {
            InitializeComponent();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            this.Value = this.tbInput.Text.Trim();
            this.IsCancel = false;
            this.Close();
        }

        private void UserInput_Load(object sender, EventArgs e)
        {
            this.lblHeading.Text = FieldTitle;
            this.tbInput.Text = Value;
            // Must run after the label text is set, because SetSize measures that text.
            this.SetSize();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.IsCancel = true;
            this.Close();
        }

        private void SetSize()
        {
            string txt = this.lblHeading.Text;
            int labelWidth = this.lblHeading.Width;
            using (Graphics g = this.CreateGraphics())
            {
                SizeF labelSize = g.MeasureString(txt, this.lblHeading.Font, labelWidth);
                // The heading is measured wrapped to the label's width. A heading 16.2 pixels tall
                // gives 150 + 17 = 167.
                this.Height = 150 + (int)System.Math.Ceiling(labelSize.Height);
            }
        }

        private void tbInput_KeyUp(object sender, KeyEventArgs e)
        {
            // Return commits exactly as the OK button does.
            if (e.KeyCode == Keys.Return)
            {
                this.Value = this.tbInput.Text.Trim();
                this.IsCancel = false;
                this.Close();
            }
        }

        private void tbInput_TextChanged(object sender, EventArgs e)
        {
            // Counts the untrimmed text, so spaces that are trimmed on commit still count here.
            this.Text = $"{this.tbInput.Text.Length} Characters";
        }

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
            this.lblHeading = new Label();
            this.tbInput = new TextBox();
            this.btnCancel = new Button();
            this.btnUpdate = new Button();
            this.SuspendLayout();

            this.lblHeading.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblHeading.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.lblHeading.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblHeading.Location = new Point(12, 12);
            this.lblHeading.Margin = new Padding(3);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new Size(359, 135);
            this.lblHeading.TabIndex = 27;
            this.lblHeading.Text = "Heading:";
            this.lblHeading.TextAlign = ContentAlignment.BottomLeft;

            this.tbInput.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbInput.Location = new Point(12, 153);
            this.tbInput.Name = "tbInput";
            this.tbInput.Size = new Size(356, 22);
            this.tbInput.TabIndex = 29;
            this.tbInput.TextChanged += new EventHandler(this.tbInput_TextChanged);
            this.tbInput.KeyUp += new KeyEventHandler(this.tbInput_KeyUp);

            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(12, 181);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(106, 30);
            this.btnCancel.TabIndex = 31;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.btnUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnUpdate.Location = new Point(262, 181);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new Size(106, 30);
            this.btnUpdate.TabIndex = 30;
            this.btnUpdate.Text = "&OK";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new EventHandler(this.btnUpdate_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(383, 232);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.tbInput);
            this.Controls.Add(this.lblHeading);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "UserInput";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "User Input";
            this.Load += new EventHandler(this.UserInput_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

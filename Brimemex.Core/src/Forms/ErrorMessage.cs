/*
 * Error dialog built in code: each constructor lays out the controls first and then hands a
 * heading and a detail object to SetContent, which fills the label and the read-only box. The
 * three constructors differ only in where the heading comes from: any object's ToString, a plain
 * string, or an exception's Message. OK is both the accept and the cancel button, so Enter and
 * Escape both close the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    /// <summary>
    /// Shows an error: the message as a heading and the detail (an exception's full text, or the
    /// value's ToString) in a read-only box, with an OK button.
    /// </summary>
    public class ErrorMessage : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblMessage;
        private TextBox tbDetail;
        private Button btnOK;

        public ErrorMessage(object message, object detail)
        {
            InitializeComponent();
            // A null message gives an empty heading, and a null detail gives an empty box.
            SetContent(message?.ToString(), detail);
        }

        public ErrorMessage(string message, Exception exception)
        {
            InitializeComponent();
            SetContent(message, exception);
        }

        public ErrorMessage(Exception message, Exception exception)
        {
            InitializeComponent();
            SetContent(message?.Message, exception);
        }

        private void SetContent(string message, object detail)
        {
            // This replaces the designer's "Error" text even when the message is null.
            this.lblMessage.Text = message ?? "";
            // An exception shows its type, message, stack trace and inner exceptions.
            string text = detail?.ToString() ?? "";
            // The text box needs Windows line breaks to show lines.
            this.tbDetail.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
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
            this.lblMessage = new Label();
            this.tbDetail = new TextBox();
            this.btnOK = new Button();
            this.SuspendLayout();

            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point);
            this.lblMessage.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(536, 60);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "Error";

            this.tbDetail.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbDetail.Location = new Point(12, 78);
            this.tbDetail.Multiline = true;
            this.tbDetail.Name = "tbDetail";
            this.tbDetail.ReadOnly = true;
            this.tbDetail.ScrollBars = ScrollBars.Both;
            this.tbDetail.Size = new Size(536, 230);
            this.tbDetail.TabIndex = 1;
            this.tbDetail.WordWrap = false;

            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(442, 318);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(106, 30);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(560, 360);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.tbDetail);
            this.Controls.Add(this.btnOK);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point);
            this.MinimizeBox = false;
            this.Name = "ErrorMessage";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Error";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

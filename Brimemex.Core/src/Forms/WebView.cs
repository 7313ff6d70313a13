/*
 * Shows an HTML string in a maximized window: the caller sets Html and then calls Render, which
 * writes the string to a uniquely named temp file and points the WebView2 control at it.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    public class WebView : Form
    {
        private System.ComponentModel.IContainer components;

        public string Html { get; set; } = "";

        public WebView()
        {
            InitializeComponent();
        }

        public void Render()
        {
            var filepath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.html");
            File.WriteAllText(filepath, this.Html);
            // Blocks the calling thread for one second between writing the file and navigating.
            Thread.Sleep(1000);
            // An absolute path given to Uri becomes a file URI.
            this.webView2Main.Source = new Uri(filepath);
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
            this.webView2Main = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this.webView2Main)).BeginInit();
            this.SuspendLayout();
            this.webView2Main.AllowExternalDrop = true;
            this.webView2Main.CreationProperties = null;
            this.webView2Main.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView2Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView2Main.Location = new System.Drawing.Point(0, 0);
            this.webView2Main.Name = "webView2Main";
            this.webView2Main.Size = new System.Drawing.Size(1067, 554);
            this.webView2Main.TabIndex = 0;
            this.webView2Main.ZoomFactor = 1D;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1067, 554);
            this.Controls.Add(this.webView2Main);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "WebView";
            this.Text = "WebView";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.webView2Main)).EndInit();
            this.ResumeLayout(false);
        }

        private Microsoft.Web.WebView2.WinForms.WebView2 webViewMain;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView2Main;
    }
}

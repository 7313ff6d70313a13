/*
 * Shows one PDF in a small dialog. LoadPdf keeps the PDF's bytes and local path in fields and
 * shows them with AzureUrl in a single label. Open hands the local path to the shell, and Save As
 * writes the held bytes to a chosen file, so LoadPdf must run before either button is used.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// Shows a downloaded PDF report: its number, where it is stored (AzureUrl) and its local copy,
    /// with buttons to open the copy in the system's viewer or save it elsewhere.
    /// </summary>
    public class PDFViewer : Form
    {
        private readonly Label lblInfo = new Label { Dock = DockStyle.Fill, Padding = new Padding(10) };
        private readonly FlowLayoutPanel panButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40 };
        private readonly Button btnOpen = new Button { Text = "Open", Width = 90 };
        private readonly Button btnSave = new Button { Text = "Save As…", Width = 90 };
        private byte[] pdf;
        private string localPath;

        public string AzureUrl { get; set; }

        public PDFViewer()
        {
            Text = "PDF";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(600, 220);
            panButtons.Controls.AddRange(new Control[] { btnOpen, btnSave });
            Controls.Add(lblInfo);
            // The bottom panel is added after the fill label. WinForms docks later-added controls
            // first, so the panel claims its strip and the label fills what remains.
            Controls.Add(panButtons);
            // Opens the path with its associated program; any exception, such as a missing viewer,
            // is shown in a message box instead of leaving the handler.
            btnOpen.Click += (s, e) => { try { Process.Start(localPath); } catch (Exception ex) { MessageBox.Show(ex.Message); } };
            btnSave.Click += (s, e) =>
            {
                using (var sfd = new SaveFileDialog { Filter = "PDF (*.pdf)|*.pdf", FileName = Path.GetFileName(localPath) })
                    if (sfd.ShowDialog() == DialogResult.OK) File.WriteAllBytes(sfd.FileName, pdf);
            };
        }

        public void LoadPdf(byte[] bytes, string documentNumber, string path)
        {
            pdf = bytes;
            localPath = path;
            Text = "PDF " + documentNumber;
            // AzureUrl is read here, so it must be set before LoadPdf to appear in the label.
            lblInfo.Text = "Document: " + documentNumber + "\r\nSize: " + bytes.Length + " bytes\r\nLocal copy: " + path + "\r\nStored at: " + AzureUrl;
        }
    }
}

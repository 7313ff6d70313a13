/*
 * Lets the user upload a local file to BLOB storage and open a DropdownExplorer in the container
 * panel. An upload names the stored file from the chosen file name plus a new GUID and reports the
 * returned URL or the error in a message box. The Continue and Reset buttons follow
 * DropdownExplorer's static resume point and are refreshed through its ResumePointChanged event.
 * On the first timer tick, a Session.ControlParameter of the form dropdownKey-key opens the
 * explorer at that key.
 */
using Brimemex.Core.API;
using Brimemex.Core.Classes;
using static Brimemex.Core.Classes.BLOB;
using BLOB = Brimemex.Core.API.BLOB;
using Brimemex.Core.Entities;
using System;
using System.IO;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    public partial class FileUpload : UserControl
    {
        /// <summary>
        /// Client whose BLOB folder name receives every upload.
        /// </summary>
        private const long UploadClientID = 13158;
        /// <summary>
        /// Only limits what the open dialog offers.
        /// </summary>
        private const string AllowedFilter = "Supported files (*.csv;*.xlsx;*.log;*.txt)|*.csv;*.xlsx;*.log;*.txt";

        public FileUpload()
        {
            InitializeComponent();

            DropdownExplorer.ResumePointChanged += DropdownExplorer_ResumePointChanged;
            // The event is static, so without this unsubscribe the disposed control would stay
            // referenced and keep receiving it.
            this.Disposed += (s, e) =>
            {
                DropdownExplorer.ResumePointChanged -= DropdownExplorer_ResumePointChanged;
            };
        }

        private void DropdownExplorer_ResumePointChanged(object sender, EventArgs e)
        {
            // BeginInvoke moves the refresh to the UI thread; the handle check skips controls that
            // have none or are disposed.
            if (this.IsHandleCreated && !this.IsDisposed)
                this.BeginInvoke((MethodInvoker)RefreshResumeButtons);
        }

        private async void btnUpload_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = AllowedFilter;
                ofd.Title = "Select a file to upload";

                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                this.Cursor = Cursors.WaitCursor;

                try
                {
                    // "My Report.CSV" gives extension ".csv" and a stored name of "My-Report-"
                    // plus 32 hex digits plus ".csv"; the GUID keeps repeated uploads of one file
                    // apart.
                    string fileExtension = Path.GetExtension(ofd.FileName).ToLower();
                    string description = Path.GetFileNameWithoutExtension(ofd.FileName);
                    string guid = Guid.NewGuid().ToString("N");
                    string uploadFolder = await Clients.CreateBLOBFolderNameFromClient(UploadClientID);
                    string publicUrl = await BLOB.BLOBUpload(new FilePayload
                    {
                        Container = "attachment",
                        FileName = description.Replace(" ", "-") + "-" + guid + fileExtension,
                        Folder = uploadFolder,
                        Source = File.ReadAllBytes(ofd.FileName),
                        ReportType = ReportType.Attachment
                    });

                    Log("URL: " + publicUrl);
                }
                catch (Exception ex)
                {
                    Log("ERROR: " + ex.Message);
                }
                finally
                {
                    // Restored whether the upload succeeded or threw.
                    this.Cursor = Cursors.Default;
                }
            }
        }

        private void Log(string message)
        {
            // Each message is a modal box stamped with the local time as yyyy-MM-dd HHmmss.
            MessageBox.Show(string.Format("{0:yyyy-MM-dd HHmmss}: {1}",DateTime.Now,message), "File Upload Log", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void tmrGui_Tick(object sender, EventArgs e)
        {
            // Turned off first so the tick logic runs only once after the control is created.
            tmrGui.Enabled = false;
            RefreshResumeButtons();

            if (string.IsNullOrEmpty(Session.ControlParameter))
                return;

            // Splits at the first hyphen only, so "dropdownKey-a-b" gives the key "a-b"; the
            // prefix match ignores case and both parts are trimmed.
            string[] parts = Session.ControlParameter.Split(new[] { '-' }, 2);
            if (parts.Length != 2)
                return;

            if (!string.Equals(parts[0].Trim(), "dropdownKey", StringComparison.OrdinalIgnoreCase))
                return;

            string parentKey = parts[1].Trim();
            ShowExplorer(parentKey);
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Stays null, and is passed to the explorer as null, when ControlParameter has no
            // dropdownKey prefix.
            string parentKey = null;

            if (!string.IsNullOrEmpty(Session.ControlParameter))
            {
                string[] parts = Session.ControlParameter.Split(new[] { '-' }, 2);
                if (parts.Length == 2 && string.Equals(parts[0].Trim(), "dropdownKey", StringComparison.OrdinalIgnoreCase))
                {
                    parentKey = parts[1].Trim();
                }
            }

            ShowExplorer(parentKey);
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            DropdownExplorer.ClearResumePoint();
            RefreshResumeButtons();
        }
        private void ShowExplorer(string parentKey)
        {
            // Disposes old children from the end down, since each disposal removes the child from
            // the collection, so only the new explorer remains.
            for (int i = panContainer.Controls.Count - 1; i >= 0; i--)
                panContainer.Controls[i].Dispose();

            var explorer = new DropdownExplorer() { ParentKey = parentKey, Dock = DockStyle.Fill };
            panContainer.Controls.Add(explorer);

            RefreshResumeButtons();
        }
        private void RefreshResumeButtons()
        {
            // Continue is enabled and Reset shown only while a resume point exists.
            bool canResume = DropdownExplorer.HasResumePoint;
            btnContinue.Enabled = canResume;
            btnReset.Visible = canResume;
        }
    }
}

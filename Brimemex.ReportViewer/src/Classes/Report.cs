/*
 * Moves report template files between the database and disk. Each method opens its own
 * DatabaseContext, loads a template by ID, and either writes its BLOB to a file and opens it, or
 * reads a file back into a new or existing template with size, user and version stamps. File reads
 * retry while another process holds the file. Uploads from a picker or a path attach the template
 * to the session company. A grid helper switches the soft-delete flag of the selected reports and
 * restyles their rows.
 */
using System;
using System.Data.Entity;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Classes;


namespace Brimemex.ReportViewer.Classes
{
    public class Report
    {
        /// <summary>
        /// Fixed folder for editable copies from EditTemplate. It is created on demand, unlike the
        /// per-day temp folder that ViewTemplate uses.
        /// </summary>
        public const String ScratchFolder = @"C:\Brimemex\Reports\Scratch";

        /// <summary>
        /// Writes the template's bytes under the user temp folder, in a subfolder for today's date,
        /// and opens the file with the program registered for its extension. Returns the path, or
        /// an empty string when the ID is unknown or the template has no bytes.
        /// </summary>
        public static async Task<string> ViewTemplate(long reportTemplateID)
        {

            var db = new DatabaseContext();
            var reportTemplate = await db.ReportTemplates.FindAsync(reportTemplateID);

            if (reportTemplate != null)
            {
                byte[] data = reportTemplate.BLOB;

                if (data != null && data.Length > 0)
                {
                    // Pads the order to two digits so the files sort by order: 3 becomes "03",
                    // while 123 stays "123".
                    string orderStr = reportTemplate.Order.ToString("D2");
                    // Removes every run of non-alphanumeric characters, so "Monthly Sales (v2)"
                    // becomes "MonthlySalesv2" and is usable in a file name.
                    string descClean = Regex.Replace(reportTemplate.Description, "[^A-Za-z0-9]+", "");
                    string ext = Helpers.GetFileExtensionFromFileType(reportTemplate.Extension);

                    // GetTempPath ends with a separator, so plain concatenation gives
                    // <temp>\<yyyy-MM-dd>\03-MonthlySalesv2-<yyyy-MM-dd-HHmmss>.xlsx. The time
                    // stamp keeps repeat views of one template apart.
                    string tempFile = $"{Path.GetTempPath()}{DateTime.Today:yyyy-MM-dd}\\{orderStr}-{descClean}-{DateTime.Now:yyyy-MM-dd-HHmmss}.{ext}";

                    // WriteAllBytes does not create folders, so the dated folder must exist first.
                    if (!Directory.Exists(Path.GetDirectoryName(tempFile)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(tempFile));
                    }


                    // Save the file then launch a viewer
                    File.WriteAllBytes(tempFile, data);



                    if (tempFile != null && tempFile != "")
                    {
                        Process.Start(tempFile);
                        return tempFile;
                    }




                }

            }
            return "";
        }

        /// <summary>
        /// Works like ViewTemplate, but writes to ScratchFolder and returns the path so the edited
        /// file can later be read back, as SaveTemplateFromFile does. Returns an empty string when
        /// the template is missing or has no bytes.
        /// </summary>
        public static async Task<string> EditTemplate(long reportTemplateID)
        {

            var db = new DatabaseContext();
            var reportTemplate = await db.ReportTemplates.FindAsync(reportTemplateID);

            if (reportTemplate != null)
            {
                byte[] data = reportTemplate.BLOB;

                if (data != null && data.Length > 0)
                {
                    string descClean = Regex.Replace(reportTemplate.Description, "[^A-Za-z0-9]+", "");
                    string ext = Helpers.GetFileExtensionFromFileType(reportTemplate.Extension);
                    // Eight uppercase hex characters from a new GUID stop two copies opened in the
                    // same second from sharing one file name.
                    string token = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

                    string file = Path.Combine(ScratchFolder,
                        $"{descClean}-{DateTime.Now:yyyy-MM-dd-HHmmss}-{token}.{ext}");

                    if (!Directory.Exists(ScratchFolder))
                        Directory.CreateDirectory(ScratchFolder);
                    File.WriteAllBytes(file, data);
                    Process.Start(file);
                    return file;
                }
            }
            return "";
        }

        /// <summary>
        /// Replaces the template's bytes with the file's contents and stamps size, time, user and a
        /// version increment. Returns false for a blank or missing path, an unknown ID, or a cancel
        /// while the file is locked.
        /// </summary>
        public static async Task<bool> SaveTemplateFromFile(long reportTemplateID, string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
                return false;

            var db = new DatabaseContext();
            var reportTemplate = await db.ReportTemplates.FindAsync(reportTemplateID);

            if (reportTemplate == null)
                return false;

            byte[] data;
            // Reading throws IOException while another program holds the file. The loop asks the
            // user to close it and tries again until the read succeeds or the user picks Cancel.
            while (true)
            {
                try
                {
                    data = File.ReadAllBytes(filePath);
                    break; // stop looping once file is read OK
                }
                catch (IOException)
                {
                    var result = MessageBox.Show(
                        $"The file '{Path.GetFileName(filePath)}' is still open. Please close it and click Retry.",
                        "File In Use",
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning);

                    if (result != DialogResult.Retry)
                        return false; // user cancelled
                }
            }

            reportTemplate.BLOB = data;
            reportTemplate.SizeInBytes = new FileInfo(filePath).Length;
            reportTemplate.UpdatedAt = DateTime.Now;
            reportTemplate.UpdatedBy = Session.User.UserName;
            reportTemplate.Version++;

            await db.SaveChangesAsync();
            return true;
        }

        /// <summary>
        /// Gives the found template a " (Copy)" description, version 1, a new GUID and the current
        /// user, sets the company when one is found, adds it and saves. Returns its
        /// ReportTemplateID, or -1 when no template has that ID.
        /// </summary>
        public static async Task<long> DuplicateTemplate(long reportTemplateID, long? companyID)
        {
            DatabaseContext db = new DatabaseContext();

            var reportTemplate = await db.ReportTemplates.FindAsync(reportTemplateID);

            if (reportTemplate != null)
            {
                string guid = Guid.NewGuid().ToString("N").ToUpper();
                ReportTemplate duplicateReportTemplate = new ReportTemplate();

                duplicateReportTemplate = reportTemplate;
                duplicateReportTemplate.Description = reportTemplate.Description + " (Copy)";
                duplicateReportTemplate.UpdatedAt = DateTime.Now;
                duplicateReportTemplate.UpdatedBy = Session.User.UserName;
                duplicateReportTemplate.Version = 1;
                duplicateReportTemplate.GUID = guid;

                // A null companyID, or one with no matching company, leaves the template's company
                // as it was.
                if (companyID != null)
                {
                    var company = await db.Companies.FindAsync(companyID);

                    if (company != null)
                        duplicateReportTemplate.Company = company;
                }

                db.ReportTemplates.Add(duplicateReportTemplate);
                await db.SaveChangesAsync();

                return duplicateReportTemplate.ReportTemplateID;
            }

            return -1;
        }

        /// <summary>
        /// Opens a file picker and stores the chosen file. With a null ID it adds a new template
        /// for the session company; otherwise the template with that ID gets the new bytes and a
        /// version bump. Returns the template's ID, or null if the dialog is cancelled.
        /// </summary>
        public static async Task<long?> AddTemplate(long? reportTemplateID)
        {
            DatabaseContext db = new DatabaseContext();
            ReportTemplate reportTemplate = new ReportTemplate();



            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "XLSX files (*.xlsx)|*.xlsx|DOCX files (*.docx)|*.docx|HTML files (*.html)|*.html|All files (*.*)|*.*";
            ofd.Title = "Select a Template Document to upload";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (reportTemplateID != null)
                {
                    reportTemplate = await db.ReportTemplates.FindAsync((long)reportTemplateID);
                }

                byte[] fileBytes = File.ReadAllBytes(ofd.FileName);
                string fileNameOnly = Path.GetFileNameWithoutExtension(ofd.FileName);
                string fileExtension = Path.GetExtension(ofd.FileName).ToLower();
                long FileSize = new FileInfo(ofd.FileName).Length;

                reportTemplate.BLOB = fileBytes;

                // Only .docx, .xlsx and .html set the type. Any other extension leaves Extension
                // as it was.
                if (fileExtension.ToUpper() == ".DOCX")
                {
                    reportTemplate.Extension = Extensions.WORDXML;
                }
                else if (fileExtension.ToUpper() == ".XLSX")
                {
                    reportTemplate.Extension = Extensions.EXCEL;
                }
                else if (fileExtension.ToUpper() == ".HTML")
                {
                    reportTemplate.Extension = Extensions.HTML;
                }

                reportTemplate.SizeInBytes = FileSize;

                // Only new templates take their description from the file name, so "Invoice
                // Layout.docx" gives "Invoice Layout". Updates keep the existing description.
                if (reportTemplateID == null)
                {
                    reportTemplate.CreatedBy = Session.User.UserName;
                    string guid = Guid.NewGuid().ToString("N").ToUpper();

                    var company = await db.Companies.FindAsync(Session.Company.CompanyID);

                    reportTemplate.Company = company;
                    reportTemplate.GUID = guid;

                    reportTemplate.Description = fileNameOnly;
                    db.ReportTemplates.Add(reportTemplate);
                }
                else
                {
                    reportTemplate.UpdatedAt = DateTime.Now;
                    reportTemplate.UpdatedBy = Session.User.UserName;
                    reportTemplate.Version = reportTemplate.Version + 1;
                }

                await db.SaveChangesAsync();

                // Only Word templates show the token warning. Excel and HTML uploads return
                // without a message.
                if (reportTemplate.Extension == Extensions.WORDXML)
                {
                    MessageBox.Show("Take care when typing tokens. Ensure your document editor is not underlining the token as a miss spelled word. Accept/Ignore all the underlined tokens. Tokens are defined in the format *|TOKEN|* and is case sensitive");

                }

                return reportTemplate.ReportTemplateID;

            }

            return null;

        }

        // Adds a new Excel template from a file path without opening a file-picker dialog.
        public static async Task<long?> AddExcelTemplateFromFile(string filePath, string description)
        {
            // A blank or missing path returns null before the database is touched. The retry loop
            // below also returns null if the user cancels while the file is locked.
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
                return null;

            DatabaseContext db = new DatabaseContext();
            ReportTemplate reportTemplate = new ReportTemplate();

            byte[] fileBytes;
            while (true)
            {
                try
                {
                    fileBytes = File.ReadAllBytes(filePath);
                    break;
                }
                catch (IOException)
                {
                    var result = MessageBox.Show(
                        $"The file '{Path.GetFileName(filePath)}' is open in Excel (or another process). Please close it and click Retry.",
                        "File In Use",
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Warning);

                    if (result != DialogResult.Retry)
                        return null;
                }
            }

            long fileSize = new FileInfo(filePath).Length;

            reportTemplate.BLOB = fileBytes;
            reportTemplate.Extension = Extensions.EXCEL;
            reportTemplate.SizeInBytes = fileSize;
            reportTemplate.Description = description;
            reportTemplate.CreatedBy = Session.User.UserName;
            reportTemplate.GUID = Guid.NewGuid().ToString("N").ToUpper();

            var company = await db.Companies.FindAsync(Session.Company.CompanyID);
            reportTemplate.Company = company;
            // Every template added here gets the same defaults whatever the sheet holds: no
            // signature, row repeating on, tokens on row 3 and data from row 4.
            reportTemplate.IsAddSignature = false;
            reportTemplate.IsRowRepeater = true;
            reportTemplate.TokenRow = 3;
            reportTemplate.DataRow = 4;

            db.ReportTemplates.Add(reportTemplate);
            await db.SaveChangesAsync();

            return reportTemplate.ReportTemplateID;
        }

        /// <summary>
        /// Switches soft deletion for each selected row. A deleted report is restored and drawn
        /// normally; any other is marked deleted, greyed and tagged "DELETED". Each row is
        /// deselected and each change is saved as it happens.
        /// </summary>
        public static async Task DeleteSelectedReports(DataGridView dgv)
        {

            DatabaseContext db = new DatabaseContext();
            DataGridViewSelectedRowCollection selectedRows = dgv.SelectedRows;

            foreach (var row in selectedRows)
            {
                int rowIndex = ((DataGridViewRow)row).Index;
                // The grid needs a "ReportID" column whose values are boxed longs, or this
                // unboxing cast throws.
                long reportID = (long)dgv["ReportID", rowIndex].Value;
                var report = await db.Reports.FindAsync(reportID);

                if (report.IsDeleted)
                {
                    dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.White;
                    dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Session.HighlightDisabledDark;
                    dgv.Rows[rowIndex].Tag = null;
                    dgv.Rows[rowIndex].Selected = false;
                    report.IsDeleted = false;
                    // Saving inside the loop commits each row on its own, so a failure partway
                    // keeps the changes to earlier rows.
                    await db.SaveChangesAsync();

                }
                else
                {
                    dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.LightGray;
                    dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Gray;
                    dgv.Rows[rowIndex].Tag = "DELETED";
                    dgv.Rows[rowIndex].Selected = false;
                    report.IsDeleted = true;
                    await db.SaveChangesAsync();
                }


            }
        }
    }


    public enum ReportListType : byte
    {
        Client = 0,
        Invoice = 1,
        Photo = 2,
        Transactions = 3
    }
}

/*
 * Copies every active report template of one company to another company in the same database, as a
 * WinForms tool action. The click handler checks the two typed IDs, loads both companies, reads
 * the source templates untracked, and asks for confirmation naming the server and database. It
 * then builds one new ReportTemplate per source row, attaches it to the destination company, and
 * awaits SaveCloneAsync after each Add, logging progress to the output box and the button caption.
 * Two static helpers copy BillableItem scalar fields, into a fresh object or over an existing one,
 * turning null strings into empty strings.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using QRCoder;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Builds a new, unsaved BillableItem that carries only src's scalar values and no key or
        /// navigation properties, so the result can be added as a separate row instead of reusing
        /// src's identity. Null strings become "", and the two colour fields fall back to
        /// "255,255,255". Value-type fields such as amounts, tiers, limits and flags are copied as
        /// they are.
        /// </summary>
        private static BillableItem CloneBillableItemScalars(BillableItem src)
        {
            // Each "?? \"\"" only replaces null: an empty or whitespace string in src stays
            // exactly as it is.
            return new BillableItem
            {
                Code = src.Code ?? "",
                Description = src.Description ?? "",
                Language = src.Language,
                Amount = src.Amount,
                IsIgnoreTieredAmount = src.IsIgnoreTieredAmount,
                AmountTier1 = src.AmountTier1,
                AmountTier2 = src.AmountTier2,
                AmountTier3 = src.AmountTier3,
                AmountTier4 = src.AmountTier4,
                AmountTier5 = src.AmountTier5,
                TaxDescription = src.TaxDescription ?? "",
                IsTaxApplicable = src.IsTaxApplicable,
                IsBillable = src.IsBillable,
                GroupCode = src.GroupCode,
                IsLab = src.IsLab,
                IsInventoryTracked = src.IsInventoryTracked,
                IsJournal = src.IsJournal,
                IsPayment = src.IsPayment,
                IsDiscount = src.IsDiscount,
                IsPenalty = src.IsPenalty,
                IsProfile = src.IsProfile,
                IsCredit = src.IsCredit,
                InputType = src.InputType ?? "",
                ExcelCell = src.ExcelCell ?? "",
                UnitOfMeasure = src.UnitOfMeasure ?? "",
                DefaultValue = src.DefaultValue ?? "",
                Group = src.Group ?? "",
                Department = src.Department ?? "",
                Notes = src.Notes ?? "",
                DropdownOptions = src.DropdownOptions ?? "",
                IsCPI = src.IsCPI,
                IsShowOnSummaryOnly = src.IsShowOnSummaryOnly,
                Custom1 = src.Custom1 ?? "",
                Custom2 = src.Custom2 ?? "",
                Custom3 = src.Custom3 ?? "",
                Custom4 = src.Custom4 ?? "",
                Custom5 = src.Custom5 ?? "",
                FlagColor = src.FlagColor ?? "255,255,255",
                MarkerColor = src.MarkerColor ?? "255,255,255",
                MarkerLabel = src.MarkerLabel ?? "",
                Developer = src.Developer ?? "",
                InterfaceCode = src.InterfaceCode ?? "",
                Format = src.Format ?? "",
                Calculation = src.Calculation ?? "",
                IsManualEntryAllowed = src.IsManualEntryAllowed,
                IsLimitWarningEnabled = src.IsLimitWarningEnabled,
                IsWarningRangeEnabled = src.IsWarningRangeEnabled,
                LowerLimitWarning = src.LowerLimitWarning,
                LowerLimitReference = src.LowerLimitReference,
                UpperLimitReference = src.UpperLimitReference,
                UpperLimitWarning = src.UpperLimitWarning,
                WithinLimitReferencePhrase = src.WithinLimitReferencePhrase ?? "",
                LowerLimitReferencePhrase = src.LowerLimitReferencePhrase ?? "",
                UpperLimitReferencePhrase = src.UpperLimitReferencePhrase ?? "",
                Specification = src.Specification ?? "",
                IsWarningNotificationsEnabled = src.IsWarningNotificationsEnabled,
                TestMethod = src.TestMethod ?? "",
                Method = src.Method ?? "",
                StandardMethod = src.StandardMethod ?? "",
                LimitOfDetection = src.LimitOfDetection,
                MethodQuantificationLimit = src.MethodQuantificationLimit,
                MethodDetectionLimit = src.MethodDetectionLimit,
                MethodDetectionLimitPhrase = src.MethodDetectionLimitPhrase ?? "",
                Certification = src.Certification ?? "",
                Risk = src.Risk ?? "",
                ShowOnReport = src.ShowOnReport,
                InventoryLevel = src.InventoryLevel,
                InventoryVeryLowWarningLevel = src.InventoryVeryLowWarningLevel,
                InventoryLowWarningLevel = src.InventoryLowWarningLevel,
                InventoryNotificationEmail = src.InventoryNotificationEmail ?? "",
                InventoryLinkedConsumable = src.InventoryLinkedConsumable ?? "",
                InventoryDeductableUnit = src.InventoryDeductableUnit ?? ""
            };
        }

        /// <summary>
        /// Overwrites the scalar fields of an entity the caller already holds with src's values,
        /// using the same null rules as CloneBillableItemScalars. Keys and navigation properties of
        /// existing are left alone. Any field added to one helper has to be added to the other too,
        /// or clones and updates will drift apart.
        /// </summary>
        private static void ApplyBillableItemScalars(BillableItem src, BillableItem existing)
        {
            // If existing is tracked by a context, these assignments are what the next save will
            // write, so a null in src clears the stored text to "".
            existing.Code = src.Code ?? "";
            existing.Description = src.Description ?? "";
            existing.Language = src.Language;
            existing.Amount = src.Amount;
            existing.IsIgnoreTieredAmount = src.IsIgnoreTieredAmount;
            existing.AmountTier1 = src.AmountTier1;
            existing.AmountTier2 = src.AmountTier2;
            existing.AmountTier3 = src.AmountTier3;
            existing.AmountTier4 = src.AmountTier4;
            existing.AmountTier5 = src.AmountTier5;
            existing.TaxDescription = src.TaxDescription ?? "";
            existing.IsTaxApplicable = src.IsTaxApplicable;
            existing.IsBillable = src.IsBillable;
            existing.GroupCode = src.GroupCode;
            existing.IsLab = src.IsLab;
            existing.IsInventoryTracked = src.IsInventoryTracked;
            existing.IsJournal = src.IsJournal;
            existing.IsPayment = src.IsPayment;
            existing.IsDiscount = src.IsDiscount;
            existing.IsPenalty = src.IsPenalty;
            existing.IsProfile = src.IsProfile;
            existing.IsCredit = src.IsCredit;
            existing.InputType = src.InputType ?? "";
            existing.ExcelCell = src.ExcelCell ?? "";
            existing.UnitOfMeasure = src.UnitOfMeasure ?? "";
            existing.DefaultValue = src.DefaultValue ?? "";
            existing.Group = src.Group ?? "";
            existing.Department = src.Department ?? "";
            existing.Notes = src.Notes ?? "";
            existing.DropdownOptions = src.DropdownOptions ?? "";
            existing.IsCPI = src.IsCPI;
            existing.IsShowOnSummaryOnly = src.IsShowOnSummaryOnly;
            existing.Custom1 = src.Custom1 ?? "";
            existing.Custom2 = src.Custom2 ?? "";
            existing.Custom3 = src.Custom3 ?? "";
            existing.Custom4 = src.Custom4 ?? "";
            existing.Custom5 = src.Custom5 ?? "";
            // A null colour becomes "255,255,255", not an empty string, so later code that reads
            // this field always gets an R,G,B triple rather than "".
            existing.FlagColor = src.FlagColor ?? "255,255,255";
            existing.MarkerColor = src.MarkerColor ?? "255,255,255";
            existing.MarkerLabel = src.MarkerLabel ?? "";
            existing.Developer = src.Developer ?? "";
            existing.InterfaceCode = src.InterfaceCode ?? "";
            existing.Format = src.Format ?? "";
            existing.Calculation = src.Calculation ?? "";
            existing.IsManualEntryAllowed = src.IsManualEntryAllowed;
            existing.IsLimitWarningEnabled = src.IsLimitWarningEnabled;
            existing.IsWarningRangeEnabled = src.IsWarningRangeEnabled;
            existing.LowerLimitWarning = src.LowerLimitWarning;
            existing.LowerLimitReference = src.LowerLimitReference;
            existing.UpperLimitReference = src.UpperLimitReference;
            existing.UpperLimitWarning = src.UpperLimitWarning;
            existing.WithinLimitReferencePhrase = src.WithinLimitReferencePhrase ?? "";
            existing.LowerLimitReferencePhrase = src.LowerLimitReferencePhrase ?? "";
            existing.UpperLimitReferencePhrase = src.UpperLimitReferencePhrase ?? "";
            existing.Specification = src.Specification ?? "";
            existing.IsWarningNotificationsEnabled = src.IsWarningNotificationsEnabled;
            existing.TestMethod = src.TestMethod ?? "";
            existing.Method = src.Method ?? "";
            existing.StandardMethod = src.StandardMethod ?? "";
            existing.LimitOfDetection = src.LimitOfDetection;
            existing.MethodQuantificationLimit = src.MethodQuantificationLimit;
            existing.MethodDetectionLimit = src.MethodDetectionLimit;
            existing.MethodDetectionLimitPhrase = src.MethodDetectionLimitPhrase ?? "";
            existing.Certification = src.Certification ?? "";
            existing.Risk = src.Risk ?? "";
            existing.ShowOnReport = src.ShowOnReport;
            existing.InventoryLevel = src.InventoryLevel;
            existing.InventoryVeryLowWarningLevel = src.InventoryVeryLowWarningLevel;
            existing.InventoryLowWarningLevel = src.InventoryLowWarningLevel;
            existing.InventoryNotificationEmail = src.InventoryNotificationEmail ?? "";
            existing.InventoryLinkedConsumable = src.InventoryLinkedConsumable ?? "";
            existing.InventoryDeductableUnit = src.InventoryDeductableUnit ?? "";
        }

        /// <summary>
        /// The handler is async void, so the form stays responsive during the database awaits. Each
        /// early return happens before the activity indicator appears, so only the copy loop needs
        /// the try/finally cleanup.
        /// </summary>
        private async void btnCopyReports_Click(object sender, EventArgs e)
        {
            // Show Output tab and clear previous output
            tcMain.SelectedTab = tpOutput;
            // Replaces the earlier output instead of appending to it, so the log shows only this
            // run.
            tbOutputGeneral.Text = "Copy Reports: starting...\r\n";
            // Pumps messages so the tab switch and the starting text paint before the synchronous
            // parse and the first await.
            Application.DoEvents();

            // Validate input
            if (!long.TryParse(tbFromCompanyID.Text, out long fromCompanyID) ||
                !long.TryParse(tbToCompanyID.Text, out long toCompanyID))
            {
                // Both IDs must parse as long; "12a" or an empty box fails here before any
                // database work starts.
                tbOutputGeneral.AppendText("Validation failed: Please enter valid numeric IDs for From Company and To Company.\r\n");
                MessageBox.Show("Please enter valid numeric IDs for From Company and To Company.");
                return;
            }

            // A single context serves the company lookups, the template query and every insert, so
            // toCompany is tracked by the same context that saves the new rows.
            var db = new DatabaseContext();

            // Verify both companies exist
            var fromCompany = await db.Companies.FindAsync(fromCompanyID);
            // FindAsync returns null for an unknown key, which stops the copy with a message.
            if (fromCompany == null)
            {
                tbOutputGeneral.AppendText("'From' Company not found.\r\n");
                MessageBox.Show("'From' Company not found.");
                return;
            }

            // The destination is loaded through the same context so it can be attached to each new
            // template as Company.
            var toCompany = await db.Companies.FindAsync(toCompanyID);
            if (toCompany == null)
            {
                tbOutputGeneral.AppendText("'To' Company not found.\r\n");
                MessageBox.Show("'To' Company not found.");
                return;
            }

            // Logs the step before the template query, which may take a while because the rows
            // include their BLOB data.
            tbOutputGeneral.AppendText($"Loading report templates from source company...\r\n");
            Application.DoEvents();

            // Load source reports (with BLOB data) — only active reports, include Company navigation
            var sourceReports = await db.ReportTemplates
                .AsNoTracking()
                .Include(r => r.Company)
                .Where(r => r.Company.CompanyID == fromCompanyID && r.IsActive)
                .ToListAsync();

            // A company with no active templates ends the run here, before the confirmation
            // dialog.
            if (sourceReports.Count == 0)
            {
                tbOutputGeneral.AppendText("Copy Reports: No active report templates found for the given From Company.\r\n");
                MessageBox.Show("No active report templates found for the given From Company.");
                return;
            }

            // Falls back DisplayName, then RegisteredName, then the ID as text, e.g. "42". Only
            // null triggers the fallback, so an empty DisplayName shows as blank.
            string fromCompanyName = fromCompany.DisplayName ?? fromCompany.RegisteredName ?? fromCompanyID.ToString();
            string toCompanyName = toCompany.DisplayName ?? toCompany.RegisteredName ?? toCompanyID.ToString();
            // Server and database come from the live connection string, so the user sees which
            // database the inserts will go to.
            string sourceServer = new SqlConnectionStringBuilder(db.Database.Connection.ConnectionString).DataSource ?? "(unknown)";
            string sourceDatabase = new SqlConnectionStringBuilder(db.Database.Connection.ConnectionString).InitialCatalog ?? "(unknown)";

            // Any answer other than Yes, including closing the dialog, cancels the copy before
            // anything is written.
            var confirm = MessageBox.Show(
                $"You are about to copy {sourceReports.Count:N0} report template(s) from:\r\n\r\n" +
                $"  {fromCompanyName}\r\n\r\n" +
                $"to:\r\n\r\n" +
                $"  {toCompanyName}\r\n\r\n" +
                $"Database: Server={sourceServer}, Database={sourceDatabase}\r\n\r\n" +
                $"Each report will receive a new BLOB and GUID. Continue?",
                "Copy Reports - Confirm",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (confirm != DialogResult.Yes)
            {
                tbOutputGeneral.AppendText("Copy cancelled by user.\r\n");
                return;
            }

            // The indicator opens only after confirmation and is closed in the finally block
            // below.
            var activity = new ActivityIndicator();
            activity.SetText("Copying report templates...");
            activity.Show();

            try
            {
                // total fixes the denominator of the progress caption, e.g. "3/12" while the third
                // of twelve templates is copied.
                int total = sourceReports.Count;
                int counter = 0;

                // The source rows were read with AsNoTracking, so adding new entities in this loop
                // leaves them untouched and nothing of theirs is written back.
                foreach (var src in sourceReports)
                {
                    counter++;
                    btnCopyReports.Text = $"{counter}/{total}";
                    Application.DoEvents();

                    // The GUID is a fresh 32-character uppercase hex string with no hyphens, and
                    // the audit fields start over at version 1 under the current user. Company is
                    // set to toCompany, and every other column is taken from src, with nulls in
                    // most string fields turned into "" and TabPrefix falling back to "Batch".
                    var newReport = new ReportTemplate
                    {
                        Description = src.Description ?? "",
                        Order = src.Order,
                        Extension = src.Extension,
                        Language = src.Language,
                        GUID = Guid.NewGuid().ToString("N").ToUpper(),
                        BLOB = src.BLOB,
                        Path = src.Path ?? "",
                        SizeInBytes = src.SizeInBytes,
                        SignatureUserRoles = src.SignatureUserRoles ?? "",
                        FormName = src.FormName ?? "",
                        IsActive = src.IsActive,
                        Developer = src.Developer ?? "",
                        IsRowRepeater = src.IsRowRepeater,
                        TokenRow = src.TokenRow,
                        DataRow = src.DataRow,
                        IsAddSignature = src.IsAddSignature,
                        SignatureRow = src.SignatureRow,
                        SignatureColumn = src.SignatureColumn,
                        SignatureSize = src.SignatureSize,
                        CredentialsRow = src.CredentialsRow,
                        CredentialsColumn = src.CredentialsColumn,
                        IsExcelTokensUsed = src.IsExcelTokensUsed,

                        ConditionalRowLogic = src.ConditionalRowLogic ?? "",
                        Entity = src.Entity,
                        Filter = src.Filter ?? "",
                        SortOrder = src.SortOrder ?? "",
                        SortDirection = src.SortDirection,
                        DeleteRowsCheckCells = src.DeleteRowsCheckCells ?? "",
                        CoverPages = src.CoverPages,
                        WordLayout = src.WordLayout,
                        WordSegment = src.WordSegment,
                        HeaderSegment = src.HeaderSegment,
                        FooterSegment = src.FooterSegment,
                        FormFilter = src.FormFilter,

                        IsProximityMapEnabled = src.IsProximityMapEnabled,
                        ProximityMapFormTokenTrigger = src.ProximityMapFormTokenTrigger ?? "",
                        ProximityMapTriggerPhrase = src.ProximityMapTriggerPhrase ?? "",
                        ProximityMapDefaultMarkerColor = src.ProximityMapDefaultMarkerColor ?? "",
                        ProximityMapTriggerMarkerColor = src.ProximityMapTriggerMarkerColor ?? "",

                        // Lineage / audit for new record
                        CreatedBy = Session.User.UserName,
                        CreatedAt = DateTime.Now,
                        Version = 1,
                        UpdatedBy = "",
                        UpdatedAt = null,

                        // Attach the destination company entity
                        Company = toCompany,

                        SystemCode = src.SystemCode ?? "",
                        SampleNumberCode = src.SampleNumberCode ?? "",
                        IsIndividualReports = src.IsIndividualReports,
                        IsMultipleSamplesPerPage = src.IsMultipleSamplesPerPage,
                        MaxColumnsPerPage = src.MaxColumnsPerPage,
                        SampleNumberColumn = src.SampleNumberColumn ?? "",
                        RowLayout = src.RowLayout ?? "",
                        TabPrefix = src.TabPrefix ?? "Batch",
                        IsRemoveTemplate = src.IsRemoveTemplate
                    };

                    // Each template is added and saved one at a time, so a failure partway leaves
                    // the earlier copies in place.
                    db.ReportTemplates.Add(newReport);
                    // The ID in the log line below is read only after this save completes.
                    await SaveCloneAsync(db);

                    // Logs the source and new IDs side by side so each copy can be traced back to
                    // its source.
                    tbOutputGeneral.AppendText($"  Copied: {src.Description} (ID: {src.ReportTemplateID} → {newReport.ReportTemplateID})\r\n");
                    Application.DoEvents();
                }

                // The caption is reset here for the success path; the finally block resets it
                // again for the failure path.
                btnCopyReports.Text = "Copy Reports";
                tbOutputGeneral.AppendText($"\r\nCopy completed. Total reports copied: {counter}\r\n");
                MessageBox.Show($"Copy completed.\r\nTotal reports copied: {counter}");
            }
            finally
            {
                // Runs on success and on any exception from a save, so the indicator never stays
                // open and the button never keeps a stale "n/total" caption.
                activity.Close();
                btnCopyReports.Text = "Copy Reports";
            }
        }

        private void coverLettersWIPToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer's components container only on an explicit dispose, then lets the
        /// UserControl base release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

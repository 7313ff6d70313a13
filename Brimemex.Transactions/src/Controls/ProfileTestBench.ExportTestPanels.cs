/*
 * Exports every loaded profile that has a billable item to one Excel worksheet: a bold header row,
 * then one row per non-deleted transaction on each profile's invoice. After the user picks a path,
 * it shows a progress indicator and gets each profile's invoice id from
 * EnsureInvoiceForProfileAsync. It then loads that invoice's transactions in display order and
 * writes them out. Planned input, known answer and note come from the stored results matched by
 * profile and item code, falling back to seed entries. The same part also defines the profile and
 * item row types and the item row ordering.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;
using OfficeOpenXml;
using Transaction = Brimemex.Core.Entities.Transaction;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// Profile test bench: test-panel editing, planned-vs-actual comparison with
    /// result checking, logs and exports.
    /// </summary>
    public partial class ProfileTestBench : UserControl
    {
        // Neutral shell palette.
        private static readonly Color TextColor = Color.FromArgb(64, 64, 64);
        private static readonly Color LogTextColor = Color.FromArgb(64, 64, 64);
        private static readonly Color LogErrorColor = Color.FromArgb(176, 0, 32);
        private static readonly Color LogPassColor = Color.FromArgb(21, 87, 36);
        private static readonly Color LogHeaderColor = Color.FromArgb(0, 70, 140);
        private static readonly Color LogHighlightBack = Color.FromArgb(255, 247, 191);

        /// <summary>
        /// Sorts by group (null treated as empty, case-insensitive), then input rows before
        /// calculated rows, then DisplayOrder, then TransactionID as a final tie-break. For
        /// example, in the same group an input row with DisplayOrder 5 still precedes a calculated
        /// row with DisplayOrder 1.
        /// </summary>
        internal static int CompareItemRows(ItemRow a, ItemRow b)
        {
            int byGroup = string.Compare(a.Group ?? "", b.Group ?? "", StringComparison.OrdinalIgnoreCase);
            if (byGroup != 0)
                return byGroup;

            // Calculated rows sort after inputs within a group regardless of their display order.
            if (a.IsCalculated != b.IsCalculated)
                return a.IsCalculated ? 1 : -1;

            if (a.DisplayOrder != b.DisplayOrder)
                return a.DisplayOrder.CompareTo(b.DisplayOrder);

            return a.TransactionID.CompareTo(b.TransactionID);
        }

        /// <summary>
        /// One loaded profile; only entries with BillableItemID above zero are exported. Status
        /// starts as "Pending".
        /// </summary>
        public class ProfileEntry
        {
            public long BillableItemID { get; set; }
            public string Code { get; set; } = "";
            public string Description { get; set; } = "";
            public string Total { get; set; } = "";
            public string Status { get; set; } = "Pending";
            public string Note { get; set; } = "";
            public long InvoiceId { get; set; }
            public bool IsCase { get; set; }
            public long SourceInvoiceId { get; set; }
        }

        /// <summary>
        /// One line of the planned-versus-actual comparison; CompareItemRows orders these by Group,
        /// IsCalculated, DisplayOrder and TransactionID.
        /// </summary>
        public class ItemRow
        {
            public long TransactionID { get; set; }
            public long BillableItemId { get; set; }
            public string Code { get; set; } = "";
            public string Description { get; set; } = "";
            public string Calculation { get; set; } = "";
            public string CalcPrefix { get; set; } = "";
            public string CalculationDisplay { get; set; } = "";
            public string Value { get; set; } = "";
            public string Unit { get; set; } = "";
            public string KnownAnswer { get; set; } = "";
            public string Actual { get; set; } = "";
            public string Result { get; set; } = "";
            public bool IsCalculated { get; set; }
            public bool Updated { get; set; }
            public bool? CheckPassed { get; set; }
            public string Note { get; set; } = "";
            public string RawFormat { get; set; } = "";
            public string Group { get; set; } = "";
            public int DisplayOrder { get; set; }
            public bool OrderIssue { get; set; }
        }

        /// <summary>
        /// Being async void, control returns to the caller at the first await, and the remaining
        /// work continues on the UI thread.
        /// </summary>
        public async void ExportTestPanels()
        {
            // Does nothing until the control has been marked ready.
            if (!_ready)
                return;

            // Profiles whose BillableItemID is zero or negative have no invoice to export and are
            // skipped.
            var profiles = _profiles.Where(p => p.BillableItemID > 0).ToList();
            if (profiles.Count == 0)
            {
                MessageBox.Show(this, "There are no testable profiles loaded to export.", "Export Test Panels", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "Excel Workbook (*.xlsx)|*.xlsx";
                sfd.DefaultExt = "xlsx";
                // The default name stamps the current local time as yyyyMMdd_HHmmss.
                sfd.FileName = string.Format("ProfileTestPanels_{0:yyyyMMdd_HHmmss}.xlsx", DateTime.Now);
                // Starts in the store's project folder only when that folder exists on disk.
                if (_store != null && Directory.Exists(_store.ProjectFolder))
                    sfd.InitialDirectory = _store.ProjectFolder;

                if (sfd.ShowDialog(this) != DialogResult.OK)
                    return;

                ActivityIndicator ind = new ActivityIndicator();
                ind.SetText("Exporting test panels...");
                ind.Show();

                try
                {
                    using (ExcelPackage pkg = new ExcelPackage())
                    {
                        ExcelWorksheet ws = pkg.Workbook.Worksheets.Add("Test Panels");
                        string[] headers = new string[] { "ProfileCode", "ProfileDescription", "Code", "Description", "Type", "Calculation", "Rounding", "InputValue", "KnownAnswer", "Note" };
                        for (int i = 0; i < headers.Length; i++)
                            ws.Cells[1, i + 1].Value = headers[i];
                        ws.Cells[1, 1, 1, headers.Length].Style.Font.Bold = true;

                        // Data starts at row 2 because row 1 holds the headers; done feeds the
                        // progress text, e.g. "Exporting 3 of 10: ABC...".
                        int row = 2;
                        int done = 0;
                        // A single context serves the transaction queries for all profiles.
                        DatabaseContext context = new DatabaseContext();
                        foreach (ProfileEntry p in profiles)
                        {
                            done++;
                            ind.SetText(string.Format("Exporting {0} of {1}: {2}...", done, profiles.Count, p.Code));
                            ind.Refresh();

                            // The invoice id is resolved per profile before its transactions are
                            // queried.
                            long invoiceId = await EnsureInvoiceForProfileAsync(p);

                            // Deleted transactions are excluded, and the TransactionID tie-break
                            // keeps rows with equal DisplayOrder in a stable order.
                            List<Transaction> trList = await context.Transactions
                                .Where(t => t.Invoice.InvoiceID == invoiceId && !t.IsDeleted)
                                .OrderBy(t => t.DisplayOrder).ThenBy(t => t.TransactionID)
                                .ToListAsync();

                            // Stored results are matched by profile code ignoring case. When none
                            // matches, pr is null and every value falls back to the seed.
                            ProfileResult pr = _store.Results.FirstOrDefault(pr0 => string.Equals(pr0.Code, p.Code, StringComparison.OrdinalIgnoreCase));

                            foreach (Transaction tr in trList)
                            {
                                // The transaction's own item code wins; otherwise the linked
                                // billable item's code is used, else an empty string.
                                string code = string.IsNullOrEmpty(tr.BillableItemCode) ? (tr.BillableItem?.Code ?? "") : tr.BillableItemCode;
                                ItemResult ir = pr != null ? pr.Items.FirstOrDefault(i => string.Equals(i.Code, code, StringComparison.OrdinalIgnoreCase)) : null;
                                SeedEntry s = FindSeed(p.Code, code);

                                ws.Cells[row, 1].Value = p.Code;
                                ws.Cells[row, 2].Value = p.Description;
                                ws.Cells[row, 3].Value = code;
                                ws.Cells[row, 4].Value = tr.Description;
                                // A blank or whitespace-only calculation marks the row as an
                                // input.
                                ws.Cells[row, 5].Value = string.IsNullOrWhiteSpace(tr.Calculation) ? "Input" : "Calculated";
                                ws.Cells[row, 6].Value = tr.Calculation ?? "";
                                ws.Cells[row, 7].Value = tr.BillableItem?.Format ?? "";
                                // Planned values from the stored results; falls back to the seed if absent.
                                ws.Cells[row, 8].Value = FirstNonEmpty(ir?.InputValue, s?.InputValue);
                                ws.Cells[row, 9].Value = FirstNonEmpty(ir?.KnownAnswer, s?.KnownAnswer);
                                ws.Cells[row, 10].Value = FirstNonEmpty(ir?.Note, s?.Note);
                                row++;
                            }
                        }

                        // AutoFit covers the used range; the null check guards a sheet with no
                        // cells.
                        if (ws.Dimension != null)
                            ws.Cells[ws.Dimension.Address].AutoFitColumns();
                        // The file is written only after every profile succeeds, so an exception
                        // in any profile means this call saves nothing.
                        pkg.SaveAs(new FileInfo(sfd.FileName));
                    }
                }
                catch (Exception ex)
                {
                    // Closes the indicator before showing the error and returns without offering
                    // to open the file.
                    ind.Close();
                    MessageBox.Show(this, "Export failed: " + DescribeDbError(ex), "Export Test Panels", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                ind.Close();
                if (MessageBox.Show(this, "Test panels exported. Open the file now?", "Export Test Panels", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Any failure to open the saved file is ignored, since the export itself
                    // already succeeded.
                    try { System.Diagnostics.Process.Start(sfd.FileName); } catch {}
                }
            }
        }
    }
}

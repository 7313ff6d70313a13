/*
 * Saves edits made to one row of the transactions grid back to the database, then refreshes the
 * dependent cells and the totals. When a cell edit ends, the handler normalises the description
 * and calls CalculateAndSaveRow. That method reads the row's cells into locals, reloads the
 * transaction and invoice through a new DatabaseContext, applies the values, and saves. Non-lab
 * invoices get line totals and recalculated invoice totals, while lab invoices get limit-warning
 * flags and may run a laboratory calculation. After each await the row is found again by
 * TransactionID before any result is written back to the grid.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.ReportViewer;
using Brimemex.Transactions.Classes;
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Image = System.Drawing.Image;
using Laboratory = Brimemex.Transactions.Classes.Laboratory;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// Returns without doing anything when the index is out of range or the TransactionID cell
        /// is empty. All grid values are read before the first await, so edits made while the
        /// database calls run do not change what gets saved.
        /// </summary>
        private async Task CalculateAndSaveRow(int rowIndex)
        {
            // Handle when the whole row is deleted - exception caught
            if (rowIndex < 0) { return; }
            if (rowIndex >= this.dgvTransactions.RowCount) { return; }
            var cell = this.dgvTransactions["TransactionID", rowIndex];
            if (cell?.Value == null) { return; }
            // The unboxing cast throws unless the cell holds a long; the exception reaches the
            // catch in dgvTransactions_CellEndEdit.
            var transactionID = (long)cell.Value;
            // The invoice type code decides both which columns are read here and which save path
            // runs below.
            var isLabInvoice = Session.Invoice.TransactionType.Code == "LAB";

            // Capture grid values (GUI) to apply after DB reload
            bool capturedIsTaxApplicable = false;
            decimal capturedQuantity = 0;
            decimal capturedUnitPrice = 0;
            string capturedUnitOfMeasure = "";
            string capturedDescription = "";
            string capturedCalculation = "";
            string capturedValue = "";
            string capturedQualityControl = "";
            int capturedDisplayOrder = 0;
            string capturedBillableItemCode = "";
            string capturedExcelCell = "";
            string capturedExcelCellQC = "";
            string capturedDepartment = "";
            string capturedSampleNumber = "";
            string capturedGroup = "";
            string capturedInputType = "";
            bool capturedShowOnReport = false;
            if (!isLabInvoice)
            {
                // These casts throw if a cell is empty; the caller's catch reports that and
                // the row is not saved.
                capturedIsTaxApplicable = (bool)dgvTransactions["IsTaxApplicable", rowIndex].Value;
                capturedQuantity = (decimal)dgvTransactions["Quantity", rowIndex].Value;
                capturedUnitPrice = (decimal)dgvTransactions["UnitPrice", rowIndex].Value;
                capturedUnitOfMeasure = ParseNull((dgvTransactions["UnitOfMeasure", rowIndex].Value));
                // For "abc\r\n", trimming '\n' gives "abc\r" and then trimming '\r' gives "abc".
                // The null check in CellEndEdit keeps ToString from failing on an empty
                // description.
                capturedDescription = dgvTransactions["Description", rowIndex].Value.ToString().Trim(new char[] { '\n' }).Trim(new char[] { '\r' });
                capturedCalculation = ParseNull((dgvTransactions["Calculation", rowIndex].Value));
                capturedValue = ParseNull((dgvTransactions["Value", rowIndex].Value));
                capturedQualityControl = ParseNull((dgvTransactions["QualityControl", rowIndex].Value));
            }
            else
            {
                capturedValue = ParseNull(ParseNull((dgvTransactions["Value", rowIndex].Value)));
                capturedQualityControl = ParseNull((dgvTransactions["QualityControl", rowIndex].Value));
                // Structural columns are read only for temporary superusers, and the same
                // condition guards where they are applied, so other users never overwrite them
                // with the empty defaults.
                if (Session.IsTemporarySuperUser)
                {
                    // The int cast throws if the DisplayOrder cell is empty.
                    capturedDisplayOrder = (int)dgvTransactions["DisplayOrder", rowIndex].Value;
                    capturedBillableItemCode = ParseNull((dgvTransactions["BillableItemCode", rowIndex].Value));
                    capturedUnitOfMeasure = ParseNull((dgvTransactions["UnitOfMeasure", rowIndex].Value));
                    capturedDescription = ParseNull((dgvTransactions["Description", rowIndex].Value));
                    capturedCalculation = ParseNull((dgvTransactions["Calculation", rowIndex].Value));
                    capturedExcelCell = ParseNull((dgvTransactions["ExcelCell", rowIndex].Value));
                    capturedExcelCellQC = ParseNull((dgvTransactions["ExcelCellQC", rowIndex].Value));
                    capturedDepartment = ParseNull((dgvTransactions["Department", rowIndex].Value));
                    capturedSampleNumber = ParseNull((dgvTransactions["SampleNumber", rowIndex].Value));
                    capturedGroup = ParseNull((dgvTransactions["Group", rowIndex].Value));
                    capturedInputType = ParseNull((dgvTransactions["InputType", rowIndex].Value));

                    capturedShowOnReport = (bool)dgvTransactions["ShowOnReport", rowIndex].Value;
                }
            }

            // Clear status bar
            lblEntityStatus.BackColor = lblTransactionType.BackColor;
            // Resets the label to neutral colours so a red error state from an earlier save does
            // not linger.
            lblEntityStatus.ForeColor = Color.FromArgb(64, 64, 64);

            // Reload entities from DB
            var db = new DatabaseContext();
            // A fresh context means the saved entities come from the database, not from the grid's
            // bound objects.
            var transaction = await db.Transactions.FindAsync(transactionID);
            var invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            // UpdatedAt is only persisted on paths that later call SaveChangesAsync on this
            // context; the blocked INV branch does not save.
            invoice.UpdatedAt = DateTime.Now;

            // ** TEST FOR LAB INVOICE ***
            if (!isLabInvoice)
            {
                // The type code is checked on the freshly loaded invoice. An invoice with code INV
                // can only be edited by a temporary superuser.
                if (invoice.TransactionType.Code != "INV" || Session.IsTemporarySuperUser)
                {
                    // Apply GUI -> Entities (from GUI)
                    transaction.IsTaxApplicable = capturedIsTaxApplicable;
                    transaction.Quantity = capturedQuantity;
                    transaction.UnitPrice = capturedUnitPrice;
                    transaction.UnitOfMeasure = capturedUnitOfMeasure;
                    transaction.Description = capturedDescription;
                    transaction.Calculation = capturedCalculation;
                    transaction.Value = capturedValue;
                    transaction.QualityControl = capturedQualityControl;

                    // Calculate line total
                    if (transaction.IsTaxApplicable && invoice.IsTaxApplicable)
                    {
                        // The default of 100 is used only when Session.Setting is null. Example:
                        // quantity 2 and unit price 10 give Total 20; a rate of 15 gives
                        // TotalIncTax 20 × 1.15 = 23, while the default would give 40.
                        decimal taxRate = 100;
                        transaction.Total = transaction.Quantity * transaction.UnitPrice;
                        if (Session.Setting != null) { taxRate = Session.Setting.TaxRate; }
                        transaction.TotalIncTax = transaction.UnitPrice * transaction.Quantity *
                            (decimal.One + taxRate / 100);
                    }
                    else
                    {
                        // Tax is left out when either the line or the invoice is not
                        // tax-applicable, so both totals are equal.
                        transaction.Total = transaction.Quantity * transaction.UnitPrice;
                        transaction.TotalIncTax = transaction.Quantity * transaction.UnitPrice;
                    }

                    // Update row cells to show dependant columns
                    int rowIdx = FindRowIndexByTransactionID(this.dgvTransactions, transactionID);
                    if (rowIdx >= 0)
                    {
                        this.dgvTransactions["Total", rowIdx].Value = transaction.Total;
                        this.dgvTransactions["TotalIncTax", rowIdx].Value = transaction.TotalIncTax;
                    }

                    // Save transaction
                    await db.SaveChangesAsync();

                    // Recalculate invoice totals and update GUI
                    Session.Invoice = await Brimemex.Transactions.Classes.Invoice.CalculateInvoiceTotals(Session.Invoice, false);
                    UpdateTotalsGUI(Session.Invoice);
                    this.lblEntityStatus.Text = "Record Updated and Saved";
                }
                else
                {
                    // Alert if the Invoice is complete (INV) to block an edit
                    this.lblEntityStatus.Text = "Record not saved! Only 'Temporary SuperUsers' are allowed to make Invoice changes.";
                    // Red background with white text marks the blocked edit.
                    this.lblEntityStatus.BackColor = Color.FromArgb(221, 83, 71);
                    this.lblEntityStatus.ForeColor = Color.White;
                }
            }
            else
            {
                // Value and QualityControl are applied for every user on lab invoices.
                transaction.Value = capturedValue;
                transaction.QualityControl = capturedQualityControl;

                //Test for limit warning flags
                if (transaction.IsLimitWarningEnabled)
                {
                    // Stays empty when a numeric value lies inside the reference range, so such a
                    // value clears any earlier flag.
                    string autoQC = "";

                    decimal lower = transaction.LowerLimitWarning;
                    decimal low = transaction.LowerLimitReference;
                    decimal high = transaction.UpperLimitReference;
                    decimal upper = transaction.UpperLimitWarning;

                    decimal num = 0;
                    // Try and convert value to number
                    if (decimal.TryParse(transaction.Value, out num))
                    {
                        // With lower 2, low 5, high 10 and upper 15: 1 gives Very Low, 3 gives
                        // Low, 16 gives Very High, 12 gives High, and 7 gives "". "Very" flags
                        // apply only when the warning limit lies outside the reference limit;
                        // otherwise the plain Low or High flag is used.
                        if (num < lower && lower < low) { autoQC = "Very Low Warning"; }
                        else if (num < low) { autoQC = "Low Warning"; }
                        else if (num > upper && upper > high) { autoQC = "Very High Warning"; }
                        else if (num > high) { autoQC = "High Warning"; }

                        // Update row cells to show dependant columns
                        int rowIdx = FindRowIndexByTransactionID(this.dgvTransactions, transactionID);
                        if (rowIdx >= 0) { this.dgvTransactions["QualityControl", rowIdx].Value = autoQC; }
                        // The computed flag replaces whatever QualityControl the user typed.
                        transaction.QualityControl = autoQC;
                    }
                    else
                    {
                        // Else keep the captured quality control
                        transaction.QualityControl = capturedQualityControl;
                    }
                }


                // Only temporary superusers may change the layout and mapping fields of a lab
                // line.
                if (Session.IsTemporarySuperUser)
                {
                    transaction.DisplayOrder = capturedDisplayOrder;
                    transaction.BillableItemCode = capturedBillableItemCode;
                    transaction.UnitOfMeasure = capturedUnitOfMeasure;
                    transaction.Description = capturedDescription;
                    transaction.Calculation = capturedCalculation;
                    transaction.ExcelCell = capturedExcelCell;
                    transaction.ExcelCellQC = capturedExcelCellQC;
                    transaction.Department = capturedDepartment;
                    transaction.SampleNumber = capturedSampleNumber;
                    transaction.Group = capturedGroup;
                    transaction.InputType = capturedInputType;
                    transaction.ShowOnReport = capturedShowOnReport;

                    // Save transaction
                    await db.SaveChangesAsync();
                    this.lblEntityStatus.Text = $"Saved at {DateTime.Now.ToString("HH:mm:ss.fff")}";
                }
                else
                {
                    // SaveChangesAsync below still persists the Value, QualityControl and
                    // UpdatedAt changes made above; only the structural fields are left untouched.
                    this.lblEntityStatus.Text = $"Not a SuperUser. Not saved.";
                    await db.SaveChangesAsync();
                }

                // Run quality control calculation if applicable
                if (transaction.Calculation.Contains("QC->"))
                {
                    // If the calculation returns null, this value is written into the
                    // QualityControl cell.
                    string wait = transaction.Value;

                    int rowIdx0 = FindRowIndexByTransactionID(this.dgvTransactions, transactionID);
                    // Placeholder shown while the laboratory calculation is awaited.
                    if (rowIdx0 >= 0) { this.dgvTransactions["QualityControl", rowIdx0].Value = "Busy..."; }

                    Calculation calculation = await Laboratory.Calculations(Session.Invoice.InvoiceID, transaction.TransactionID);

                    // Looked up again after the await, since the grid may have been reloaded or
                    // re-sorted meanwhile.
                    int rowIdx = FindRowIndexByTransactionID(this.dgvTransactions, transactionID);
                    if (calculation != null)
                    {
                        if (rowIdx >= 0)
                        {
                            // Cleared first so a failed calculation does not leave the "Busy..."
                            // placeholder behind.
                            this.dgvTransactions["QualityControl", rowIdx].Value = "";
                            // Display error in grid
                            if (calculation.IsCalculationSuccessful && calculation.Transaction != null && calculation.Transaction.CalculationError == "")
                            {
                                // Counts as success only when the flag is set, a transaction came
                                // back, and its CalculationError is exactly empty.
                                this.dgvTransactions["QualityControl", rowIdx].Value = calculation.Transaction.QualityControl;
                                this.dgvTransactions["CalculationError", rowIdx].Value = calculation.Transaction.CalculationError;
                                Image img1 = this.ilIcons.Images[("grid-calculation-success")];
                                this.dgvTransactions.Rows[rowIdx].Cells["CalculationCheck"].Value = img1;
                            }
                            else
                            {
                                // The null-conditional is needed because this branch also covers a
                                // null calculation.Transaction.
                                this.dgvTransactions["CalculationError", rowIdx].Value = calculation.Transaction?.CalculationError;
                                Image img = this.ilIcons.Images[("grid-calculation-error")];
                                this.dgvTransactions.Rows[rowIdx].Cells["CalculationCheck"].Value = img;
                            }
                        }
                    }
                    else
                    {
                        if (rowIdx >= 0)
                        {
                            this.dgvTransactions["QualityControl", rowIdx].Value = wait;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a null cell value into an empty string, so string fields are saved as "" instead
        /// of null.
        /// </summary>
        string ParseNull(object value)
        {
            if (value != null)
            {
                return value.ToString();
            }
            return "";
        }

        /// <summary>
        /// Removes every "*|" and "|*" marker, so "*|Name|*" becomes "Name"; null input gives null.
        /// </summary>
        private static string StripTokens(string input)
        {
            return input?.Replace("*|", "").Replace("|*", "");
        }

        /// <summary>
        /// Linear scan returning -1 when the grid is null, has no TransactionID column, or has no
        /// match. Only cells holding a boxed long can match.
        /// </summary>
        private int FindRowIndexByTransactionID(DataGridView dgv, long transactionID)
        {
            if (dgv == null || !dgv.Columns.Contains("TransactionID")) return -1;

            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                var v = dgv["TransactionID", i]?.Value;
                if (v is long candidate && candidate == transactionID)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Rebuilds the totals grid from scratch and does nothing when it has no columns yet. Row
        /// order is Sub Total, tax, an optional Discount, Total Due, Payments and Balance.
        /// </summary>
        private void UpdateTotalsGUI(Brimemex.Core.Entities.Invoice invoice)
        {
            // Show totals
            if (this.dgvTotals.Columns.Count > 0)
            {
                this.dgvTotals.Rows.Clear();
                this.dgvTotals.Rows.Add("", "Sub Total", invoice.Subtotal.ToString("#0.00"));
                if (Session.Setting != null)
                { if (invoice.IsTaxApplicable)
                    {
                        // The label shows the configured rate, and the row reads "(0.00)" when the
                        // invoice is not tax-applicable.
                        this.dgvTotals.Rows.Add("", $"{Session.Setting.TaxDescription} ({Session.Setting.TaxRate})", invoice.Tax.ToString("#0.00"));
                    }
                    else
                    {
                        this.dgvTotals.Rows.Add("", $"{Session.Setting.TaxDescription} (0.00)", invoice.Tax.ToString("#0.00"));
                    }
                }
                else
                { this.dgvTotals.Rows.Add("", "TAX", invoice.Tax.ToString("#0.00")); }
                // A discount row is added only for negative discounts, which shifts the rows after
                // it down by one.
                if (invoice.Discount < 0) { this.dgvTotals.Rows.Add("", "Discount", invoice.Discount.ToString("#0.00")); }
                // Total Due is computed here as Subtotal + Tax, while Balance below shows
                // invoice.Total.
                this.dgvTotals.Rows.Add("", "Total Due", (invoice.Subtotal + invoice.Tax).ToString("#0.00"));
                this.dgvTotals.Rows.Add("Add", "Payments", invoice.Payments.ToString("#0.00"));
                this.dgvTotals.Rows.Add("", "Balance", invoice.Total.ToString("#0.00"));

                Font f = new Font(this.dgvTotals.Font, FontStyle.Bold);
                // The bold row indexes must follow the same Discount test as the rows added above.
                // With a discount, Total Due and Balance sit at 3 and 5; without one they sit at 2
                // and 4.
                if (invoice.Discount < 0)
                {
                    this.dgvTotals.Rows[3].DefaultCellStyle.Font = f;
                    this.dgvTotals.Rows[5].DefaultCellStyle.Font = f;
                }
                else
                {
                    this.dgvTotals.Rows[2].DefaultCellStyle.Font = f;
                    this.dgvTotals.Rows[4].DefaultCellStyle.Font = f;
                }
                this.dgvTotals.ClearSelection();
            }
        }

        /// <summary>
        /// Only clicks in the Add column add the item; other cells are ignored.
        /// </summary>
        private async void dgvBillableItems_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Check if the "Add" column is clicked
            if (this.dgvBillableItems.Columns["Add"].Index == e.ColumnIndex)
            {
                await this.AddBillableItem(e.RowIndex);
            }
        }

        private async void dgvBillableItems_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on any cell of the row adds the item.
            await this.AddBillableItem(e.RowIndex);
        }

        private void dgvBillableItems_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The hand cursor marks the Add column as clickable.
            if (dgvBillableItems.Columns["Add"].Index == e.ColumnIndex)
            { dgvBillableItems.Cursor = Cursors.Hand; }
            else
            { dgvBillableItems.Cursor = Cursors.Default; }
        }

        private void transactionBindingSource_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
        }

        /// <summary>
        /// Being async void, this handler must catch its own exceptions, including those thrown
        /// inside CalculateAndSaveRow, and show them in the status label.
        /// </summary>
        private async void dgvTransactions_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Ensure the row index is valid (not committing a new row or deleted row)
                if (e.RowIndex >= 0 && e.RowIndex < dgvTransactions.RowCount)
                {
                    // An empty description becomes a single space so the ToString below and the
                    // description read in CalculateAndSaveRow do not fail on null.
                    if (dgvTransactions["Description", e.RowIndex].Value == null)
                    { dgvTransactions["Description", e.RowIndex].Value = " "; }
                    var value = dgvTransactions["Description", e.RowIndex].Value.ToString();
                    // Converting CRLF to tabs, trimming tabs, and converting back strips only
                    // leading and trailing line breaks. "\r\nabc\r\n" becomes "abc", while
                    // "a\r\nb" keeps its inner break.
                    value = value.Replace("\r\n", "\t");
                    value = value.Trim(new char[] { '\t' });
                    value = value.Replace("\t", "\r\n");
                    dgvTransactions["Description", e.RowIndex].Value = value;
                    await CalculateAndSaveRow(e.RowIndex);
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown in the same red style used for a blocked edit.
                this.lblEntityStatus.Text = $"Record not saved! {ex.Message}";
                this.lblEntityStatus.BackColor = Color.FromArgb(221, 83, 71);
                this.lblEntityStatus.ForeColor = Color.White;
            }
        }
    }
}

/*
 * Shows a read-only popup listing the line items of a linked invoice when a row of the financial
 * summary grid is clicked. The clicked row's Tag holds the linked invoice ID; the handler queries
 * that invoice's non-deleted transactions and its invoice number from a new DatabaseContext, then
 * builds a modal dialog with a grid to display them. The RelocationMode enum is declared alongside
 * for the partial control.
 */
using Brimemex.Core.Entities;
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        // Row Relocation Indicator
        public enum RelocationMode
        {
            /// <summary>
            /// None is the default value (0) of a RelocationMode field.
            /// </summary>
            None,
            Above,
            Below
        }
        
        // Handle financial grid clicks - show the items of the linked document
        private async void dgvFinancialSummary_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the column header report RowIndex -1 and are ignored.
            if (e.RowIndex >= 0)
            {
                var tag = dgvFinancialSummary.Rows[e.RowIndex].Tag;
                // Only rows whose Tag is a boxed long open the dialog; a null tag or a boxed int
                // fails this test and does nothing.
                if (tag is long linkedInvoiceId)
                {
                    // Fetch linked items
                    var db = new DatabaseContext();
                    // Soft-deleted transactions are excluded, and TransactionID breaks
                    // DisplayOrder ties so the list order is stable; only the five displayed
                    // fields are projected.
                    var items = await db.Transactions
                        .Where(t => t.Invoice.InvoiceID == linkedInvoiceId && !t.IsDeleted)
                        .OrderBy(t => t.DisplayOrder).ThenBy(t => t.TransactionID)
                        .Select(t => new
                        {
                            t.BillableItemCode,
                            t.Description,
                            t.Quantity,
                            t.UnitPrice,
                            t.Total
                        })
                        .ToListAsync();

                    // If no invoice has this ID, FindAsync yields null and the title falls back to
                    // "Linked document".
                    var linkedInv = await db.Invoices.FindAsync(linkedInvoiceId);
                    var dlgTitle = linkedInv != null ? ("Linked: " + linkedInv.InvoiceNumber) : "Linked document";

                    var dlg = new Form { Text = dlgTitle, Size = new Size(700, 400), StartPosition = FormStartPosition.CenterParent, BackColor = Color.White };
                    // The grid is read-only with full-row selection, and columns stretch to fill
                    // the 700x400 dialog.
                    var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, BackgroundColor = Color.White, BorderStyle = BorderStyle.None, CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal, RowHeadersVisible = false, RowTemplate = { Height = 30 }, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, ColumnHeadersHeight = 30, ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing };

                    var headerStyle = new DataGridViewCellStyle
                    {
                        BackColor = SystemColors.Control,
                        Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point),
                        ForeColor = Color.FromArgb(64, 64, 64),
                        SelectionBackColor = SystemColors.Highlight,
                        SelectionForeColor = SystemColors.HighlightText
                    };
                    // Matches the header style except for the background colour.
                    var cellStyle = new DataGridViewCellStyle
                    {
                        BackColor = SystemColors.Window,
                        Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point),
                        ForeColor = Color.FromArgb(64, 64, 64),
                        SelectionBackColor = SystemColors.Highlight,
                        SelectionForeColor = SystemColors.HighlightText
                    };

                    grid.ColumnHeadersDefaultCellStyle = headerStyle;
                    grid.DefaultCellStyle = cellStyle;

                    // Column order must match the value order passed to Rows.Add below.
                    grid.Columns.Add("BillableItemCode", "Code");
                    grid.Columns.Add("Description", "Description");
                    grid.Columns.Add("Quantity", "Qty");
                    grid.Columns.Add("UnitPrice", "Unit Price");
                    grid.Columns.Add("Total", "Total");
                    // An empty result leaves a dialog showing only column headers.
                    foreach (var it in items)
                    {
                        grid.Rows.Add(it.BillableItemCode, it.Description, it.Quantity, it.UnitPrice, it.Total);
                    }
                    dlg.Controls.Add(grid);
                    // Modal, owned by the form that contains this control.
                    dlg.ShowDialog(this.FindForm());
                }
            }
        }
    }
}

/*
 * Holds the invoice screen's preview rendering, the row actions on the transactions grid and the
 * handlers for its keys, context menu, timer and buttons. Row actions read the TransactionID cell
 * of each selected row, load that transaction in a fresh DatabaseContext, change it and save it.
 * Preview rendering either hashes the invoice number for the API viewer or renders an active
 * company report template, then passes the resulting URI to RenderPreview. Shared state ties the
 * handlers together: Session.Invoice is replaced after recalculations, Relocating and
 * rowIndexFromMouseDown drive the move commands, RowIndex records the last row touched, and
 * progressCounter with progressCounterMax size the progress bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core;
using Brimemex.Core.API;
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.EMS;
using Brimemex.Transactions.Classes;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// Chooses between two paths on whether FormatNull of ReportTemplateGUID gives an empty
        /// string: the default API view or a custom template report. It returns the string it
        /// previewed, or "" when nothing was shown.
        /// </summary>
        private async Task<string> RenderDocument()
        {
            DatabaseContext db = new DatabaseContext();

            //---------------------------------
            // Preview
            // Generate HTML or load Report package
            //---------------------------------

            if (FormatNull(Session.Invoice.ReportTemplateGUID) == "")
            {
                // DEFAULT RENDERING
                UpdateProgressBar(false, "About to find Invoice# '" + Session.Invoice.InvoiceNumber + "'", "RenderDocument", 3281);
                // The invoice is tracked by this context, so the Salt and Hash edits below are
                // written by the later SaveChangesAsync.
                var invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
                // The "NOT_SET" replacement is made on the tracked entity, so it is saved to the
                // database with the salt and hash.
                if (invoice.InvoiceNumber == null)
                {
                    invoice.InvoiceNumber = "NOT_SET";
                }
                // The hash and the API call use the lowercased, trimmed number: " INV-001 "
                // becomes "inv-001".
                string invoiceNumber = invoice.InvoiceNumber.ToLower().Trim();

                // Each render makes a new salt, 32 hex digits with no hyphens, so the stored hash
                // changes on every preview.
                string salt = Guid.NewGuid().ToString("N");
                string hash = Helpers.CalculateMD5Hash(invoiceNumber, salt);
                invoice.Salt = salt;
                invoice.Hash = hash;
                // The salt and hash are saved before the API call below, which receives the same
                // salt.
                await db.SaveChangesAsync();
                UpdateProgressBar(false, "API - About to view document for Invoice# '" + Session.Invoice.InvoiceNumber + "'", "RenderDocument", 3295);
                string ret = await Core.API.Invoice.View(invoiceNumber, "HTML", invoice.Salt);
                // A null result returns "" at once. An empty string skips the preview and reaches
                // the final return "". So both give "" with no preview.
                if (ret != null)
                {
                    if (ret != "")
                    {
                        // new Uri throws UriFormatException if the API returns a string that is
                        // not an absolute URI.
                        RenderPreview(new Uri(ret));
                        return ret;
                    }
                }
                else
                {
                    return "";
                }
            }
            else
            {
                // Custom RENDERING
                string ret = await CreateReportFromTemplate();
                // CreateReportFromTemplate returns null when no active template matches. That
                // case, like an empty string, ends with "" and no preview. Any other string, such
                // as a .docx path, is passed to new Uri and must form a valid URI. The
                // "Error: Check log file" placeholder also ends with "" and no preview.
                if (ret != null)
                {
                    if (ret != "" && ret != "Error: Check log file")
                    {
                        RenderPreview(new Uri(ret));
                        return ret;
                    }
                }
                else
                {
                    return "";
                }
            }
            // Reached when a path produced "" or the "Error: Check log file" placeholder.
            return "";
        }


        private void dgvTotals_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            string test = dgvTotals.SelectedRows[0].Cells["Action"].Value.ToString();
        }

        /// <summary>
        /// Toggles the soft delete of each selected transaction. A deleted row is restored to the
        /// normal colours with its Tag cleared. A live row is greyed, tagged "DELETED" and flagged
        /// IsDeleted. Each row is saved on its own.
        /// </summary>
        private async Task DeleteEntity(DataGridView dgv)
        {
            // DBMS 
            DatabaseContext db = new DatabaseContext();

            // Selected Row Collection
            var src = dgv.SelectedRows;

            // Context Provider Loop
            foreach (DataGridViewRow dr in src)
            {
                var rowIndex = dr.Index;
                // The TransactionID cell must hold a boxed long, or this cast throws
                // InvalidCastException.
                long cpid = (long)dgv["TransactionID", rowIndex].Value;
                var cp = await db.Transactions.FindAsync(cpid);

                if (cp.IsDeleted == true)
                {
                    dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.White;
                    dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Session.HighlightDisabledDark;
                    dgv["CreatedAt", rowIndex].Style.ForeColor = Session.Highlight;
                    dgv["AffiliateName", rowIndex].Style.ForeColor = Session.Highlight;
                    // A null Tag makes UpdateDeleteLinkLabel count this row as one to delete
                    // rather than to undo.
                    dgv.Rows[rowIndex].Tag = null;
                    dgv.Rows[rowIndex].Selected = false;
                    cp.IsDeleted = false;
                    await db.SaveChangesAsync();
                    // RowIndex ends as the index of the last row processed in the loop.
                    RowIndex = rowIndex;
                }
                else
                {
                    dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.LightGray;
                    dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Gray;
                    dgv["CreatedAt", rowIndex].Style.ForeColor = Color.Gray;
                    dgv["AffiliateName", rowIndex].Style.ForeColor = Color.Gray;
                    // UpdateDeleteLinkLabel only tests that Tag is non-null, so any value would
                    // mark the row as undoable. "DELETED" is the value used here.
                    dgv.Rows[rowIndex].Tag = "DELETED";
                    dgv.Rows[rowIndex].Selected = false;
                    cp.IsDeleted = true;
                    // Saving inside the loop keeps each toggle already written if a later row
                    // fails.
                    await db.SaveChangesAsync();
                    RowIndex = rowIndex;
                }
            }
        }

        /// <summary>
        /// Copies each selected transaction's Calculation text onto its linked BillableItem, loaded
        /// by id in the same context. A row is deselected only when that copy happens.
        /// </summary>
        private async Task UpdateCalculation(DataGridView dgv)
        {
            // DBMS 
            DatabaseContext db = new DatabaseContext();

            // Selected Row Collection
            var src = dgv.SelectedRows;

            // Context Provider Loop
            foreach (DataGridViewRow dr in src)
            {
                var rowIndex = dr.Index;
                long cpid = (long)dgv["TransactionID", rowIndex].Value;
                var cp = await db.Transactions.FindAsync(cpid);
                // Read before the BillableItem lookup. A null Calculation is copied as null.
                string calc = cp.Calculation;
                // A transaction with no BillableItem gives a null cp2 and is skipped.
                var cp2 = cp.BillableItem == null ? null : await db.BillableItems.FindAsync(cp.BillableItem.BillableItemID);

                if (cp2 != null)
                {
                    dgv.Rows[rowIndex].Selected = false;
                    cp2.Calculation = calc;
                    await db.SaveChangesAsync();
                }

            }
        }

        /// <summary>
        /// Clears Value and QualityControl to empty strings, not null, on every selected
        /// transaction that still exists. Ids that are not found leave their rows selected and
        /// unchanged.
        /// </summary>
        private async Task ResetQCsandValues(DataGridView dgv)
        {
            // DBMS 
            DatabaseContext db = new DatabaseContext();

            // Selected Row Collection
            var src = dgv.SelectedRows;

            // Context Provider Loop
            foreach (DataGridViewRow dr in src)
            {
                var rowIndex = dr.Index;
                long cpid = (long)dgv["TransactionID", rowIndex].Value;
                var cp = await db.Transactions.FindAsync(cpid);
                if (cp != null)
                {
                    dgv.Rows[rowIndex].Selected = false;
                    cp.Value = "";
                    cp.QualityControl = "";
                    await db.SaveChangesAsync();
                }
            }
        }
        /// <summary>
        /// Asks once for a group name and writes that same string to the Group of every selected
        /// transaction. Cancelling the dialog changes nothing.
        /// </summary>
        private async Task UpdateGroupn(DataGridView dgv)
        {
            // DBMS 
            DatabaseContext db = new DatabaseContext();

            // Prompt for the group name
            UserInput ui = new UserInput();
            ui.FieldTitle = "Enter a new Group name";
            ui.Value = "";
            // ShowDialog blocks until the dialog closes, so IsCancel and Value are final when read
            // below.
            ui.ShowDialog();

            if (ui.IsCancel == false)
            {
                // Selected Row Collection
                var src = dgv.SelectedRows;

                // Transaction Loop
                foreach (DataGridViewRow dr in src)
                {
                    var rowIndex = dr.Index;
                    long tid = (long)dgv["TransactionID", rowIndex].Value;
                    var t = await db.Transactions.FindAsync(tid);
                    // The value is applied as entered, so an empty string also clears Group on
                    // every selected row.
                    t.Group = ui.Value;
                    await db.SaveChangesAsync();
                }
            }
        }
        /// <summary>
        /// Sets the delete link text from the selected rows: rows with a Tag are counted as
        /// undoable, rows without one as deletable. For example, two tagged rows give "Undo 2
        /// Items", one untagged row gives "Delete 1 Item", three untagged and one tagged give
        /// "Delete 3 and Undo 1 items", and no selection gives an empty label.
        /// </summary>
        private void UpdateDeleteLinkLabel(DataGridView dgv)
        {
            int deletables = 0;
            int nonDeletables = 0;
            string singular = "Item";
            string plural = "Items";

            //dgv
            var rows = dgv.SelectedRows;

            // Iterate rows
            foreach (DataGridViewRow row in rows)
            {
                if (row.Tag != null)
                {
                    deletables++;
                }
                else
                {
                    nonDeletables++;
                }
            }

            // Deletables
            if (deletables > 0 && nonDeletables == 0)
            {
                if (deletables == 1)
                {
                    // The singular word is swapped in only when every selected row is of one kind.
                    // The mixed text always uses "items".
                    plural = singular;
                }
                lblDeleteTransaction.Text = string.Format("Undo {0} {1}", deletables, plural);
                return;
            }

            // Non-Deletables
            else if (deletables == 0 && nonDeletables > 0)
            {
                if (nonDeletables == 1)
                {
                    plural = singular;
                }
                lblDeleteTransaction.Text = string.Format("Delete {0} {1}", nonDeletables, plural);
                return;
            }
            else if (deletables > 0 && nonDeletables > 0)
            {
                lblDeleteTransaction.Text = string.Format("Delete {0} and Undo {1} items", nonDeletables, deletables);
                return;
            }
            else
            {
                lblDeleteTransaction.Text = string.Format("");
            }
        }

        private void dgvTransactions_SelectionChanged(object sender, EventArgs e)
        {
            // Keeps the delete label in step with the selection, including selections changed in
            // code.
            UpdateDeleteLinkLabel(dgvTransactions);
        }

        private void dgvTransactions_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // This tells the OS NOT to override your cursor with its built-in “no-drop” icon.
            e.UseDefaultCursors = false;
        }

        private void dgvTransactions_DragEnter(object sender, DragEventArgs e)
        {
            // This forces the cursor to yours for the entire drag, 
            // so even if the OS swaps it for “no-drop” you’ll have re-applied it right away.
            Cursor.Current = cur;
        }

        /// <summary>
        /// Handles Delete, Backspace, Return and Escape on the transactions grid. Delete works only
        /// on proforma invoices. Backspace clears the current cell only on a proforma invoice with
        /// a temporary super user. Return starts an edit or opens input. Escape ends any pending
        /// move.
        /// </summary>
        private async void dgvTransactions_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete
            if (e.KeyCode == Keys.Delete)
            {
                if (Session.Invoice.IsProforma == true)
                {
                    await DeleteEntity(dgvTransactions);
                    // Session.Invoice is replaced by the recalculated invoice before
                    // UpdateTotalsGUI reads it, so the totals shown reflect the toggled rows.
                    Session.Invoice = await Classes.Invoice.CalculateInvoiceTotals(Session.Invoice, true);
                    UpdateTotalsGUI(Session.Invoice);
                }
            }

            // Remove lock
            else if (e.KeyCode == Keys.Back)
            {
                if (Session.Invoice.IsProforma == true)
                {
                    if (Session.IsTemporarySuperUser == true)
                    {
                        dgvTransactions.CurrentCell.ReadOnly = false;
                        // The cell is cleared in the grid only. This handler saves nothing.
                        dgvTransactions.CurrentCell.Value = "";
                    }
                }
                else
                {
                    // The message appears for any non-proforma invoice, whatever the role. A
                    // proforma invoice without a temporary super user gets no response.
                    MessageBox.Show("Only SuperUsers can remove a locked value");
                }
            }

            // Edit initiation
            else if (e.KeyCode == Keys.Return)
            {
                // Temporary super users can edit whichever cell is current, not only the Value
                // column.
                if (Session.IsTemporarySuperUser == true)
                {
                    // SuperUsers can edit INV\Value cells
                    dgvTransactions.CurrentCell.ReadOnly = false;
                    dgvTransactions.BeginEdit(true);
                    return;
                }
                else
                {
                    int rowIndex = dgvTransactions.CurrentCell.RowIndex;
                    int columnIndex = dgvTransactions.CurrentCell.ColumnIndex;
                    string inputType = ParseNull(dgvTransactions["InputType", rowIndex].Value);
                    long transactionID = (long)dgvTransactions["TransactionID", rowIndex].Value;

                    // Must be in Value column
                    if (dgvTransactions.Columns["Value"].Index == columnIndex)
                    {
                        // Text analysis
                        if (inputType.ToUpper().StartsWith("TEXT"))
                        {
                            dgvTransactions.CurrentCell.ReadOnly = false;
                            dgvTransactions.BeginEdit(true);
                        }
                        else
                        {
                            await ProcessUserInput(rowIndex, transactionID);
                        }
                    }
                }
            }

            // Cancel move
            else if (e.KeyCode == Keys.Escape)
            {
                // Resets the move state the same way as the cancel menu item.
                if (IsRelocatingTransaction)
                {
                    Relocating = RelocationMode.None;
                    dgvTransactions.Cursor = Cursors.Default;
                    lblTransactionsHeading.Text = "Search Transactions";
                }
            }
        }

        /// <summary>
        /// Runs once to finish loading the control. It sets up the company- and role-specific
        /// controls, sizes the layout, loads the GUI, the transactions and the billable items, adds
        /// extra tabs, and finally enables the main split container and focuses the search box.
        /// </summary>
        private async void tmrMain_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first stops another tick from starting while the awaits below
            // let the message loop run.
            tmrMain.Enabled = false;

            // Lab report uploads
            if (Session.Company.CompanyID == 226 || Session.Company.CompanyID == 258 || Session.Company.CompanyID == 270 || Session.Company.CompanyID == 275)
            {
                btnPrepareLabReport.Visible = true;
            }

            // To proForma option
            if (Session.Company.CompanyID == 139)
            {
                addToProFormaInvoiceToolStripMenuItem.Visible = true;
            }

            // Super User features
            if (Session.IsTemporarySuperUser == false)
            {
                // This only hides the admin menu. Nothing here makes it visible again.
                msAdmin.Visible = false;
            }

            // Split sizer
            SetSplitSize();

            // Display panels
            panLeft.Visible = true;
            panRight.Visible = true;

            // ** CRUCIAL ** - Changes container sizes before rendering
            Application.DoEvents();

            // Sets GUI
            await SetGUI();

            // Populate controls
            await LoadTransactions(false, true);

            // Preload SDC
            await SearchBillableItems(SelectedTabTag);

            // ExtraTabPages
            if (Session.Invoice != null)
            {
                // ForeignDocuments ... Task
                if (Session.Invoice.Photo != null)
                {
                    // Create a task tab to contain the PhotoID stored in Photo.Tag
                    TabPage tp = new TabPage("Task");
                    tp.Name = "tpTask";
                    // The tab holds only the PhotoID in its Tag. Its content is not built here.
                    tp.Tag = Session.Invoice.Photo.PhotoID;
                    tcTransactions.TabPages.Add(tp);
                }

                // Conditional report
                string conditionalReport = "JI Certificate";
                string conditionalTabPage = "Job Instructions";

                // ForeignDocuments ... Certificates 
                if (Session.Invoice.ReportName == conditionalReport)
                {
                    // Create a tab for the conditional report
                    TabPage tp = new TabPage(conditionalTabPage);
                    tp.Name = "tpInvoiceCollection";
                    tcTransactions.TabPages.Add(tp);
                }

            }

            // LAB invoices get the Interface Results tab and the lab menu items. REC invoices
            // enable creating a proforma invoice. Other types get neither.
            if (Session.Invoice.TransactionType.Code == "LAB")
            {
                TabPage tp = new TabPage("Interface Results");
                tp.Name = "tpInterfaceResults";
                tcTransactions.TabPages.Add(tp);
                copyValuesToOtherToolStripMenuItem.Visible = true;
                copyTransactionsToOtherSamplesToolStripMenuItem.Visible = true;
                toolStripMenuItemLab.Visible = true;
            }
            else if (Session.Invoice.TransactionType.Code == "REC")
            {
                createProformaInvoiceFromRecurringInvoiceToolStripMenuItem.Enabled = true;
            }
            

            // Preview - attach web page if "Natural" preview is Edge
            if(Session.Company.CompanyID != 226 && Session.Company.CompanyID != 275)
            {
                if (FormatNull(Session.Setting.LandingPage).ToLower().Contains("edge") == true)
                {
                    TabPage tp = new TabPage("Preview Edge");
                    tp.Name = "tpPreviewEdge";
                    tcTransactions.TabPages.Insert(1, tp);
                    if (FormatNull(Session.Setting.LandingPage).ToLower().Contains("focus_preview") == true)
                    {
                        tcTransactions.SelectedTab = tp;
                    }
                }
                else
                {
                    TabPage tp = new TabPage("Preview");
                    tp.Name = "tpPreviewIE";
                    tcTransactions.TabPages.Insert(1, tp);
                    if (FormatNull(Session.Setting.LandingPage).ToLower().Contains("focus_preview") == true)
                    {
                        tcTransactions.SelectedTab = tp;
                    }
                }
            }

            // Swipe highlight
            if (RowIndex == -1)
            {
                RowIndex = dgvTransactions.RowCount - 1;
            }
            // The main container is enabled only after all the loading above completes.
            scMain.Enabled = true;

            // Sidebar focus
            tbSearch.Focus();
        }

        /// <summary>
        /// Renders the invoice through the company's active report template whose GUID matches. It
        /// returns null when no template matches and "" after an error message. It returns "Error:
        /// Check log file" for an empty render and returns a .docx path or http URL unchanged. Any
        /// other local file path is uploaded and converted, and the resulting URL is returned.
        /// </summary>
        private async Task<string> CreateReportFromTemplate()
        {
            DatabaseContext db = new DatabaseContext();

            // Always targets the current Invoice
            List<long> invoiceIDs = new List<long>();
            invoiceIDs.Add(Session.Invoice.InvoiceID);

            // Retrieve the ReportTemplate.GUID from Invoice.ReportTemplateGUID
            var guid = FormatNull(Session.Invoice.ReportTemplateGUID);
            // The template must be active, belong to the session company and match the GUID
            // exactly. If several match, FirstOrDefaultAsync takes one.
            ReportTemplate rt = await db.ReportTemplates.FirstOrDefaultAsync(r => r.IsActive == true && r.Company.CompanyID == Session.Company.CompanyID && r.GUID == guid);
            if (rt != null)
            {
                // Update the GUI controls
                this.Cursor = Cursors.WaitCursor;

                // Request the report 
                var rpt = await Classes.Transaction.RenderReport(rt.GUID, lblEntityStatus, invoiceIDs, false, false);
                // The "ERROR:" prefix test is case-sensitive. A lower-case "error:" would go on to
                // the path checks below.
                if (rpt != null && rpt.StartsWith("ERROR:"))
                {
                   // Restore the buttons
                   this.Cursor = Cursors.Default;
                   MessageBox.Show(rpt);
                   return "";
                }

                if (rpt == null)
                {
                    MessageBox.Show("Unable to create the report. No report returned from template.");
                    return "";
                }
                if (rpt == "")
                {
                    // RenderDocument filters this exact string, so it ends with no preview and ""
                    // there.
                    return "Error: Check log file";
                }

                // ✅ If user opted for DOCX output, return the placeholder — no conversion needed
                if (rpt.ToLower().Contains(".docx"))
                {
                    return rpt;
                }
                else if (rpt.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    // It's already a URL (e.g., from pass-through renderer)
                    this.Cursor = Cursors.Default;
                    return rpt;
                }
                else
                {
                    // Validate all characters in the rpt string are allowed in a valid path
                    if (rpt.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !File.Exists(rpt))
                    {
                        this.Cursor = Cursors.Default;
                        MessageBox.Show("Report rendering did not produce a valid file path:\r\n\r\n" + rpt);
                        return "";
                    }
                    // The blob folder is "CompanyID/ClientID": for example, company 12 and client
                    // 345 give "12/345".
                    string folder = string.Format("{0}/{1}", Session.Company.CompanyID, Session.Invoice.Client.ClientID);
                    // The whole file is read into memory as the upload payload. FileName carries
                    // the full local path.
                    var blbobj = await Core.API.BLOB.BLOBUpload(new Core.Classes.BLOB.FilePayload
                    {
                        Container = "report",
                        FileName = rpt,
                        Folder = folder,
                        Source = File.ReadAllBytes(rpt),
                        ReportType = ReportType.Client
                    });
                    // The upload result is handed to ConvertXLSXtoPDF. The URL it returns becomes
                    // the Uri that RenderDocument previews.
                    string url = await Core.Classes.Reporting.ConvertXLSXtoPDF(blbobj, Session.Invoice.InvoiceID, Session.User.DisplayName, "", Core.Entities.Languages.EN_GB, ReportStatus.Choice);

                    this.Cursor = Cursors.Default;
                    return url;
                }
            }
            else
            {
                MessageBox.Show("No report template has been selected.");
                return null;
            }
        }

        /// <summary>
        /// Sets the bar width from the share of progressCounter in progressCounterMax. For example,
        /// with a maximum of 3, a count of 2 and a 300 px container, the width is 200 px. The
        /// counter rises on every call, including resets.
        /// </summary>
        private void UpdateProgressBar(bool reset, string customMessage, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Debug
            progressCounter++;

            // Reset
            if (reset == true)
            {
                panProgressBar.Width = 1;
            }
            else
            {
                decimal c = progressCounter;

                // Clamping keeps the ratio at most 1, so the bar never grows wider than its
                // container.
                if (c > progressCounterMax)
                {
                    c = progressCounterMax;
                }

                // A progressCounterMax of zero makes this decimal division throw
                // DivideByZeroException.
                decimal x = c / progressCounterMax;

                if (x >= 1)
                {
                    // Reaching the maximum shrinks the bar back to 1 px, so a finished run looks
                    // like an empty bar.
                    panProgressBar.Width = 1;
                }
                else
                {
                    decimal progressPercentage = c / progressCounterMax * panProgressBarContainer.Width;
                    panProgressBar.Width = decimal.ToInt32(progressPercentage);
                }
                // Refresh repaints at once, because the caller keeps running on the UI thread
                // before the next repaint.
                panProgressBar.Refresh();
            }
        }
        private void scMain_SplitterMoved(object sender, SplitterEventArgs e)
        {

        }

        private async void ibDeleteInvoice_Click(object sender, EventArgs e)
        {
            // The first argument is the inverse of the temporary super user flag. The control is
            // hidden once the awaited call returns.
            await Classes.Invoice.DeleteInvoice(!Session.IsTemporarySuperUser, Session.Invoice.InvoiceID);
            this.Visible = false;
        }

        /// <summary>
        /// Before the context menu opens, rewrites the move item texts with the BillableItemCode of
        /// the row under the mouse. An out-of-range row index, or a null or blank code, gives
        /// "Row". For example, code "AB12" gives "Move 'AB12' to the &amp;Top". The "&amp;" marks
        /// each item's access key.
        /// </summary>
        private void cmsTransactions_Opening(object sender, CancelEventArgs e)
        {
            // Fetch the billable item's code (or null) for this row
            string code = "";
            if (rowIndexFromMouseDown >= 0 && rowIndexFromMouseDown < dgvTransactions.RowCount)
            {
                var cellValue = dgvTransactions["BillableItemCode", rowIndexFromMouseDown].Value;
                if (cellValue != null)
                {
                    code = cellValue.ToString().Trim();
                }


            }

            // Build a nicer label, fall back on “this Row” if no BillableItemCode
            string label = string.IsNullOrEmpty(code)
                         ? "Row"
                         : "'" + code + "'";

            // Update each menu’s text to include “who” we’re moving
            moveTransactionToTheTopToolStripMenuItem.Text = "Move " + label + " to the &Top";
            moveTransactionToolStripMenuItem.Text = "Move " + label + " &Above ...";
            moveTransactionBelowToolStripMenuItem.Text = "Move " + label + " Belo&w ...";
            moveTransactionToThebottomToolStripMenuItem.Text = "Move " + label + " to the &Bottom";

            // Only platform operators may view all columns
            viewAllColumnsToolStripMenuItem.Visible = Session.User.Roles != null && Session.User.Roles.Contains("Platform Operators");
        }
        /// <summary>
        /// The role is checked again on click, not only through menu visibility. It then shows
        /// every grid column except the listed navigation columns, matching names without regard to
        /// case. Nothing here hides the columns again.
        /// </summary>
        private void viewAllColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Guard by role name
            if (Session.User.Roles == null ||
                !Session.User.Roles.Contains("Platform Operators"))
            {
                MessageBox.Show(
                    "You do not have permission to view all columns.\n\n"
                  + "Required role: 'Platform Operators'",
                    "Access denied",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning
                );
                return;
            }

            var except = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        "Affiliate",
        "transactionTypeDataGridViewTextBoxColumn",
        "clientDataGridViewTextBoxColumn",
        "invoiceDataGridViewTextBoxColumn",
        "paymentDataGridViewTextBoxColumn",
        "billableItemDataGridViewTextBoxColumn",
        "batchDataGridViewTextBoxColumn"
    };

            foreach (DataGridViewColumn col in dgvTransactions.Columns)
            {
                if (!except.Contains(col.Name))
                    col.Visible = true;
            }
        }
        /// <summary>
        /// Only enters "above" mode. The move itself happens when the user clicks a target row, and
        /// Escape or Cancel leaves the mode.
        /// </summary>
        private void moveTransactionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Immediately begin “above” mode
            Relocating = RelocationMode.Above;
            dgvTransactions.Cursor = Cursors.UpArrow;
            lblTransactionsHeading.Text = "Click the target row to move above it. [Esc to cancel]";
        }

        private async void moveTransactionToTheTopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Prevent any click- or selection-change-events from re-triggering move
            Relocating = RelocationMode.Above;

            // Move to very top (DisplayOrder = 0)
            await MoveTransaction(rowIndexFromMouseDown, 0);

            Relocating = RelocationMode.None;
        }

        /// <summary>
        /// Moves the right-clicked transaction to the end by setting its DisplayOrder 10 above the
        /// highest among the invoice's non-deleted transactions. For example, with a maximum of 40
        /// it becomes 50. The maximum includes the moved row itself when that row is not deleted.
        /// </summary>
        private async void moveTransactionToThebottomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            long fromID = (long)dgvTransactions["TransactionID", rowIndexFromMouseDown].Value;

            // compute the next‐in‐line DisplayOrder
            int maxOrder = await db.Transactions
                .Where(t => t.Invoice.InvoiceID == Session.Invoice.InvoiceID && !t.IsDeleted)
                .MaxAsync(t => t.DisplayOrder);
            var tr = await db.Transactions.FindAsync(fromID);
            tr.DisplayOrder = maxOrder + 10;
            await db.SaveChangesAsync();

            // refresh grid & scroll to bottom
            await LoadTransactions(false, false);   // reloads with new ordering
            int last = dgvTransactions.RowCount - 1;
            if (last > -1)
            {
                dgvTransactions.ClearSelection();
                dgvTransactions.Rows[last].Selected = true;
                dgvTransactions.FirstDisplayedScrollingRowIndex = last;
            }
        }

        private void moveTransactionBelowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Enable “below” mode
            Relocating = RelocationMode.Below;
            dgvTransactions.Cursor = Cursors.PanSE;
            lblTransactionsHeading.Text = "Click the target row to move below it. [Esc to cancel]";
        }

        /// <summary>
        /// Clears the move state, cursor and heading set by the Above and Below items, the same way
        /// the Escape key does.
        /// </summary>
        private void cancelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reset state and cursor
            Relocating = RelocationMode.None;
            dgvTransactions.Cursor = Cursors.Default;
            lblTransactionsHeading.Text = "Search Transactions";
        }
        /// <summary>
        /// Refreshes the invoice's client and affiliate data after a confirmation whose default
        /// answer is No. INV invoices need the affiliate to allow meta changes, and they update
        /// totals only for a temporary super user who confirms a second time. Other types always
        /// update both metadata and transactions, then reload the grid.
        /// </summary>
        private async void ibRecycleClient_Click(object sender, EventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            var ciAff = await db.Affiliates.FindAsync(Session.Affiliate.AffiliateID);

            if (Session.Invoice.TransactionType.Code == "INV")
            {
                if (ciAff.IsInvoiceMetaChangesAllowed == true)
                {
                    // Proceed with the operation
                    if (MessageBox.Show(string.Format("You are about to recycle and update the current Client and Affiliate information displayed on this document. " +
                                                        "If the Client or Affiliate's information has since been changed, the latest information will be used.\r\n\r\n" +
                                                        "Financial totals will also be recalculated and saved (Only if your role is elevated to a 'Temporary Super User').\r\n\r\n" +
                                                        "Are you sure?"),
                                                "Recycle Client Information",
                                                MessageBoxButtons.YesNo,
                                                MessageBoxIcon.Question,
                                                MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        await Brimemex.Transactions.Classes.Invoice.UpdateInvoiceMetaData(Session.Invoice.InvoiceID);

                        if (Session.IsTemporarySuperUser)
                        {
                            if (MessageBox.Show(string.Format("Should the Totals be updated too?.\r\n\r\n" +
                                "Are you sure?"),
                            "Recycle Invoice Totals",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                // The INV path passes true to UpdateTransactions, while the
                                // non-INV path below passes false.
                                Session.Invoice = await Brimemex.Transactions.Classes.Invoice.UpdateTransactions(Session.Invoice.InvoiceID, true); // Sets Session.Invoice to the latest from the dB
                            }
                        }
                        else
                        {
                            // This message appears after the metadata has already been updated.
                            // Only the totals step is skipped.
                            MessageBox.Show("Only Super Users can update Totals.\r\n\r\nYou require the 'Super User' Role to continue.\r\n\r\nTo proceed, elevate your state to a 'Temporary Super User' from the System menu.", "User not elevated to a Temporary Super User");
                        }

                        // The INV path refreshes the GUI but does not reload the transactions
                        // grid.
                        await UpdateGUI(true,true,false,"ibRecycleClient_Click");
                    }
                }
                else
                {
                    MessageBox.Show("'Invoice Meta Changes' and recalculation of Totals are disabled for this Affiliate");
                }
            }
            else
            {
                // Proceed with the operation
                if (MessageBox.Show(string.Format("You are about to recycle and update the current Client and Affiliate information displayed on this document. " +
                                                    "If the Client or Affiliate's information has since been changed, the latest information will be used.\r\n\r\n" +
                                                    "Financial totals will also be recalculated and saved.\r\n\r\n" +
                                                    "Are you sure?"),
                                            "Recycle Client Information",
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    await Brimemex.Transactions.Classes.Invoice.UpdateInvoiceMetaData(Session.Invoice.InvoiceID);
                    Session.Invoice = await Brimemex.Transactions.Classes.Invoice.UpdateTransactions(Session.Invoice.InvoiceID, false); // Sets Session.Invoice to the latest from the dB
                    await UpdateGUI(true, true, false, "ibRecycleClient_Click");
                    await LoadTransactions(true, true);
                }
            }
        }

        private async void ibRefreshClient_Click(object sender, EventArgs e)
        {
            // The calculation result is not checked before the GUI and grid are refreshed.
            await Core.API.Laboratory.Calculate(Session.Invoice.InvoiceID);
            await UpdateGUI(true, true, false, "ibRefreshClient_Click");
            await LoadTransactions(true, true);
        }

        private void dgvTransactions_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Runs after every rebind, including the one from the test search, so icons and
            // read-only cells are reapplied each time.
            FormatTransactionsGridIconsAndReadOnlyValues(false);
        }

        /// <summary>
        /// Loads the current invoice's non-deleted transactions whose BillableItemCode, Description
        /// or Calculation contains the trimmed text, ordered by DisplayOrder, into a new context.
        /// It then binds the grid to that context's local entities.
        /// </summary>
        private async void tbTestSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            string searchTerm = tbTestSearch.Text.Trim();

            DatabaseContext db = new DatabaseContext();
            await db.Transactions.Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID
                                                         && !item.IsDeleted
                                                         && (item.BillableItemCode.Contains(searchTerm)
                                                         || item.Description.Contains(searchTerm)
                                                         || item.Calculation.Contains(searchTerm)))
                                      .OrderBy(item => item.DisplayOrder)
                                      .LoadAsync();


            // ToBindingList wraps the Local collection of this context, so the grid is bound to
            // entities tracked by this new context.
            bs.DataSource = db.Transactions.Local.ToBindingList();
            dgvTransactions.DataSource = bs;
        }

        private async void createExcelNoAPIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Content
            var rt = await ExcelInterop.CreateOOXMLDocument(Session.Invoice.InvoiceID, true, false, "F6569EE26DB54F31B4EBAF0CBC4EC529", @"http://files.example/Portals/0/Users/240/08/1008/sample-signature.png", "Sample User", true);

            // An "ERROR" anywhere in the result, in any case, is shown as a message. Any other
            // result is opened with Process.Start.
            if (!rt.ToUpper().Contains("ERROR"))
            { 
                Process.Start(rt);
            }
            else
            {
                MessageBox.Show(rt);
            }
        }

        private async void refreshTransactionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Debug blurb
            progressCounterMax = 6;

            // Runs the lab calculations with null as the second argument. Only
            // IsCalculationSuccessful on the returned log decides what follows.
            var log = await Classes.Laboratory.Calculations(Session.Invoice.InvoiceID, null);

            // Success?
            if (log.IsCalculationSuccessful == false)
            {
                // Failure
                // Failed calculation
                MessageBox.Show("Error");
            }
            else
            {
                // Restore final state
                await UpdateGUI(true, true, false, "refreshTransactionsToolStripMenuItem_Click");
            }
        }
        /// <summary>
        /// Recalculates through the API, then reloads the grid and GUI while stepping the progress
        /// bar. With the maximum set to 3 and the counter at 0, the calls give 1/3 and 2/3 of the
        /// container width. The third call reaches 3/3, which shrinks the bar back to 1 px, and the
        /// final reset keeps it there.
        /// </summary>
        private async Task CalculateAndRefresh()
        {
            // Debug blurb
            progressCounterMax = 3;
            progressCounter = 0;

            UpdateProgressBar(false, "Calculating");

            // Background calcs
            string ret = await Core.API.Laboratory.Calculate(Session.Invoice.InvoiceID);

            // Success?
            if (ret.ToUpper().Contains("ERROR"))
            {
                UpdateProgressBar(true, "");
                MessageBox.Show("Error: "+ ret);
            }
            else
            {
                // Reload
                UpdateProgressBar(false, "Loading Transactions");
                await LoadTransactions(false, false);

                // Restore final state
                UpdateProgressBar(false, "Updating GUI");
                await UpdateGUI(true, true, false, "refreshTransactionsToolStripMenuItem_Click");
                UpdateProgressBar(true, "");
            }
        }
        private async void refreshTransactionsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Reloads the grid with both flags true, without running a calculation first.
            await LoadTransactions(true, true);
        }
    }
}

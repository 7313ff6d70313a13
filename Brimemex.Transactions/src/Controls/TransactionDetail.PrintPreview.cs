/*
 * Handles user actions on the transaction detail view. Clicks on the transaction grid either
 * select a row or, while a relocation is pending, move the remembered row above or below the
 * clicked row by rewriting DisplayOrder values and reloading the grid. Print and preview actions
 * load the current invoice, give it a salt and hash, ask the API for a view URL and show it in
 * whichever preview tab exists, a WebBrowser or a WebView2. Other handlers convert the invoice
 * type after confirmation, save notes, delete transactions, drive the scanner status label and
 * fill tab pages the first time they are clicked. State is shared through Session.Invoice,
 * rowIndexFromMouseDown and Relocating, and each method that touches the database creates its own
 * DatabaseContext.
 */
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.EMS.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Invoice = Brimemex.Core.Entities.Invoice;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        #region "events"

        #region "Draggin Events and Methods"
        /// <summary>
        /// Works in two modes. Normally a cell click selects the row, stores its index in
        /// rowIndexFromMouseDown and centres a drag rectangle of the system drag size on the
        /// pointer. While relocating, the click picks the target, and the row stored by an earlier
        /// normal click is moved there. For example, with a 4x4 drag size and a click at (100, 50),
        /// the rectangle spans (98, 48) to (102, 52).
        /// </summary>
        private async void dgvTransactions_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a hit on a cell sets currentCell. A click on a header or on empty space leaves
            // it null, so the normal branch then does nothing.
            DataGridView.HitTestInfo hitTest = dgvTransactions.HitTest(e.X, e.Y);
            DataGridViewCell currentCell = null;

            if (hitTest.Type == DataGridViewHitTestType.Cell)
            {
                currentCell = dgvTransactions.Rows[hitTest.RowIndex].Cells[hitTest.ColumnIndex];
            }

            if (!IsRelocatingTransaction)
            {
                if (currentCell != null)
                {
                    if (dgvTransactions.Columns["CalculationCheck"].Index == currentCell.ColumnIndex)
                    {
                        // The message appears only when the CalculationError value is non-null and
                        // not blank. Clicking the check column on a row without an error just
                        // selects that row.
                        if (dgvTransactions["CalculationError", currentCell.RowIndex].Value != null && dgvTransactions["CalculationError", currentCell.RowIndex].Value.ToString().Trim() != "")
                        {
                            MessageBox.Show(dgvTransactions["CalculationError", currentCell.RowIndex].Value.ToString());
                        }
                    }

                    dgvTransactions.Rows[hitTest.RowIndex].Selected = true;
                    cur = Cursors.UpArrow;

                    // This index is the source row that a later relocating click reads when it
                    // moves the transaction.
                    rowIndexFromMouseDown = dgvTransactions.HitTest(e.X, e.Y).RowIndex;

                    if (rowIndexFromMouseDown != -1)
                    {
                        Size dragSize = SystemInformation.DragSize;

                        dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                    }
                    else
                    {
                        dragBoxFromMouseDown = Rectangle.Empty;
                    }
                }
            }
            else
            {
                // Relocate the selected transaction to or below the clicked row
                int targetRow = (hitTest.Type == DataGridViewHitTestType.Cell || hitTest.Type == DataGridViewHitTestType.RowHeader) ? hitTest.RowIndex : -1;

                // The target must be a real row and must differ from the source. Clicking the
                // source row or outside the rows falls to the else branch, which cancels
                // relocation and restores the cursor and heading.
                if (targetRow >= 0 && targetRow != rowIndexFromMouseDown)
                {
                    // The mode is captured before any await, because the finally block resets
                    // Relocating to None once the move ends.
                    RelocationMode mode = Relocating;
                    dgvTransactions.Cursor = Cursors.Default;
                    // Commits any pending cell edit before the move reloads the grid.
                    dgvTransactions.EndEdit();

                    try
                    {
                        if (mode == RelocationMode.Below)
                        {
                            await MoveTransactionBelow(rowIndexFromMouseDown, targetRow);
                        }
                        else
                        {
                            await MoveTransaction(rowIndexFromMouseDown, targetRow);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed move is reported in the heading label rather than a dialog. The
                        // finally block still clears the mode, so the next click acts as a normal
                        // selection.
                        lblTransactionsHeading.Text = "Move failed: " + ex.Message;
                    }
                    finally
                    {
                        Relocating = RelocationMode.None;
                    }
                }
                else
                {
                    Relocating = RelocationMode.None;
                    dgvTransactions.Cursor = Cursors.Default;
                    lblTransactionsHeading.Text = "Search Transactions";
                }
            }
        }

        /// <summary>
        /// Puts the source transaction at the target's DisplayOrder, which places it above the
        /// target. Every non-deleted transaction of the current invoice whose order is at least the
        /// target's is renumbered in steps of 10 from target+10, in its existing order. Example:
        /// orders 10, 20, 30, 40 with the target at 20 and the source at 40. The loop gives 30, 40,
        /// 50, then the source is set to 20, leaving 10, 20 (source), 30, 40. The assignment after
        /// the loop overrides the loop's value for the source.
        /// </summary>
        private async Task MoveTransaction(int fromRowIndex, int toRowIndex)
        {
            // The heading shows grid row indexes, not transaction IDs.
            lblTransactionsHeading.Text = string.Format("Moving {0} to {1}", fromRowIndex, toRowIndex);
            DatabaseContext db = new DatabaseContext();
            Cursor = Cursors.Default;

            // increase the display order of following transactions to make space for the insertion
            if (toRowIndex > -1)
            {
                // The cast requires the TransactionID column to hold boxed long values.
                long toTransactionID = (long)dgvTransactions["TransactionID", toRowIndex].Value;
                long fromTransactionID = (long)dgvTransactions["TransactionID", fromRowIndex].Value;
                Transaction toTransaction = await db.Transactions.FindAsync(toTransactionID);
                int newDisplayOrder = toTransaction.DisplayOrder;
                var otherTransactions = db.Transactions.Where(t => t.Invoice.InvoiceID == Session.Invoice.InvoiceID).Where(t => t.IsDeleted == false).Where(t => t.DisplayOrder >= newDisplayOrder).OrderBy(t => t.DisplayOrder);
                int newIndex = newDisplayOrder;
                foreach (Transaction transaction in otherTransactions)
                {
                    // The counter grows before each assignment, so the first shifted row gets
                    // newDisplayOrder+10 and the slot at newDisplayOrder is left free for the
                    // source.
                    newIndex += 10;
                    transaction.DisplayOrder = newIndex;
                }

                Transaction entity = await db.Transactions.FindAsync(fromTransactionID);
                entity.DisplayOrder = newDisplayOrder;

                // One save writes the shifted orders and the source's new order together.
                await db.SaveChangesAsync();
            }

            lblTransactionsHeading.Text = "Search Transactions";
            await LoadTransactions(false, false);

            // This guards against a reload that returns fewer rows than the target index.
            // Otherwise the row at the target index is selected and scrolled into view.
            if (dgvTransactions.RowCount > toRowIndex)
            {
                dgvTransactions.ClearSelection();
                dgvTransactions.Rows[toRowIndex].Selected = true;
                dgvTransactions.FirstDisplayedScrollingRowIndex = toRowIndex;
            }
        }

        /// <summary>
        /// Puts the source transaction directly after the anchor row. Rows with an order strictly
        /// greater than the anchor's are renumbered from anchor+20 in steps of 10, and the source
        /// gets anchor+10. Example: orders 10, 20, 30, 40 with the anchor at 20 and the source at
        /// 40. The loop gives 40 and 50, then the source becomes 30, giving 10, 20, 30 (source),
        /// 40. The method returns early for a negative target.
        /// </summary>
        private async Task MoveTransactionBelow(int fromRowIndex, int toRowIndex)
        {
            if (toRowIndex < 0) return;

            DatabaseContext db = new DatabaseContext();
            long toTransactionID = (long)dgvTransactions["TransactionID", toRowIndex].Value;
            long fromTransactionID = (long)dgvTransactions["TransactionID", fromRowIndex].Value;
            // Moving a row below itself would change nothing, so the method returns before
            // touching the database.
            if (toTransactionID == fromTransactionID) return;

            lblTransactionsHeading.Text = string.Format("Moving {0} below {1}", fromRowIndex, toRowIndex);
            Cursor = Cursors.Default;

            Transaction anchor = await db.Transactions.FindAsync(toTransactionID);
            // The anchor keeps its own order. Only rows after it are renumbered.
            int anchorDisplayOrder = anchor.DisplayOrder;

            var following = db.Transactions
                .Where(t => t.Invoice.InvoiceID == Session.Invoice.InvoiceID)
                .Where(t => t.IsDeleted == false)
                .Where(t => t.DisplayOrder > anchorDisplayOrder)
                .OrderBy(t => t.DisplayOrder);

            // Shift following items +10 to create a gap right after the anchor
            int idx = anchorDisplayOrder + 10;
            // idx starts at anchor+10 and grows before each assignment. The first following row
            // therefore gets anchor+20, leaving anchor+10 for the moving row.
            foreach (Transaction t in following)
            {
                idx += 10;
                t.DisplayOrder = idx;
            }

            // If the moving row was among the following rows, the loop already renumbered it. This
            // assignment overrides that value.
            Transaction moving = await db.Transactions.FindAsync(fromTransactionID);
            moving.DisplayOrder = anchorDisplayOrder + 10;

            await db.SaveChangesAsync();

            lblTransactionsHeading.Text = "Search Transactions";
            await LoadTransactions(false, false);

            // Highlight moved row (show immediately)
            int movedIndex = -1;
            // After the reload, row positions differ from before the move, so the moved row is
            // found by its ID. If no row matches, nothing is selected.
            for (int i = 0; i < dgvTransactions.RowCount; i++)
            {
                if ((long)dgvTransactions["TransactionID", i].Value == fromTransactionID)
                {
                    movedIndex = i;
                    break;
                }
            }
            if (movedIndex >= 0)
            {
                dgvTransactions.ClearSelection();
                dgvTransactions.Rows[movedIndex].Selected = true;
                dgvTransactions.FirstDisplayedScrollingRowIndex = movedIndex;
            }
        }

        /// <summary>
        /// Always reports a Move effect, whatever data is being dragged over the grid.
        /// </summary>
        private void dgvTransactions_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        #endregion
        #endregion

        #region "print"
        /// <summary>
        /// Loads the invoice and creates a salt and hash only when it has neither. It then requests
        /// a PRINT-format view URL, passing the salt as token, and renders that URL in a preview
        /// tab. The finally block closes the activity indicator whether or not the load, save or
        /// API call throws. This method catches nothing itself.
        /// </summary>
        private async void btnPrint_Click(object sender, EventArgs e)
        {
            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Preparing print...");
            activity.Show();

            try
            {
                DatabaseContext db = new DatabaseContext();
                // 1) Get invoice details to construct URL
                Invoice invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);

                // 2) Prepare for view call for preview/print.

                if (invoice.InvoiceNumber == null)
                {
                    // This placeholder reaches the database only if the save below runs, that is,
                    // when salt and hash are both null.
                    invoice.InvoiceNumber = "NOT_SET";
                }
                // The lowercased, trimmed number feeds both the hash and the API call. For
                // example, "INV-001 " and "inv-001" give the same value.
                string invoiceNumber = invoice.InvoiceNumber.ToLower().Trim();

                // An existing pair is reused, so repeated prints send the same token. If only one
                // of Salt or Hash is null, nothing is created and the current Salt is passed as it
                // is.
                if (invoice.Salt == null && invoice.Hash == null)
                {
                    //create new
                    string salt = Guid.NewGuid().ToString("N");
                    // The "N" format gives 32 hex digits without hyphens.
                    string hash = Helpers.CalculateMD5Hash(invoiceNumber, salt);
                    //store the new hash
                    invoice.Salt = salt;
                    invoice.Hash = hash;
                    await db.SaveChangesAsync();

                }

                string uriString = await Core.API.Invoice.View(invoiceNumber: invoiceNumber, format: "PRINT", token:invoice.Salt);

                // A null or empty URL leaves the preview untouched, with no message to the user.
                if (uriString != null && uriString != "")
                {
                    // The Uri constructor throws for a relative or malformed string. Nothing here
                    // catches that, so only the finally block runs.
                    Uri uri = new Uri(uriString);
                    RenderPreview(uri);
                }
            }
            finally
            {
                activity.Close();
            }

        }

        /// <summary>
        /// Prefers the tpPreviewIE tab and falls back to tpPreviewEdge. If neither exists, nothing
        /// is shown. The method selects the tab, then points an existing named control at the URI
        /// or adds one. Any exception is shown in a message box.
        /// </summary>
        private void RenderPreview(Uri uri)
        {
            try
            {
                // Use the WebBrowser tab "tpPreviewIE" if present, otherwise the WebView2 tab.
                if (tcTransactions.TabPages.ContainsKey("tpPreviewIE"))
                {
                    tcTransactions.SelectedTab = tcTransactions.TabPages["tpPreviewIE"];
                    // Passing false to Find searches only the tab page's direct children.
                    var found = tcTransactions.SelectedTab.Controls.Find("webBrowser", false);
                    // If more than one control matches, neither branch runs and the URI is not
                    // applied.
                    if (found.Length == 1)
                    {
                        ((WebBrowser)found[0]).Url = uri;
                    }
                    else if (found.Length == 0)
                    {
                        var browser = new WebBrowser
                        {
                            Name = "webBrowser",
                            ScriptErrorsSuppressed = false,
                            Dock = DockStyle.Fill,
                            Url = uri
                        };
                        tcTransactions.SelectedTab.Controls.Add(browser);
                    }
                }
                else if (tcTransactions.TabPages.ContainsKey("tpPreviewEdge"))
                {
                    tcTransactions.SelectedTab = tcTransactions.TabPages["tpPreviewEdge"];
                    var found = tcTransactions.SelectedTab.Controls.Find("webView", false);
                    if (found.Length == 1)
                    {
                        ((WebView2)found[0]).Source = uri;
                    }
                    else if (found.Length == 0)
                    {
                        // Searches the whole control tree for a WebView2 named webView and moves
                        // it into this tab. In WinForms, adding a control to a new parent removes
                        // it from its old parent. If no such control exists, no preview appears.
                        var control = this.Controls.Find("webView", true).FirstOrDefault() as WebView2;
                        if (control != null)
                        {
                            control.Dock = DockStyle.Fill;
                            control.Visible = true;
                            control.Source = uri;
                            tcTransactions.SelectedTab.Controls.Add(control);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to render preview. " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Converts the current invoice's type: PRO becomes INV, and EST or LAB becomes PRO. The
        /// invoice is reloaded from the database rather than taken from Session.Invoice. Conversion
        /// needs IsProforma to be true and a Yes answer. Otherwise the user sees an explanatory
        /// message. After a conversion, UpdateGUI refreshes the view.
        /// </summary>
        private async void lblTransactionType_Click(object sender, EventArgs e)
        {
            tbSearch.Focus();

            DatabaseContext db = new DatabaseContext();
            Invoice invoiceEntity = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            // ToUpper makes the code checks below match lowercase codes too.
            string transactionCode = invoiceEntity.TransactionType.Code.ToUpper();
            string[] validTransactionTypes = { "LAB", "EST", "PRO" };
            string[] validConversions = { "LAB", "EST", "PRO", "INV" };
            // The English dictionary for the session company is used to translate the type
            // description and the target type name. Each result is then passed through StripTokens
            // for display.
            Dictionary<string, string> dict = Helpers.CreateDictionary(Languages.English, Session.Company.CompanyID, true);
            string transactionType = StripTokens(Helpers.Translate("*|" + invoiceEntity.TransactionType.Description + "|*", dict));
            if (validTransactionTypes.Contains(transactionCode))
            {
                if (validConversions.Contains(transactionCode))
                {
                    string convertTo = "";
                    string convertTEXT = "";

                    if (transactionCode == "PRO")
                    {
                        convertTo = "INV";
                        convertTEXT = StripTokens(Helpers.Translate("*|Tax Invoice|*", dict));
                    }
                    else if (transactionCode == "EST" || transactionCode == "LAB" || transactionCode == "REC")
                    {
                        convertTo = "PRO";
                        convertTEXT = StripTokens(Helpers.Translate("*|Pro-forma Invoice|*", dict));
                    }


                    if (invoiceEntity.IsProforma)
                    {
                        string hideInventoryWarning = "";

                        //JI Certificate
                        string invoiceJICertificate = "JI Certificate";
                        // The report name must equal this string exactly. Only then, and only for
                        // a PRO to INV conversion, is the extra warning text added.
                        if (invoiceEntity.ReportName == invoiceJICertificate)//report name equals JI certificate conversion just hides inventory and archives tasks
                        {
                            if (transactionCode == "PRO" && convertTo == "INV")
                            {
                                hideInventoryWarning = "\r\n\r\nJIs will be flagged as hidden and the Tasks archived";
                            }
                        }

                        // Button2 makes No the default, so pressing Enter does not start the
                        // conversion.
                        if (MessageBox.Show("You are about to convert " + transactionType + " " + invoiceEntity.InvoiceNumber + " into a " + convertTEXT + hideInventoryWarning + ". A new " + convertTEXT + " number will be created." + "\r\n\r\nAre you sure you want to continue?", "Convert " + invoiceEntity.TransactionType.Description, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            Classes.Invoice invoice = new Classes.Invoice();
                            await invoice.ConvertInvoice(invoiceEntity.InvoiceID, transactionCode, convertTo, lblEntityStatus);
                            await UpdateGUI(true, true, false, "lblTransactionType_Click");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Unable to convert " + transactionType + " '" + invoiceEntity.InvoiceNumber + "'. The proforma flag hasn't been set.");
                    }
                }
                else
                {
                    MessageBox.Show("Unable to convert " + transactionType + " '" + invoiceEntity.InvoiceNumber + "'. Only BOQs, Estimates, Pro-forma Invoices and Laboratory Reports can be converted.");
                }
            }
            else
            {
                MessageBox.Show("Unable to convert " + transactionType + " '" + invoiceEntity.InvoiceNumber + "'. Only BOQs, Estimates, Pro-forma Invoices and Laboratory Reports can be converted.");
            }
        }

        /// <summary>
        /// Saves the client notes every time focus leaves the box, even if the text is unchanged.
        /// The status label shows Saving and then Saved.
        /// </summary>
        private async void tbInvoiceNotes_Leave(object sender, EventArgs e)
        {
            lblEntityStatus.Text = "Saving...";
            DatabaseContext db = new DatabaseContext();
            Invoice invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            invoice.ClientNotes = tbInvoiceNotes.Text;
            await db.SaveChangesAsync();
            lblEntityStatus.Text = "Saved";
        }

        /// <summary>
        /// Works like the client notes handler, but writes the InternalNotes field.
        /// </summary>
        private async void tbInternalNotes_Leave(object sender, EventArgs e)
        {
            lblEntityStatus.Text = "Saving...";
            DatabaseContext db = new DatabaseContext();
            Invoice invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
            invoice.InternalNotes = tbInternalNotes.Text;
            await db.SaveChangesAsync();
            lblEntityStatus.Text = "Saved";
        }

        /// <summary>
        /// Deletion is allowed only for proforma invoices or a temporary super user. Any other
        /// click is ignored silently. Afterwards the totals are recalculated, Session.Invoice is
        /// replaced with the result and the totals display is updated.
        /// </summary>
        private async void lblDeleteTransaction_Click(object sender, EventArgs e)
        {
            if (Session.Invoice.IsProforma || Session.IsTemporarySuperUser)
            {
                await DeleteEntity(dgvTransactions);
                Session.Invoice = await Classes.Invoice.CalculateInvoiceTotals(Session.Invoice, true);
                UpdateTotalsGUI(Session.Invoice);
            }
        }

        /// <summary>
        /// The scanner counts as ready only when the search box is empty or whitespace. TextChanged
        /// applies the same rule.
        /// </summary>
        private void tbSearch_Enter(object sender, EventArgs e)
        {
            if (tbSearch.Text.Trim() == "")
            {
                lblScannerStatus.Text = "Scanner Ready";
                lblScannerStatus.ForeColor = Session.HighlightDisabledDark;
            }
            else
            {
                lblScannerStatus.Text = "Scanner not Ready";
                lblScannerStatus.ForeColor = Session.Highlight;
            }
        }

        /// <summary>
        /// Losing focus always means the scanner is not ready, whatever the text.
        /// </summary>
        private void tbSearch_Leave(object sender, EventArgs e)
        {
            lblScannerStatus.Text = "Scanner not Ready";
            lblScannerStatus.ForeColor = Session.Highlight;
        }

        /// <summary>
        /// Clearing raises TextChanged when there was text, and focusing raises Enter, so the label
        /// returns to Scanner Ready.
        /// </summary>
        private void lblScannerStatus_Click(object sender, EventArgs e)
        {
            tbSearch.Clear();
            tbSearch.Focus();
        }

        private void tbSearch_TextChanged(object sender, EventArgs e)
        {
            if (tbSearch.Text.Trim() == "")
            {
                lblScannerStatus.Text = "Scanner Ready";
                lblScannerStatus.ForeColor = Session.HighlightDisabledDark;
            }
            else
            {
                lblScannerStatus.Text = "Scanner not Ready";
                lblScannerStatus.ForeColor = Session.Highlight;
            }
        }

        #region "PREVIEW OPTIONS CLICK"
        /// <summary>
        /// Acts according to the selected tab. On the transactions tab it recalculates, unless a
        /// developer setting turns that off. The task, collection and interface tabs are filled
        /// with their control only on first visit. The preview tabs show an Excel or default choice
        /// when the invoice has a report template, and otherwise render directly.
        /// </summary>
        private async void tcPreviewOptions_MouseClick(object sender, MouseEventArgs e)
        {
            //check for transactions tab
            if (tcTransactions.SelectedTab == tpTransactions)
            {
                bool go = true;

                // Recalculation is skipped only when a Developer record exists and
                // RecalculateTransactions is explicitly false. A null setting keeps recalculation
                // on.
                if (Session.Developer != null && Session.Developer.RecalculateTransactions != null && !(bool)Session.Developer.RecalculateTransactions)
                {
                    go = false;
                }

                if (go)
                {
                    ActivityIndicator actIndicator = new ActivityIndicator();
                    actIndicator.Show();

                    progressCounterMax = 3;
                    await UpdateGUI(false, true, false, "tcPreviewOptions_MouseClick"); //lot of records lag

                    actIndicator.SetText("Calculating...");
                    await CalculateAndRefresh();
                    actIndicator.Hide();
                }
            }
            else if (tcTransactions.SelectedTab.Name == "tpTask")
            {
                // An empty tab page means a first visit. Later clicks reuse the control already
                // added.
                if (tcTransactions.SelectedTab.Controls.Count == 0)
                {
                    PhotoDetail control = new PhotoDetail();
                    DatabaseContext db = new DatabaseContext();
                    // The tab's Tag must hold a boxed long photo ID. The cast unboxes it.
                    Photo entity = await db.Photos.FindAsync((long)tcTransactions.SelectedTab.Tag);
                    control.Photo = entity;
                    control.Dock = DockStyle.Fill;
                    tcTransactions.SelectedTab.Controls.Add(control);
                }
            }
            else if (tcTransactions.SelectedTab.Name == "tpInvoiceCollection")
            {
                if (tcTransactions.SelectedTab.Controls.Count == 0)
                {
                    InvoiceCollectionList control = new InvoiceCollectionList();
                    control.Dock = DockStyle.Fill;
                    control.ParentInvoiceID = Session.Invoice.InvoiceID;
                    tcTransactions.SelectedTab.Controls.Add(control);
                }
            }
            else if (tcTransactions.SelectedTab.Name == "tpInterfaceResults")
            {
                if (tcTransactions.SelectedTab.Controls.Count == 0)
                {
                    InterfaceResultList control = new InterfaceResultList();
                    control.Dock = DockStyle.Fill;
                    control.LabNumber = Session.Invoice.InvoiceNumber;
                    tcTransactions.SelectedTab.Controls.Add(control);
                }
            }
            else if (tcTransactions.SelectedTab.Name == "tpPreviewEdge" || tcTransactions.SelectedTab.Name == "tpPreviewIE")
            {
                // menu to choose excel vs default preview — present asynchronously and await user's choice
                if (FormatNull(Session.Invoice.ReportTemplateGUID) != "")
                {
                    ContextMenuStrip cms = new ContextMenuStrip();
                    var mEx = new ToolStripMenuItem("Excel Report");
                    var mDe = new ToolStripMenuItem("Default Preview");
                    cms.Items.Add(mEx);
                    cms.Items.Add(mDe);

                    // The TaskCompletionSource turns the menu's events into something the code can
                    // await. With RunContinuationsAsynchronously, the code after the await does
                    // not run inside the Click or Closed event. TrySetResult keeps whichever
                    // result arrives first. Closed ignores the ItemClicked reason, so an item
                    // click is never turned into a cancel, whichever event fires first.
                    var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                    mEx.Click += (s, ev) => tcs.TrySetResult("excel");
                    mDe.Click += (s, ev) => tcs.TrySetResult("default");
                    cms.Closed += (s, ev) =>
                    {
                        // if the menu closed with no selection, treat as cancel
                        if (ev == null || ev.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
                            tcs.TrySetResult(null);
                    };

                    // show menu at mouse position (non-blocking)
                    cms.Show(tcTransactions, e.Location);

                    // await user's choice
                    string choice = await tcs.Task;

                    // close and clean up menu on UI thread
                    tcTransactions.BeginInvoke((System.Action)(() => { cms.Dispose(); }));

                    // A null choice means the menu was dismissed without picking an item.
                    if (choice == null) return; // cancelled

                    // Both choices first prepare the preview tab. Excel then builds the report
                    // from the template, and default requests the HTML view.
                    if (choice == "excel")
                    {
                        await LoadPreviewTab(e);
                        await RenderDocumentExcel();
                    }
                    else // "default"
                    {
                        await LoadPreviewTab(e);
                        await RenderDocumentDefault();
                    }

                    return;
                }
                else
                {
                    // With no report template, the tab is prepared and RenderDocument is called
                    // without asking the user.
                    await LoadPreviewTab(e);
                    await RenderDocument();
                }
            }
        }
        #endregion

        #region "PREVIEW RENDER"
        /// <summary>
        /// On the Edge tab, shows the local Loading.html page. On the first visit it moves the
        /// shared webView into the tab. On the IE tab, the first visit adds an empty WebBrowser.
        /// Other tabs are left unchanged.
        /// </summary>
        private async Task LoadPreviewTab(MouseEventArgs e)
        {
            if (tcTransactions.SelectedTab.Name == "tpPreviewEdge")
            {
                // The path is built from the process's current working directory, not the
                // executable's folder.
                string previewHTML = Directory.GetCurrentDirectory().ToString() + $"\\Resources\\Loading.html";

                if (tcTransactions.SelectedTab.Controls.Count == 0)
                {

                    var control = this.Controls.Find("webView", true).FirstOrDefault() as WebView2;
                    // If no webView exists anywhere under this control, the tab stays empty.
                    if (control == null) return;

                    control.Dock = DockStyle.Fill;
                    control.Visible = true;
                    control.Source = new Uri(previewHTML);
                    tcTransactions.SelectedTab.Controls.Add(control);
                }
                else
                {
                    // This branch expects the tab to already contain a webView somewhere beneath
                    // it.
                    var control = tcTransactions.SelectedTab.Controls.Find("webView", true).FirstOrDefault() as WebView2;
                    control.Source = new Uri(previewHTML);
                }
            }
            else if (tcTransactions.SelectedTab.Name == "tpPreviewIE")
            {
                if (tcTransactions.SelectedTab.Controls.Count == 0)
                {
                    var control = new WebBrowser
                    {
                        Name = "webBrowser",
                        ScriptErrorsSuppressed = false,
                        Dock = DockStyle.Fill
                    };
                    tcTransactions.SelectedTab.Controls.Add(control);
                }
            }
        }


        /// <summary>
        /// Unlike printing, this writes a new salt and hash on every call and saves them. It then
        /// requests an HTML-format view URL with the new salt as token and renders it. It returns
        /// the URL, or an empty string when the API returns none.
        /// </summary>
        private async Task<string> RenderDocumentDefault()
        {
            DatabaseContext db = new DatabaseContext();
            Invoice invoiceEntity = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);

            string uri = "";
            //2)Prepare for view call for preview/print.
            if (invoiceEntity.InvoiceNumber == null)
            {
                // Here the placeholder is always saved, because the save below runs
                // unconditionally.
                invoiceEntity.InvoiceNumber = "NOT_SET";
            }
            string invoiceNumber = invoiceEntity.InvoiceNumber.ToLower().Trim();

            // Create new salt+hash per preview call
            {
                string salt = Guid.NewGuid().ToString("N");
                string hash = Helpers.CalculateMD5Hash(invoiceNumber, salt);
                invoiceEntity.Salt = salt;
                invoiceEntity.Hash = hash;
                await db.SaveChangesAsync();
            }

            string uriString = await Core.API.Invoice.View(invoiceNumber: invoiceNumber, format: "HTML", token: invoiceEntity.Salt);

            if (uriString != null && uriString != "")
            {
                Uri src = new Uri(uriString);
                RenderPreview(src);
                return uriString;
            }

            return uri;

        }


        /// <summary>
        /// Takes its URL from CreateReportFromTemplate. It rejects null, empty and the exact string
        /// "Error: Check log file". Any other value is rendered and returned, and otherwise the
        /// method returns an empty string.
        /// </summary>
        private async Task<string> RenderDocumentExcel()
        {
            string uri = await CreateReportFromTemplate();

            if (uri != null && uri != "" && uri != "Error: Check log file")
            {
                RenderPreview(new Uri(uri));
                return uri;
            }

            return "";

        }


        #endregion "PREVIEW RENDER"
    }
}

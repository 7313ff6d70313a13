/*
 * Fetches the rows of the transaction grid and fills in its summary totals. A search term and the
 * session state, mainly Session.ControlParameter, are turned into one SQL query against the
 * InvoiceGrid view, and the result is bound to the grid. Search first sends the search box text
 * through GetDataAsync, then stores and binds the DataTable, then passes it to CalculateTotals for
 * the totals panel. Clicks on rows either open a report or replace this control's contents with a
 * TransactionDetail, whose events are raised again through CustomControlClickMe. Menu items add
 * "Field:" prefixes to the search box so the user can build field searches.
 */
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Transactions.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionsList : UserControl
    {
        /// <summary>
        /// Builds and runs the list query and returns the filled DataTable, or null if any step
        /// throws. It also updates lblLoading and, when paging, ibPageRight, so it must run on the
        /// UI thread. The comma-separated search term is first parsed into a field filter, then a
        /// query variant is chosen from Session.ControlParameter, then training, paging and
        /// parameters are applied.
        /// </summary>
        public async Task<DataTable> GetDataAsync(string searchTerm, bool enablePaging, string column, string direction)
        {
            try
            {
                // The context is used only to read its connection string for the raw SqlConnection
                // below.
                var db = new DatabaseContext();
                var sql = "";
                var filter = "";
                var isCustomSearch = false;

                // filter1 holds the final search clause that goes into the query; showLocked and
                // clientFilter are extra clauses that start with AND, or are empty so they drop
                // out of the query.
                var filter1 = "";
                var showLocked = "AND (IsLocked <> 1) ";
                var clientFilter = "";
                // When exclude is set, the ControlParameter branches are skipped and the default
                // query based on the type code is kept.
                var exclude = false;
                var parameters = new List<SqlParameter>();


                // A leading "__" turns on exclude, but only when the signed-in user name contains
                // a fixed substring. The prefix is stripped so it does not take part in the
                // parsing below.
                if (Session.User.UserName.ToLower().Contains("jdoe") && searchTerm.StartsWith("__"))
                {
                    exclude = true;
                    searchTerm = searchTerm.Remove(0, 2);
                }

                // Each comma-separated term of the form "Field:Value" adds one AND clause. Terms
                // without a colon, or with more than one colon, are ignored here and only count
                // toward the plain search further down.
                foreach (var term in searchTerm.Split(','))
                {
                    if (term.Contains(":"))
                    {
                        var parts = term.Split(':');
                        if (parts.Length == 2)
                        {
                            // The field name goes inside square brackets in the SQL, so any ']' is
                            // doubled to keep the bracket-quoted name intact.
                            var fieldName = parts[0].Trim('\'').Trim().Replace("]", "]]");
                            var fieldValue = parts[1].Trim('\'').Trim();

                            // "Field:list=A;B" becomes an IN list of quoted literals. For example,
                            // "Code:list=INV;CRE" gives "AND [Code] IN ('INV','CRE') ".
                            // Apostrophes are removed from each value, and if nothing is left the
                            // clause is dropped.
                            if (fieldValue.ToUpper().Contains("LIST="))
                            {
                                var listParts = fieldValue.Split('=');
                                if (listParts.Length == 2)
                                {
                                    var listValues = listParts[1].Split(';');
                                    var inList = "";
                                    foreach (var value in listValues)
                                    {
                                        inList = inList + "\'" + value.Trim().Replace("'", "") + "\',";
                                    }
                                    inList = inList.Trim(',');
                                    if (inList != "")
                                    {
                                        inList = "(" + inList + ")";
                                        filter = filter + $"AND [{fieldName}] IN " + inList + " ";
                                    }
                                }
                            }
                            else if (fieldName.ToUpper() == "INVOICEID")
                            {
                                // Each parameter is named from the current list count, so names
                                // come out as @Filter0, @Filter1 and so on, and never repeat
                                // within one query.
                                var parameterName = "@Filter" + parameters.Count;
                                parameters.Add(new SqlParameter(parameterName, fieldValue));
                                filter = filter + $"AND [{fieldName}] = " + parameterName + " ";
                                isCustomSearch = true;
                            }
                            else if (fieldName.ToUpper() == "JI")
                            {
                                // "JI:45" searches InvoiceNumber for any match containing 45, not
                                // the field named JI.
                                var parameterName = "@Filter" + parameters.Count;
                                parameters.Add(new SqlParameter(parameterName, fieldValue));
                                filter = filter + "AND [InvoiceNumber] LIKE '%' + " + parameterName + " + '%' ";
                                isCustomSearch = true;
                            }
                            else if (fieldName.ToUpper() == "CREATED")
                            {
                                // "Created:start-end" expects two 8-digit yyyyMMdd values joined
                                // by '-'. Each one is rebuilt as yyyy-MM-dd and parsed. If either
                                // value has the wrong length or does not parse, no clause is
                                // added.
                                var date = fieldValue.Split('-');
                                if (date.Length == 2)
                                {
                                    var startText = date[0].Trim();
                                    var endText = date[1].Trim();
                                    if ((startText.Length == 8) && (endText.Length == 8))
                                    {
                                        var startDateString = startText.Substring(0, 4) + "-" + startText.Substring(4, 2) + "-" + startText.Substring(6, 2);
                                        var endDateString = endText.Substring(0, 4) + "-" + endText.Substring(4, 2) + "-" + endText.Substring(6, 2);
                                        if (DateTime.TryParse(startDateString, out DateTime startDate))
                                        {
                                            if (DateTime.TryParse(endDateString, out DateTime endDate))
                                            {
                                                // The range covers whole days, from 00:00:00 on the
                                                // start day to 23:59:59 on the end day. The dates
                                                // are formatted into the SQL text as literals, not
                                                // passed as parameters.
                                                filter += string.Format(@"AND [InvoiceCreatedAt] >= '{0:yyyy-MM-dd} 00:00:00' AND [InvoiceCreatedAt] <= '{1:yyyy-MM-dd} 23:59:59' ", startDate, endDate);
                                                isCustomSearch = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Any other field does a contains match. For example,
                                // "ClientNumber:123,JI:45" gives "AND [ClientNumber] LIKE '%' +
                                // @Filter0 + '%' AND [InvoiceNumber] LIKE '%' + @Filter1 + '%' ".
                                var parameterName = "@Filter" + parameters.Count;
                                parameters.Add(new SqlParameter(parameterName, fieldValue));
                                filter = filter + $"AND [{fieldName}] LIKE '%' + " + parameterName + " + '%' ";
                                isCustomSearch = true;
                            }

                            // This overrides whatever the branch above set, so the last parsed
                            // "Field:Value" term decides whether the field filter is used. An
                            // empty name or value turns the whole custom search off, and a LIST
                            // term turns it on here even though its branch does not.
                            if (fieldName.Trim() != "" && fieldValue.Trim() != "")
                            {
                                isCustomSearch = true;
                            }
                            else
                            {
                                isCustomSearch = false;
                            }
                        }
                    }
                }

                filter1 = "";
                showLocked = "AND (IsLocked <> 1) ";
                // Locked rows are excluded unless the session allows them to be shown.
                if (Session.IsShowLockedInvoices)
                {
                    showLocked = "";
                }
                // A user linked to a client only ever sees that client's rows. The ID is written
                // into the SQL as a number.
                if (Session.User.LinkedClient != null)
                {
                    clientFilter = string.Format("AND ClientID = {0}", Session.User.LinkedClient.ClientID);
                }

                // If the custom field filter is not used, any non-empty term, including one with
                // unused colons, falls back to a contains match on the invoice number, client
                // number and description. @Description is supplied only in that case.
                if (isCustomSearch)
                {
                    filter1 = filter;
                }
                else if (searchTerm.Trim() != "")
                {
                    filter1 = @"AND (InvoiceNumber LIKE '%' + @Description + '%' OR ClientNumber LIKE '%' + @Description + '%' OR Description LIKE '%' + @Description + '%')";
                }


                // testInvoiceClientID starts at 3844 and keeps that value only when
                // Session.SuppressTestClient is set. Otherwise -1 is written into every "ClientID
                // <> {0}" clause below.
                long testInvoiceClientID = 3844;
                if (!Session.SuppressTestClient)
                {
                    testInvoiceClientID = -1;
                }
                // This is the default query: it matches Code against @TransactionTypeCode, which
                // is given the value of Session.ControlParameter. ORDER BY uses the column and
                // direction strings as text, because ORDER BY cannot take SQL parameters.
                sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND Code = @TransactionTypeCode {1} {2} {3} AND IsTemplate = 0 AND IsVisible = 1 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                if (!exclude)
                {
                    // The branches are tested in order, and the first match wins. Some use
                    // equality, while the SES:, TESTNOT:, TESTIN: and TRANSACTIONGROUPIN: branches
                    // use Contains, so a value holding several of these markers takes the earliest
                    // one. A value that matches nothing keeps the default query.
                    if (Session.ControlParameter == "STA")
                    {
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND TransactionType_TransactionTypeID IN (4,5,6,7) {1} {2} {3} AND IsTemplate = 0 AND IsVisible = 1 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter == "HID")
                    {
                        // The hidden view lists rows with IsVisible = 0 of any type, including
                        // templates.
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) {1} {2} {3} AND IsVisible = 0 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter == "HIDLAB")
                    {
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND Code = 'LAB' {1} {2} {3} AND IsTemplate = 0 AND IsVisible = 0 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter == "HIDEST")
                    {
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND Code = 'EST' {1} {2} {3} AND IsTemplate = 0 AND IsVisible = 0 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter.Contains("SES:"))
                    {
                        // Any parameter containing "SES:" shows all visible rows with no type or
                        // template condition.
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) {1} {2} {3} AND IsVisible = 1 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter == "CLIENT")
                    {
                        // Limits the rows to the client currently open in Session.Client. Its ID
                        // shifts the other placeholders up by one.
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND ClientID = {1} {2} {3} {4} AND IsTemplate = 0 AND IsVisible = 1 ORDER BY {5} {6}", testInvoiceClientID, Session.Client.ClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter == "TEM")
                    {
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) {1} {2} {3} AND IsTemplate = 1 AND IsVisible = 1 AND TransactionType_TransactionTypeID <> 15 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter == "TEMLAB")
                    {
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) {1} {2} {3} AND IsTemplate = 1 AND IsVisible = 1 AND TransactionType_TransactionTypeID = 15 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter == "PARTDESCIN")
                    {
                        // Replaces the search clause with an ID list built from the search term's
                        // transaction descriptions. The list is put inside InvoiceID IN (...).
                        filter1 = Brimemex.Transactions.Classes.Invoice.GetInvoiceIDsSQLFromTransactionDescription(searchTerm.Trim(), Session.Company.CompanyID, "LIKE");
                        sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND InvoiceID IN ({1}) {2} {3} AND IsVisible = 1 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                    }
                    else if (Session.ControlParameter.Contains("TESTNOT:"))
                    {
                        // Expects exactly "TESTNOT:code:value". Any other number of parts leaves
                        // the default query in place.
                        var parts = Session.ControlParameter.Split(':');
                        if (parts.Length == 3)
                        {
                            var testCode = parts[1];
                            var testValue = parts[2];
                            filter1 = Brimemex.Transactions.Classes.Invoice.GetInvoiceIDsSQLFromTestValue(testCode, testValue, Session.Company.CompanyID, "<>");
                            sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND InvoiceID IN ({1}) {2} {3} AND IsVisible = 1 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                        }
                    }
                    else if (Session.ControlParameter.Contains("TESTIN:"))
                    {
                        var parts = Session.ControlParameter.Split(':');
                        if (parts.Length == 3)
                        {
                            var testCode = parts[1];
                            var testValue = parts[2];
                            filter1 = Brimemex.Transactions.Classes.Invoice.GetInvoiceIDsSQLFromTestValue(testCode, testValue, Session.Company.CompanyID, "=");
                            sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND InvoiceID IN ({1}) {2} {3} AND IsVisible = 1 ORDER BY {4} {5}", testInvoiceClientID, filter1, showLocked, clientFilter, column, direction);
                        }
                    }
                    else if (Session.ControlParameter.Contains("TRANSACTIONGROUPIN:"))
                    {
                        var parts = Session.ControlParameter.Split(':');
                        // Expects "TRANSACTIONGROUPIN:type:group:client". The client part is
                        // passed as @GroupClientID, while the group lookup supplies the InvoiceID
                        // list.
                        if (parts.Length == 4)
                        {
                            var TransactionTypeCode = parts[1];
                            var TransactionGroupCode = parts[2];
                            var clientID = parts[3];
                            parameters.Add(new SqlParameter("@GroupClientID", clientID));
                            filter1 = Brimemex.Transactions.Classes.Invoice.GetInvoiceIDsSQLFromTransactionGroups(TransactionTypeCode, TransactionGroupCode, Session.Company.CompanyID);
                            sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL) AND ClientID = {1}) AND InvoiceID IN ({2}) {3} {4} AND IsVisible = 1 ORDER BY {5} {6}", testInvoiceClientID, "@GroupClientID", filter1, showLocked, clientFilter, column, direction);
                        }
                    }
                    else if (Session.ControlParameter.StartsWith("REPORT:"))
                    {
                        var parts = Session.ControlParameter.Split(':');
                        if (parts.Length == 2)
                        {
                            var reportName = parts[1];
                            parameters.Add(new SqlParameter("@ReportName", reportName));
                            // The report view filters only on @ReportName. Any search term clause
                            // is left out of this query.
                            sql = string.Format("SELECT * FROM InvoiceGrid WHERE (Company_CompanyID = @CompanyID AND (ClientID <> {0} OR ClientID IS NULL)) AND IsTemplate = 0 AND ReportName = {1} {2} {3} AND IsVisible = 1 ORDER BY {4} {5}", testInvoiceClientID, "@ReportName", showLocked, clientFilter, column, direction);
                        }
                    }
                }

                // In training mode, a description condition is inserted just before ORDER BY, so
                // it applies to whichever query was chosen.
                if (Session.Developer?.Training != null)
                {
                    if ((bool)Session.Developer?.Training)
                    {
                        sql = sql.Replace("ORDER BY", " AND Description LIKE '%Brimemex Training%' ORDER BY");
                    }
                }

                // OFFSET/FETCH needs an ORDER BY in SQL Server, and every query above ends with
                // one. With rowOffset 0 and pageSize 100, this returns the first 100 rows.
                if (enablePaging)
                {
                    sql += $" OFFSET {rowOffset} ROWS FETCH NEXT {pageSize} ROWS ONLY";
                }

                string connectionString = db.Database.Connection.ConnectionString;
                using (SqlConnection con = Db.NewConnection(connectionString))
                {
                    var cmd = new SqlCommand(sql, con);

                    // The "Searching" message appears only for paged searches with a non-empty
                    // term.
                    if ((searchTerm != null) && enablePaging)
                    {
                        if (searchTerm.Length > 0)
                        {
                            lblLoading.Text = $"Searching '{searchTerm}'";
                        }
                    }
                    cmd.Parameters.AddWithValue($"@CompanyID", Session.Company.CompanyID);
                    // In STA mode the type code is not sent. In every other mode it is sent
                    // whether or not the chosen query refers to it.
                    if (Session.ControlParameter != "STA")
                    {
                        cmd.Parameters.AddWithValue($"@TransactionTypeCode", Session.ControlParameter);
                    }
                    if (!isCustomSearch)
                    {
                        cmd.Parameters.AddWithValue($"@Description", searchTerm.Trim());
                    }
                    // Collects the @FilterN, @GroupClientID and @ReportName parameters gathered
                    // while building the query.
                    cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.Connection = con;
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;
                    await con.OpenAsync();

                    var adapter = new SqlDataAdapter(cmd);
                    var datatable = new DataTable();

                    // Fill blocks, so it runs on a thread-pool thread. Once the await finishes,
                    // the code continues in the caller's context, which lets the label and button
                    // updates below touch controls again.
                    await Task.Run(() => { adapter.Fill(datatable); });

                    // The label shows the control's SortColumn and SortDirection properties, not
                    // the column and direction arguments used in the query.
                    var col = Helpers.LocaliseText(SortColumn);
                    if (!enablePaging)
                    {
                        lblLoading.Text = $"Displaying {rowOffset + 1} - {rowOffset + pageSize + 1} of {datatable.Rows.Count} record(s) sorted by {col} {SortDirection}";
                    }
                    else
                    {
                        lblLoading.Text = $"Displaying {datatable.Rows.Count} record(s) sorted by {col} {SortDirection}";
                        // A page with fewer than pageSize rows means there is no next page, so the
                        // right-paging button is disabled.
                        if (datatable.Rows.Count < pageSize)
                        {
                            ibPageRight.Enabled = false;
                        }
                        else
                        {
                            ibPageRight.Enabled = true;
                        }
                    }
                    return datatable;
                }
            }
            catch (Exception ee)
            {
                // On any failure the message goes to the label and null is returned. Callers treat
                // null as "no data", and CalculateTotals then shows placeholder values.
                lblLoading.Text = "Error. " + ee.Message;
                return null;
            }
        }

        /// <summary>
        /// A new search always starts again at the first page.
        /// </summary>
        private async void tbSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            rowOffset = 0;
            await Search();
        }

        /// <summary>
        /// Runs a paged search for the search box text. Both the term and the resulting table are
        /// kept in Session, so other code can reuse the last search. Totals are calculated from the
        /// same table after it is bound to the grid.
        /// </summary>
        private async Task Search()
        {
            // set search term
            Session.TransactionSearchTerm = tbSearch.Text.Trim();
            var dataTable = await GetDataAsync(Session.TransactionSearchTerm, true, SortColumn, SortDirection);

            // save datatable
            Session.TransactionDataTable = dataTable;

            invoicesDataGridView.DataSource = dataTable;
            invoicesDataGridView.ClearSelection();
            tbSearch.Focus();
            await CalculateTotals(Session.TransactionSearchTerm, dataTable);
        }

        /// <summary>
        /// Adds up invoice, credit, payment and discount amounts from the rows, then fills rows 0
        /// to 4 of dgvSummary. Each row must have non-null values in
        /// TransactionType_TransactionTypeID (long) and in SubTotal, Tax, Payments and Discount
        /// (decimal), or the casts throw.
        /// </summary>
        private async Task CalculateTotals(string searchTerm, DataTable dataTable)
        {
            DataTable data = dataTable;
            if (data != null)
            {
                // The loop runs off the UI thread, so any change to the summary grid has to be
                // marshalled back through Invoke.
                await Task.Run(() =>
                {
                    var invoiceSubTotal = 0M;
                    var invoiceVatTotal = 0M;
                    var creditSubTotal = 0M;
                    var creditVatTotal = 0M;
                    var paymentTotal = 0M;
                    var discountTotal = 0M;
                    var balance = 0M;

                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        // Only the Credit and Invoice type IDs feed the sub-total and tax sums.
                        // Payments and discounts are counted for every row.
                        var TransactionTypeID = (long)data.Rows[i]["TransactionType_TransactionTypeID"];
                        if (TransactionTypeID == (long)TransactionType.Credit)
                        {
                            creditSubTotal = creditSubTotal + (decimal)data.Rows[i]["SubTotal"];
                            creditVatTotal = creditVatTotal + (decimal)data.Rows[i]["Tax"];
                        }
                        else if (TransactionTypeID == (long)TransactionType.Invoice)
                        {
                            invoiceSubTotal = invoiceSubTotal + (decimal)data.Rows[i]["SubTotal"];
                            invoiceVatTotal = invoiceVatTotal + (decimal)data.Rows[i]["Tax"];
                        }
                        // Absolute values are used, so a row's payment or discount reduces the
                        // balance whether it is stored as positive or negative.
                        paymentTotal = paymentTotal + Math.Abs((decimal)data.Rows[i]["Payments"]);
                        discountTotal = discountTotal + Math.Abs((decimal)data.Rows[i]["Discount"]);
                    }
                    // For example, invoices of 100 + 20 tax, credits of -10 + -2 tax, payments of
                    // 50 and discounts of 5 give 120 - 12 - 50 - 5 = 53. Credits are taken as the
                    // absolute value of their combined total.
                    balance = invoiceSubTotal + invoiceVatTotal - Math.Abs(creditSubTotal + creditVatTotal) - paymentTotal - discountTotal;

                    dgvSummary.Invoke((Action)(() =>
                    {
                    // This bounds check keeps the fixed cell indexes within the grid. The format
                    // puts negative amounts in parentheses, so -53 shows as "(53.00)".
                    if (dgvSummary.Rows.Count >= 7 && dgvSummary.Columns.Count >= 3)
                    {
                        dgvSummary[1, 0].Value = (invoiceSubTotal + invoiceVatTotal).ToString("#0.00;(#0.00)");
                        dgvSummary[2, 0].Value = invoiceVatTotal.ToString("#0.00;(#0.00)");
                        dgvSummary[1, 1].Value = (creditSubTotal + creditVatTotal).ToString("#0.00;(#0.00)");
                        dgvSummary[2, 1].Value = creditVatTotal.ToString("#0.00;(#0.00)");
                        dgvSummary[1, 2].Value = paymentTotal.ToString("#0.00;(#0.00)");
                        dgvSummary[2, 2].Value = "0.00";
                        dgvSummary[1, 3].Value = discountTotal.ToString("#0.00;(#0.00)");
                        dgvSummary[2, 3].Value = "0.00";


                        dgvSummary[1, 4].Value = balance.ToString("#0.00;(#0.00)");
                        dgvSummary[2, 4].Value = "0.00";

                    }
                    }));
                });
            }
            else
            {
                // With no data, the amount cells in summary rows 1 to 4 are reset to "--.--".
                if (dgvSummary.Rows.Count >= 4 && dgvSummary.Columns.Count >= 3)
                {
                    dgvSummary[1, 1].Value = "--.--";
                    dgvSummary[2, 1].Value = "--.--";
                    dgvSummary[1, 2].Value = "--.--";
                    dgvSummary[2, 2].Value = "--.--";
                    dgvSummary[1, 3].Value = "--.--";
                    dgvSummary[2, 3].Value = "--.--";
                    dgvSummary[1, 4].Value = "--.--";
                    dgvSummary[1, 4].Value = "--.--";
                }
            }
        }

        private void panSearch_Click(object sender, EventArgs e)
        {
            tbSearch.Focus();
        }

        /// <summary>
        /// Shows a hand cursor over the View column. Header rows (index -1) leave the cursor as it
        /// is.
        /// </summary>
        private void invoicesDataGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                if (invoicesDataGridView.Columns["View"].Index == e.ColumnIndex)
                {
                    invoicesDataGridView.Cursor = Cursors.Hand;
                }
                else
                {
                    invoicesDataGridView.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// A left click on View opens the row's transaction, and a left click on ReportName renders
        /// that report for the row's single invoice. A right click opens the row context menu at
        /// the mouse position.
        /// </summary>
        private async void invoicesDataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (invoicesDataGridView.Columns["View"].Index == e.ColumnIndex)
                    {
                        // Refresh repaints the "Loading" text right away, so it appears before the
                        // await starts the slower work.
                        invoicesDataGridView["View", e.RowIndex].Value = "Loading";
                        invoicesDataGridView.Refresh();
                        await ViewInvoice(e.RowIndex, false, null, false);
                    }
                    else if (invoicesDataGridView.Columns["ReportName"].Index == e.ColumnIndex)
                    {
                        long InvoiceID = (long)invoicesDataGridView["InvoiceID", e.RowIndex].Value;
                        string reportName = invoicesDataGridView["ReportName", e.RowIndex].Value.ToString();
                        if (reportName != null)
                        {
                            string reportGuid = await Brimemex.Transactions.Classes.Transaction.GetReportGUID(reportName);
                            List<long> InvoiceIDs = new List<long>();
                            InvoiceIDs.Add(InvoiceID);
                            await Brimemex.Transactions.Classes.Transaction.RenderReport(reportGuid, lblColumnName, InvoiceIDs, false, true);
                        }
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    cmsRowOptions.Show(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Gives the invoice a salt and hash if it has neither, then asks the API for a web link
        /// for the given action. For "PRINT", the link is opened with the system's default handler.
        /// An empty string is returned when no link comes back.
        /// </summary>
        private async Task<string> CreateInvoice(int RowIndex, string action)
        {

            long InvoiceID = (long)invoicesDataGridView["InvoiceID", RowIndex].Value;

            var db = new DatabaseContext();
            // FindAsync returns null for an unknown ID, and the lines that follow dereference the
            // invoice.
            var invoice = await db.Invoices.FindAsync(InvoiceID);
            if (invoice.InvoiceNumber == null)
            {
                // "NOT_SET" is written only in memory. It is saved to the database only when the
                // salt branch below calls SaveChangesAsync on this same tracked entity.
                invoice.InvoiceNumber = "NOT_SET";
            }
            var invoiceNumber = invoice.InvoiceNumber.ToLower().Trim();

            // generate random salt
            if ((invoice.Salt == null) && (invoice.Hash == null))
            {
                // The salt is a new GUID formatted as 32 hex digits. The hash is computed from the
                // lowercased, trimmed invoice number and that salt, and both are saved together.
                var salt = Guid.NewGuid().ToString("N");
                var hash = Helpers.CalculateMD5Hash(invoiceNumber, salt);
                invoice.Salt = salt;
                invoice.Hash = hash;
                await db.SaveChangesAsync();
            }

            string webUrl = await Brimemex.Core.API.Invoice.View(invoiceNumber, action.ToUpper(),invoice.Salt);
            if (webUrl != null && (webUrl != ""))
            {
                if (action=="PRINT")
                {
                    Process.Start(webUrl);
                }

                return webUrl;
            }
            else
            {
                return "";
            }
        }

        private async void invoicesDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            var RowIndex = e.RowIndex;
            if (RowIndex > -1)
            {
                invoicesDataGridView["View", RowIndex].Value = "Loading";
                await ViewInvoice(RowIndex, false, null, false);
            }
        }

        /// <summary>
        /// Loads the row's invoice into Session.Invoice. It then shows a TransactionDetail either
        /// in a separate ControlContainer window, maximised or sized like this control, or in place
        /// of this control. A rowIndex of -1 skips the lookup and reuses whatever Session.Invoice
        /// already holds.
        /// </summary>
        private async Task ViewInvoice(int rowIndex, bool showInPopupForm, string[] testFilter, bool showMaximized)
        {
            if (rowIndex > -1)
            {
                var db = new DatabaseContext();
                string searchTerm = tbSearch.Text.Trim();

                // Keeps the current search term in Session.SearchTerms as a most-recent-first list
                // with no duplicates.
                if (Session.SearchTerms.Cast<string>().Where(term => term == searchTerm).Count() == 0)
                {
                    Session.SearchTerms.Insert(0, searchTerm);
                }

                long InvoiceID = (long)invoicesDataGridView["InvoiceID", rowIndex].Value;
                Session.Invoice = await db.Invoices.FindAsync(InvoiceID);
            }

            if (Session.Invoice != null)
            {
                if (showInPopupForm)
                {
                    if (showMaximized)
                    {
                        var td = new TransactionDetail();

                        var form1 = new Brimemex.Core.Forms.ControlContainer();
                        form1.SetControl(td, $"Transactions: {Session.Invoice.Client.CompanyName}");
                        form1.WindowState = FormWindowState.Maximized;
                        form1.Show();
                    }
                    else
                    {
                        // The popup is given this control's size, and its position is set from the
                        // difference between the form's client rectangle converted to screen and
                        // this control's offset.
                        var pointAtBottomForm = FindForm().PointToClient(this.Parent.PointToScreen(this.Location));
                        var td = new TransactionDetail();

                        var form1 = new Brimemex.Core.Forms.ControlContainer();
                        form1.Width = this.Width;
                        form1.Height = this.Height;

                        var clientRectangle = this.RectangleToScreen(this.FindForm().ClientRectangle);
                        var topDifference = clientRectangle.Top - this.Top;
                        var leftDifference = clientRectangle.Left - this.Left;

                        form1.SetControl(td, $"Transactions: {Session.Invoice.Client.CompanyName}");
                        form1.Show();
                        form1.Top = topDifference;
                        form1.Left = leftDifference;
                    }
                }
                else
                {
                    // testFilter reaches TransactionDetail only in this branch. The popup paths
                    // ignore it.
                    var transactionDetail = new TransactionDetail();
                    transactionDetail.BillableItemCodeFilter = testFilter;
                    SetControl(transactionDetail, "");
                }
            }
        }

        /// <summary>
        /// Replaces everything inside this control, including the grid and search box, with the
        /// given control, and sends its CustomControlClickMe events on through actionButton_Click.
        /// The control must be a TransactionDetail, or the cast throws and the error is shown in a
        /// message box.
        /// </summary>
        private void SetControl(Control p_Control, string p_Heading)
        {
            try
            {
                // Disposing a child removes it from Controls, so the loop runs backwards to keep
                // the remaining indexes valid.
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    this.Controls[i].Dispose();
                }
                this.Controls.Clear();

                p_Control.Dock = DockStyle.Fill;
                ((TransactionDetail)p_Control).CustomControlClickMe += new ClickMe(actionButton_Click);
                this.Controls.Add(p_Control);
                p_Control.Show();
                this.Text = p_Heading;
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message);
            }
        }


        /// <summary>
        /// Raises this control's CustomControlClickMe again with the message from the hosted detail
        /// control. If nothing is subscribed, the message is dropped.
        /// </summary>
        private void actionButton_Click(string message)
        {
            if (CustomControlClickMe != null)
            {
                CustomControlClickMe(message);
            }
        }

        private void companyNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(companyNameToolStripMenuItem);
        }
        /// <summary>
        /// Adds ",Tag:" to the search text for the user to complete. For example,
        /// "ClientNumber:12," becomes "ClientNumber:12,InvoiceNumber:", and empty text becomes
        /// "InvoiceNumber:". The menu item's Tag must be set, and the caret is moved to the end so
        /// typing continues there.
        /// </summary>
        private void BuildCustomSearchString(ToolStripMenuItem tsmi)
        {
            string x = tbSearch.Text.TrimEnd(',') + string.Format(@"," + tsmi.Tag.ToString() + ":");
            tbSearch.Text = x.TrimStart(',');
            tbSearch.SelectionStart = tbSearch.Text.Length;
        }

        private void clientNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(clientNumberToolStripMenuItem);
        }

        private void invoiceNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(invoiceNumberToolStripMenuItem);
        }

        private void recipientEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BuildCustomSearchString(recipientEmailToolStripMenuItem);
        }
    }
}

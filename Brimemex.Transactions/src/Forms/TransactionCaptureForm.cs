/*
 * Lets a user pick billable items from the catalogue and add them to one configured invoice,
 * keeping a grid of the lines added in this session. On load it reads a company ID and an invoice
 * ID from the developer settings and only enables entry if that company is the signed-in one, then
 * fills the item list with an empty search. Typing restarts a debounce timer, while Enter or the
 * Search button searches at once; each search ranks results by how well their code matches and
 * selects the first. Picking an item fills the description, unit and price fields. Add sends the
 * item, quantity and any changed description to the server, puts the returned lines at the top of
 * the grid, and resets the form for the next scan. The _configOk flag gates every search and add.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.API;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Forms
{
    public class TransactionCaptureForm : Form
    {
        /// <summary>
        /// Set by TryLoadConfig during Load; passed to every catalogue search and every add call.
        /// </summary>
        private long _companyID;
        private long _invoiceID;
        /// <summary>
        /// True only after the config was read and its company matched the session company;
        /// RunSearch, btnAdd_Click and the finally blocks that re-enable buttons all check it.
        /// </summary>
        private bool _configOk;
        /// <summary>
        /// The catalogue item that Add will send, or null when nothing is selected; btnAdd_Click
        /// refuses to run while it is null.
        /// </summary>
        private BillableItemLookup _selected;

        /// <summary>
        /// Designer container; Dispose releases it together with the separately created debounce
        /// timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTarget;
        private System.Windows.Forms.Label lblSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Label lblItem;
        private System.Windows.Forms.ComboBox cboBillableItem;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblQuantity;
        private System.Windows.Forms.NumericUpDown numQuantity;
        private System.Windows.Forms.Label lblUnit;
        private System.Windows.Forms.TextBox txtUnit;
        private System.Windows.Forms.Label lblUnitPrice;
        private System.Windows.Forms.TextBox txtUnitPrice;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Label lblAddedHeading;
        private System.Windows.Forms.DataGridView dgvAdded;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQty;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnitPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTotal;
        private System.Windows.Forms.Label lblStatus;

        public TransactionCaptureForm()
        {
            InitializeComponent();
            InitializeCapture();
        }

        /// <summary>
        /// Runs after InitializeComponent. The tick handler stops the timer before searching, so
        /// each burst of typing triggers exactly one search rather than a repeating one.
        /// </summary>
        private void InitializeCapture()
        {
            _searchDebounce.Tick += async (s, e) =>
            {
                _searchDebounce.Stop();
                await RunSearch();
            };
        }

        /// <summary>
        /// The steps run in a fixed order: read the config, check the company, enable entry, and
        /// only then search, because RunSearch does nothing while _configOk is false.
        /// </summary>
        private async void TransactionCaptureForm_Load(object sender, EventArgs e)
        {
            // Target taken from the Settings.Developer block.
            // Shape: Developer.TransactionCapture: { CompanyID, InvoiceID }.
            string cfgError;
            // Every failure path below leaves the entry controls disabled, so the form cannot
            // search or add until it is reopened with valid settings.
            _configOk = TryLoadConfig(out _companyID, out _invoiceID, out cfgError);
            if (!_configOk)
            {
                SetStatus(cfgError, error: true);
                lblTarget.Text = "Not configured";
                SetEntryEnabled(false);
                return;
            }

            // Guard: the configured CompanyID must be the signed-in company. Otherwise the search
            // would pull another company's catalogue.
            if (Session.Company == null || Session.Company.CompanyID != _companyID)
            {
                _configOk = false;
                // Shows 0 as the signed-in company when no company is in the session.
                SetStatus($"Configured CompanyID ({_companyID}) does not match the signed-in company " +
                          $"({Session.Company?.CompanyID ?? 0}).", error: true);
                SetEntryEnabled(false);
                return;
            }

            lblTarget.Text = $"Company {_companyID}  •  Invoice {_invoiceID}  •  {Session.User?.DisplayName}";
            SetEntryEnabled(true);

            // The term is empty here, so no ranking is applied and the list keeps the order the
            // server returned it in.
            await RunSearch(); // populate with every active catalogue item
            txtSearch.Focus();
        }

        /// <summary>
        /// Reads the settings through dynamic member access; a missing block or a null CompanyID or
        /// InvoiceID gives a specific message, and any exception from the member access or the long
        /// casts becomes an error string instead of escaping Load.
        /// </summary>
        private bool TryLoadConfig(out long companyID, out long invoiceID, out string error)
        {
            companyID = 0;
            invoiceID = 0;
            error = "";
            try
            {
                dynamic settings = Session.Developer;
                if (settings == null)
                {
                    error = "Settings.Developer is empty. Add a \"TransactionCapture\" section with CompanyID and InvoiceID.";
                    return false;
                }

                dynamic block = settings.TransactionCapture;
                if (block == null)
                {
                    error = "Settings.Developer has no \"TransactionCapture\" section. Expected { \"CompanyID\": n, \"InvoiceID\": n }.";
                    return false;
                }

                if (block.CompanyID == null || block.InvoiceID == null)
                {
                    error = "TransactionCapture requires both CompanyID and InvoiceID.";
                    return false;
                }

                companyID = (long)block.CompanyID;
                invoiceID = (long)block.InvoiceID;
                return true;
            }
            catch (Exception ex)
            {
                error = "Could not read TransactionCapture config: " + ex.Message;
                return false;
            }
        }

        private async Task RunSearch()
        {
            // Returns without touching the UI, so debounce ticks and Enter presses do nothing
            // while the form is not configured.
            if (!_configOk) return;

            try
            {
                // Disabled while the search is awaited so a second click cannot start an
                // overlapping request.
                btnSearch.Enabled = false;
                string term = txtSearch.Text.Trim();

                // The filtering is done on the server for the configured company; an empty term is
                // passed through as-is.
                var results = await TransactionCapture.SearchBillableItems(_companyID, term);

                // Order the list by the search term: exact code first, then code starting with the
                // term, then code containing it, then description-only matches.
                if (term.Length > 0)
                {
                    // For example, with the term "AB" the codes "ab", "ABX", "XAB" and "ZZ" rank
                    // 0, 1, 2 and 3. Items with the same rank are then sorted by code, ignoring
                    // case.
                    results = results
                        .OrderBy(i => CodeMatchRank(i.Code, term))
                        .ThenBy(i => i.Code, StringComparer.OrdinalIgnoreCase)
                        .ToList();
                }

                // No DisplayMember is set, so the combo shows each item's ItemRow.ToString text.
                cboBillableItem.DataSource = results.Select(i => new ItemRow { Item = i }).ToList();

                if (cboBillableItem.Items.Count > 0)
                {
                    // Selecting the first, best-ranked row makes
                    // cboBillableItem_SelectedIndexChanged fill _selected and the entry fields.
                    cboBillableItem.SelectedIndex = 0;
                    SetStatus($"{results.Count} item(s) found.", error: false);
                }
                else
                {
                    // Nulls _selected, so a stale item from an earlier search cannot be added.
                    ClearFields();
                    SetStatus("No matching billable items.", error: false);
                }
            }
            catch (Exception ex)
            {
                SetStatus("Search failed: " + ex.Message, error: true);
            }
            finally
            {
                // Re-enables the button only if the form is still configured.
                btnSearch.Enabled = _configOk;
            }
        }

        // Lower is a better match. Exact code = 0, code prefix = 1, code contains = 2,
        // description-only (code doesn't contain it) = 3. Matching is case-insensitive.
        private static int CodeMatchRank(string code, string term)
        {
            if (string.IsNullOrEmpty(code)) return 3;
            if (string.Equals(code, term, StringComparison.OrdinalIgnoreCase)) return 0;
            if (code.StartsWith(term, StringComparison.OrdinalIgnoreCase)) return 1;
            if (code.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0) return 2;
            return 3; // matched the description, not the code
        }

        /// <summary>
        /// A null row means the list is empty or has no selection, and the fields are cleared to
        /// match.
        /// </summary>
        private void cboBillableItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            var row = cboBillableItem.SelectedItem as ItemRow;
            if (row == null)
            {
                ClearFields();
                return;
            }

            _selected = row.Item;

            // Default the description to the catalogue text; the user can overwrite it. Quantity
            // auto-resets to 1 after each add, so leave it alone here.
            _defaultDescription = _selected.Description ?? "";

            txtUnit.Text = _selected.UnitOfMeasure ?? "";
            // Two fixed decimals, so an amount of 12.5 shows as 12.50.
            txtUnitPrice.Text = _selected.Amount.ToString("0.00");

            // The profile branch and the else branch both set the Enabled state of the description
            // and quantity, so switching between a profile and a plain item always leaves them in
            // the right state.
            if (_selected.IsProfile)
            {
                // Profile lines come from the profile definition, so the description is not
                // editable and the quantity is fixed at 1.
                txtDescription.Text = "(profile — lines added from the profile definition)";
                txtDescription.Enabled = false;
                numQuantity.Value = 1;
                numQuantity.Enabled = false;
            }
            else
            {
                txtDescription.Text = _defaultDescription;
                txtDescription.Enabled = true;
                numQuantity.Enabled = true;
            }
        }

        private async void btnAdd_Click(object sender, EventArgs e)
        {
            // Also covers the Enter path from numQuantity_KeyDown, which calls this handler
            // directly.
            if (!_configOk) return;

            if (_selected == null)
            {
                SetStatus("Select a billable item first.", error: true);
                return;
            }

            try
            {
                btnAdd.Enabled = false;

                decimal quantity = numQuantity.Value;

                // Only send a description if it differs from the catalogue default.
                string customDescription = "";
                // With a catalogue description of "Labour", leaving the text unchanged sends an
                // empty string; editing it to "Labour - site" sends the edited text. Profiles
                // never send one.
                if (!_selected.IsProfile && txtDescription.Text != _defaultDescription)
                    customDescription = txtDescription.Text;

                var result = await TransactionCapture.AddCapturedItem(
                    _invoiceID, _companyID, _selected.BillableItemID, quantity, customDescription);

                // New lines go to the TOP of the Added list so the entry just logged is the first
                // thing seen, without having to scroll down to the bottom.
                if (result?.Lines != null)
                {
                    foreach (var line in result.Lines)
                    {
                        // Each line is inserted at index 0, so for an add that returns several
                        // lines the last one in result.Lines ends up at the top.
                        dgvAdded.Rows.Insert(0, new object[]
                        {
                            line.BillableItemCode,
                            line.Description,
                            line.Quantity,
                            line.UnitOfMeasure,
                            line.UnitPrice.ToString("0.00"),
                            line.Total.ToString("0.00")
                        });
                    }

                    SetStatus($"Added {result.Lines.Count} line(s){(result.IsProfile ? " from profile" : "")}.", error: false);
                }

                // Runs even when no lines came back. Clearing a non-empty search box fires
                // txtSearch_TextChanged, so the debounced search then reloads the unfiltered list.
                ResetEntry();
            }
            catch (ApiException ex)
            {
                // Server errors and other errors get different message prefixes. Both leave the
                // entry fields as they were, so the user can retry.
                SetStatus("Could not add: " + ex.Message, error: true);
            }
            catch (Exception ex)
            {
                SetStatus("Error: " + ex.Message, error: true);
            }
            finally
            {
                btnAdd.Enabled = _configOk;
            }
        }

        /// <summary>
        /// Resets the entry box to its initial state after an add and puts focus back on the search
        /// box, so the next item can be scanned immediately. The added-lines list is deliberately
        /// left untouched — it's the running log for the session.
        /// </summary>
        private void ResetEntry()
        {
            // _selected and the combo selection are left in place; they only change when the next
            // search rebinds the list.
            numQuantity.Value = 1;
            txtSearch.Clear();
            txtSearch.Focus();
        }

        /// <summary>
        /// Used when a search finds nothing or the combo has no selection; resets quantity to 1 the
        /// same way ResetEntry does.
        /// </summary>
        private void ClearFields()
        {
            _selected = null;
            _defaultDescription = "";
            txtDescription.Text = "";
            txtUnit.Text = "";
            txtUnitPrice.Text = "";
            numQuantity.Value = 1;
        }

        /// <summary>
        /// The unit and price boxes are read-only display fields and are not toggled here. Profile
        /// locking is reapplied by cboBillableItem_SelectedIndexChanged.
        /// </summary>
        private void SetEntryEnabled(bool enabled)
        {
            txtSearch.Enabled = enabled;
            btnSearch.Enabled = enabled;
            cboBillableItem.Enabled = enabled;
            txtDescription.Enabled = enabled;
            numQuantity.Enabled = enabled;
            btnAdd.Enabled = enabled;
        }

        private void SetStatus(string message, bool error)
        {
            // Errors are shown in dark red and other messages in dark green.
            lblStatus.Text = message;
            lblStatus.ForeColor = error
                ? System.Drawing.Color.FromArgb(150, 0, 0)
                : System.Drawing.Color.FromArgb(0, 110, 0);
        }

        // Debounce timer for type-ahead search.
        private readonly System.Windows.Forms.Timer _searchDebounce = new System.Windows.Forms.Timer()
        { Interval = 450 };

        /// <summary>
        /// The catalogue description of the selected item; btnAdd_Click compares the description
        /// box against it to decide whether to send a custom description.
        /// </summary>
        private string _defaultDescription = "";

        // Incremental search as the user types — each keystroke (after a short pause) re-queries the
        // server-side catalogue search rather than filtering a snapshot.
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Stopping and then restarting resets the countdown, so the search only runs once
            // typing has paused for the whole interval.
            _searchDebounce.Stop();
            _searchDebounce.Start();
        }

        private async void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter = barcode scan / search now.
            if (e.KeyCode == Keys.Return)
            {
                // Stops the Enter key from also reaching the text box as a normal key press.
                e.SuppressKeyPress = true;
                _searchDebounce.Stop();
                await RunSearch();

                // Item selected → move straight to the next field. Focus returns to the search box
                // after every add, so the next code can be scanned without touching the mouse.
                if (_selected != null)
                {
                    // Focus goes to the first control that the selected item leaves editable:
                    // description, then quantity, then the Add button.
                    if (txtDescription.Enabled)
                    {
                        txtDescription.Focus();
                        txtDescription.SelectAll();
                    }
                    else if (numQuantity.Enabled)
                    {
                        numQuantity.Focus();
                    }
                    else
                    {
                        // Profiles lock both description and quantity — leave focus on Add.
                        btnAdd.Focus();
                    }
                }
            }
        }

        private void numQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on quantity → Add and reset the field. This makes scanning
            // (search → Enter → Quantity → Enter) loop without touching the mouse.
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                // btnAdd is disabled while an add is awaited, so this check stops a repeated Enter
                // from starting a second add for the same entry.
                if (btnAdd.Enabled)
                    btnAdd_Click(sender, e);
            }
        }

        private async void btnSearch_Click(object sender, EventArgs e)
        {
            // Cancels any pending debounced search so the same term is not searched twice.
            _searchDebounce.Stop();
            await RunSearch();
        }

        #region Row holder for ComboBox display
        /// <summary>
        /// Wraps a catalogue item for the combo. For example, a profile with code P1 and
        /// description Monthly shows as "[Profile] P1  —  Monthly".
        /// </summary>
        private class ItemRow
        {
            public BillableItemLookup Item { get; set; }
            public override string ToString() =>
                (Item.IsProfile ? "[Profile] " : "") + Item.Code + "  —  " + Item.Description;
        }
        #endregion

        /// <summary>
        /// The debounce timer is created as a field initializer rather than added to components, so
        /// it is disposed here explicitly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _searchDebounce?.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the control events to this form's handlers: the search box's
        /// TextChanged and KeyDown, the combo's SelectedIndexChanged, the quantity KeyDown, the
        /// button Clicks and Load. The unit and price boxes are read-only, and the grid is
        /// read-only and cannot gain rows from user input.
        /// </summary>
        private void InitializeComponent()
        {
            lblTarget = new System.Windows.Forms.Label();
            lblSearch = new System.Windows.Forms.Label();
            txtSearch = new System.Windows.Forms.TextBox();
            btnSearch = new System.Windows.Forms.Button();
            lblItem = new System.Windows.Forms.Label();
            cboBillableItem = new System.Windows.Forms.ComboBox();
            lblDescription = new System.Windows.Forms.Label();
            txtDescription = new System.Windows.Forms.TextBox();
            lblQuantity = new System.Windows.Forms.Label();
            numQuantity = new System.Windows.Forms.NumericUpDown();
            lblUnit = new System.Windows.Forms.Label();
            txtUnit = new System.Windows.Forms.TextBox();
            lblUnitPrice = new System.Windows.Forms.Label();
            txtUnitPrice = new System.Windows.Forms.TextBox();
            btnAdd = new System.Windows.Forms.Button();
            lblAddedHeading = new System.Windows.Forms.Label();
            dgvAdded = new System.Windows.Forms.DataGridView();
            colCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colUnitPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lblStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)numQuantity).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvAdded).BeginInit();
            SuspendLayout();
            // 
            // lblTarget
            // 
            lblTarget.BackColor = System.Drawing.Color.FromArgb(43, 87, 151);
            lblTarget.Dock = System.Windows.Forms.DockStyle.Top;
            lblTarget.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            lblTarget.ForeColor = System.Drawing.Color.White;
            lblTarget.Location = new System.Drawing.Point(0, 0);
            lblTarget.Name = "lblTarget";
            lblTarget.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblTarget.Size = new System.Drawing.Size(684, 34);
            lblTarget.TabIndex = 0;
            lblTarget.Text = "Loading…";
            lblTarget.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSearch
            // 
            lblSearch.AutoSize = true;
            lblSearch.Location = new System.Drawing.Point(12, 48);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new System.Drawing.Size(42, 15);
            lblSearch.TabIndex = 1;
            lblSearch.Text = "Search";
            // 
            // txtSearch
            // 
            txtSearch.Location = new System.Drawing.Point(120, 45);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new System.Drawing.Size(462, 23);
            txtSearch.TabIndex = 2;
            txtSearch.TextChanged += txtSearch_TextChanged;
            txtSearch.KeyDown += txtSearch_KeyDown;
            // 
            // btnSearch
            // 
            btnSearch.Location = new System.Drawing.Point(588, 44);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new System.Drawing.Size(84, 25);
            btnSearch.TabIndex = 3;
            btnSearch.Text = "&Search";
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += btnSearch_Click;
            // 
            // lblItem
            // 
            lblItem.AutoSize = true;
            lblItem.Location = new System.Drawing.Point(12, 80);
            lblItem.Name = "lblItem";
            lblItem.Size = new System.Drawing.Size(72, 15);
            lblItem.TabIndex = 4;
            lblItem.Text = "Billable Item";
            // 
            // cboBillableItem
            // 
            cboBillableItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboBillableItem.DropDownWidth = 560;
            cboBillableItem.FormattingEnabled = true;
            cboBillableItem.Location = new System.Drawing.Point(120, 77);
            cboBillableItem.Name = "cboBillableItem";
            cboBillableItem.Size = new System.Drawing.Size(552, 23);
            cboBillableItem.TabIndex = 5;
            cboBillableItem.SelectedIndexChanged += cboBillableItem_SelectedIndexChanged;
            // 
            // lblDescription
            // 
            lblDescription.AutoSize = true;
            lblDescription.Location = new System.Drawing.Point(12, 112);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new System.Drawing.Size(67, 15);
            lblDescription.TabIndex = 6;
            lblDescription.Text = "Description";
            // 
            // txtDescription
            // 
            txtDescription.Location = new System.Drawing.Point(120, 109);
            txtDescription.Multiline = true;
            txtDescription.Name = "txtDescription";
            txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtDescription.Size = new System.Drawing.Size(552, 57);
            txtDescription.TabIndex = 7;
            // 
            // lblQuantity
            // 
            lblQuantity.AutoSize = true;
            lblQuantity.Location = new System.Drawing.Point(12, 178);
            lblQuantity.Name = "lblQuantity";
            lblQuantity.Size = new System.Drawing.Size(53, 15);
            lblQuantity.TabIndex = 8;
            lblQuantity.Text = "Quantity";
            // 
            // numQuantity
            // 
            numQuantity.DecimalPlaces = 2;
            numQuantity.Location = new System.Drawing.Point(120, 175);
            numQuantity.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            numQuantity.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            numQuantity.Name = "numQuantity";
            numQuantity.Size = new System.Drawing.Size(100, 23);
            numQuantity.TabIndex = 9;
            numQuantity.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numQuantity.KeyDown += numQuantity_KeyDown;
            // 
            // lblUnit
            // 
            lblUnit.AutoSize = true;
            lblUnit.Location = new System.Drawing.Point(246, 178);
            lblUnit.Name = "lblUnit";
            lblUnit.Size = new System.Drawing.Size(29, 15);
            lblUnit.TabIndex = 10;
            lblUnit.Text = "Unit";
            // 
            // txtUnit
            // 
            txtUnit.Location = new System.Drawing.Point(283, 175);
            txtUnit.Name = "txtUnit";
            txtUnit.ReadOnly = true;
            txtUnit.Size = new System.Drawing.Size(120, 23);
            txtUnit.TabIndex = 11;
            txtUnit.TabStop = false;
            // 
            // lblUnitPrice
            // 
            lblUnitPrice.AutoSize = true;
            lblUnitPrice.Location = new System.Drawing.Point(430, 178);
            lblUnitPrice.Name = "lblUnitPrice";
            lblUnitPrice.Size = new System.Drawing.Size(84, 15);
            lblUnitPrice.TabIndex = 12;
            lblUnitPrice.Text = "Unit Price (list)";
            // 
            // txtUnitPrice
            // 
            txtUnitPrice.Location = new System.Drawing.Point(526, 175);
            txtUnitPrice.Name = "txtUnitPrice";
            txtUnitPrice.ReadOnly = true;
            txtUnitPrice.Size = new System.Drawing.Size(146, 23);
            txtUnitPrice.TabIndex = 13;
            txtUnitPrice.TabStop = false;
            txtUnitPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnAdd
            // 
            btnAdd.BackColor = System.Drawing.SystemColors.ButtonFace;
            btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            btnAdd.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            btnAdd.ForeColor = System.Drawing.Color.White;
            btnAdd.Location = new System.Drawing.Point(512, 459);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(160, 32);
            btnAdd.TabIndex = 14;
            btnAdd.Text = "&Add to Invoice";
            btnAdd.UseVisualStyleBackColor = false;
            btnAdd.Click += btnAdd_Click;
            // 
            // lblAddedHeading
            // 
            lblAddedHeading.AutoSize = true;
            lblAddedHeading.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            lblAddedHeading.Location = new System.Drawing.Point(12, 212);
            lblAddedHeading.Name = "lblAddedHeading";
            lblAddedHeading.Size = new System.Drawing.Size(108, 15);
            lblAddedHeading.TabIndex = 15;
            lblAddedHeading.Text = "Added this session";
            // 
            // dgvAdded
            // 
            dgvAdded.AllowUserToAddRows = false;
            dgvAdded.AllowUserToDeleteRows = false;
            dgvAdded.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dgvAdded.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dgvAdded.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvAdded.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { colCode, colDescription, colQty, colUnit, colUnitPrice, colTotal });
            dgvAdded.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            dgvAdded.Location = new System.Drawing.Point(12, 230);
            dgvAdded.Name = "dgvAdded";
            dgvAdded.ReadOnly = true;
            dgvAdded.RowHeadersVisible = false;
            dgvAdded.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvAdded.Size = new System.Drawing.Size(660, 223);
            dgvAdded.TabIndex = 16;
            dgvAdded.TabStop = false;
            // 
            // colCode
            // 
            colCode.FillWeight = 60F;
            colCode.HeaderText = "Code";
            colCode.Name = "colCode";
            colCode.ReadOnly = true;
            // 
            // colDescription
            // 
            colDescription.FillWeight = 150F;
            colDescription.HeaderText = "Description";
            colDescription.Name = "colDescription";
            colDescription.ReadOnly = true;
            // 
            // colQty
            // 
            colQty.FillWeight = 40F;
            colQty.HeaderText = "Qty";
            colQty.Name = "colQty";
            colQty.ReadOnly = true;
            // 
            // colUnit
            // 
            colUnit.FillWeight = 45F;
            colUnit.HeaderText = "Unit";
            colUnit.Name = "colUnit";
            colUnit.ReadOnly = true;
            // 
            // colUnitPrice
            // 
            colUnitPrice.FillWeight = 55F;
            colUnitPrice.HeaderText = "Unit Price";
            colUnitPrice.Name = "colUnitPrice";
            colUnitPrice.ReadOnly = true;
            // 
            // colTotal
            // 
            colTotal.FillWeight = 55F;
            colTotal.HeaderText = "Total";
            colTotal.Name = "colTotal";
            colTotal.ReadOnly = true;
            // 
            // lblStatus
            // 
            lblStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblStatus.Location = new System.Drawing.Point(0, 494);
            lblStatus.Name = "lblStatus";
            lblStatus.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            lblStatus.Size = new System.Drawing.Size(684, 47);
            lblStatus.TabIndex = 17;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TransactionCaptureForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(684, 541);
            Controls.Add(dgvAdded);
            Controls.Add(lblAddedHeading);
            Controls.Add(btnAdd);
            Controls.Add(txtUnitPrice);
            Controls.Add(lblUnitPrice);
            Controls.Add(txtUnit);
            Controls.Add(lblUnit);
            Controls.Add(numQuantity);
            Controls.Add(lblQuantity);
            Controls.Add(txtDescription);
            Controls.Add(lblDescription);
            Controls.Add(cboBillableItem);
            Controls.Add(lblItem);
            Controls.Add(btnSearch);
            Controls.Add(txtSearch);
            Controls.Add(lblSearch);
            Controls.Add(lblStatus);
            Controls.Add(lblTarget);
            Font = new System.Drawing.Font("Segoe UI", 9.75F);
            MinimumSize = new System.Drawing.Size(700, 500);
            Name = "TransactionCaptureForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Transaction Capture";
            Load += TransactionCaptureForm_Load;
            ((System.ComponentModel.ISupportInitialize)numQuantity).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvAdded).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}

/*
 * Stages lab profiles so they can be tested against a default client and affiliate read from
 * developer settings. Load builds the grid columns, binds the two binding lists to the grids,
 * wires splitter and grid events, applies the layout and then runs SetupAsync. SetupAsync checks
 * both ids against the session company and finds the LAB transaction type. It then creates a fresh
 * store project folder, loads seeds and the blank-values flag, and restores the previous session's
 * profiles. Spreadsheet rows are upserted as seeds, saved and reapplied to the selected profile,
 * while menu handlers export profiles as JSON bundles with or without data, or reset the saved
 * layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// Profile Test Bench — a staging area for testing lab profiles against the configured
    /// default client and affiliate.
    /// </summary>
    public partial class ProfileTestBench : UserControl
    {
        /// <summary>
        /// Bound to dgvProfiles in Load. RestoreRecentProfiles clears and refills this same
        /// instance, so the grid's binding stays attached.
        /// </summary>
        private readonly BindingList<ProfileEntry> _profiles = new BindingList<ProfileEntry>();
        /// <summary>
        /// DataSource of dgvItems, assigned in Load.
        /// </summary>
        private BindingList<ItemRow> _items = new BindingList<ItemRow>();

        /// <summary>
        /// Created once per session in SetupAsync and null until then, which is why the export and
        /// import dialogs check it before reading ProjectFolder.
        /// </summary>
        private ProfileTestBenchStore _store;
        /// <summary>
        /// Client and affiliate ids come from developer settings, and SetupAsync accepts them only
        /// when both are positive and belong to the session company.
        /// </summary>
        private long _clientId;
        private long _affiliateId;
        /// <summary>
        /// TransactionTypeID of the type whose Code is "LAB", found during setup.
        /// </summary>
        private long _labTransactionTypeId;
        /// <summary>
        /// Set to true only after every setup check passes and the store exists; the seed import
        /// does nothing while it is false.
        /// </summary>
        private bool _ready;
        /// <summary>
        /// Loaded from the store at the end of setup.
        /// </summary>
        private bool _blankValues;
        private string _currentProfileCode;
        /// <summary>
        /// True only while RestoreRecentProfiles rebuilds the profile list.
        /// </summary>
        private bool _suppressSelection;
        /// <summary>
        /// Cleared while Reset Layout rebuilds the grids and set back in its finally block.
        /// </summary>
        private bool _layoutReady;
        private bool _designMode;

        /// <summary>
        /// The scItems splitter distance that Reset Layout applies.
        /// </summary>
        private const int DefaultItemsSplitterDistance = 293;

        // Seed values imported from spreadsheets.
        private List<SeedEntry> _seeds = new List<SeedEntry>();

        // Maps a profile code to the staging Invoice backing it.
        private readonly Dictionary<string, long> _invoiceByProfileCode =
            new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

        // Instant, styled tooltip for the profile counter pills.
        private readonly ToolTip _counterHint = new ToolTip { ToolTipTitle = "Profile counters" };

        // ----- Log scrolling ---------------------------------------------------------------

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Standard Win32 edit-control messages for SendMessage: one returns the index of the first
        /// visible line, the other scrolls by a given number of lines.
        /// </summary>
        private const int EM_GETFIRSTVISIBLELINE = 0x00CE;
        private const int EM_LINESCROLL = 0x00B6;

        private const long LabTemplateTransactionTypeID = 15L;

        // ----- Controls ------------------------------------------------------------------

        private IContainer components;
        private Panel panBottom;
        private Button btnLoadProfiles;
        private Button btnLoadCases;
        private Button btnExportPanels;
        private Button btnImportSeeds;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exportBenchDataToolStripMenuItem;
        private ToolStripMenuItem exportProfilesNoDataToolStripMenuItem;
        private ToolStripMenuItem importBenchDataToolStripMenuItem;
        private ToolStripSeparator deleteProfilesSeparator;
        private ToolStripMenuItem deleteLoadedProfilesToolStripMenuItem;
        private ToolStripSeparator resetLayoutSeparator;
        private ToolStripMenuItem resetLayoutToolStripMenuItem;
        private SplitContainer scMain;
        private SplitContainer scItems;
        private Label lblProfilesHeading;
        private DataGridView dgvProfiles;
        private Label lblItemsHeading;
        private DataGridView dgvItems;
        private Panel panItemsFooter;
        private Panel panRunBar;
        private Panel panLogButtons;
        private Button btnRunCalculations;
        private Button btnUpdateDbItem;
        private Button btnUpdateValues;
        private Button btnExportValues;
        private ContextMenuStrip cmsImport;
        private ToolStripMenuItem importToolStripMenuItem;
        private ToolStripMenuItem clearImportToolStripMenuItem;
        private Button btnDesign;
        private ContextMenuStrip cmsDesign;
        private ToolStripMenuItem toggleDesignModeToolStripMenuItem;
        private ToolStripMenuItem reorderGroupsToolStripMenuItem;
        private ToolStripMenuItem evaluateCalcOrderToolStripMenuItem;
        private ToolStripMenuItem reorderGroupCalcsToolStripMenuItem;
        private ToolStripSeparator clearInputValuesSeparator;
        private ToolStripMenuItem clearInputValuesToolStripMenuItem;
        private ToolStripSeparator openCaseSeparator;
        private ToolStripMenuItem openCaseToolStripMenuItem;
        private Button btnClearLog;
        private Button btnSaveLog;
        private RichTextBox txtLog;
        private ContextMenuStrip cmsPassFail;
        private ToolStripMenuItem passToolStripMenuItem;
        private ToolStripMenuItem failToolStripMenuItem;
        private ToolStripMenuItem passAllToolStripMenuItem;
        private ToolStripMenuItem failAllToolStripMenuItem;
        private ToolStripMenuItem addNoteToolStripMenuItem;
        private ToolStripSeparator noteSeparator;
        private ToolStripSeparator deleteSeparator;
        private ToolStripMenuItem deleteFromProfileToolStripMenuItem;
        private ToolStripMenuItem deleteLabReportToolStripMenuItem;
        private ToolStripSeparator systemIdsSeparator;
        private ToolStripMenuItem toggleSystemIdsToolStripMenuItem;

        /// <summary>
        /// The constructor only creates the designer controls; all wiring waits for Load, where
        /// DesignMode is checked.
        /// </summary>
        public ProfileTestBench()
        {
            InitializeComponent();
        }

        // =================================================================================
        // Startup
        // =================================================================================

        private async void ProfileTestBench_Load(object sender, EventArgs e)
        {
            // In the designer the handler returns here, so no columns are built and no database
            // work runs.
            if (DesignMode) return;

            // The columns are built before the grids get their DataSource.
            BuildProfileColumns();
            BuildItemColumns();
            ApplyTheme();
            // With auto-generation off, binding _items adds no extra column per ItemRow property
            // beyond those built by BuildItemColumns.
            dgvItems.AutoGenerateColumns = false;

            dgvProfiles.DataSource = _profiles;
            dgvItems.DataSource = _items;
            scMain.Panel1.Cursor = Cursors.Default;
            scMain.Panel2.Cursor = Cursors.Default;
            scMain.MouseMove += ScMain_MouseMove;
            scMain.Paint += ScMain_Paint;
            // Invalidating on every splitter move makes the scMain Paint handler redraw at the new
            // position.
            scMain.SplitterMoved += (s, ev) => scMain.Invalidate();

            scItems.Panel1.Cursor = Cursors.Default;
            scItems.Panel2.Cursor = Cursors.Default;
            scItems.MouseMove += ScItems_MouseMove;
            scItems.Paint += ScItems_Paint;
            dgvProfiles.CellFormatting += DgvProfiles_CellFormatting;
            dgvProfiles.ColumnWidthChanged += Grid_ColumnWidthChanged;
            // Both grids share one column-width handler.
            dgvItems.ColumnWidthChanged += Grid_ColumnWidthChanged;
            // A plain TextBox cell can disagree with a non-numeric value; never let one throw.
            dgvItems.DataError += (s, ev) => ev.ThrowException = false;

            scItems.SplitterMoved += ScItems_SplitterMoved;

            // Log buttons and layout are applied before setup is awaited, so the grids are laid
            // out even when setup bails out or throws.
            UpdateLogButtons();
            ApplyLayout();

            // This is an async void handler, so an exception escaping it would go to the UI
            // context unobserved; catching here shows it in ErrorMessage instead.
            try
            {
                await SetupAsync();
            }
            catch (Exception ex)
            {
                new ErrorMessage(ex.Message, ex).ShowDialog();
            }
        }

        /// <summary>
        /// Validates the configured client/affiliate, finds the company's LAB transaction
        /// type, starts a new project folder, loads the seed values and restores the
        /// profiles of the last session.
        /// </summary>
        private async Task SetupAsync()
        {
            // A zero or negative result is treated as unset by the check below.
            _clientId = GetDeveloperLong("DefaultClientID");
            _affiliateId = GetDeveloperLong("DefaultAffiliateID");

            // Every failure path below shows a message, calls DisableLoading and returns with
            // _ready still false.
            if (_clientId <= 0 || _affiliateId <= 0)
            {
                MessageBox.Show(this,
                    "DefaultClientID and DefaultAffiliateID must be set in Settings → Developer " +
                    "before profiles can be tested.",
                    "Profile Test Bench", MessageBoxButtons.OK, MessageBoxIcon.Information);
                DisableLoading();
                return;
            }

            // Both lookups filter on this company id, so an id that exists but belongs to another
            // company is rejected.
            long companyId = Session.Company.CompanyID;

            DatabaseContext database = new DatabaseContext();

            if (!await database.Clients
                    .AnyAsync(c => c.ClientID == _clientId && c.Company.CompanyID == companyId))
            {
                MessageBox.Show(this,
                    $"The configured DefaultClientID ({_clientId}) does not belong to this company.",
                    "Profile Test Bench", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DisableLoading();
                return;
            }

            if (!await database.Affiliates
                    .AnyAsync(a => a.AffiliateID == _affiliateId && a.Company.CompanyID == companyId))
            {
                MessageBox.Show(this,
                    $"The configured DefaultAffiliateID ({_affiliateId}) does not belong to this company.",
                    "Profile Test Bench", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DisableLoading();
                return;
            }

            // FirstOrDefaultAsync yields null when no type has Code "LAB", which the next check
            // reports.
            TransactionType labType = await database.TransactionTypes
                .FirstOrDefaultAsync(t => t.Code == "LAB");

            if (labType == null)
            {
                MessageBox.Show(this,
                    "No 'LAB' transaction type was found for this company.",
                    "Profile Test Bench", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DisableLoading();
                return;
            }

            _labTransactionTypeId = labType.TransactionTypeID;

            // A fresh project folder each session.
            _store = ProfileTestBenchStore.CreateNew(new ProjectMeta
            {
                CompanyId = companyId,
                CompanyName = Session.Company.DisplayName,
                ClientId = _clientId,
                AffiliateId = _affiliateId,
                User = Session.User?.DisplayName ?? ""
            });
            // Set only after _store is assigned, so any handler that checks _ready can also rely
            // on _store.
            _ready = true;

            lblItemsHeading.Text = "Select a profile to begin";

            // Seeds and the blank-values flag load before the profiles are restored.
            _seeds = ProfileTestBenchStore.LoadSeeds();
            _blankValues = ProfileTestBenchStore.LoadBlankValues();
            RestoreRecentProfiles();
        }

        /// <summary>
        /// Repopulates the profile list from the last session.
        /// </summary>
        private void RestoreRecentProfiles()
        {
            List<SavedProfile> recent = ProfileTestBenchStore.LoadRecentProfiles();
            // When there is nothing saved, the current list is left as it is.
            if (recent.Count == 0) return;

            // The flag stays raised for the whole clear-and-refill loop and is lowered afterwards.
            _suppressSelection = true;
            _profiles.Clear();

            foreach (SavedProfile saved in recent)
            {
                // Missing data is normalised on the way in: a null Total or Note becomes an empty
                // string, and a null or empty Status becomes "Pending".
                _profiles.Add(new ProfileEntry
                {
                    Code = saved.Code,
                    Description = saved.Description,
                    BillableItemID = saved.BillableItemId,
                    InvoiceId = saved.InvoiceId,
                    IsCase = saved.IsCase,
                    SourceInvoiceId = saved.SourceInvoiceId,
                    Total = saved.Total ?? "",
                    Status = string.IsNullOrEmpty(saved.Status) ? "Pending" : saved.Status,
                    Note = saved.Note ?? ""
                });
            }

            // After the refill, no row is selected and no profile code is current, so the user has
            // to pick a profile before items load.
            _suppressSelection = false;
            dgvProfiles.ClearSelection();
            _currentProfileCode = null;
        }

        private void PersistRecentProfiles()
        {
            // Mirrors RestoreRecentProfiles field for field but writes the values unchanged,
            // including InvoiceId.
            ProfileTestBenchStore.SaveRecentProfiles(_profiles.Select(p => new SavedProfile
            {
                Code = p.Code,
                Description = p.Description,
                BillableItemId = p.BillableItemID,
                InvoiceId = p.InvoiceId,
                IsCase = p.IsCase,
                SourceInvoiceId = p.SourceInvoiceId,
                Total = p.Total,
                Status = p.Status,
                Note = p.Note
            }));
        }

        // =================================================================================
        // Import — seed values from a spreadsheet
        // =================================================================================

        /// <summary>
        /// Pulls a database exception's whole chain — and for a validation failure, the named
        /// property and message for every error, plus the entity types involved. The surfaced
        /// message alone is rarely the actual cause.
        /// </summary>
        private static string DescribeDbError(Exception ex)
        {
            // Walks the exception and each InnerException in turn. For example, an outer message
            // "A" with one inner "B" yields "A", a line break, then "  → B".
            var sb = new System.Text.StringBuilder();

            for (Exception inner = ex; inner != null; inner = inner.InnerException)
            {
                if (sb.Length > 0) sb.Append("\r\n  → ");
                sb.Append(inner.Message);

                // An EF validation exception adds one indented line per failing property, tagged
                // with the entity's type name, or "(unknown entity)" when the entry or entity is
                // null.
                if (inner is System.Data.Entity.Validation.DbEntityValidationException validationEx)
                {
                    foreach (var ev in validationEx.EntityValidationErrors)
                    {
                        string entity = ev.Entry?.Entity?.GetType().Name ?? "(unknown entity)";
                        foreach (var err in ev.ValidationErrors)
                            sb.Append("\r\n     [" + entity + "] " + err.PropertyName + ": " + err.ErrorMessage);
                    }
                }

                // An update exception adds the distinct type names of its affected entries. Null
                // entities are skipped, and nothing is added when no names remain.
                if (inner is System.Data.Entity.Infrastructure.DbUpdateException updateEx &&
                    updateEx.Entries != null)
                {
                    var types = updateEx.Entries
                        .Select(er => er.Entity?.GetType().Name)
                        .Where(n => n != null)
                        .Distinct();
                    string joined = string.Join(", ", types);
                    if (!string.IsNullOrEmpty(joined))
                        sb.Append("\r\n     Affected entity types: " + joined);
                }
            }

            return sb.ToString();
        }

        private async void btnImportSeeds_Click(object sender, EventArgs e)
        {
            // Ignored until setup has succeeded.
            if (!_ready) return;

            string path;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Excel Workbook (*.xlsx)|*.xlsx|All files (*.*)|*.*";
                // The dialog opens in the session's project folder when that folder exists.
                if (_store != null && System.IO.Directory.Exists(_store.ProjectFolder))
                    dlg.InitialDirectory = _store.ProjectFolder;

                if (dlg.ShowDialog(this) != DialogResult.OK) return;

                path = dlg.FileName;
            }

            // Counts rows handed to UpsertSeed, so a code pair repeated in the file counts once
            // per row.
            int imported = 0;

            try
            {

                // Only the first worksheet is read.
                using (OfficeOpenXml.ExcelPackage package =
                       new OfficeOpenXml.ExcelPackage(new System.IO.FileInfo(path)))
                {
                    OfficeOpenXml.ExcelWorksheet ws = package.Workbook.Worksheets.FirstOrDefault();

                    // Dimension is null for a sheet with no cells. This return, like the
                    // missing-column one below, skips both SaveSeeds and the reload.
                    if (ws == null || ws.Dimension == null)
                    {
                        MessageBox.Show(this,
                            "The spreadsheet is empty.",
                            "Import Seed Values", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // Locate the columns by header name, so the import order doesn't have to match the export exactly.
                    Dictionary<string, int> col = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    // Blank headers are skipped, and when a header repeats, the first column with
                    // that name is used.
                    for (int c = 1; c <= ws.Dimension.End.Column; c++)
                    {
                        string header = ws.Cells[1, c].Text?.Trim();
                        if (!string.IsNullOrEmpty(header) && !col.ContainsKey(header))
                            col[header] = c;
                    }

                    // Only these two headers are required; the other columns are optional.
                    if (!col.ContainsKey("ProfileCode") || !col.ContainsKey("Code"))
                    {
                        MessageBox.Show(this,
                            "The file must contain 'ProfileCode' and 'Code' columns (use Export Test Panels for the correct layout).",
                            "Import Seed Values", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Data starts on row 2 under the header row. For example, a sheet whose used
                    // range ends at row 10 gives rows 2 to 10.
                    for (int r = 2; r <= ws.Dimension.End.Row; r++)
                    {
                        string profileCode = ws.Cells[r, col["ProfileCode"]].Text?.Trim();
                        string testCode = ws.Cells[r, col["Code"]].Text?.Trim();

                        // A row missing either key is skipped.
                        if (string.IsNullOrEmpty(profileCode) || string.IsNullOrEmpty(testCode))
                            continue;

                        // Absent optional columns read as empty strings.
                        string input = col.ContainsKey("InputValue") ? ws.Cells[r, col["InputValue"]].Text?.Trim() : "";
                        string known = col.ContainsKey("KnownAnswer") ? ws.Cells[r, col["KnownAnswer"]].Text?.Trim() : "";
                        string note = col.ContainsKey("Note") ? ws.Cells[r, col["Note"]].Text?.Trim() : "";

                        // A row with both codes but no input, known answer or note is skipped. For
                        // example, ProfileCode "P1", Code "T1" and only Note "x" is imported and
                        // counted, while the same codes with all three fields empty are not.
                        if (string.IsNullOrEmpty(input) && string.IsNullOrEmpty(known) && string.IsNullOrEmpty(note))
                            continue;

                        UpsertSeed(profileCode, testCode, input, known, note);
                        imported++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the file reports the error and returns before
                // SaveSeeds, so nothing is written to the store.
                MessageBox.Show(this,
                    "Import failed: " + ex.Message,
                    "Import Seed Values", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Seeds are persisted only after the whole sheet has been read without error.
            ProfileTestBenchStore.SaveSeeds(_seeds);

            // Apply the imported values to whichever profile is on screen right now.
            ProfileEntry current = CurrentProfile();
            // The reload runs only when a profile is selected and its code has a staging invoice
            // in the map; otherwise the seeds are saved but nothing on screen changes.
            if (current != null && _invoiceByProfileCode.TryGetValue(current.Code, out long invoiceId))
                await ReloadItemsAsync(current, invoiceId, false);

            MessageBox.Show(this,
                $"Imported {imported} seed value(s). Matching profile tests are now pre-filled, and will be seeded automatically next time you open the bench.",
                "Import Seed Values", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void resetLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult choice = MessageBox.Show(this,
                "Reset the grid column widths and log panel height to their defaults?\r\n\r\n" +
                "Use this if a layout saved on another PC does not fit this screen.",
                "Reset Layout",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);

            // Any answer other than Yes leaves the layout untouched.
            if (choice != DialogResult.Yes) return;

            _layoutReady = false;   // and don't save over it on the way out
            try
            {
                // The stored layout is reset first and the columns rebuilt from it.
                ProfileTestBenchStore.ResetLayout();
                BuildProfileColumns();
                BuildItemColumns();

                // The rebuilt columns get their ID visibility again from the menu check state,
                // followed by the design-mode columns.
                bool showIds = toggleSystemIdsToolStripMenuItem.Checked;
                SetColumnVisible(dgvItems, "TransactionID", showIds);
                SetColumnVisible(dgvItems, "BillableItemID", showIds);
                SetColumnVisible(dgvProfiles, "BillableItemID", showIds);
                ApplyDesignColumns();

                SetItemsSplitterDistance(DefaultItemsSplitterDistance);
            }
            finally
            {
                // Runs even if rebuilding throws, so layout saving is never left switched off.
                _layoutReady = true;
            }
        }

        private void exportBenchDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "Bench data (*.json)|*.json|All files (*.*)|*.*";
                dlg.DefaultExt = "json";
                // A timestamped default name keeps repeated exports from colliding.
                dlg.FileName = $"ProfileTestBench_{DateTime.Now:yyyyMMdd_HHmmss}.json";
                if (_store != null && System.IO.Directory.Exists(_store.ProjectFolder))
                    dlg.InitialDirectory = _store.ProjectFolder;

                if (dlg.ShowDialog(this) != DialogResult.OK) return;

                try
                {
                    // Same projection as PersistRecentProfiles. The query is deferred and
                    // enumerated inside ExportBundle, so errors raised while enumerating are
                    // caught below.
                    var saved = _profiles.Select(p => new SavedProfile
                    {
                        Code = p.Code,
                        Description = p.Description,
                        BillableItemId = p.BillableItemID,
                        InvoiceId = p.InvoiceId,
                        IsCase = p.IsCase,
                        SourceInvoiceId = p.SourceInvoiceId,
                        Total = p.Total,
                        Status = p.Status,
                        Note = p.Note
                    });

                    // Exports the current seed list alongside the profiles.
                    ProfileTestBenchStore.ExportBundle(dlg.FileName, saved, _seeds, false);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this,
                        "Export failed: " + ex.Message,
                        "Export Profiles + Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (MessageBox.Show(this,
                        "Bench data exported. Open the folder now?",
                        "Export Profiles + Data", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Explorer's /select switch opens the folder with the file highlighted. A
                    // failure here is swallowed because the export has already succeeded.
                    try { System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + dlg.FileName + "\""); }
                    catch { }
                }
            }
        }

        private void exportProfilesNoDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no profiles loaded, the handler returns before any dialog opens.
            if (_profiles.Count == 0)
            {
                MessageBox.Show(this,
                    "There are no loaded profiles to export.",
                    "Export Profiles (No Data)", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "Bench data (*.json)|*.json|All files (*.*)|*.*";
                dlg.DefaultExt = "json";
                dlg.FileName = $"ProfileTestBench_NoData_{DateTime.Now:yyyyMMdd_HHmmss}.json";
                if (_store != null && System.IO.Directory.Exists(_store.ProjectFolder))
                    dlg.InitialDirectory = _store.ProjectFolder;

                if (dlg.ShowDialog(this) != DialogResult.OK) return;

                try
                {
                    // Profile identity only — no Total, Status, Note, and no seed values.
                    var blank = _profiles.Select(p => new SavedProfile
                    {
                        Code = p.Code,
                        Description = p.Description,
                        BillableItemId = p.BillableItemID,
                        InvoiceId = 0,
                        IsCase = p.IsCase,
                        SourceInvoiceId = p.SourceInvoiceId,
                        Total = "",
                        Status = "Pending",
                        Note = ""
                    });

                    // An empty seed list is passed, so no test values leave with the template.
                    ProfileTestBenchStore.ExportBundle(
                        dlg.FileName, blank, new List<SeedEntry>(), true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this,
                        "Export failed: " + ex.Message,
                        "Export Profiles (No Data)", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (MessageBox.Show(this,
                        "Blank profile template exported. Open the folder now?",
                        "Export Profiles (No Data)", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // As with the full export, a failure to open Explorer is ignored.
                    try { System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + dlg.FileName + "\""); }
                    catch { }
                }
            }
        }
    }
}

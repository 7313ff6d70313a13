namespace Brimemex.Core.Controls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

public partial class Tools : UserControl
{
    // Cancel flag for the Copy Invoices run.
    private volatile bool _copyInvoicesCancelled;

    // Company Clone state — same shape as the Copy Invoices one above. UI sets
    // _cloneCancelled; the cloner polls it inside its table loop. _lastClonedCompanyID
    // is captured after a committed clone or a per-section run, so a follow-up Remove is
    // checked against the right row.
    private volatile bool _cloneCancelled;
    private long? _lastClonedCompanyID;

    public Tools()
    {
        InitializeComponent();
        // Subscribed after InitializeComponent so tcMain exists when the handler is attached.
        tcMain.SelectedIndexChanged += TcMain_SelectedIndexChanged;
    }

    // _menuDesignerLoaded gates lazy creation of the embedded Menu designer.
    private bool _menuDesignerLoaded;

    /// <summary>
    /// The Menu tab hosts the shared MenuDesigner, created the first time the tab is selected.
    /// </summary>
    private void TcMain_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The flag is set before the designer is built. Later tab switches, and any failure after
        // this point, never add a second designer.
        if (_menuDesignerLoaded || tcMain.SelectedTab != tpMenu) return;
        _menuDesignerLoaded = true;

        MenuDesigner designer = new MenuDesigner { Dock = DockStyle.Fill };
        tpMenu.Controls.Add(designer);
        // Localisation failures are ignored so the designer still shows untranslated.
        try { Brimemex.Core.Classes.Helpers.LocaliseControl2(designer); } catch { }
    }

    private void btnDropdown_Click(object sender, EventArgs e)
    {
        List<string> output = new List<string>();            

        // Rows are split only on "\r\n". Row 0 holds the column labels and column 0 holds the
        // keys. The first line fixes the table width.
        string[] lines = tbDropdownInput.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
        string[] firstLine = lines[0].Split(new string[] { "\t" }, StringSplitOptions.None);

        //build a rectangular table
        string[,] table = new string[lines.Length, firstLine.Length];
        int row = 0;
        foreach (string line in lines)
        {
            int col = 0;
            foreach (string s in line.Split(new string[] { "\t" }, StringSplitOptions.None))
            {
                //we cannot transpose and restructure at the same time so we 
                //first build a 2d array with the rows and columns of the
                //spreadsheet which we read vertically                
                table[row, col] = s;
                col++;
            }
            row++;
        }

        //now read the table horizontally and transpose it at the same time
        for (int col = 1; col < firstLine.Length; col++)
        {
            string label = "";
            string jsn = "";
            for (int row2 = 0; row2 < lines.Length; row2++)
            {
                if (row2 == 0)
                {
                    label = table[row2, col] + "\t";
                }
                else
                {
                    string key = table[row2, 0];
                    string value = table[row2, col];
                    // Rows with an empty key are left out of every column's JSON. A missing cell
                    // leaves a null key, which still passes this check.
                    if (key != "")
                    {
                        // Keys and values are concatenated as-is, with no JSON escaping.
                        jsn += "\"" + key + "\":\"" + value + "\",";
                    }
                }
            }
            // Removes the trailing comma left by the last pair. A column with no keyed rows
            // produces "{}".
            jsn = jsn.TrimEnd(',');
            output.Add(label + "JSON:{" + jsn + "}");
        }

        string outputString = "";
        foreach (string o in output)
        {
            outputString += o + "\r\n";
        }
        tbOutput.Text = outputString;
    }
    private const string AllLanguagesOption = "All languages";

    // Error lines collected during the current clone.
    private readonly List<string> _cloneErrors = new List<string>();

    // Stats for the ETA calculation. ETA is derived from a SLIDING WINDOW (the last
    // ~90s) so it reacts to recent speed and recovers from a slow early section
    // instead of reporting a bogus multi-day estimate forever; falls back to the
    // all-run average when the window has no samples yet.
    private DateTime _cloneStartProcessing;
    private long _cloneTotalRows;
    private long _cloneDoneRows;
    private DateTime _etaWindowTime;   // start of the current sliding window
    private long _etaWindowRows;       // _cloneDoneRows captured at _etaWindowTime
    private double _etaLastRatePerSec; // last known-good rows/sec to ride through stalls

    // Pushover gating: _cloneNotify snapshots the cbNotify checkbox when the clone
    // starts; _cloneLastPush records the time of the last in-clone push.
    private bool _cloneNotify;
    private DateTime _cloneLastPush;

    // Progress display: 1-based index of the section being processed, the section
    // total, and the label of the section currently in flight.
    private int _cloneSectionIndex;
    private int _cloneSectionTotal;
    private string _cloneSectionLabel = "";

    // Folder for the clone log files.
    private const string CloneLogDir = @"C:\Temp";

    // Continue-on-error mode (cbContinueOnError) for clone rows/sections.
    private bool _cloneContinueOnError;
    private int _cloneErrorCount;
    private const int CloneErrorLimit = 30;

    /// <summary>
    /// Logs a recoverable clone error (row or section), echoes it to the output box,
    /// and aborts the run once the limit is reached.
    /// </summary>
    private void RecordCloneError(string context, Exception ex)
    {
        // The count increases before the check, so the 30th recorded error is the one that throws.
        // The line is stored and shown before the abort.
        _cloneErrorCount++;
        string line = $"[error {_cloneErrorCount}/{CloneErrorLimit}] {context}: {ex.Message}";
        _cloneErrors.Add(line);
        tbOutputGeneral.AppendText(line + "\r\n");
        // Pumps the message loop so the echoed line appears while the clone keeps running on the
        // UI thread.
        Application.DoEvents();

        if (_cloneErrorCount >= CloneErrorLimit)
        {
            // Fire-and-forget: the clone aborts synchronously next, so await would
            // deadlock the WinForms sync context and freeze the UI.
            PushCloneFireForget("Company Clone: ABORTING",
                $"Reached {CloneErrorLimit} errors at table {_cloneSectionIndex}/{_cloneSectionTotal} {_cloneSectionLabel}. " +
                $"Last: {context}: {ex.Message}");

            // CloneAbortedException passes straight through TryCloneRow, so reaching the limit
            // always stops the run even in continue-on-error mode.
            throw new CloneAbortedException(
                $"Reached the {CloneErrorLimit}-error limit — aborting.");
        }
    }

    /// <summary>
    /// Runs one clone row/section body. When continue-on-error is on, a failed body is
    /// recorded and skipped (returns false) instead of aborting the run. Cancel and the
    /// error-limit abort are never swallowed.
    /// </summary>
    private bool TryCloneRow(string context, Action body)
    {
        try
        {
            body();
            return true;
        }
        catch (CloneAbortedException)
        {
            throw; // cancel / error-limit abort: always stop the run
        }
        catch (Exception ex)
        {
            // With continue-on-error off, every failure propagates unchanged to the caller.
            if (!_cloneContinueOnError) throw; // default: stop the run
            RecordCloneError(context, ex);
            return false;
        }
    }

    /// <summary>
    /// Starts a new clone section: advances the table counter and labels it.
    /// </summary>
    private void BeginCloneSection(string label)
    {
        // The index is 1-based only if it is reset to 0 before the first section. It feeds the
        // "table x/y" text in the abort push.
        _cloneSectionIndex++;
        _cloneSectionLabel = label;
    }

    /// <summary>Parses tbAffiliateIds (one AffiliateID per line; trailing text ignored).</summary>
    private List<long> ParseAffiliateFilter()
    {
        List<long> ids = new List<long>();
        foreach (string raw in tbAffiliateIds.Lines)
        {
            // Takes only the leading digits of each line, so "42 North branch" yields 42. Lines
            // without leading digits and lines whose digits do not fit a long are skipped.
            var m = System.Text.RegularExpressions.Regex.Match(raw ?? "", @"^\s*(\d+)");
            // Duplicates are dropped and first-seen order is kept. The result is empty when no
            // line matches.
            if (m.Success && long.TryParse(m.Groups[1].Value, out long id) && !ids.Contains(id))
                ids.Add(id);
        }
        return ids;
    }

    /// <summary>
    /// Estimated time remaining for the clone, formatted by FormatTimeSpan.
    /// Returns "calculating..." until a processing rate is known.
    /// </summary>
    private string CloneEta()
    {
        // All three values must be set and positive before a rate can exist. This also keeps the
        // all-run average from dividing by zero rows.
        if (_cloneStartProcessing == default || _cloneTotalRows <= 0 || _cloneDoneRows <= 0)
            return "calculating...";

        DateTime now = DateTime.Now;

        // (Re)initialise the sliding window anchor.
        if (_etaWindowTime == default)
        {
            _etaWindowTime = _cloneStartProcessing;
            _etaWindowRows = 0;
        }

        double windowSec = (now - _etaWindowTime).TotalSeconds;
        long windowRows = _cloneDoneRows - _etaWindowRows;

        // Prefer the recent-window rate (reflects current speed, recovers from a slow
        // early section). Fall back to the last known-good rate through zero-row
        // stalls so the ETA doesn't freeze between throttled progress pushes.
        double rowsPerSec = _etaLastRatePerSec;
        // The window rate is used only after at least 15s of window time and at least one row in
        // it. For example, 3,000 rows in 60s gives 50 rows/s, and with 90,000 of 120,000 rows done
        // the estimate is 30,000 / 50 = 600s. The rate is stored so that later calls with no new
        // rows keep reporting it.
        if (windowSec >= 15 && windowRows > 0)
        {
            rowsPerSec = windowRows / windowSec;
            _etaLastRatePerSec = rowsPerSec;
        }
        else if (rowsPerSec <= 0)
        {
            // No window sample and no prior rate — use the all-run average.
            double totalElapsed = (now - _cloneStartProcessing).TotalSeconds;
            if (totalElapsed > 0) rowsPerSec = _cloneDoneRows / totalElapsed;
        }

        // Roll the window forward once it's long enough to be meaningful (~90s).
        if (windowSec >= 90)
        {
            _etaWindowTime = now;
            _etaWindowRows = _cloneDoneRows;
        }

        // Reached only when no window sample, no stored rate and no positive elapsed time are
        // available.
        if (rowsPerSec <= 0) return "calculating...";

        double remainingSec = (_cloneTotalRows - _cloneDoneRows) / rowsPerSec;
        // The done count can exceed the total. Clamping keeps TimeSpan.FromSeconds from receiving
        // a negative value.
        if (remainingSec < 0) remainingSec = 0;
        return FormatTimeSpan(TimeSpan.FromSeconds(remainingSec));
    }

    // PushCloneFireForget sends without awaiting, for callers that throw synchronously
    // right after it; PushCloneAsync is the awaited form and does nothing unless notify
    // is set. Failures are swallowed: a network outage must never fail the clone.
    private static void PushCloneFireForget(string heading, string body)
    {
        try
        {
            // Sends without checking _cloneNotify. The continuation reads t.Exception so that a
            // faulted send is observed and does not surface as an unobserved task exception.
            Brimemex.Core.Classes.Pushover.SendAdminAsync(heading, body)
                .ContinueWith(t => { _ = t.Exception; },
                              TaskContinuationOptions.OnlyOnFaulted);
        }
        catch
        {
        }
    }

    private static async Task PushCloneAsync(bool notify, string heading, string body)
    {
        // When notify is off the task completes at once without contacting Pushover.
        if (!notify) return;
        try
        {
            await Brimemex.Core.Classes.Pushover.SendAdminAsync(heading, body);
        }
        catch
        {
            // best-effort
        }
    }

    /// <summary>
    /// Asks whether to report a clone failure; on yes, copies the full error detail
    /// to the clipboard and opens the ErrorMessage form.
    /// </summary>
    private void ReportCloneFailure(string context, Exception ex, string logPath)
    {
        string appVer = "";
        // A failed version lookup only drops the App line from the report.
        try { appVer = Brimemex.Core.Classes.Helpers.GetAppVersion(); } catch { }

        // Full detail (message, stack trace, inner exceptions) for Copy.
        string body = context + "\r\n"
            + $"Time: {DateTime.Now:yyyy-MM-dd HH:mm:ss}\r\n"
            + (Brimemex.Core.Entities.Session.User != null ? "User: " + Brimemex.Core.Entities.Session.User.UserName + "\r\n" : "")
            + (string.IsNullOrEmpty(appVer) ? "" : "App: " + appVer + "\r\n")
            + (string.IsNullOrEmpty(logPath) ? "" : "Log: " + logPath + "\r\n")
            + $"\r\nError: {ex.Message}\r\n\r\n{ex}";

        DialogResult choice = MessageBox.Show(
            context + " and was rolled back.\r\n\r\n" + ex.Message +
            "\r\n\r\nCopy the full error detail to the clipboard and report it as feedback?",
            "Failed", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
        // Anything other than Yes ends here, with nothing copied and no form shown.
        if (choice != DialogResult.Yes) return;

        // A clipboard failure is ignored; the ErrorMessage form still opens.
        try { Clipboard.SetText(body); } catch { }

        try
        {
            using (Brimemex.Core.Forms.ErrorMessage em =
                new Brimemex.Core.Forms.ErrorMessage(ex, ex))
            {
                em.ShowDialog(this);
            }
        }
        catch
        {
            // Shown only when the ErrorMessage form fails. Reaching it does not guarantee the
            // clipboard copy succeeded.
            MessageBox.Show("Error detail copied to the clipboard.");
        }
    }

    private System.ComponentModel.IContainer components;
    private TabControl tcMain;
    private TabPage tpDropdownDictionary;
    private TextBox tbDropdownInput;
    private Button btnDropdown;
    private Label lblHeading;
    private Label label1;
    private TextBox tbOutput;
    private TabPage tpCopyCompany;
    private Button btnCopyFromCompany;
    private Label label2;
    private TextBox tbFromCompanyID;
    private Label label3;
    private TextBox tbToCompanyID;
    private CheckBox cbIncludeLocalizations;
    private CheckBox cbIncludeClients;
    private CheckBox cbIncludeStraws;
    private Label label4;
    private TextBox tbToAffiliateID;
    private Label label5;
    private TextBox tbFromAffiliateID;
    private CheckBox cbIncludeSpecies;
    private CheckBox cbIncludeBreeds;
    private CheckBox cbIncludeSubjects;
    private CheckBox cbCreateOpeningBalances;
    private TabPage tpInput;
    private TextBox tbInput;
    private TabPage tpOutput;
    private TextBox tbOutputGeneral;
    private TabPage tpImportInterfaceResults;
    private Button btnImportInterfaceResults;
    private Button btnTemp;
    private Button button1;
    private TabPage tpForms;
    private TextBox tbTokens;
    private Button btnImportClientNumbers;
    private TabPage tpSyncDNNUsers;
    private Button btnSyncDNN;
    private TabPage tpSybevan;
    private Button btnSybevanICP;
    private Button btnLoQCalcs;
    private Label lblSybevan;
    private TabPage tpHD;
    private Button btnSerialise;
    private Button btnDropdownAlternative;
    private TextBox tbDropdownInputAlternative;
    private TabPage tpFormBuilder;
    private Label label6;
    private TextBox tbFormBuilderInput;
    private Button btnTransformInput;
    private Label label7;
    private TextBox tbFormBuilderOutput;
    private Label label8;
    private Button btnCreateForm;
    private Label lblHD;
    private Button btnCloneInvoice;
    private Label label9;
    private TextBox tbInvoiceID;
    private TextBox tbHDToDate;
    private Label label11;
    private TextBox tbHDFromDate;
    private Label label10;
    private TextBox tbClientID;
    private Label label12;
    private TextBox tbSchoolCode;
    private Label label13;
    private Button btnCopyInvoices;
    private Button btnDeleteInvoices;
    private Button btnCancelCopyInvoices;
    private ProgressBar progressBarCopyInvoices;
    private Label lblCopyInvoicesProgress;
    private Button btnCopyBillableItems;
    private Button btnCopyReports;
    private Button btnImportBillableCodes;
    private Button btnDelete;
    private Label lblDeleteNote;
    private Label lblOtpPrompt;
    private TextBox tbOtp;
    private Label lblOtpCode;
    private MenuStrip menuStrip1;
    private ToolStripMenuItem controlsToolStripMenuItem;
    private ToolStripMenuItem coverLettersWIPToolStripMenuItem;
    private ContextMenuStrip contextMenuStrip1;
    private Label label14;
    private TabPage tpCompanyClone;
    private Label lblCloneFrom;
    private TextBox tbCloneFromCompanyID;
    private Label lblCloneTo;
    private TextBox tbCloneToCompanyID;
    private Button btnCloneCompany;
    private Button btnCancelClone;
    private ProgressBar progressBarCloneCompany;
    private Label lblCloneProgress;
    private Label lblCloneNote;
    private CheckBox cbDryRun;
    private Button btnRemoveClone;
    private Button btnOpenLogFolder;
    private Button btnVerifyToCompany;
    private CheckBox cbForceRemove;
    private CheckBox cbNotify;
    private Label lblAffiliateIds;
    private TextBox tbAffiliateIds;
    private CheckBox cbContinueOnError;
    private TabPage tpMenu;
    private Button btnCopyMissingInvoices;
    private Button btnCopyMissingTemplates;
    private Button btnReactivateTemplates;
    private ComboBox cmbTemplateLanguage;
    private Label lblTemplateLanguage;
    private TextBox tbDaysToLookBack;
    private Label lblDaysToLookBack;
    private Label lblCloneClientID;
    private TextBox tbCloneClientID;
    private Button btnCloneClient;
}

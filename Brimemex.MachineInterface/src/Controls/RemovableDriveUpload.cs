/*
 * Lists files on ready removable drives and copies the ones the user picks into the configured
 * incoming folder, then opens a processing view over that folder. A scan builds a fresh DataTable
 * on a worker task, walking every folder and keeping files whose extension a configured rule
 * names; the table is bound to the grid only after the task ends. Search text and the filter menu
 * both write the same DefaultView.RowFilter, and the status label is rebuilt from _statusBase plus
 * the count of selected rows not flagged Ignore. Scan and upload share _cts and _busy: SetBusy
 * locks refresh, filter and upload and enables Cancel until the operation's finally block releases
 * them. After any file copies successfully, a FileUpload control is hosted in an overlay panel.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FontAwesomeIcons;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Parsing;
using Brimemex.MachineInterface.Processing;
using Rule = Brimemex.MachineInterface.Configuration.Rule;

namespace Brimemex.MachineInterface.Controls
{
    public class RemovableDriveUpload : UserControl
    {
        /// <summary>
        /// Null until the first scan succeeds; every handler that reads rows returns early while it
        /// is null, and a failed or cancelled scan leaves the previous table bound.
        /// </summary>
        private DataTable _files;
        /// <summary>
        /// Created at the start of a scan or upload and disposed and set to null in that
        /// operation's finally block, so null tells btnCancel_Click there is nothing to cancel.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Grid row indexes captured on right mouse-down when the pressed row was already selected,
        /// so the click handler can reapply that whole selection before showing the row menu.
        /// </summary>
        private List<int> _rightClickPreserveRows;
        /// <summary>
        /// True between SetBusy(true) and SetBusy(false); refresh clicks and selection-status
        /// updates are skipped while it is set.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// Built once on the first launch and reused; _processor is replaced on every launch.
        /// </summary>
        private Panel _panProcessor;
        private FileUpload _processor;
        /// <summary>
        /// Status prefix that UpdateSelectionStatus extends; an empty value means no status has
        /// been computed yet, and the label is then left untouched.
        /// </summary>
        private string _statusBase = "";

        public RemovableDriveUpload()
        {
            InitializeComponent();
            // DoubleBuffered is a protected property of DataGridView, so it is set through
            // reflection to cut repaint flicker.
            SetDoubleBuffered(dgvFiles);
            // Columns come from the designer and bind by DataPropertyName; generated columns would
            // add extra ones such as Seq and Uploaded.
            dgvFiles.AutoGenerateColumns = false;
        }

        private static void SetDoubleBuffered(DataGridView dgv)
        {
            typeof(DataGridView).GetProperty("DoubleBuffered",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                ?.SetValue(dgv, true, null);
        }

        // First load: scan once, shortly after the view becomes visible
        private async void tmrGui_Tick(object sender, EventArgs e)
        {
            // Disabled before awaiting, otherwise further ticks could fire during the scan and
            // start overlapping scans.
            tmrGui.Enabled = false;
            await ScanDrivesAsync();
        }

        private async void ibRefresh_Click(object sender, EventArgs e)
        {
            // SetBusy also disables this button; the check covers a click queued before that took
            // effect.
            if (_busy)
            {
                return;
            }
            await ScanDrivesAsync();
        }

        private async Task ScanDrivesAsync()
        {
            _cts = new CancellationTokenSource();
            SetBusy(true);
            lblLoading.Text = "-  Scanning removable drives...";

            List<Rule> rules;
            try
            {
                // A config that fails to load or is null gives an empty rule list, which turns off
                // extension filtering and leaves the Interface column empty.
                var cfg = RelayRunner.LoadConfig();
                rules = cfg?.Rules ?? new List<Rule>();
            }
            catch
            {
                rules = new List<Rule>();
            }

            // All local file extensions that interfaces regocnise, case-insensitive
            var extensions = new HashSet<string>(
                rules.Select(r => (r.Extension ?? "").Trim()).Where(x => x != ""),
                StringComparer.OrdinalIgnoreCase);

            // Filled off the UI thread and bound only after the task completes, so the grid never
            // shows a half-built table.
            var table = NewFileTable();
            // Incremented inside the worker lambda and read only after the await has finished.
            var driveCount = 0;

            try
            {
                var token = _cts.Token;
                await Task.Run(() =>
                {
                    // Fixed, network and optical drives and drives not ready are skipped; the
                    // token is checked per drive and again per folder and file.
                    foreach (var drive in DriveInfo.GetDrives())
                    {
                        token.ThrowIfCancellationRequested();

                        if (drive.DriveType != DriveType.Removable || !drive.IsReady)
                        {
                            continue;
                        }

                        driveCount++;
                        AddFolder(table, drive.Name, drive.RootDirectory, extensions, rules, token);
                    }
                });

                dgvFiles.AutoGenerateColumns = false;
                // Binding, sorting and status all happen back on the UI thread after the await.
                _files = table;
                dgvFiles.DataSource = _files;
                // false sorts before true, so ignored rows sink to the bottom; Seq then keeps
                // discovery order within each group.
                _files.DefaultView.Sort = "Ignore ASC, Seq ASC";
                // Binding selects the first row by default; clearing it makes nothing count as
                // selected for upload.
                dgvFiles.ClearSelection();

                // With 12 files on one drive and rules for .csv and .txt this gives "-  12 file(s)
                // found on 1 removable drive(s) (.csv, .txt)".
                _statusBase = driveCount == 0
                    ? "-  No removable drive detected. Insert a USB flash disk and Refresh."
                    : string.Format("-  {0} file(s) found on {1} removable drive(s){2}",
                        table.Rows.Count, driveCount,
                        extensions.Count > 0
                            ? " (" + string.Join(", ", extensions.OrderBy(x => x, StringComparer.OrdinalIgnoreCase)) + ")"
                            : ", no interface rules configured, showing all files");

                UpdateSelectionStatus();
            }
            catch (OperationCanceledException)
            {
                lblLoading.Text = "-  Scan cancelled";
            }
            catch (Exception ex)
            {
                lblLoading.Text = "Error scanning drives. " + ex.Message;
            }
            finally
            {
                // Runs after success, cancellation or error, releasing the busy state and leaving
                // no token for Cancel to act on.
                _cts.Dispose();
                _cts = null;
                SetBusy(false);
            }
        }

        /// <summary>
        /// Column names must match the designer DataPropertyName values and the string keys and
        /// RowFilter expressions used throughout; Seq numbers rows 1, 2, 3 as they are added.
        /// </summary>
        private static DataTable NewFileTable()
        {
            var table = new DataTable();
            table.Columns.Add("Ignore", typeof(bool));
            table.Columns.Add("FileName", typeof(string));
            table.Columns.Add("Extension", typeof(string));
            table.Columns.Add("Bytes", typeof(long));
            table.Columns.Add("Folder", typeof(string));
            table.Columns.Add("Drive", typeof(string));
            table.Columns.Add("Modified", typeof(DateTime));
            table.Columns.Add("FullPath", typeof(string));
            table.Columns.Add("Uploaded", typeof(bool));
            table.Columns.Add("Interface", typeof(string));
            table.Columns.Add(new DataColumn("Seq", typeof(int)) { AutoIncrement = true, AutoIncrementSeed = 1, AutoIncrementStep = 1 });
            return table;
        }

        // Recursively collect the files in a folder that match the known extensions
        private static void AddFolder(DataTable table, string driveName, DirectoryInfo folder,
            HashSet<string> extensions, List<Rule> rules, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            FileInfo[] files;
            try
            {
                // An unreadable folder returns here, so its subfolders are skipped too.
                files = folder.GetFiles();
            }
            catch
            {
                return;
            }

            foreach (var file in files)
            {
                token.ThrowIfCancellationRequested();

                // An empty set means no filtering; FileInfo.Extension includes the dot and the set
                // ignores case.
                if (extensions.Count > 0 && !extensions.Contains(file.Extension))
                {
                    continue;
                }

                // Only show "No match" when there are rules; otherwise there is nothing to be unrecognised by
                var iface = PotentialInterface(file.FullName, rules);
                // Unrecognised files start flagged Ignore; with no rules iface is "" and nothing
                // starts ignored.
                var ignore = iface == "No match";

                var row = table.NewRow();
                row["Ignore"] = ignore;
                row["FileName"] = file.Name;
                // Stored without the dot and upper-cased, so "report.Csv" shows as "CSV".
                row["Extension"] = file.Extension.TrimStart('.').ToUpperInvariant();
                row["Bytes"] = file.Length;
                row["Folder"] = folder.FullName;
                row["Drive"] = driveName;
                row["Modified"] = file.LastWriteTime;
                row["FullPath"] = file.FullName;
                row["Uploaded"] = false;
                row["Interface"] = iface;
                table.Rows.Add(row);
            }

            DirectoryInfo[] folders;
            try
            {
                // If subfolders cannot be listed, files already added from this folder stay in the
                // table.
                folders = folder.GetDirectories();
            }
            catch
            {
                return;
            }

            foreach (var sub in folders)
            {
                // Folders with the System attribute are skipped along with everything beneath
                // them.
                if ((sub.Attributes & FileAttributes.System) == FileAttributes.System)
                {
                    continue;
                }

                AddFolder(table, driveName, sub, extensions, rules, token);
            }
        }

        /// <summary>
        /// Returns "" when there are no rules, "No match" when RuleEngine.Match returns null or
        /// throws, else the rule name with its queue in parentheses, for example "Lab (Q1)"; other
        /// code compares the literal "No match".
        /// </summary>
        private static string PotentialInterface(string filePath, List<Rule> rules)
        {
            if (rules.Count == 0)
            {
                return "";
            }

            try
            {
                var m = RuleEngine.Match(filePath, rules);
                if (m == null)
                {
                    return "No match";
                }

                return string.IsNullOrEmpty(m.Queue) ? m.Name : m.Name + " (" + m.Queue + ")";
            }
            catch
            {
                return "No match";
            }
        }

        #region Search and filter

        private void tbSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            // Raised by MyTextBox after typing pauses; the designer sets its
            // DelayedTextChangedTimeout to 900.
            ApplySearch(tbSearch.Text.Trim());
        }

        /// <summary>
        /// Overwrites any drill-down filter set from the filter menu, since both use the same
        /// RowFilter.
        /// </summary>
        private void ApplySearch(string searchTerm)
        {
            if (_files == null)
            {
                return;
            }

            if (searchTerm == "")
            {
                _files.DefaultView.RowFilter = "";
            }
            else
            {
                var v = EscapeFilterValue(searchTerm);
                // Case-insensitive substring match across four columns, using DataView LIKE with %
                // wildcards on both sides.
                _files.DefaultView.RowFilter = string.Format(
                    "FileName LIKE '%{0}%' OR Extension LIKE '%{0}%' OR Folder LIKE '%{0}%' OR Interface LIKE '%{0}%'", v);
            }

            // Count is read after the filter is applied, so it reflects the rows now shown.
            _statusBase = string.Format("-  Displaying {0} file(s)", _files.DefaultView.Count);
            dgvFiles.ClearSelection();
            UpdateSelectionStatus();
        }

        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes for the filter string literal and brackets [, % and * so LIKE
            // treats them literally; "[" goes first so the brackets added for % and * are not
            // escaped again, for example "50%'s" becomes "50[%]''s".
            return value.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
        }

        private void ibFilter_Click(object sender, EventArgs e)
        {
            // Rebuilt on every click so the values reflect the table currently loaded.
            BuildFilterMenu();
            cmsFilter.Show(ibFilter, new Point(0, ibFilter.Height));
        }

        private void BuildFilterMenu()
        {
            cmsFilter.Items.Clear();

            var clear = new ToolStripMenuItem("Clear Filter");
            clear.Click += (s, e) =>
            {
                tbSearch.Text = "";
                ApplySearch("");
            };
            cmsFilter.Items.Add(clear);
            cmsFilter.Items.Add(new ToolStripSeparator());

            if (_files == null || _files.Rows.Count == 0)
            {
                cmsFilter.Items.Add(new ToolStripMenuItem("No files to filter") { Enabled = false });
                return;
            }

            // Categorical columns offered as drill-down filters
            var filterColumns = new[] { "Drive", "Extension", "Folder", "Interface" };

            foreach (var columnName in filterColumns)
            {
                // Values come from all rows, not just the filtered view; blanks are dropped, so an
                // empty Interface column adds no entries, and duplicates differing only in case
                // collapse to one.
                var values = _files.Rows.Cast<DataRow>()
                    .Select(r => Convert.ToString(r[columnName]))
                    .Where(v => v != "")
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .OrderBy(v => v, StringComparer.OrdinalIgnoreCase)
                    .ToList();

                var parent = new ToolStripMenuItem(string.Format("{0} ({1})", columnName, values.Count));
                // At most 100 values per column; with 130 folders, 100 items are listed plus a
                // disabled "... (30 more not shown)".
                foreach (var value in values.Take(100))
                {
                    var item = new ToolStripMenuItem(value);
                    // The column and value travel in Tag to FilterValueMenuItem_Click.
                    item.Tag = new Tuple<string, string>(columnName, value);
                    item.Click += FilterValueMenuItem_Click;
                    parent.DropDownItems.Add(item);
                }

                if (values.Count > 100)
                {
                    parent.DropDownItems.Add(new ToolStripMenuItem(
                        string.Format("... ({0} more not shown)", values.Count - 100)) { Enabled = false });
                }

                cmsFilter.Items.Add(parent);
            }
        }

        private void FilterValueMenuItem_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            var tag = item == null ? null : item.Tag as Tuple<string, string>;
            if (tag == null || _files == null)
            {
                return;
            }

            // Exact equality replaces any search filter; only quotes need escaping because = uses
            // no wildcards.
            _files.DefaultView.RowFilter = string.Format("{0} = '{1}'", tag.Item1, tag.Item2.Replace("'", "''"));
            _statusBase = string.Format("-  Filter: {0} = '{1}' ({2} file(s))",
                tag.Item1, tag.Item2, _files.DefaultView.Count);
            dgvFiles.ClearSelection();
            UpdateSelectionStatus();
        }
        #endregion

        #region Selection and display

        private void dgvFiles_SelectionChanged(object sender, EventArgs e)
        {
            // While busy the grid can be rebound; the scan calls UpdateSelectionStatus itself once
            // binding is done.
            if (_busy)
            {
                return;
            }

            UpdateSelectionStatus();
        }

        private void UpdateSelectionStatus()
        {
            if (_files == null || _statusBase == "")
            {
                return;
            }

            if (_files.DefaultView.Count == 0)
            {
                lblLoading.Text = _statusBase;
                return;
            }

            // Ignored rows are not counted, matching what UploadAsync will copy; for a base "-
            // Displaying 8 file(s)" with three rows selected, one of them ignored, the label reads
            // "..., 2 of 8 file(s) selected for processing".
            var selected = dgvFiles.SelectedRows.Cast<DataGridViewRow>()
                .Select(r => r.DataBoundItem as DataRowView)
                .Count(rv => rv != null && !(rv["Ignore"] is bool && (bool)rv["Ignore"]));

            lblLoading.Text = selected > 0
                ? string.Format("{0}, {1} of {2} file(s) selected for processing", _statusBase, selected, _files.DefaultView.Count)
                : _statusBase + ", No files selected to be processed";
        }

        /// <summary>
        /// Formats Size, then colours the whole row by priority: grey for Ignore beats green for
        /// Uploaded, which beats amber for "No match"; as "No match" rows start ignored, amber
        /// shows only once the user includes one.
        /// </summary>
        private void dgvFiles_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells arrive with row index -1.
            if (e.RowIndex < 0)
            {
                return;
            }

            // Human readable file size
            if (dgvFiles.Columns[e.ColumnIndex].Name == "colSize" && e.Value is long)
            {
                e.Value = FormatSize((long)e.Value);
                e.FormattingApplied = true;
            }

            var rv = dgvFiles.Rows[e.RowIndex].DataBoundItem as DataRowView;
            if (rv == null)
            {
                return;
            }

            if (rv["Ignore"] is bool && (bool)rv["Ignore"])
            {
                e.CellStyle.BackColor = Color.LightGray;
                e.CellStyle.ForeColor = Color.Gray;
                return;
            }

            if (rv["Uploaded"] is bool && (bool)rv["Uploaded"])
            {
                e.CellStyle.BackColor = Color.FromArgb(198, 239, 206);
                e.CellStyle.ForeColor = Color.FromArgb(0, 97, 0);
                return;
            }

            if (Convert.ToString(rv["Interface"]) == "No match") // No interface recognises this file
            {
                e.CellStyle.BackColor = Color.FromArgb(255, 235, 156);
                e.CellStyle.ForeColor = Color.FromArgb(156, 101, 0);
            }
        }

        /// <summary>
        /// Uses 1024-based units with one decimal in the current culture; 1,572,864 bytes gives
        /// "1.5 MB", 1023 gives "1023 B".
        /// </summary>
        private static string FormatSize(long bytes)
        {
            if (bytes >= 1024L * 1024 * 1024)
            {
                return (bytes / (1024.0 * 1024 * 1024)).ToString("0.0") + " GB";
            }

            if (bytes >= 1024L * 1024)
            {
                return (bytes / (1024.0 * 1024)).ToString("0.0") + " MB";
            }

            if (bytes >= 1024L)
            {
                return (bytes / 1024.0).ToString("0.0") + " KB";
            }

            return bytes.ToString() + " B";
        }
        #endregion

        #region Right click menu

        private void dgvFiles_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Cleared on every mouse-down so a list from an earlier right-click is never reused.
            _rightClickPreserveRows = null;

            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            if (dgvFiles.Rows[e.RowIndex].Selected)
            {
                // Positions in the grid at mouse-down time, replayed by the click handler.
                _rightClickPreserveRows = dgvFiles.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).ToList();
            }
        }

        private void dgvFiles_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            // Right-clicking a row already selected keeps the full selection; right-clicking any
            // other row selects only that row.
            if (_rightClickPreserveRows != null)
            {
                dgvFiles.ClearSelection();
                foreach (var row in _rightClickPreserveRows)
                {
                    dgvFiles.Rows[row].Selected = true;
                }
            }
            else
            {
                dgvFiles.ClearSelection();
                dgvFiles.Rows[e.RowIndex].Selected = true;
            }

            // Text depends on the selection just set, so it is recomputed before the menu opens.
            UpdateIgnoreMenuText();
            cmsRow.Show(Cursor.Position);
        }

        /// <summary>
        /// With three included and two ignored rows selected the item reads "&amp;Ignore (3) /
        /// Include (2)"; the click handler flips each row, so both groups swap.
        /// </summary>
        private void UpdateIgnoreMenuText()
        {
            // Count all rows then update menu text
            var count = 0;
            var ignored = 0;

            foreach (DataGridViewRow row in dgvFiles.SelectedRows)
            {
                var rv = row.DataBoundItem as DataRowView;
                if (rv == null)
                {
                    continue;
                }

                if (rv["Ignore"] is bool && (bool)rv["Ignore"])
                {
                    ignored++;
                }
                else
                {
                    count++;
                }
            }

            if (count > 0 && ignored > 0)
            {
                ignoreToolStripMenuItem.Text = string.Format("&Ignore ({0}) / Include ({1})", count, ignored);
            }
            else if (ignored > 0)
            {
                ignoreToolStripMenuItem.Text = ignored == 1 ? "&Include File" : string.Format("&Include Files ({0})", ignored);
            }
            else
            {
                ignoreToolStripMenuItem.Text = count == 1 ? "&Ignore File" : string.Format("&Ignore Files ({0})", count);
            }
        }

        private void ignoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Collected into a list first because the view is sorted on Ignore, so changing it
            // reorders rows while SelectedRows would still be enumerated.
            var rows = dgvFiles.SelectedRows.Cast<DataGridViewRow>()
                .Select(r => r.DataBoundItem as DataRowView)
                .Where(rv => rv != null)
                .ToList();

            // Each selected row's Ignore flag is toggled on its own
            foreach (var rv in rows)
            {
                rv["Ignore"] = !(rv["Ignore"] is bool && (bool)rv["Ignore"]);
            }

            // The toggled rows have moved in the sort, so the selection is cleared and the grid
            // repainted for the new colours.
            dgvFiles.ClearSelection();
            dgvFiles.Invalidate();
        }

        private void viewFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dgvFiles.SelectedRows.Count == 0)
            {
                return;
            }

            // Only the first selected row is opened.
            var rv = dgvFiles.SelectedRows[0].DataBoundItem as DataRowView;
            if (rv == null)
            {
                return;
            }

            var path = Convert.ToString(rv["FullPath"]);

            if (!File.Exists(path))
            {
                MessageBox.Show(this, "The file no longer exists:\r\n\r\n" + path, "View File",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var ext = (Path.GetExtension(path) ?? "").ToLowerInvariant();
            // Text-like extensions go straight to Notepad; anything else goes to its shell
            // association.
            var textFile = ext == ".csv" || ext == ".log" || ext == ".txt";

            try
            {
                if (textFile)
                {
                    Process.Start("notepad.exe", "\"" + path + "\"");
                }
                else
                {
                    Process.Start(new ProcessStartInfo { FileName = path, UseShellExecute = true });
                }
            }
            catch
            {
                // No associated application: fall back to Notepad
                try
                {
                    Process.Start("notepad.exe", "\"" + path + "\"");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Could not open the file: " + ex.Message, "View File",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void openFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dgvFiles.SelectedRows.Count == 0)
            {
                return;
            }

            var rv = dgvFiles.SelectedRows[0].DataBoundItem as DataRowView;
            if (rv == null)
            {
                return;
            }

            var folder = Convert.ToString(rv["Folder"]);
            // A folder that no longer exists is passed over without a message.
            if (!Directory.Exists(folder))
            {
                return;
            }

            Process.Start(new ProcessStartInfo { FileName = folder, UseShellExecute = true });
        }
        #endregion

        #region Upload and cancel

        private async void btnUpload_Click(object sender, EventArgs e)
        {
            await UploadAsync();
        }

        private async Task UploadAsync()
        {
            if (_files == null)
            {
                return;
            }

            if (dgvFiles.SelectedRows.Count == 0)
            {
                MessageBox.Show(this, "No files are selected.\r\n\r\nSelect the file(s) to upload first:\r\n" +
                    "  •  Click a row to select it\r\n  •  Ctrl + Click to add or remove individual rows\r\n" +
                    "  •  Shift + Click to select a range\r\n  •  Ctrl + A to select all rows",
                    "Upload", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Rows hidden by the current filter cannot be selected, so only visible, selected,
            // non-ignored rows are copied; the row view is kept to mark it Uploaded later.
            var paths = dgvFiles.SelectedRows.Cast<DataGridViewRow>()
                .Select(r => r.DataBoundItem as DataRowView)
                .Where(rv => rv != null && !(bool)rv["Ignore"])
                .Select(rv => new { View = rv, Path = Convert.ToString(rv["FullPath"]) })
                .ToList();

            if (paths.Count == 0)
            {
                MessageBox.Show(this, "All the selected file(s) are flagged as Ignore, so there is nothing to upload.\r\n\r\n" +
                    "Right-click a row and choose Include to un-ignore it.", "Upload", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string destination;
            try
            {
                var cfg = RelayRunner.LoadConfig();
                // Read fresh on each upload; a load failure stops before anything is copied.
                destination = cfg?.Incoming?.FolderPath;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Could not load the upload folder configuration: " + ex.Message,
                    "Upload", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (string.IsNullOrWhiteSpace(destination))
            {
                MessageBox.Show(this, "The upload (Incoming) folder is not configured.", "Upload",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Any answer other than Yes aborts before the busy state is set.
            if (MessageBox.Show(this, string.Format(
                    "Copy {0} file(s) to the upload folder and process them?\r\n\r\n{1}\r\n\r\n" +
                    "The files stay on the flash disk; the copies are imported from the upload folder as soon as the copy completes.",
                    paths.Count, destination), "Upload",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Set only after every check has passed, so the early returns above never need to undo
            // it.
            _cts = new CancellationTokenSource();
            SetBusy(true);

            var copied = 0;
            var failed = 0;

            try
            {
                var token = _cts.Token;

                try
                {
                    // Does nothing if the folder exists; on failure the return still runs the
                    // finally block below and skips the summary.
                    Directory.CreateDirectory(destination);
                }
                catch (Exception ex)
                {
                    lblLoading.Text = "-  Upload folder unavailable";
                    MessageBox.Show(this, "Could not open the upload folder:\r\n\r\n" + destination + "\r\n\r\n" + ex.Message,
                        "Upload", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                foreach (var file in paths)
                {
                    // Cancellation is checked between files; the token given to Task.Run stops
                    // only a copy not yet started, and a running File.Copy finishes.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // Position counts attempts so far, for example "-  Copying 3/5: data.csv"
                    // after two copies.
                    lblLoading.Text = string.Format("-  Copying {0}/{1}: {2}",
                        copied + failed + 1, paths.Count, Path.GetFileName(file.Path));

                    var source = file.Path;
                    try
                    {
                        // Copies never overwrite: a duplicate name gets a numbered suffix
                        await Task.Run(() => File.Copy(source, UniqueDestination(destination, Path.GetFileName(source))), token);
                        // Set only after the copy succeeds; CellFormatting then paints the row
                        // green.
                        file.View["Uploaded"] = true;
                        copied++;
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                    catch
                    {
                        // Any other failure is counted and the loop moves on to the next file.
                        failed++;
                    }
                }
            }
            finally
            {
                _cts.Dispose();
                _cts = null;
                SetBusy(false);
                dgvFiles.Invalidate();
            }

            // For five files with one failure this reads "-  Uploaded 4 of 5 file(s), 1 failed";
            // after a cancel, copied plus failed can be less than the total.
            lblLoading.Text = string.Format("-  Uploaded {0} of {1} file(s){2}",
                copied, paths.Count, failed > 0 ? ", " + failed + " failed" : "");

            if (failed > 0)
            {
                MessageBox.Show(this, string.Format(
                    "Copied {0} of {1} file(s) to:\r\n\r\n{2}\r\n\r\n{3} file(s) could not be copied.",
                    copied, paths.Count, destination, failed), "Upload", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            if (copied > 0)
            {
                // The processor is opened only when at least one file was copied.
                LaunchProcessor();
            }
        }

        /// <summary>
        /// Shows a full-size overlay with a title and a back link above a new FileUpload control;
        /// any failure while building it is reported with a manual route to the same import.
        /// </summary>
        private void LaunchProcessor()
        {
            try
            {
                if (_panProcessor == null)
                {
                    _panProcessor = new Panel { Dock = DockStyle.Fill };

                    var panLabel = new Panel { Dock = DockStyle.Top, Height = 28 };

                    var lblTitle = new Label
                    {
                        AutoSize = true,
                        Dock = DockStyle.Left,
                        ForeColor = Color.FromArgb(64, 64, 64),
                        Padding = new Padding(10, 5, 0, 5),
                        Text = "Process Upload Folder"
                    };

                    var lblBack = new Label
                    {
                        AutoSize = true,
                        Cursor = Cursors.Hand,
                        Dock = DockStyle.Left,
                        ForeColor = Color.FromArgb(0, 136, 204),
                        Padding = new Padding(10, 5, 0, 5),
                        Text = "<  Back to USB Files"
                    };
                    // Back only hides the overlay; the processor stays until the next launch
                    // replaces it.
                    lblBack.Click += (s, e) => _panProcessor.Visible = false;

                    panLabel.Controls.Add(lblTitle);
                    panLabel.Controls.Add(lblBack);
                    _panProcessor.Controls.Add(panLabel);

                    // Added to this control and later brought to the front so it covers the grid.
                    Controls.Add(_panProcessor);
                }

                // The processor is created with the "process-folder" parameter; the previous value is restored afterwards
                var param = Session.ControlParameter;
                // Swapped for the duration of creation only; the finally block puts the earlier
                // value back even if creation throws.
                Session.ControlParameter = "process-folder";
                try
                {
                    if (_processor != null)
                    {
                        // The previous processor is removed and disposed before a new one takes
                        // its place.
                        _panProcessor.Controls.Remove(_processor);
                        _processor.Dispose();
                    }

                    _processor = new FileUpload { Dock = DockStyle.Fill };
                    _panProcessor.Controls.Add(_processor);

                    _processor.BringToFront();
                    _panProcessor.Visible = true;
                    _panProcessor.BringToFront();

                    // Create the control now, while the parameter is still set
                    _processor.CreateControl();
                }
                finally
                {
                    Session.ControlParameter = param;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The files were copied but the import could not be started: " + ex.Message +
                    "\r\n\r\nUse Machine Interfaces > Upload File > Process Folder to import them.",
                    "Upload", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the plain name when free, else the first free "name (n).ext" counting from 1; if
        /// "data.csv" and "data (1).csv" exist the result is "data (2).csv".
        /// </summary>
        private static string UniqueDestination(string folder, string fileName)
        {
            var destination = Path.Combine(folder, fileName);
            if (!File.Exists(destination))
            {
                return destination;
            }

            var name = Path.GetFileNameWithoutExtension(fileName);
            var extension = Path.GetExtension(fileName);
            var n = 1;

            do
            {
                destination = Path.Combine(folder, string.Format("{0} ({1}){2}", name, n++, extension));
            }
            while (File.Exists(destination));

            return destination;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is running, or a cancel is already pending.
            if (_cts == null || _cts.IsCancellationRequested)
            {
                return;
            }

            // Disabled at once so repeated clicks do nothing; SetBusy(false) leaves it disabled
            // when the operation ends.
            btnCancel.Enabled = false;
            _cts.Cancel();
        }
        #endregion

        /// <summary>
        /// The single place that locks and unlocks controls; Cancel is enabled exactly while an
        /// operation runs, and the grid and search box stay usable.
        /// </summary>
        private void SetBusy(bool busy)
        {
            _busy = busy;
            btnUpload.Enabled = !busy;
            ibRefresh.Enabled = !busy;
            ibFilter.Enabled = !busy;
            btnCancel.Enabled = busy;
        }

        #region Designer

        /// <summary>
        /// Owns both context menus and the timer, which Dispose releases through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip cmsRow;
        private ToolStripMenuItem ignoreToolStripMenuItem;
        private ToolStripSeparator tsRowSeparator;
        private ToolStripMenuItem viewFileToolStripMenuItem;
        private ToolStripMenuItem openFolderToolStripMenuItem;
        private ContextMenuStrip cmsFilter;
        private Panel panSearch;
        private MyTextBox tbSearch;
        private Panel panBottom;
        private Button btnUpload;
        private Button btnCancel;
        private DataGridView dgvFiles;
        private DataGridViewCheckBoxColumn colIgnore;
        private DataGridViewTextBoxColumn colFileName;
        private DataGridViewTextBoxColumn colExtension;
        private DataGridViewTextBoxColumn colSize;
        private DataGridViewTextBoxColumn colFolder;
        private DataGridViewTextBoxColumn colDrive;
        private DataGridViewTextBoxColumn colModified;
        private DataGridViewTextBoxColumn colInterface;
        private DataGridViewTextBoxColumn colFullPath;
        private Panel panTop;
        private Label lblLoading;
        private Label lblHeading;
        private IconButton ibRefresh;
        private IconButton ibFilter;
        private System.Windows.Forms.Timer tmrGui;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tmrGui starts enabled, so its first tick after construction runs the initial scan;
        /// colSize binds Bytes, which CellFormatting turns into readable sizes, and colFullPath is
        /// bound but hidden, with the view and open actions reading FullPath and Folder from the
        /// bound row.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var headerStyle = new DataGridViewCellStyle();
            var cellStyle = new DataGridViewCellStyle();
            this.cmsRow = new ContextMenuStrip(this.components);
            this.ignoreToolStripMenuItem = new ToolStripMenuItem();
            this.tsRowSeparator = new ToolStripSeparator();
            this.viewFileToolStripMenuItem = new ToolStripMenuItem();
            this.openFolderToolStripMenuItem = new ToolStripMenuItem();
            this.cmsFilter = new ContextMenuStrip(this.components);
            this.panSearch = new Panel();
            this.tbSearch = new MyTextBox();
            this.panBottom = new Panel();
            this.btnCancel = new Button();
            this.btnUpload = new Button();
            this.dgvFiles = new DataGridView();
            this.colIgnore = new DataGridViewCheckBoxColumn();
            this.colFileName = new DataGridViewTextBoxColumn();
            this.colExtension = new DataGridViewTextBoxColumn();
            this.colSize = new DataGridViewTextBoxColumn();
            this.colFolder = new DataGridViewTextBoxColumn();
            this.colDrive = new DataGridViewTextBoxColumn();
            this.colModified = new DataGridViewTextBoxColumn();
            this.colInterface = new DataGridViewTextBoxColumn();
            this.colFullPath = new DataGridViewTextBoxColumn();
            this.panTop = new Panel();
            this.lblLoading = new Label();
            this.lblHeading = new Label();
            this.ibRefresh = new IconButton();
            this.ibFilter = new IconButton();
            this.tmrGui = new System.Windows.Forms.Timer(this.components);
            this.cmsRow.SuspendLayout();
            this.panSearch.SuspendLayout();
            this.panBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dgvFiles).BeginInit();
            this.panTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.ibRefresh).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.ibFilter).BeginInit();
            this.SuspendLayout();
            //
            // cmsRow
            //
            this.cmsRow.ImageScalingSize = new Size(20, 20);
            this.cmsRow.Items.AddRange(new ToolStripItem[]
            {
                this.ignoreToolStripMenuItem,
                this.tsRowSeparator,
                this.viewFileToolStripMenuItem,
                this.openFolderToolStripMenuItem
            });
            this.cmsRow.Name = "cmsRow";
            this.cmsRow.Size = new Size(230, 76);
            //
            // ignoreToolStripMenuItem
            //
            this.ignoreToolStripMenuItem.Name = "ignoreToolStripMenuItem";
            this.ignoreToolStripMenuItem.Size = new Size(229, 22);
            this.ignoreToolStripMenuItem.Text = "&Ignore / Include File(s)";
            this.ignoreToolStripMenuItem.Click += new EventHandler(this.ignoreToolStripMenuItem_Click);
            //
            // tsRowSeparator
            //
            this.tsRowSeparator.Name = "tsRowSeparator";
            this.tsRowSeparator.Size = new Size(226, 6);
            //
            // viewFileToolStripMenuItem
            //
            this.viewFileToolStripMenuItem.Name = "viewFileToolStripMenuItem";
            this.viewFileToolStripMenuItem.Size = new Size(229, 22);
            this.viewFileToolStripMenuItem.Text = "&View File";
            this.viewFileToolStripMenuItem.Click += new EventHandler(this.viewFileToolStripMenuItem_Click);
            //
            // openFolderToolStripMenuItem
            //
            this.openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
            this.openFolderToolStripMenuItem.Size = new Size(229, 22);
            this.openFolderToolStripMenuItem.Text = "&Open Containing Folder";
            this.openFolderToolStripMenuItem.Click += new EventHandler(this.openFolderToolStripMenuItem_Click);
            //
            // cmsFilter
            //
            this.cmsFilter.Name = "cmsFilter";
            this.cmsFilter.Size = new Size(61, 4);
            //
            // panSearch
            //
            this.panSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panSearch.BackColor = Color.White;
            this.panSearch.BorderStyle = BorderStyle.Fixed3D;
            this.panSearch.Controls.Add(this.tbSearch);
            this.panSearch.Location = new Point(12, 32);
            this.panSearch.Name = "panSearch";
            this.panSearch.Size = new Size(1178, 30);
            this.panSearch.TabIndex = 59;
            //
            // tbSearch
            //
            this.tbSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbSearch.BorderStyle = BorderStyle.None;
            this.tbSearch.DelayedTextChangedTimeout = 900;
            this.tbSearch.ForeColor = Color.FromArgb(64, 64, 64);
            this.tbSearch.Location = new Point(5, 6);
            this.tbSearch.Margin = new Padding(5);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new Size(1029, 15);
            this.tbSearch.TabIndex = 1;
            this.tbSearch.DelayedTextChanged += new EventHandler(this.tbSearch_DelayedTextChanged);
            //
            // panBottom
            //
            this.panBottom.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panBottom.Controls.Add(this.btnCancel);
            this.panBottom.Controls.Add(this.btnUpload);
            this.panBottom.Location = new Point(12, 533);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new Size(1178, 44);
            this.panBottom.TabIndex = 63;
            //
            // btnCancel
            //
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new Point(1080, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(98, 30);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            //
            // btnUpload
            //
            this.btnUpload.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnUpload.Location = new Point(976, 7);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new Size(98, 30);
            this.btnUpload.TabIndex = 4;
            this.btnUpload.Text = "Upload";
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Click += new EventHandler(this.btnUpload_Click);
            //
            // dgvFiles
            //
            this.dgvFiles.AllowUserToAddRows = false;
            this.dgvFiles.AllowUserToDeleteRows = false;
            this.dgvFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvFiles.AutoGenerateColumns = false;
            this.dgvFiles.BackgroundColor = Color.White;
            this.dgvFiles.BorderStyle = BorderStyle.None;
            this.dgvFiles.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            headerStyle.ForeColor = Color.FromArgb(64, 64, 64);
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvFiles.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvFiles.ColumnHeadersHeight = 30;
            this.dgvFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvFiles.Columns.AddRange(new DataGridViewColumn[]
            {
                this.colIgnore,
                this.colFileName,
                this.colExtension,
                this.colSize,
                this.colFolder,
                this.colDrive,
                this.colModified,
                this.colInterface,
                this.colFullPath
            });
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellStyle.ForeColor = Color.FromArgb(64, 64, 64);
            cellStyle.SelectionBackColor = SystemColors.Highlight;
            cellStyle.SelectionForeColor = SystemColors.HighlightText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.dgvFiles.DefaultCellStyle = cellStyle;
            this.dgvFiles.Location = new Point(12, 66);
            this.dgvFiles.Name = "dgvFiles";
            this.dgvFiles.ReadOnly = true;
            this.dgvFiles.RowHeadersWidth = 51;
            this.dgvFiles.RowTemplate.Height = 30;
            this.dgvFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvFiles.Size = new Size(1178, 461);
            this.dgvFiles.TabIndex = 57;
            this.dgvFiles.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvFiles_CellFormatting);
            this.dgvFiles.CellMouseClick += new DataGridViewCellMouseEventHandler(this.dgvFiles_CellMouseClick);
            this.dgvFiles.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dgvFiles_CellMouseDown);
            this.dgvFiles.SelectionChanged += new EventHandler(this.dgvFiles_SelectionChanged);
            //
            // colIgnore
            //
            this.colIgnore.DataPropertyName = "Ignore";
            this.colIgnore.HeaderText = "Ignore";
            this.colIgnore.MinimumWidth = 6;
            this.colIgnore.Name = "colIgnore";
            this.colIgnore.ReadOnly = true;
            this.colIgnore.Width = 60;
            //
            // colFileName
            //
            this.colFileName.DataPropertyName = "FileName";
            this.colFileName.HeaderText = "File Name";
            this.colFileName.MinimumWidth = 6;
            this.colFileName.Name = "colFileName";
            this.colFileName.ReadOnly = true;
            this.colFileName.Width = 300;
            //
            // colExtension
            //
            this.colExtension.DataPropertyName = "Extension";
            this.colExtension.HeaderText = "Extension";
            this.colExtension.MinimumWidth = 6;
            this.colExtension.Name = "colExtension";
            this.colExtension.ReadOnly = true;
            this.colExtension.Width = 90;
            //
            // colSize
            //
            this.colSize.DataPropertyName = "Bytes";
            this.colSize.HeaderText = "Size";
            this.colSize.MinimumWidth = 6;
            this.colSize.Name = "colSize";
            this.colSize.ReadOnly = true;
            this.colSize.Width = 90;
            //
            // colFolder
            //
            this.colFolder.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colFolder.DataPropertyName = "Folder";
            this.colFolder.HeaderText = "Folder";
            this.colFolder.MinimumWidth = 6;
            this.colFolder.Name = "colFolder";
            this.colFolder.ReadOnly = true;
            //
            // colDrive
            //
            this.colDrive.DataPropertyName = "Drive";
            this.colDrive.HeaderText = "Drive";
            this.colDrive.MinimumWidth = 6;
            this.colDrive.Name = "colDrive";
            this.colDrive.ReadOnly = true;
            this.colDrive.Width = 70;
            //
            // colModified
            //
            this.colModified.DataPropertyName = "Modified";
            this.colModified.HeaderText = "Modified";
            this.colModified.MinimumWidth = 6;
            this.colModified.Name = "colModified";
            this.colModified.ReadOnly = true;
            this.colModified.Width = 140;
            //
            // colInterface
            //
            this.colInterface.DataPropertyName = "Interface";
            this.colInterface.HeaderText = "Interface";
            this.colInterface.MinimumWidth = 6;
            this.colInterface.Name = "colInterface";
            this.colInterface.ReadOnly = true;
            this.colInterface.Width = 200;
            //
            // colFullPath
            //
            this.colFullPath.DataPropertyName = "FullPath";
            this.colFullPath.HeaderText = "Full Path";
            this.colFullPath.MinimumWidth = 6;
            this.colFullPath.Name = "colFullPath";
            this.colFullPath.ReadOnly = true;
            this.colFullPath.Visible = false;
            this.colFullPath.Width = 300;
            //
            // panTop
            //
            this.panTop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panTop.Controls.Add(this.lblLoading);
            this.panTop.Controls.Add(this.lblHeading);
            this.panTop.Controls.Add(this.ibRefresh);
            this.panTop.Controls.Add(this.ibFilter);
            this.panTop.Location = new Point(12, 3);
            this.panTop.Name = "panTop";
            this.panTop.Size = new Size(1190, 25);
            this.panTop.TabIndex = 62;
            //
            // lblLoading
            //
            this.lblLoading.AutoSize = true;
            this.lblLoading.Dock = DockStyle.Left;
            this.lblLoading.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblLoading.Location = new Point(198, 0);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Padding = new Padding(5);
            this.lblLoading.Size = new Size(26, 26);
            this.lblLoading.TabIndex = 63;
            this.lblLoading.Text = "...";
            //
            // lblHeading
            //
            this.lblHeading.AutoSize = true;
            this.lblHeading.Dock = DockStyle.Left;
            this.lblHeading.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblHeading.Location = new Point(36, 0);
            this.lblHeading.Margin = new Padding(3);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Padding = new Padding(10, 5, 0, 5);
            this.lblHeading.Size = new Size(162, 26);
            this.lblHeading.TabIndex = 60;
            this.lblHeading.Text = "Upload USB Flash Disk";
            //
            // ibRefresh
            //
            this.ibRefresh.ActiveColor = Color.Black;
            this.ibRefresh.BackColor = Color.Transparent;
            this.ibRefresh.Cursor = Cursors.Hand;
            this.ibRefresh.Dock = DockStyle.Left;
            this.ibRefresh.HighlightColor = Color.FromArgb(0, 136, 204);
            this.ibRefresh.IconType = IconType.Sync;
            this.ibRefresh.IconWeight = IconWeight.Solid;
            this.ibRefresh.InActiveColor = Color.FromArgb(0, 136, 204);
            this.ibRefresh.Location = new Point(18, 0);
            this.ibRefresh.Margin = new Padding(3, 2, 3, 2);
            this.ibRefresh.Name = "ibRefresh";
            this.ibRefresh.Size = new Size(18, 25);
            this.ibRefresh.TabIndex = 38;
            this.ibRefresh.TabStop = false;
            this.ibRefresh.ToolTipText = null;
            this.ibRefresh.Click += new EventHandler(this.ibRefresh_Click);
            //
            // ibFilter
            //
            this.ibFilter.ActiveColor = Color.Black;
            this.ibFilter.BackColor = Color.Transparent;
            this.ibFilter.ContextMenuStrip = this.cmsFilter;
            this.ibFilter.Cursor = Cursors.Hand;
            this.ibFilter.Dock = DockStyle.Left;
            this.ibFilter.HighlightColor = Color.FromArgb(0, 136, 204);
            this.ibFilter.IconType = IconType.Filter;
            this.ibFilter.IconWeight = IconWeight.Solid;
            this.ibFilter.InActiveColor = Color.FromArgb(0, 136, 204);
            this.ibFilter.Location = new Point(0, 0);
            this.ibFilter.Margin = new Padding(3, 2, 3, 2);
            this.ibFilter.Name = "ibFilter";
            this.ibFilter.Size = new Size(18, 25);
            this.ibFilter.TabIndex = 65;
            this.ibFilter.TabStop = false;
            this.ibFilter.ToolTipText = null;
            this.ibFilter.Click += new EventHandler(this.ibFilter_Click);
            //
            // tmrGui
            //
            this.tmrGui.Enabled = true;
            this.tmrGui.Tick += new EventHandler(this.tmrGui_Tick);
            //
            // RemovableDriveUpload
            //
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panTop);
            this.Controls.Add(this.panSearch);
            this.Controls.Add(this.panBottom);
            this.Controls.Add(this.dgvFiles);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Margin = new Padding(4);
            this.Name = "RemovableDriveUpload";
            this.Size = new Size(1202, 580);
            this.cmsRow.ResumeLayout(false);
            this.panSearch.ResumeLayout(false);
            this.panSearch.PerformLayout();
            this.panBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.dgvFiles).EndInit();
            this.panTop.ResumeLayout(false);
            this.panTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.ibRefresh).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.ibFilter).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}

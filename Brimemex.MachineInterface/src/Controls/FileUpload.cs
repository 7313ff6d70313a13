/*
 * Imports machine result files, either ones the user picks or the whole Incoming folder, using the
 * import mode chosen in the combo box and remembered in Session. Both routes go through
 * RunUploadAsync. It points Console output at the log textbox, runs the work on a thread-pool task
 * with a cancellation token, and restores the console afterwards. Unmatched items returned by the
 * pipeline appear in a UploadRecon grid that is created once and swapped in place of the log.
 * Finalise moves the held files to Done and discards the remaining items. _cts is non-null only
 * while an upload runs, and that gates the Cancel and Finalise buttons.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Logging;
using Brimemex.MachineInterface.Models;
using Brimemex.MachineInterface.Processing;

namespace Brimemex.MachineInterface.Controls
{
    public partial class FileUpload : UserControl
    {
        /// <summary>
        /// Reconciliation grid, created the first time unmatched items come back and reused after
        /// that; null until then.
        /// </summary>
        private UploadRecon _recon;
        /// <summary>
        /// Created at the start of RunUploadAsync and nulled in its finally block, so a non-null
        /// value means an upload is in progress.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Restarted when ReportProgress sees done == 0; its elapsed time drives the remaining-time
        /// estimate.
        /// </summary>
        private Stopwatch _importWatch;
        /// <summary>
        /// Count of trailing dots on the scan overlay, cycling through 0 to 3.
        /// </summary>
        private int _scanDots;
        /// <summary>
        /// Time of the last progress repaint, used to limit repaints to one every 250 ms.
        /// </summary>
        private DateTime _lastProgressPaint = DateTime.MinValue;
        private string _scanBaseText = "";

        public FileUpload()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Restores the saved import mode, or Override if none is saved. Setting SelectedIndex
        /// raises cboMode_SelectedIndexChanged, which writes the mode back to Session.
        /// </summary>
        private void FileUpload_Load(object sender, EventArgs e)
        {
            if (Session.InterfaceUploadMode.HasValue)
            {
                cboMode.SelectedIndex = ImportModes.ToIndex((ImportMode)Session.InterfaceUploadMode.Value);
            }
            else
            {
                cboMode.SelectedIndex = ImportModes.ToIndex(ImportMode.Override);
            }

            // Any failure while loading config or creating folders is ignored so the control still
            // loads.
            try { RelayRunner.EnsureFolders(RelayRunner.LoadConfig()); } catch { }

            ApplyLaunchActions();
        }

        /// <summary>
        /// Reads the launch parameter: Trim then TrimStart strip leading '-' and '/' characters, so
        /// "--upload-file" and "/upload-file" both match. BeginInvoke queues the action to run
        /// after Load returns. An empty or unknown parameter does nothing.
        /// </summary>
        private void ApplyLaunchActions()
        {
            var action = (Session.ControlParameter ?? string.Empty).Trim().TrimStart('-', '/');
            if (string.Equals(action, "upload-file", StringComparison.OrdinalIgnoreCase))
            {
                this.BeginInvoke(new Action(async () => { await OpenFileAsync(); }));
            }
            else if (string.Equals(action, "process-folder", StringComparison.OrdinalIgnoreCase))
            {
                this.BeginInvoke(new Action(async () => { await ScanThenPromptAsync(); }));
            }
            else if (string.Equals(action, "view-folder", StringComparison.OrdinalIgnoreCase))
            {
                this.BeginInvoke(new Action(() => OpenIncomingFolder()));
            }
        }

        private void btnViewFolder_Click(object sender, EventArgs e)
        {
            OpenIncomingFolder();
        }

        /// <summary>
        /// Creates the configured Incoming folder if needed, then opens it through the shell; a
        /// missing setting or any exception is reported in a message box.
        /// </summary>
        private void OpenIncomingFolder()
        {
            string folder = null;
            try
            {
                folder = UploadConfig()?.Incoming?.FolderPath;
                if (string.IsNullOrWhiteSpace(folder))
                {
                    MessageBox.Show(this, "The Incoming folder is not configured.", "View Folder",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                Directory.CreateDirectory(folder);
                Process.Start(new ProcessStartInfo { FileName = folder, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Could not open the Incoming folder: " + ex.Message, "View Folder",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async void btnProcessFolder_Click(object sender, EventArgs e)
        {
            await ProcessFolderAsync();
        }

        /// <summary>
        /// Counts the waiting files off the UI thread while the animated overlay shows, then asks
        /// for confirmation before processing. A count of zero stops with a notice.
        /// </summary>
        private async Task ScanThenPromptAsync()
        {
            ShowScanOverlay("Scanning the Incoming folder");

            int count;
            try
            {
                // Task.Run keeps the UI thread free, so tmrGui can keep animating the overlay
                // during the scan.
                count = await Task.Run(() => UploadPipeline.ScanIncomingCount());
            }
            catch (Exception ex)
            {
                HideScanOverlay();
                MessageBox.Show(this, "Could not scan the Incoming folder: " + ex.Message, "Process Folder",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                HideScanOverlay();
            }

            // Reached only when the scan succeeded, because the catch block returns.
            if (count <= 0)
            {
                MessageBox.Show(this, "No files are waiting in the Incoming folder.", "Process Folder",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show(this, string.Format("{0:N0} file(s) found in the Incoming folder.\r\n\r\nProceed with processing?", count),
                "Process Folder", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

            await ProcessFolderAsync();
        }

        /// <summary>
        /// The label fills panContainer, and BringToFront lifts it above tbLog and any recon grid.
        /// </summary>
        private void ShowScanOverlay(string message)
        {
            _scanBaseText = message;
            _scanDots = 0;
            lblScanOverlay.Text = message;
            lblScanOverlay.Visible = true;
            lblScanOverlay.BringToFront();
            tmrGui.Start();
        }

        private void HideScanOverlay()
        {
            tmrGui.Stop();
            lblScanOverlay.Visible = false;
        }

        /// <summary>
        /// Every 400 ms the dot count steps 1, 2, 3, 0. For example, "Scanning the Incoming folder"
        /// gains one more dot per tick and then resets.
        /// </summary>
        private void tmrGui_Tick(object sender, EventArgs e)
        {
            if (!lblScanOverlay.Visible)
            {
                return;
            }
            _scanDots = (_scanDots + 1) % 4;
            lblScanOverlay.Text = _scanBaseText + new string('.', _scanDots);
        }

        /// <summary>
        /// The mode is checked before the index is read. The pipeline calls ReportProgress from the
        /// worker thread.
        /// </summary>
        private async Task ProcessFolderAsync()
        {
            if (!EnsureModeSelected())
            {
                return;
            }

            ImportMode mode = ImportModes.FromIndex(cboMode.SelectedIndex);

            await RunUploadAsync(token => UploadPipeline.RunAsync(mode, token, ReportProgress),
                "Processing Incoming folder", mode);
        }

        /// <summary>
        /// Runs on the worker thread. Updates arriving within 250 ms of the last repaint are
        /// dropped, except the first (done 0) and the last (done == total), which always paint.
        /// Elapsed time is captured here and the UI work is posted with BeginInvoke.
        /// </summary>
        private void ReportProgress(int done, int total)
        {
            DateTime now = DateTime.UtcNow;
            if (done != 0 && done != total && (now - _lastProgressPaint).TotalMilliseconds < 250)
            {
                return;
            }
            _lastProgressPaint = now;

            if (done == 0)
            {
                // done == 0 marks the start of a run. If no zero call ever arrives, _importWatch
                // stays null and elapsed is zero.
                _importWatch = Stopwatch.StartNew();
            }
            TimeSpan elapsed = _importWatch != null ? _importWatch.Elapsed : TimeSpan.Zero;

            try
            {
                // BeginInvoke throws InvalidOperationException when the control has no window
                // handle; that update is then silently lost.
                this.BeginInvoke(new Action(() =>
                {
                    if (total <= 0)
                    {
                        panProgress.Visible = false;
                        return;
                    }

                    panProgress.Visible = true;
                    pbProgress.Maximum = total;
                    pbProgress.Value = Math.Min(done, total);

                    // Example: done 30 of 120 gives 25%. Remaining time is elapsed / done × (total
                    // − done), so 60 s for 30 items is 2 s each × 90 = 180 s, shown as "3m 0s".
                    int percent = (int)Math.Round(done * 100.0 / total);
                    string text = string.Format("{0:N0} of {1:N0} ({2}%)", done, total, percent);

                    if (done > 0 && done < total)
                    {
                        TimeSpan left = TimeSpan.FromTicks((long)(elapsed.Ticks / (double)done * (total - done)));
                        text += " - " + FormatTimeLeft(left) + " left";
                    }
                    else if (done >= total)
                    {
                        text += " - completed in " + FormatTimeLeft(elapsed);
                    }

                    lblProgress.Text = text;
                }));
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Examples: 3725 s gives "1h 2m", 95 s gives "1m 35s", and anything under a second shows
        /// as "1s" because of Math.Max.
        /// </summary>
        private static string FormatTimeLeft(TimeSpan span)
        {
            if (span.TotalHours >= 1)
            {
                return string.Format("{0}h {1}m", (int)span.TotalHours, span.Minutes);
            }
            if (span.TotalMinutes >= 1)
            {
                return string.Format("{0}m {1}s", (int)span.TotalMinutes, span.Seconds);
            }
            return string.Format("{0}s", Math.Max(1, span.Seconds));
        }

        /// <summary>
        /// Relies on ImportModes to decide whether the index is a real mode. If it is not, the
        /// method prompts the user and focuses the combo box.
        /// </summary>
        private bool EnsureModeSelected()
        {
            if (ImportModes.IsSelected(cboMode.SelectedIndex))
            {
                return true;
            }

            MessageBox.Show(this, "Please choose an import mode before processing.", "Select import mode",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            cboMode.Focus();
            return false;
        }

        private async void btnBrowse_Click(object sender, EventArgs e)
        {
            await OpenFileAsync();
        }

        /// <summary>
        /// Uses the distinct, lower-cased extensions of config rules that start with '.'. For
        /// example, ".PDF" and ".pdf" collapse into "*.pdf". It falls back to the default list when
        /// no rule qualifies or loading the config throws.
        /// </summary>
        private string BuildFileFilter()
        {
            string supported = "*.pdf;*.csv;*.log;*.xlsx";

            try
            {
                AppConfig config = UploadConfig();
                if (config != null && config.Rules != null)
                {
                    var extensions = config.Rules
                        .Select(r => (r.Extension ?? "").Trim().ToLowerInvariant())
                        .Where(e => e.StartsWith("."))
                        .Distinct()
                        .Select(e => "*" + e)
                        .ToList();

                    if (extensions.Count > 0)
                    {
                        supported = string.Join(";", extensions);
                    }
                }
            }
            catch
            {
            }

            return "Supported files (" + supported + ")|" + supported + "|All files (*.*)|*.*";
        }

        private async Task OpenFileAsync()
        {
            if (!EnsureModeSelected())
            {
                return;
            }

            string[] paths;

            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Select file(s) to upload";
                dialog.Filter = BuildFileFilter();
                dialog.Multiselect = true;

                try
                {
                    AppConfig config = UploadConfig();
                    // The dialog starts in the Incoming folder only if it exists; any config error
                    // just leaves the default start folder.
                    if (config != null && Directory.Exists(config.Incoming.FolderPath))
                    {
                        dialog.InitialDirectory = config.Incoming.FolderPath;
                    }
                }
                catch { }

                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                paths = dialog.FileNames;
            }

            if (paths == null || paths.Length == 0)
            {
                return;
            }

            ImportMode mode = ImportModes.FromIndex(cboMode.SelectedIndex);

            // The log header names the file when only one is selected, otherwise it gives the
            // count.
            string header = paths.Length == 1
                ? "Processing file: " + Path.GetFileName(paths[0])
                : "Processing " + paths.Length.ToString() + " files";

            await RunUploadAsync(token => ProcessFilesAsync(paths, mode, token), header, mode);
        }

        /// <summary>
        /// Handles the files one after another on the worker thread and gathers unmatched items
        /// from every file. Cancellation is checked between files, and the token is also passed
        /// into each file's processing.
        /// </summary>
        private static async Task<List<ReconItem>> ProcessFilesAsync(string[] paths, ImportMode mode, CancellationToken token)
        {
            var unmatched = new List<ReconItem>();
            foreach (string path in paths)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // With several files, a banner in the log marks where each file's output begins.
                if (paths.Length > 1)
                {
                    Console.WriteLine(Environment.NewLine + "--- " + Path.GetFileName(path) + " ---");
                }

                List<ReconItem> items = await UploadPipeline.ProcessFileAsync(path, mode, token);
                if (items != null && items.Count > 0)
                {
                    unmatched.AddRange(items);
                }
            }

            return unmatched;
        }

        /// <summary>
        /// The running state is set and the log reset before the first await, so the buttons are
        /// disabled straight away. Redirecting Console affects the whole process until the finally
        /// block restores it. An exception from run is logged and leaves unmatched null.
        /// </summary>
        private async Task RunUploadAsync(Func<CancellationToken, Task<List<ReconItem>>> run, string header, ImportMode mode)
        {
            _cts = new CancellationTokenSource();
            SetRunning(true);

            tbLog.Clear();
            panProgress.Visible = false;
            lblProgress.Text = "";
            pbProgress.Value = 0;
            _importWatch = null;
            ShowLog();

            var writer = new TextBoxTextWriter(tbLog);
            TextWriter originalOut = Console.Out;
            TextWriter originalError = Console.Error;
            Console.SetOut(writer);
            Console.SetError(writer);

            Console.WriteLine(header + " - import mode: " + ImportModes.Display(mode));

            List<ReconItem> unmatched = null;

            try
            {
                CancellationToken token = _cts.Token;
                // The token is copied into a local first so the worker lambda never reads _cts,
                // which the finally block disposes and nulls.
                unmatched = await Task.Run(async () => await run(token));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Unhandled error: " + ex);
            }
            finally
            {
                Console.SetOut(originalOut);
                Console.SetError(originalError);

                _cts.Dispose();
                _cts = null;
                // _cts is already null here, which UpdateFinaliseEnabled below requires before it
                // will enable Finalise.
                SetRunning(false);
            }

            if (unmatched != null && unmatched.Count > 0)
            {
                ShowRecon(unmatched);
            }

            UpdateFinaliseEnabled();
        }

        /// <summary>
        /// Loads the config again on every call; nothing is cached in this control.
        /// </summary>
        private static AppConfig UploadConfig()
        {
            return RelayRunner.LoadConfig();
        }

        /// <summary>
        /// Only signals the token; work stops wherever the pipeline checks it. Disabling the button
        /// prevents a second request.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_cts == null || _cts.IsCancellationRequested)
            {
                return;
            }

            AppendLog("Cancel requested - stopping after the current record...");
            btnCancel.Enabled = false;
            _cts.Cancel();
        }

        private void btnFinalise_Click(object sender, EventArgs e)
        {
            if (_recon == null || _recon.ItemCount == 0)
            {
                return;
            }

            if (MessageBox.Show(this,
                    "Finalise will move the held file(s) to the Done folder regardless of the " + _recon.ItemCount.ToString() + " unmatched item(s) still in the grid.\r\n\r\nThose items (possibly test/rogue results) will NOT be imported and will be discarded.\r\n\r\nContinue?",
                    "Finalise upload", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }

            // The count is read before FinaliseAll so the log can report how many grid items were
            // discarded.
            int discarded = _recon.ItemCount;
            int moved = _recon.FinaliseAll();

            AppendLog("Finalised - moved " + moved.ToString() + " file(s) to Done; discarded " + discarded.ToString() + " unmatched grid item(s).");
            ShowLog();
            UpdateFinaliseEnabled();
        }

        /// <summary>
        /// Saves a real mode to Session, or clears it for a non-mode entry, and passes the new mode
        /// to an existing grid.
        /// </summary>
        private void cboMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ImportModes.IsSelected(cboMode.SelectedIndex))
            {
                ImportMode mode = ImportModes.FromIndex(cboMode.SelectedIndex);
                Session.InterfaceUploadMode = (int)mode;

                if (_recon != null)
                {
                    _recon.Mode = mode;
                }
            }
            else
            {
                Session.InterfaceUploadMode = null;
            }
        }

        /// <summary>
        /// The first call creates the grid, connects its Log output to AppendLog, and on
        /// AllResolved switches back to the log and refreshes Finalise. Every call refreshes the
        /// mode and replaces the items.
        /// </summary>
        private void ShowRecon(List<ReconItem> items)
        {
            if (_recon == null)
            {
                _recon = new UploadRecon();
                _recon.Dock = DockStyle.Fill;
                _recon.Log = AppendLog;
                _recon.AllResolved += delegate
                {
                    ShowLog();
                    AppendLog("All unmatched sites have been resolved and imported.");
                    UpdateFinaliseEnabled();
                };
                panContainer.Controls.Add(_recon);
            }

            _recon.Mode = ImportModes.FromIndex(cboMode.SelectedIndex);
            _recon.SetItems(items);

            tbLog.Visible = false;
            _recon.Visible = true;
            _recon.BringToFront();
        }

        private void ShowLog()
        {
            if (_recon != null)
            {
                _recon.Visible = false;
            }
            tbLog.Visible = true;
            tbLog.BringToFront();
        }

        /// <summary>
        /// Finalise is forced off only when a run starts; once it stops, UpdateFinaliseEnabled
        /// decides.
        /// </summary>
        private void SetRunning(bool running)
        {
            btnProcessFolder.Enabled = !running;
            btnBrowse.Enabled = !running;
            cboMode.Enabled = !running;
            btnCancel.Enabled = running;

            if (running)
            {
                btnFinalise.Enabled = false;
            }
        }

        private void UpdateFinaliseEnabled()
        {
            btnFinalise.Enabled = _cts == null && _recon != null && _recon.ItemCount > 0;
        }

        /// <summary>
        /// Can be called from any thread: off the UI thread it re-posts itself with BeginInvoke.
        /// Once tbLog is disposed, messages are dropped.
        /// </summary>
        private void AppendLog(string message)
        {
            if (tbLog.IsDisposed)
            {
                return;
            }

            if (tbLog.InvokeRequired)
            {
                tbLog.BeginInvoke(new Action(() => AppendLog(message)));
                return;
            }

            tbLog.AppendText(message + Environment.NewLine);
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
        }
    }
}

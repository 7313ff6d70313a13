/*
 * Drives a package self-update in steps the caller runs in order. CheckForUpdateAsync gets the
 * remote version through MsixUpdateService and compares it with the running version.
 * DownloadUpdateAsync streams the matching .msixbundle into the temp folder, and LaunchInstaller
 * hands that file to the shell. Each step records its stage in State and pushes user-facing text
 * through SetStatus to OnStatusChanged. The download builds its URL from the RemoteVersion set by
 * the check, so it throws until a check has run. Every step appends timestamped lines to an hourly
 * log file under the application's base directory.
 */
using Brimemex.Core.Classes;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Brimemex.Application.Classes
{
    /// <summary>
    /// The updater moves from Idle to Checking, then Downloading, then Ready, and Cancel sets it
    /// back to Idle.
    /// </summary>
    public enum UpdateState
    {
        Idle,
        Checking,
        Downloading,
        Ready
    }

    /// <summary>
    /// Orchestrates the full auto-update lifecycle (check → download → install)
    /// using MsixUpdateService.
    /// </summary>
    public class PackageUpdater
    {
        private const string DefaultRemoteUrl = "https://updates.example/";

        private readonly MsixUpdateService _updateService;
        private readonly HttpClient _checkClient;
        private readonly HttpClient _downloadClient;
        /// <summary>
        /// A new source is created at the start of every check and download, so Cancel only reaches
        /// the most recent operation.
        /// </summary>
        private CancellationTokenSource _cts;

        public Version CurrentVersion { get; private set; }
        public Version RemoteVersion { get; private set; }
        public bool IsUpdateReady { get; private set; }
        public string DownloadedFilePath { get; private set; }
        public UpdateState State { get; private set; }

        /// <summary>
        /// UI callback invoked whenever the updater wants the UI to refresh.
        /// Argument is the status text (e.g., "Install Update Now (v1.2.0.2)").
        /// </summary>
        public Action<string> OnStatusChanged { get; set; }

        public PackageUpdater()
        {
            // Version checks are capped at 15 seconds, while the package download has its own
            // client with a 10-minute timeout. Only the check client is given to
            // MsixUpdateService.
            _checkClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            _downloadClient = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };
            _updateService = new MsixUpdateService(_checkClient, DefaultRemoteUrl);
            CurrentVersion = Helpers.GetAppVersionObject() ?? new Version(0, 0, 0, 0);
            State = UpdateState.Idle;
            Log("PackageUpdater initialized. CurrentVersion={0}", CurrentVersion);
        }

        /// <summary>Returns display text like "v1.2.0.2", or "Not Packaged" when no version is known.</summary>
        public string GetVersionDisplayText()
        {
            if (CurrentVersion != null)
                return $"v{CurrentVersion}";
            return "Not Packaged";
        }

        /// <summary>
        /// Checks for an update. Does NOT download.
        /// Returns true if a newer version is available.
        /// </summary>
        public async Task<bool> CheckForUpdateAsync()
        {
            if (CurrentVersion == null)
            {
                Log("CheckForUpdateAsync skipped — CurrentVersion is null.");
                return false;
            }

            _cts = new CancellationTokenSource();
            State = UpdateState.Checking;
            SetStatus("Checking for updates...");
            Log("Fetching remote version from {0}", DefaultRemoteUrl);
            // The token comes from the new source created above, so Cancel can abort this request
            // while it is in flight.
            RemoteVersion = await _updateService.GetRemoteVersionCachedAsync(_cts.Token);
            Log("Remote version: {0}", RemoteVersion);

            if (RemoteVersion > CurrentVersion)
            {
                Log("Update available: {0} > {1}", RemoteVersion, CurrentVersion);
                SetStatus($"Update available: v{RemoteVersion}");
                return true;
            }

            Log("No update available. Remote={0}, Current={1}", RemoteVersion, CurrentVersion);
            State = UpdateState.Idle;
            SetStatus(GetVersionDisplayText());
            return false;
        }

        /// <summary>
        /// Downloads the remote package to a temp file.
        /// Throws on failure so caller can revert UI state.
        /// </summary>
        public async Task DownloadUpdateAsync()
        {
            if (RemoteVersion == null)
                throw new InvalidOperationException("Call CheckForUpdateAsync first.");

            _cts = new CancellationTokenSource();
            State = UpdateState.Downloading;

            try
            {
                string version = RemoteVersion.ToString();
                string downloadUrl = $"{DefaultRemoteUrl}Packaging_{version}_Test/Packaging_{version}_x64.msixbundle";
                string tempDir = System.IO.Path.GetTempPath();
                string fileName = $"Packaging_{version}_x64.msixbundle";
                string localPath = System.IO.Path.Combine(tempDir, fileName);

                Log("Starting download: {0}", downloadUrl);
                Log("Target path: {0}", localPath);

                // Progress messages pass false, so they reach the UI without writing a log line
                // for each one.
                SetStatus("Downloading update 0%", false);
                // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                // streamed in chunks below rather than buffered in memory. EnsureSuccessStatusCode
                // turns a non-success reply into an exception before any file is created.
                var response = await _downloadClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead, _cts.Token);
                response.EnsureSuccessStatusCode();
                Log("HTTP {0} — Content-Length: {1}", (int)response.StatusCode, response.Content.Headers.ContentLength?.ToString() ?? "unknown");

                var totalBytes = response.Content.Headers.ContentLength;
                // File.Create overwrites an earlier download of the same version in the temp
                // folder.
                using (var contentStream = await response.Content.ReadAsStreamAsync())
                using (var fileStream = System.IO.File.Create(localPath))
                {
                    var buffer = new byte[81920];
                    long downloaded = 0;
                    int bytesRead;
                    int lastPercent = 0;
                    while ((bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, _cts.Token)) > 0)
                    {
                        await fileStream.WriteAsync(buffer, 0, bytesRead, _cts.Token);
                        downloaded += bytesRead;

                        if (totalBytes.HasValue && totalBytes.Value > 0)
                        {
                            // This is the integer percent of bytes received so far. For an
                            // 8,192,000-byte package, the first 81,920-byte chunk gives 81,920 *
                            // 100 / 8,192,000 = 1. The status is sent only when this number
                            // changes, so there are at most about a hundred updates, and the 0%
                            // already shown is not repeated.
                            int percent = (int)((downloaded * 100) / totalBytes.Value);
                            if (percent != lastPercent)
                            {
                                lastPercent = percent;
                                SetStatus($"Downloading update {percent}%", false);
                            }
                        }
                        else
                        {
                            // When there is no usable Content-Length, the status shows megabytes
                            // received and is refreshed after every chunk. For example, 1,572,864
                            // bytes shows as 1.5 MB.
                            SetStatus($"Downloading update {downloaded / 1024.0 / 1024.0:F1} MB", false);
                        }
                    }

                    Log("Download complete. {0:F2} MB written.", downloaded / 1024.0 / 1024.0);
                }

                // These values are set only after the loop ends and the file is closed. A failed
                // or cancelled download leaves them unchanged.
                DownloadedFilePath = localPath;
                IsUpdateReady = true;
                State = UpdateState.Ready;
                SetStatus($"Install Update Now (v{RemoteVersion})");
                Log("Update ready for install at {0}", localPath);
            }
            catch (Exception ex)
            {
                Log("Download failed: {0}", ex.Message);
                // A bare throw keeps the original stack trace. A cancelled download also ends up
                // here, as an OperationCanceledException.
                throw;
            }
        }

        /// <summary>Cancels in-flight download/check and resets state.</summary>
        public void Cancel()
        {
            Log("Cancel requested. State={0}", State);
            // The guard skips cancelling a source that is already cancelled. If no operation has
            // ever started, only the state and the status text are reset.
            if (_cts != null && !_cts.IsCancellationRequested)
                _cts.Cancel();
            State = UpdateState.Idle;
            SetStatus(GetVersionDisplayText());
        }

        /// <summary>Opens the downloaded .msixbundle via the system handler.</summary>
        public void LaunchInstaller()
        {
            if (string.IsNullOrEmpty(DownloadedFilePath) || !System.IO.File.Exists(DownloadedFilePath))
                throw new InvalidOperationException("No downloaded update file available.");

            Log("Launching installer: {0}", DownloadedFilePath);
            // UseShellExecute lets the system open the bundle with its registered handler. The
            // call returns without waiting for the installer to finish.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = DownloadedFilePath,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Every status change reaches the UI callback if one is set. The flag only controls
        /// whether the status is also written to the log.
        /// </summary>
        private void SetStatus(string status, bool log = true)
        {
            if (log) Log("Status: {0}", status);
            OnStatusChanged?.Invoke(status);
        }

        /// <summary>
        /// There is one log file per hour, under logs\yyyy\MM\dd below the base directory. A call
        /// at 14:05 writes to the file ending _14.log in that day's folder.
        /// </summary>
        public static string GetCurrentLogPath()
        {
            var now = DateTime.Now;
            return System.IO.Path.Combine(
                System.IO.Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory, "logs",
                    now.ToString("yyyy"),
                    now.ToString("MM"),
                    now.ToString("dd")
                ),
                now.ToString("yyyyMMdd_HH") + ".log"
            );
        }

        /// <summary>
        /// The lock is static, so every PackageUpdater instance takes turns appending to the shared
        /// log file.
        /// </summary>
        private static readonly object _logLock = new object();

        /// <summary>
        /// Creates the day's folder on first use and appends one timestamped line. Any failure,
        /// such as a bad format string or a locked file, is swallowed, so logging never interrupts
        /// an update step.
        /// </summary>
        private static void Log(string format, params object[] args)
        {
            try
            {
                var path = GetCurrentLogPath();
                var dir = System.IO.Path.GetDirectoryName(path);
                if (!System.IO.Directory.Exists(dir))
                    System.IO.Directory.CreateDirectory(dir);
                var entry = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {string.Format(format, args)}";
                lock (_logLock)
                {
                    System.IO.File.AppendAllText(path, entry + Environment.NewLine);
                }
            }
            catch { /* fail silently */ }
        }
    }
}

/*
 * Checks a remote page for the newest package version, downloads the matching MSIX bundle when it
 * is newer, and installs it through PowerShell. GetRemoteVersionAsync takes the first four-part
 * version from the page's HTML and stores it in a static cache shared by all instances, which
 * GetRemoteVersionCachedAsync reads. CheckAndDownloadAsync always fetches a fresh version and
 * returns a file path that InstallAsync takes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Brimemex.Core.Classes
{
    public class MsixUpdateService
    {
        private const string DefaultRemoteUrl = "https://updates.example/";

        // Cached version from the last call to GetRemoteVersionAsync. Shared across
        // instances.
        private static Version _cachedRemoteVersion;
        public static Version CachedRemoteVersion => _cachedRemoteVersion;

        private readonly HttpClient _httpClient;
        private readonly string _remoteUrl;
        private static readonly Regex VersionRegex = new Regex(@"Version\s+(\d+\.\d+\.\d+\.\d+)", RegexOptions.Compiled);

        public MsixUpdateService(HttpClient httpClient, string remoteUrl = DefaultRemoteUrl)
        {
            _httpClient = httpClient;
            _remoteUrl = remoteUrl;
        }

        public async Task<Version> GetRemoteVersionAsync(CancellationToken ct = default)
        {
            var html = await _httpClient.GetStringAsync(_remoteUrl);
            var match = VersionRegex.Match(html);
            if (!match.Success)
                throw new InvalidOperationException($"Could not parse version from remote HTML at {_remoteUrl}");

            // Overwrites the shared cache on every successful fetch; a failed match throws first
            // and leaves the previous cached value in place.
            _cachedRemoteVersion = Version.Parse(match.Groups[1].Value);
            return _cachedRemoteVersion;
        }

        // Cache-first variant: returns the cached version if present, otherwise fetches it.
        public async Task<Version> GetRemoteVersionCachedAsync(CancellationToken ct = default)
        {
            if (_cachedRemoteVersion != null)
                return _cachedRemoteVersion;

            return await GetRemoteVersionAsync(ct);
        }

        public async Task<UpdateResult> CheckAndDownloadAsync(Version currentVersion = null, string downloadPath = null, CancellationToken ct = default)
        {
            var remoteVersion = await GetRemoteVersionAsync(ct);

            if (currentVersion != null && remoteVersion <= currentVersion)
            {
                return new UpdateResult { RemoteVersion = remoteVersion, IsNewerAvailable = false, DownloadedFilePath = null };
            }

            var v = remoteVersion.ToString();
            var downloadUrl = $"{_remoteUrl}Packaging_{v}_Test/Packaging_{v}_x64.msixbundle";
            var tempDir = downloadPath ?? Path.GetTempPath();
            Directory.CreateDirectory(tempDir);

            var fileName = $"Packaging_{v}_x64.msixbundle";
            var localPath = Path.Combine(tempDir, fileName);

            // ResponseHeadersRead lets the body stream straight to disk instead of being buffered
            // first; a non-success status throws before any file is created.
            var response = await _httpClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead, ct);
            response.EnsureSuccessStatusCode();

            using (var fileStream = File.Create(localPath))
            {
                await response.Content.CopyToAsync(fileStream);
            }

            return new UpdateResult { RemoteVersion = remoteVersion, IsNewerAvailable = true, DownloadedFilePath = localPath };
        }

        /// <summary>
        /// Installs the downloaded MSIX bundle via Add-AppxPackage.
        /// </summary>
        public async Task InstallAsync(string msixBundlePath, CancellationToken ct = default)
        {
            if (!File.Exists(msixBundlePath))
                throw new FileNotFoundException("MSIX bundle not found.", msixBundlePath);

            // Doubles single quotes because the path sits inside a single-quoted PowerShell
            // string, where '' stands for one literal quote.
            var escapedPath = msixBundlePath.Replace("'", "''");

            var psi = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = $"-ExecutionPolicy Bypass -Command \"Add-AppxPackage -Path '{escapedPath}' -ForceApplicationShutdown\"",
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true
            };

            using (var process = Process.Start(psi))
            {
                if (process == null)
                    throw new InvalidOperationException("Failed to start PowerShell process.");

                // Stderr reading starts before the wait so a full pipe buffer cannot keep the
                // process from exiting.
                var errorTask = process.StandardError.ReadToEndAsync();
                await Task.Run(() => process.WaitForExit(), ct);

                // Success is judged only by exit code; stderr output with a zero exit code is
                // ignored.
                if (process.ExitCode != 0)
                {
                    var error = await errorTask;
                    throw new InvalidOperationException($"Add-AppxPackage failed (exit code {process.ExitCode}): {error}");
                }
            }
        }
    }

    /// <summary>
    /// Outcome of CheckAndDownloadAsync; DownloadedFilePath is null whenever IsNewerAvailable is
    /// false.
    /// </summary>
    public class UpdateResult
    {
        public Version RemoteVersion { get; set; }
        public bool IsNewerAvailable { get; set; }
        public string DownloadedFilePath { get; set; }
    }
}

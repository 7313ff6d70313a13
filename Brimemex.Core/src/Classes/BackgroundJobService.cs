using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brimemex.Core.Classes
{
    /// <summary>A progress snapshot of the running background job.</summary>
    public class BackgroundJobProgress
    {
        public int Done { get; set; }
        public int Total { get; set; }
        public TimeSpan Elapsed { get; set; }
        public string StatusText { get; set; } = "";
        public int Percent => Total > 0 ? (int)(100L * Done / Total) : 0;
    }

    /// <summary>What a finished background job hands to JobCompleted.</summary>
    public class BackgroundJobResult
    {
        public string Title { get; set; } = "";
        public bool Success { get; set; }
        public bool HadErrors { get; set; }
        public string Summary { get; set; } = "";
    }

    /// <summary>
    /// Runs one job at a time on a background Task. The events are raised on that worker thread,
    /// so handlers must marshal to the UI thread themselves.
    /// </summary>
    public static class BackgroundJobService
    {
        private static readonly object gate = new object();
        private static CancellationTokenSource cancellation;

        public static event Action<BackgroundJobProgress> ProgressChanged;
        public static event Action<BackgroundJobResult> JobCompleted;

        public static bool IsRunning { get { lock (gate) return cancellation != null; } }

        /// <summary>The latest snapshot of the running job (or of the last one); null before the first report.</summary>
        public static BackgroundJobProgress LastProgress { get; private set; }

        /// <summary>Starts the job unless one is already running (then false). A job that throws ends with Success false and the message as its summary.</summary>
        public static bool TryStart(string title, Func<Action<BackgroundJobProgress>, CancellationToken, Task<BackgroundJobResult>> job)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            lock (gate)
            {
                if (cancellation != null) return false;
                cancellation = cts;
                LastProgress = null;
            }

            Task.Run(async () =>
            {
                BackgroundJobResult result;
                try
                {
                    result = await job(p => { LastProgress = p; ProgressChanged?.Invoke(p); }, cts.Token);
                }
                catch (Exception ex)
                {
                    result = new BackgroundJobResult { Title = title, Success = false, HadErrors = true, Summary = ex.Message };
                }
                lock (gate) cancellation = null;
                JobCompleted?.Invoke(result ?? new BackgroundJobResult { Title = title, Success = true });
            });
            return true;
        }

        /// <summary>Asks the running job to stop; the job decides when it looks at its token.</summary>
        public static void RequestCancel()
        {
            lock (gate) cancellation?.Cancel();
        }
    }
}

// Stand-in for the Pushover notification client (PushoverClient): no message leaves this machine.
// Each push is recorded, one line a message, in pushover.log beside the program, and answers status 1 (accepted).
using System;
using System.IO;
using System.Threading.Tasks;

namespace PushoverClient
{
    public class PushResponse
    {
        public int Status { get; set; }
        public string Request { get; set; }
    }

    public class Pushover
    {
        private readonly string appKey;

        public Pushover(string appKey) { this.appKey = appKey; }

        public PushResponse Push(string title, string message, string userKey)
        {
            var request = Guid.NewGuid().ToString();
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pushover.log"),
                $"{DateTime.Now:s}\t{request}\t{appKey}\t{userKey}\t{title}\t{message.Replace("\r", " ").Replace("\n", " ")}{Environment.NewLine}");
            return new PushResponse { Status = 1, Request = request };
        }

        public Task<PushResponse> PushAsync(string title, string message, string userKey)
            => Task.FromResult(Push(title, message, userKey));
    }
}

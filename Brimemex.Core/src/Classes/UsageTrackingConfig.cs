using System.Linq;
using System.Data.Entity;

namespace Brimemex.Core.Classes
{
    public class UsageTrackingConfig
    {
        /// <summary>
        /// Turns all tracking off; the click flag below only narrows what is recorded.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        
        /// <summary>
        /// If <c>true</c>, <see cref="UsageEvent"/>s from buttons and links are tracked.
        /// </summary>
        public bool IsClickTrackingEnabled { get; set; } = true;

        /// <summary>How long the UI must be continuously untouched before the uploader may ship</summary>
        public int IdleSecondsBeforeUpload { get; set; } = 120;

        /// <summary>
        /// How many events are sent in one batch.
        /// </summary>
        public int MaxBatchSize { get; set; } = 500;

        /// <summary>
        /// How many <c>bytes</c> (files on disk) are allowed to stay unsent.
        /// </summary>
        public long MaxCacheBytes { get; set; } = 5_242_880; // 5 MB
    }
}

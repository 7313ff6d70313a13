using System;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// One captured action - a screen view or a button invocation.
    /// </summary>
    public class UsageEvent
    {
        public DateTime EventAtUtc { get; set; }
        /// <summary>
        /// Ties the events from one run of the app together.
        /// </summary>
        public Guid SessionID { get; set; }
        public long CompanyID { get; set; }
        public int UserID { get; set; }

        /// <summary>
        /// View  = the user opened a screen. Button = the user invoked a control.
        /// </summary>
        public string EventType { get; set; } = "";

        /// <summary>
        /// The class of the screen that owns the event.
        /// </summary>
        public string ContainerClass { get; set; } = "";

        /// <summary>The control's type, or the screen's class for a View event.</summary>
        public string ElementType { get; set; } = "";

        /// <summary>
        /// The control's name.
        /// </summary>
        public string ElementName { get; set; } = "";

        /// <summary>
        /// The text of the control or screen.
        /// </summary>
        public string Label { get; set; } = "";

        /// <summary>
        /// Null when the event has no measured length, such as a single click.
        /// </summary>
        public System.Nullable<int> DurationSeconds { get; set; }

        public string AppVersion { get; set; } = "";
        /// <summary>
        /// Starts at 1 so readers can tell apart event layouts that change later.
        /// </summary>
        public int SchemaVersion { get; set; } = 1;
    }
}

/*
 * Describes one feature access: when it happened, which user by ID and name, the container class
 * and label involved, and the app version.
 */
using System;

namespace Brimemex.Core.API.Contracts
{
    public class FeatureAccessRow
    {
        public DateTime EventAtUtc { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string ContainerClass { get; set; }
        public string Label { get; set; }
        public string AppVersion { get; set; }
    }
}

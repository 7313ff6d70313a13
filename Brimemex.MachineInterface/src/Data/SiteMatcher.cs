using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dropdown = Brimemex.Core.Entities.Dropdown;

namespace Brimemex.MachineInterface.Data
{
    /// <summary>
    /// The company's site dropdowns (the root key and everything below it); a file's site label
    /// matches a dropdown by its Description or Value, ignoring case and surrounding spaces.
    /// </summary>
    public sealed class SiteMatcher
    {
        private readonly List<Dropdown> _sites;

        public SiteMatcher(List<Dropdown> sites)
        {
            _sites = sites ?? new List<Dropdown>();
        }

        public static async Task<SiteMatcher> LoadAsync(long companyID, string rootParentKey)
        {
            return new SiteMatcher(await Core.Classes.Dropdown.Descendants(companyID, rootParentKey));
        }

        public int Count => _sites.Count;

        /// <summary>Null when nothing matches the label.</summary>
        public Dropdown Match(string label)
        {
            string key = (label ?? "").Trim();
            if (key.Length == 0)
                return null;
            return _sites.FirstOrDefault(d => string.Equals((d.Description ?? "").Trim(), key, StringComparison.OrdinalIgnoreCase))
                ?? _sites.FirstOrDefault(d => string.Equals((d.Value ?? "").Trim(), key, StringComparison.OrdinalIgnoreCase));
        }
    }
}

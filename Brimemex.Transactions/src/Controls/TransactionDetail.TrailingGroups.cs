/*
 * Works out which result group on an invoice should print as a trailing group.
 * PickTrailingGroupAsync gathers the distinct groups of saved rows, loads the trailing print
 * groups on a worker thread, and offers each group not yet trailing in a dialog. The first group
 * the user confirms is returned, with "General" mapped to an empty string. TrimGroupName trims
 * group names.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// Null or whitespace-only input is returned unchanged, so "  " stays "  " rather than
        /// becoming empty.
        /// </summary>
        internal static string TrimGroupName(string g)
        {
            if (!string.IsNullOrWhiteSpace(g))
                return g.Trim();
            return g;
        }

        private async System.Threading.Tasks.Task<string> PickTrailingGroupAsync(string group)
        {
            // Collect the test groups already represented on the invoice.
            var presentGroups = _rows
                .Where(r => !r.IsNew && r.Details != null)
                .Select(r => string.IsNullOrWhiteSpace(r.Details.ResultGroup)
                    ? "General" : r.Details.ResultGroup)
                .Where(g => !string.IsNullOrWhiteSpace(g))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

            var trailingGroups = (await Task.Run(() => _LoadTrailingPrintGroups())).ToArray();
            var suggested = presentGroups
                .Where(g => !trailingGroups.Any(tg => string.Equals(tg, g, StringComparison.OrdinalIgnoreCase)))
                .ToArray();
            // When no saved rows exist or every present group already trails, the incoming group
            // is returned, and "General" or blank gives "".
            if (suggested.Length == 0)
                return string.IsNullOrWhiteSpace(group) || group == "General" ? "" : group;

            foreach (var g in suggested)
            {
                using (var dlg = new TrailingPrintGroupDialog(g,
                    new[] { g }, trailingGroups, _db))
                {
                    if (dlg.ShowDialog() != DialogResult.OK)
                        continue; // Cancel this suggestion, try the next
                }
                // Force trailing for this invoice
                var normalised = string.Equals(g, "General", StringComparison.OrdinalIgnoreCase) ? "" : g;
                var cur = false;
                try { _invoiceCtrl.ForceTrailingForInvoice(inv => cur = inv); } catch { }
                try { _invoiceCtrl.ForceTrailingForInvoice(inv => { }); } catch { }
                return normalised;
            }

            // Reached only when every suggestion was cancelled, with the same fallback as above.
            return string.IsNullOrWhiteSpace(group) || group == "General" ? "" : group;
        }
    }
}

/*
 * Works out which group filter tabs the transaction detail control shows and rebuilds its tab
 * strip from them. The current invoice's type code and the developer flags choose the source of
 * tab names: the invoice's own transaction groups, the numbers of its linked child invoices, or
 * none. The result is kept in the shared TransactionGroups list, then ordered with "General" first
 * and "Calculations" and "System" last. Finally it is copied into tcTransactionFilter, minus any
 * tabs hidden by settings, and the tab matching SelectedTabTag is selected again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// Returns SelectedTabTag after the tab strip is rebuilt, or the string "Disposed" when the
        /// tab control is already disposed; in that case TransactionGroups has still been updated.
        /// </summary>
        private async Task<string> BuildGroupTabs(string group = null)
        {
            ibTabFilter.InActiveColor = Session.Highlight;

            // Any ordering other than exactly "Chronological" falls back to alphabetical, so a
            // developer value of "Newest" ends up as "Alphabetical".
            string sortOrder = "Alphabetical";
            if (Session.Developer != null)
            {
                if (Session.Developer?.SampleOrdering != null)
                {
                    if (Session.Developer?.SampleOrdering != "")
                        sortOrder = Session.Developer.SampleOrdering.ToString();
                }
            }

            if (sortOrder != "Chronological")
                sortOrder = "Alphabetical";

            DatabaseContext d = new DatabaseContext();

            // With no invoice or no transaction type, all three flags are false and the invoice
            // gets no group tabs of its own.
            bool isLabTr = Session.Invoice?.TransactionType?.Code == "LAB";
            bool isProTr = Session.Invoice?.TransactionType?.Code == "PRO";
            bool isEstTr = Session.Invoice?.TransactionType?.Code == "EST";

            // Detect JI project
            bool isJIProject = false;
            // A null ShowJICertificateTabs leaves the flag false rather than failing the cast.
            if (isProTr && Session.Developer?.ShowJICertificateTabs != null)
                isJIProject = (bool)Session.Developer?.ShowJICertificateTabs;

            // JI design invoices also need tabs
            bool isJIDesign = false;
            if (isEstTr && Session.Developer?.ShowJITabs != null)
                isJIDesign = (bool)Session.Developer?.ShowJITabs;

            // JI projects get tabs but take them from child invoices, so only lab and JI design
            // invoices read their own Transaction.Group values.
            bool hasOwnTabs = isLabTr || isJIProject || isJIDesign;
            bool useOwnGroups = isLabTr || isJIDesign;

            // --- Build tab list ---
            if (group != null)
            {
                // Drilling into a specific child tab — show only transactions for that group
                string normalised = NormaliseGroupName(group);
                // When a group is passed, the existing list is kept and the normalised name is
                // appended only if no case-insensitive match exists; for invoices without their
                // own tabs the list is left untouched.
                if (hasOwnTabs && !string.IsNullOrEmpty(normalised))
                {
                    if (!TransactionGroups.Any(g => string.Equals(g, normalised, StringComparison.OrdinalIgnoreCase)))
                        TransactionGroups.Add(normalised);
                }
            }
            else if (hasOwnTabs)
            {
                if (useOwnGroups)
                {
                    // Lab or JI Design invoice: tabs from its own Transaction.Group values
                    List<string> ownTabs;
                    if (sortOrder == "Chronological")
                    {
                        // Each group is ordered by its earliest CreatedAt, and "General" is given
                        // DateTime.MinValue so it comes first even if created later.
                        ownTabs = await d.Transactions
                            .Where(t => t.Invoice.InvoiceID == Session.Invoice.InvoiceID
                                     && t.IsDeleted == false
                                     && t.Group != null && t.Group != "")
                            .GroupBy(t => t.Group)
                            .OrderBy(g => g.Key == "General" ? DateTime.MinValue : g.Min(x => x.CreatedAt))
                            .Select(g => g.Key)
                            .ToListAsync();
                    }
                    else
                    {
                        // This query does not filter out null or empty groups and leaves order to
                        // the alphabetical sort below; blanks are removed at the next step.
                        ownTabs = await d.Transactions
                            .Where(item => item.Invoice.InvoiceID == Session.Invoice.InvoiceID && item.IsDeleted == false)
                            .Select(s => s.Group)
                            .Distinct()
                            .ToListAsync();
                    }

                    // Names are normalised and then de-duplicated case-insensitively, keeping the
                    // first spelling seen, which also preserves the chronological order.
                    if (ownTabs != null)
                        TransactionGroups = ownTabs
                            .Where(g => !string.IsNullOrWhiteSpace(g))
                            .Select(NormaliseGroupName)
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .ToList();
                }
                else
                {
                    // JI project: tabs from the linked child invoices
                    List<string> list;
                    if (sortOrder == "Chronological")
                    {
                        // Child invoice numbers are ordered by when each link was created; repeats
                        // are only removed after the query.
                        list = await d.InvoiceCollections
                            .Where(ic => ic.Company.CompanyID == Session.Company.CompanyID
                                      && ic.ParentInvoice.InvoiceID == Session.Invoice.InvoiceID
                                      && ic.IsActive == true
                                      && ic.ChildInvoice != null)
                            .OrderBy(ic => ic.CreatedAt)
                            .Select(ic => ic.ChildInvoice.InvoiceNumber)
                            .ToListAsync();
                    }
                    else
                    {
                        list = await d.InvoiceCollections
                            .Where(ic => ic.Company.CompanyID == Session.Company.CompanyID
                                      && ic.ParentInvoice.InvoiceID == Session.Invoice.InvoiceID
                                      && ic.IsActive == true
                                      && ic.ChildInvoice != null)
                            .Select(ic => ic.ChildInvoice.InvoiceNumber)
                            .Distinct()
                            .ToListAsync();
                    }

                    if (list != null)
                        TransactionGroups = list
                            .Where(g => !string.IsNullOrWhiteSpace(g))
                            .Select(NormaliseGroupName)
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .ToList();
                }
            }
            else
            {
                // With no tab source the list is emptied, so at most the "All" tab is shown.
                TransactionGroups.Clear();
            }

            // --- Sort alphabetically if configured ---
            if (sortOrder == "Alphabetical")
            {
                // Mapping exactly "General" to an empty key sorts it before every other name;
                // other case variants of it sort normally.
                TransactionGroups = TransactionGroups
                    .OrderBy(g => g == "General" ? "" : g)  // "General" always first
                    .ToList();
            }

            // --- Always append Calculations and System at the end ---
            string[] trailingGroups = { "Calculations", "System" };
            // "Calculations" and "System" are pulled out and re-added at the end in that fixed
            // order with their stored spelling, e.g. [System, General, Calculations, Parts]
            // becomes [General, Parts, Calculations, System].
            var reordered = TransactionGroups
                .Where(g => !trailingGroups.Any(tg => string.Equals(tg, g, StringComparison.OrdinalIgnoreCase)))
                .ToList();

            foreach (string tg in trailingGroups)
            {
                string found = TransactionGroups.FirstOrDefault(g => string.Equals(tg, g, StringComparison.OrdinalIgnoreCase));
                if (found != null)
                    reordered.Add(found);
            }

            TransactionGroups = reordered;

            // --- Sync to TabControl ---
            if (!tcTransactionFilter.IsDisposed)
            {
                // Tabs are rebuilt from scratch on each call, so the selection is restored by tag
                // further down.
                tcTransactionFilter.TabPages.Clear();

                string[] hiddenTabs = null;
                // Hidden names come from a comma-separated setting only while IsTabsHidden is set;
                // entries are not trimmed, so "Parts, System" hides "Parts" but not "System".
                if (IsTabsHidden && Session.Setting.HideGroupTabs != null)
                    hiddenTabs = Session.Setting.HideGroupTabs.Split(new char[] { ',' });

                foreach (var _group in TransactionGroups)
                {
                    if (_group != null)
                    {
                        if (hiddenTabs == null || !hiddenTabs.Any(ht => ht.Equals(_group, StringComparison.OrdinalIgnoreCase)))
                        {
                            TabPage tabPage = new TabPage(_group);
                            tabPage.Tag = _group;
                            tcTransactionFilter.TabPages.Add(tabPage);
                        }
                    }
                }

                bool allTabsHidden = false;
                if (hiddenTabs != null)
                {
                    // Listing "All" among the hidden names suppresses the "All" tab as well.
                    if (hiddenTabs.Any(ht => ht.Equals("All", StringComparison.OrdinalIgnoreCase)))
                        allTabsHidden = true;
                }

                if (!allTabsHidden)
                {
                    TabPage allTab = new TabPage("All");
                    allTab.Tag = "All";
                    // JI invoices show "All" as the first tab; other invoices show it last.
                    if (isJIProject || isJIDesign)
                        tcTransactionFilter.TabPages.Insert(0, allTab);
                    else
                        tcTransactionFilter.TabPages.Add(allTab);
                }
                if (tcTransactionFilter.TabPages.Count > 0)
                {
                    // An empty tag selects the first tab and records its tag; otherwise the tab
                    // with a matching tag is reselected, and if none matches, SelectedTabTag is
                    // returned unchanged.
                    if (SelectedTabTag == "")
                    {
                        tcTransactionFilter.SelectedTab = tcTransactionFilter.TabPages[0];
                        SelectedTabTag = tcTransactionFilter.TabPages[0].Tag.ToString();
                    }
                    else
                    {
                        foreach (TabPage tabPage in tcTransactionFilter.TabPages)
                        {
                            if (tabPage.Tag.ToString() == SelectedTabTag)
                            {
                                tcTransactionFilter.SelectedTab = tabPage;
                                break;
                            }
                        }
                    }
                }
                
                return SelectedTabTag;
            }
            // Sentinel value telling the caller that no tabs were built.
            return "Disposed";
        }
    }
}

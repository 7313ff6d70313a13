/*
 * Loads the session affiliate's aged balances into a DataTable for the statement control,
 * reporting progress and failures in lblLoading rather than throwing. GetDataAsync first makes
 * sure an affiliate is set, then queries the age analysis rows with the optional filters and
 * copies them into fixed columns. Callers get null whenever loading stops early.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    public partial class Statement : UserControl
    {
        public Statement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The session affiliate's aged balances, one row per client (ClientNumber and the
        /// buckets), optionally only those marked as needing a statement and narrowed by a client
        /// number or name. Null on failure, with the reason in lblLoading. With no affiliate in the
        /// session, the user picks one first.
        /// </summary>
        public async Task<DataTable> GetDataAsync(string searchTerm, bool statementRequiredOnly)
        {
            try
            {
                // The picker runs only when no affiliate is set; the method stops if the picker
                // returns false or still leaves the affiliate null.
                if (Session.Affiliate == null && (!await Core.Classes.Affiliate.SelectAffiliate(false) || Session.Affiliate == null))
                {
                    lblLoading.Text = "No affiliate was chosen.";
                    return null;
                }
                lblLoading.Text = "Loading...";
                long affiliateID = Session.Affiliate.AffiliateID;
                // A null search term becomes "", which the query treats as no client filter.
                string term = searchTerm ?? "";
                // Rows without a client are excluded, since the projection reads client fields.
                var rows = await new DatabaseContext().AgeAnalysiss
                    .Where(a => a.Affiliate.AffiliateID == affiliateID && a.Client != null
                        && (!statementRequiredOnly || a.IsStatementRequired)
                        && (term == "" || a.Client.ClientNumber.Contains(term) || a.Client.CompanyName.Contains(term)))
                    .Select(a => new { a.Client.ClientNumber, a.Client.CompanyName, a.OneTwentyPlus, a.NinetyToOneTwenty, a.SixtyToNinety, a.ThirtyToSixty, a.CurrentAmount, a.TotalAmount })
                    .ToListAsync();

                DataTable table = new DataTable();
                table.Columns.Add("ClientNumber", typeof(string));
                table.Columns.Add("CompanyName", typeof(string));
                // The order of these six columns must match the value order in Rows.Add below.
                foreach (string column in new[] { "OneTwentyPlus", "NinetyToOneTwenty", "SixtyToNinety", "ThirtyToSixty", "CurrentAmount", "TotalAmount" })
                    table.Columns.Add(column, typeof(decimal));
                foreach (var r in rows)
                    table.Rows.Add(r.ClientNumber, r.CompanyName, r.OneTwentyPlus, r.NinetyToOneTwenty, r.SixtyToNinety, r.ThirtyToSixty, r.CurrentAmount, r.TotalAmount);
                // For example, 12 matching rows show as "12 clients".
                lblLoading.Text = table.Rows.Count + " clients";
                return table;
            }
            catch (Exception ex)
            {
                // Query errors land here too, so callers must expect null.
                lblLoading.Text = "Unable to load the age analysis: " + ex.Message;
                return null;
            }
        }
    }
}

/*
 * Looks up the current session company's undeleted billable item whose Code equals the trigger
 * code, then copies its Amount into the TravelFee of every undeleted client of that company and
 * logs the outcome to tbLog.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;

namespace Brimemex.DataImport.Forms
{
    public partial class DataImport : Form
    {
        /// <summary>
        /// Sets every client's travel fee to the amount of the company's billable item with the
        /// given trigger code.
        /// </summary>
        private async Task ImportTravelFees(string triggerCode)
        {
            var db = new DatabaseContext();
            var billableItem = await db.BillableItems.FirstOrDefaultAsync(b => b.Code == triggerCode && b.Company.CompanyID == Session.Company.CompanyID && !b.IsDeleted);
            if (billableItem == null)
            {
                tbLog.Text += string.Format("Travel fees: no billable item with code {0}\r\n", triggerCode);
                // With no such item nothing changes and no clients are loaded, so the log line is
                // the only trace.
                return;
            }

            var clients = await db.Clients.Where(c => c.Company.CompanyID == Session.Company.CompanyID && !c.IsDeleted).ToListAsync();
            foreach (var client in clients)
            {
                client.TravelFee = billableItem.Amount;
            }
            // All client changes reach the database in this one save, after the loop has set them
            // in memory.
            await db.SaveChangesAsync();
            tbLog.Text += string.Format("Travel fees of {0} clients set to {1} at {2}\r\n", clients.Count, billableItem.Amount, DateTime.Now);
        }
    }
}

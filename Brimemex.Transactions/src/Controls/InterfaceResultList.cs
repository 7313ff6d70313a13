/*
 * Loads into the inherited grid the undeleted interface results for LabNumber, ordered by sample
 * position and then by code, with only the listed columns.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The machine interface results recorded under a lab number, in sample order.</summary>
    public class InterfaceResultList : ListControl
    {
        public string LabNumber { get; set; }

        protected override async System.Threading.Tasks.Task LoadListAsync()
        {
            var db = new DatabaseContext();
            // A null LabNumber becomes an empty string, so the query compares against a value
            // instead of testing for null.
            string labNumber = LabNumber ?? "";
            dgvList.DataSource = await db.InterfaceResults.Where(r => r.LabNumber == labNumber && !r.IsDeleted).OrderBy(r => r.SamplePosition).ThenBy(r => r.Code)
                .Select(r => new { r.SampleNumber, r.SessionName, r.Code, r.Value, r.Unit, r.Machine, r.IsProcessed, r.CreatedAt }).ToListAsync();
        }
    }
}

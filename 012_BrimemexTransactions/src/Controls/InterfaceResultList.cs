using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>The machine interface results recorded under a lab number, in sample order.</summary>
    public class InterfaceResultList : UserControl
    {
        private readonly DataGridView dgvList = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White
        };
        public string LabNumber { get; set; }

        public InterfaceResultList()
        {
            Controls.Add(dgvList);
            Load += async (s, e) => await LoadListAsync();
        }

        private async System.Threading.Tasks.Task LoadListAsync()
        {
            var db = new DatabaseContext();
            string labNumber = LabNumber ?? "";
            dgvList.DataSource = await db.InterfaceResults.Where(r => r.LabNumber == labNumber && !r.IsDeleted).OrderBy(r => r.SamplePosition).ThenBy(r => r.Code)
                .Select(r => new { r.SampleNumber, r.SessionName, r.Code, r.Value, r.Unit, r.Machine, r.IsProcessed, r.CreatedAt }).ToListAsync();
        }
    }
}

/*
 * Shows the company's live billable items in a grid, reloaded from the database when the control
 * loads and again on every change to the search text; an empty search lists them all. The grid
 * rows carry the item ID in a hidden column, which the double-click handler reads to load that
 * item into Session before swapping this control out of its parent.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// The company's billable items, narrowed by a search on code or description. Double-clicking
    /// an item makes it Session.BillableItem and shows its BillableItemDetail in this list's place.
    /// </summary>
    public class BillableItems : UserControl
    {
        private readonly TextBox tbSearch = new TextBox { Dock = DockStyle.Top };
        private readonly DataGridView dgvItems = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false
        };

        public BillableItems()
        {
            // The grid is added before the search box because docking lays out the last-added
            // control first, so the box takes the top and the grid fills what remains.
            Controls.Add(dgvItems);
            Controls.Add(tbSearch);
            tbSearch.TextChanged += async (s, e) => await LoadItemsAsync();
            dgvItems.CellDoubleClick += dgvItems_CellDoubleClick;
            Load += async (s, e) => await LoadItemsAsync();
        }

        private async System.Threading.Tasks.Task LoadItemsAsync()
        {
            long companyID = Session.Company.CompanyID;
            string term = tbSearch.Text.Trim();
            var items = await new DatabaseContext().BillableItems
                .Where(b => b.Company.CompanyID == companyID && !b.IsDeleted && (term == "" || b.Code.Contains(term) || b.Description.Contains(term)))
                .OrderBy(b => b.Code)
                .Select(b => new { b.BillableItemID, b.Code, b.Description, b.Amount, b.Group, b.IsProfile })
                .ToListAsync();
            dgvItems.DataSource = items;
            // The ID column stays in the data source for the double-click lookup but is hidden
            // from the user.
            if (dgvItems.Columns.Contains("BillableItemID")) dgvItems.Columns["BillableItemID"].Visible = false;
        }

        private void dgvItems_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            long id = (long)dgvItems.Rows[e.RowIndex].Cells["BillableItemID"].Value;
            Session.BillableItem = new DatabaseContext().BillableItems.Find(id);
            Control p = Parent;
            // Without a parent, the item is still set in Session but no detail view is shown.
            if (p == null) return;
            var detail = new BillableItemDetail { Dock = DockStyle.Fill };
            // The loop runs backwards because disposing a child removes it from the collection,
            // which would shift the indexes of a forward loop; this control is among those
            // disposed.
            for (int i = p.Controls.Count - 1; i >= 0; i--)
                p.Controls[i].Dispose();
            p.Controls.Add(detail);
        }
    }
}

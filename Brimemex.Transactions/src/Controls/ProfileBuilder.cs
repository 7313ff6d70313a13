/*
 * Edits what the profile in Session.BillableItem contains: each row is a ProfileItem whose
 * ChildItemReferenceID names another billable item. Adding looks the code up in the session's
 * company, appends it after the highest display order with quantity 1, saves and reloads the grid.
 * Removing flags the selected link as deleted and reloads. Each action opens its own
 * DatabaseContext, and the grid is always rebuilt from the database rather than edited in place.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// The items of the profile Session.BillableItem: lists them in order, adds an item by its
    /// code and removes the selected one (marked deleted).
    /// </summary>
    public class ProfileBuilder : UserControl
    {
        private readonly TextBox tbCode = new TextBox { Width = 150, Left = 3, Top = 5 };
        private readonly Button btnAdd = new Button { Text = "Add", Left = 160, Top = 3, Width = 75 };
        private readonly Button btnRemove = new Button { Text = "Remove", Left = 240, Top = 3, Width = 75 };
        private readonly Panel panTop = new Panel { Dock = DockStyle.Top, Height = 32 };
        private readonly DataGridView dgvItems = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false
        };

        public ProfileBuilder()
        {
            panTop.Controls.AddRange(new Control[] { tbCode, btnAdd, btnRemove });
            Controls.Add(dgvItems);
            Controls.Add(panTop);
            // Trimming keeps surrounding spaces from causing a failed lookup.
            btnAdd.Click += async (s, e) => await AddItemAsync(tbCode.Text.Trim());
            btnRemove.Click += async (s, e) => await RemoveSelectedAsync();
            Load += async (s, e) => await LoadItemsAsync();
        }

        private async Task LoadItemsAsync()
        {
            if (Session.BillableItem == null) return;
            long profileID = Session.BillableItem.BillableItemID;
            var db = new DatabaseContext();
            var items = await db.ProfileItems.Where(p => p.BillableItem.BillableItemID == profileID && !p.IsDeleted).OrderBy(p => p.DisplayOrder).ToListAsync();
            // Children are looked up with Find one link at a time after the links are in memory. A
            // link whose child cannot be found shows a blank code and description through the
            // null-conditional.
            var children = items.Select(p => new { p.ProfileItemID, p.DisplayOrder, Child = db.BillableItems.Find(p.ChildItemReferenceID), p.Quantity })
                .Select(p => new { p.ProfileItemID, p.DisplayOrder, Code = p.Child?.Code, Description = p.Child?.Description, p.Quantity }).ToList();
            dgvItems.DataSource = children;
            // The id stays in the data source so Remove can read it from the current row, but it
            // is hidden from view.
            if (dgvItems.Columns.Contains("ProfileItemID")) dgvItems.Columns["ProfileItemID"].Visible = false;
        }

        private async Task AddItemAsync(string code)
        {
            if (Session.BillableItem == null || code == "") return;
            var db = new DatabaseContext();
            long companyID = Session.Company.CompanyID;
            // Only undeleted items of the session's company qualify.
            BillableItem child = await db.BillableItems.FirstOrDefaultAsync(b => b.Code == code && b.Company.CompanyID == companyID && !b.IsDeleted);
            if (child == null)
            {
                MessageBox.Show("No billable item has the code '" + code + "'.");
                return;
            }
            BillableItem profile = await db.BillableItems.FindAsync(Session.BillableItem.BillableItemID);
            // The cast to long? makes MaxAsync yield null for a profile with no undeleted items,
            // so the first item gets order 1. With orders 1, 2 and 5, the new item gets 6.
            long next = (await db.ProfileItems.Where(p => p.BillableItem.BillableItemID == profile.BillableItemID && !p.IsDeleted).Select(p => (long?)p.DisplayOrder).MaxAsync() ?? 0) + 1;
            db.ProfileItems.Add(new ProfileItem
            {
                BillableItem = profile, ChildItemReferenceID = child.BillableItemID, DisplayOrder = next, Quantity = 1,
                Description = child.Description, CreatedAt = DateTime.Now, CreatedBy = Session.User?.DisplayName
            });
            await db.SaveChangesAsync();
            tbCode.Text = "";
            await LoadItemsAsync();
        }

        private async Task RemoveSelectedAsync()
        {
            if (dgvItems.CurrentRow == null) return;
            // Reads the hidden id column; the cast expects that cell to hold a long.
            long id = (long)dgvItems.CurrentRow.Cells["ProfileItemID"].Value;
            var db = new DatabaseContext();
            ProfileItem item = await db.ProfileItems.FindAsync(id);
            // The row is only flagged, so it stays in the table but drops out of LoadItemsAsync's
            // filter.
            item.IsDeleted = true;
            await db.SaveChangesAsync();
            await LoadItemsAsync();
        }
    }
}

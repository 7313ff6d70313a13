using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// Browses the company's dropdown tree from ParentKey down: the entries under the current key,
    /// double-click to open an entry's children, Back to go up. The key last opened is kept as a
    /// resume point for the whole session (HasResumePoint, ClearResumePoint, ResumePointChanged).
    /// </summary>
    public class DropdownExplorer : UserControl
    {
        private static string resumeKey;

        public static event EventHandler ResumePointChanged;
        public static bool HasResumePoint => !string.IsNullOrEmpty(resumeKey);

        public static void ClearResumePoint()
        {
            resumeKey = null;
            ResumePointChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>The key to start from; null starts from the resume point, or the roots (no parent key).</summary>
        public string ParentKey { get; set; }

        private string currentKey;
        private readonly Label lblPath = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly Button btnBack = new Button { Text = "Back", Dock = DockStyle.Top };
        private readonly DataGridView dgvEntries = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, RowHeadersVisible = false
        };

        public DropdownExplorer()
        {
            Controls.Add(dgvEntries);
            Controls.Add(btnBack);
            Controls.Add(lblPath);
            dgvEntries.CellDoubleClick += async (s, e) =>
            {
                if (e.RowIndex >= 0) await ShowKeyAsync(dgvEntries.Rows[e.RowIndex].Cells["Key"].Value?.ToString());
            };
            btnBack.Click += async (s, e) =>
            {
                long companyID = Session.Company.CompanyID;
                string key = currentKey;
                var current = await new DatabaseContext().Dropdowns.FirstOrDefaultAsync(d => d.Key == key && d.Company.CompanyID == companyID);
                await ShowKeyAsync(current?.ParentKey);
            };
            Load += async (s, e) => await ShowKeyAsync(ParentKey ?? resumeKey ?? "");
        }

        private async Task ShowKeyAsync(string key)
        {
            currentKey = key ?? "";
            long companyID = Session.Company.CompanyID;
            string parent = currentKey;
            var entries = await new DatabaseContext().Dropdowns
                .Where(d => d.Company.CompanyID == companyID && (d.ParentKey ?? "") == parent)
                .OrderBy(d => d.Description)
                .Select(d => new { d.DropdownID, d.Description, d.Value, d.Group, d.Key })
                .ToListAsync();
            dgvEntries.DataSource = entries;
            lblPath.Text = currentKey == "" ? "(top)" : currentKey;
            if (currentKey != "" && currentKey != resumeKey)
            {
                resumeKey = currentKey;
                ResumePointChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
{
    public static partial class Dropdown
    {
        /// <summary>Lets the user pick one of the entries under the dropdown with this ID; its value, or "" when none is chosen.</summary>
        public static async Task<string> SelectDropdown(long dropdownID)
        {
            var parent = await new DatabaseContext().Dropdowns.FindAsync(dropdownID);
            return parent == null ? "" : await SelectDropdown(parent.Key);
        }

        /// <summary>Lets the user pick one of the company's entries whose parent key is given; its value (its description when it has none), or "" when none is chosen.</summary>
        public static async Task<string> SelectDropdown(string parentKey)
        {
            long companyID = Session.Company.CompanyID;
            var entries = await new DatabaseContext().Dropdowns
                .Where(d => d.Company.CompanyID == companyID && d.ParentKey == parentKey && !d.IsDeleted)
                .OrderBy(d => d.Description).ToListAsync();
            using (var form = new Form { Text = "Select", Width = 350, Height = 400, StartPosition = FormStartPosition.CenterParent })
            {
                var list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Description" };
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                list.Items.AddRange(entries.ToArray());
                list.DoubleClick += (s, e) => form.DialogResult = DialogResult.OK;
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog() != DialogResult.OK || !(list.SelectedItem is Entities.Dropdown chosen)) return "";
                return string.IsNullOrEmpty(chosen.Value) ? chosen.Description : chosen.Value;
            }
        }
    }
}

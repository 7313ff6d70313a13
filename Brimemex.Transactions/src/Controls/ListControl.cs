using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// A read-only grid filling the control, loaded by LoadListAsync when the control loads; the
    /// lists that TransactionDetail and the others host derive from it.
    /// </summary>
    public abstract class ListControl : UserControl
    {
        protected readonly DataGridView dgvList = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White
        };

        protected ListControl()
        {
            Controls.Add(dgvList);
            Load += async (s, e) => await LoadListAsync();
        }

        protected abstract Task LoadListAsync();
    }
}

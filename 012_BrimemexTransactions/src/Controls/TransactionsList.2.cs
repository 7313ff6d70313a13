using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionsList : UserControl
    {
    }
}

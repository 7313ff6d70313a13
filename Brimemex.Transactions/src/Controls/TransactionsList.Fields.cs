using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionsList : UserControl
    {
        // The seeded transaction type IDs the totals tell apart (CRE and INV).
        private enum TransactionType : long { Credit = 5, Invoice = 7 }

        private int rowOffset = 0;
        private int pageSize = 100;

        public string SortColumn { get; set; } = "UpdatedAt";
        public string SortDirection { get; set; } = "DESC";

        public event ClickMe CustomControlClickMe;

        public TransactionsList()
        {
            InitializeComponent();
        }
    }
}

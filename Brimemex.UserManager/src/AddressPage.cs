/*
 * Shows one address's fields in a property grid. The host sets DB, QueryAddress and Address, then
 * awaits DrawGrid1.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.UserManager.Controls
{
    /// <summary>
    /// The address tab on AffiliateDetail: the address's fields.
    /// </summary>
    public partial class AddressPage : UserControl
    {
        public DatabaseContext DB { get; set; }
        public IQueryable<Address> QueryAddress { get; set; }
        public Address Address { get; set; }

        public AddressPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the context, entity type name, query and ID into pgAddress, limits it to the
        /// Address group and a where clause on the address ID, then draws it. Address must be
        /// non-null.
        /// </summary>
        public async Task DrawGrid1()
        {
            pgAddress.DB = DB;
            pgAddress.ClassName = "Brimemex.Core.Entities.Address";
            pgAddress.ClassInstance = DB.Set(pgAddress.ClassName);
            pgAddress.Query = QueryAddress;
            pgAddress.ID = Address.AddressID;
            pgAddress.GroupNameFilter = "Address";
            pgAddress.WhereClause = $"AddressID = {Address.AddressID}";
            await pgAddress.DrawGrid(true);
        }
    }
}

/*
 * Shows a contact's fields and, below them, its first notification profile, each in its own
 * property grid. The host sets DB, QueryContact and Contact, then awaits DrawGrid1 and DrawGrid2.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.UserManager.Controls
{
    /// <summary>
    /// One contact's tab on AffiliateDetail: the contact's fields, and its first notification
    /// profile below them.
    /// </summary>
    public partial class ContactPage : UserControl
    {
        public DatabaseContext DB { get; set; }
        public IQueryable<Contact> QueryContact { get; set; }
        public Contact Contact { get; set; }

        public ContactPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Points pgContact at the Contact type, the supplied query and this contact's ID, filtered
        /// to the Contact group, then draws it.
        /// </summary>
        public async Task DrawGrid1()
        {
            pgContact.DB = DB;
            pgContact.ClassName = "Brimemex.Core.Entities.Contact";
            pgContact.ClassInstance = DB.Set(pgContact.ClassName);
            pgContact.Query = QueryContact;
            pgContact.ID = Contact.ContactID;
            pgContact.GroupNameFilter = "Contact";
            pgContact.WhereClause = $"ContactID = {Contact.ContactID}";
            await pgContact.DrawGrid(true);
        }

        public async Task DrawGrid2()
        {
            var profile = Contact.NotificationProfiles?.FirstOrDefault();
            // A contact with no profiles, or with a null collection, leaves the notification grid
            // unconfigured.
            if (profile == null) return;

            pgNotification.DB = DB;
            pgNotification.ClassName = "Brimemex.Core.Entities.NotificationProfile";
            pgNotification.ClassInstance = DB.Set(pgNotification.ClassName);
            // Unlike DrawGrid1, the query is built here and matches just the chosen profile's ID.
            pgNotification.Query = DB.NotificationProfiles.Where(n => n.NotificationProfileID == profile.NotificationProfileID);
            pgNotification.ID = profile.NotificationProfileID;
            pgNotification.GroupNameFilter = "Notification";
            pgNotification.WhereClause = $"NotificationProfileID = {profile.NotificationProfileID}";
            await pgNotification.DrawGrid(true);
        }
    }
}

/*
 * A user control that creates, shows and edits one affiliate record with its contacts, address,
 * bank details and notes, using the EF6 DatabaseContext. On load it reads
 * Session.ControlParameter, clears it, and passes either View or New to ManageAffiliate: New
 * builds and saves a fresh affiliate, while View lets the user pick one and then calls
 * ViewAffiliate. ViewAffiliate binds the affiliate to clientBindingSource and gives each property
 * grid a context, query, class name, group filter and where clause before calling DrawGrid, then
 * rebuilds the contact and address tabs. The Contact, ContactTabPage, Address and AddressTabPage
 * properties hold the current selection; the draw methods and the tab-selection handlers set them,
 * and the delete buttons act on them. Most methods open their own new DatabaseContext, so
 * Session.Affiliate, not a shared context, carries the current affiliate from one handler to the
 * next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Search = Brimemex.Core.Forms.Search;
using Geolocation = Brimemex.Core.Classes.Geolocation;

namespace Brimemex.UserManager.Controls
{
    public partial class AffiliateDetail : UserControl
    {
        /// <summary>
        /// Filters Affiliates down to the single row being viewed. ViewAffiliate sets it, and the
        /// General and Admin grids share it.
        /// </summary>
        IQueryable<Core.Entities.Affiliate> query;

        /// <summary>
        /// New is 0 and View is 1 by implicit numbering. ManageAffiliate branches on these two
        /// values only.
        /// </summary>
        public enum Action : byte
        {
            New = 0,
            View
        }

        public Core.Entities.Affiliate Affiliate { get; set; }
        /// <summary>
        /// The contact that Delete Contact marks as deleted. DrawContacts and ContactTabSelected
        /// set it, and it becomes null when the selected page's query returns no row.
        /// </summary>
        public Core.Entities.Contact Contact { get; set; }
        /// <summary>
        /// The address that Delete Address marks as deleted. DrawAddresses and AddressTabSelected
        /// set it.
        /// </summary>
        public Address Address { get; set; }
        /// <summary>
        /// The tab that Delete Address removes from tcAddresses. DrawAddresses and
        /// AddressTabSelected set it.
        /// </summary>
        public TabPage AddressTabPage { get; set; }
        public TabPage ContactTabPage { get; set; }

        public AffiliateDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BeginInvoke queues the work on the UI message loop, so it runs after this Load handler
        /// has returned. The parameter is cleared before dispatching, so a later Load does not
        /// repeat the action. ToUpper makes the match ignore case, so "view" and "View" both select
        /// View. Any other value does nothing.
        /// </summary>
        private void ClientDetail_Load(object sender, EventArgs e)
        {
            BeginInvoke((MethodInvoker)(() =>
            {
                if (Core.Entities.Session.ControlParameter.ToUpper() == "VIEW")
                {
                    Core.Entities.Session.ControlParameter = "";
                    ManageAffiliate(Action.View);
                }
                else if (Core.Entities.Session.ControlParameter.ToUpper() == "NEW")
                {
                    Core.Entities.Session.ControlParameter = "";
                    ManageAffiliate(Action.New);
                }
            }));
        }

        /// <summary>
        /// This is async void, so callers cannot await it or catch its exceptions. The View path
        /// reads Session.Affiliate after SelectAffiliate returns and hides tcMain when it is null.
        /// AddAffiliate makes tcMain visible again.
        /// </summary>
        public async void ManageAffiliate(Action action)
        {
            if (action == Action.New)
            {
                await AddAffiliate();
            }
            else if (action == Action.View)
            {
                await Core.Classes.Affiliate.SelectAffiliate(false);

                if (Core.Entities.Session.Affiliate != null)
                {
                    await ViewAffiliate(Core.Entities.Session.Affiliate.AffiliateID);
                }
                else
                {
                    tcMain.Visible = false;
                }
            }
        }

        /// <summary>
        /// Saves the new affiliate first, because the default contact and address are added through
        /// separate contexts that look it up by AffiliateID. It sets Session.Affiliate before those
        /// calls, and ViewAffiliate later reloads the whole record from the database.
        /// </summary>
        private async System.Threading.Tasks.Task AddAffiliate()
        {
            // FindAsync checks the context's tracked entities before it queries, so the repeated
            // company lookups below can all resolve to the same tracked Company instance.
            var db = new DatabaseContext();

            // CompanyName uses the localised text and falls back to an empty string when
            // LocaliseText returns null.
            var affiliate = new Core.Entities.Affiliate
            {
                Company = await db.Companies.FindAsync(Core.Entities.Session.Company.CompanyID),
                CreatedAt = DateTime.Now,
                CreatedBy = Core.Entities.Session.User.DisplayName,
                Name = "New",
                CompanyName = Helpers.LocaliseText("Affiliate") ?? ""
            };

            // Each new contact starts with exactly one empty NotificationProfile.
            // AddDefaultContact builds its contact the same way.
            affiliate.Contact = new Contact
            {
                Company = await db.Companies.FindAsync(Core.Entities.Session.Company.CompanyID),
                NotificationProfiles = new List<NotificationProfile>() { new NotificationProfile() }
            };

            affiliate.Address = new Address
            {
                Company = await db.Companies.FindAsync(Core.Entities.Session.Company.CompanyID),
            };

            affiliate.BankDetail = new BankDetail
            {
                Company = await db.Companies.FindAsync(Core.Entities.Session.Company.CompanyID),
            };

            db.Affiliates.Add(affiliate);
            await db.SaveChangesAsync();

            Core.Entities.Session.Affiliate = affiliate;
            await AddDefaultContact(affiliate);
            await AddDefaultAddress(affiliate);

            await db.SaveChangesAsync();

            // Redraws the grids and tabs from a fresh context, so they show what was just saved.
            await ViewAffiliate(affiliate.AffiliateID);

            tcMain.Visible = true;
        }

        /// <summary>
        /// One context serves the General, Admin and Financial grids, so they all share its change
        /// tracking. For AffiliateID 42, the where clause passed to the grids is "AffiliateID =
        /// 42".
        /// </summary>
        private async System.Threading.Tasks.Task ViewAffiliate(long affiliateID)
        {
            //get details from database via EF6
            var db = new DatabaseContext();

            var affiliate = await db.Affiliates.FindAsync(affiliateID);

            var className = "Brimemex.Core.Entities.Affiliate";
            var classInstance = db.Set(className);

            var sqlWhereClause = $"AffiliateID = {affiliate.AffiliateID}";

            query = db.Affiliates.Where(item => item.AffiliateID == affiliate.AffiliateID);

            //populate screen with stuff...
            clientBindingSource.DataSource = affiliate;

            //General 
            pgGeneral.DB = db;
            pgGeneral.ID = affiliate.AffiliateID;
            pgGeneral.ClassInstance = classInstance;
            pgGeneral.Query = query;
            pgGeneral.ClassName = className;
            pgGeneral.GroupNameFilter = "General";
            pgGeneral.WhereClause = sqlWhereClause;
            await pgGeneral.DrawGrid(true);

            //Admin 
            pgAdmin.DB = db;
            pgAdmin.ClassInstance = classInstance;
            pgAdmin.Query = query;
            pgAdmin.ClassName = className;
            pgAdmin.GroupNameFilter = "System";
            // The Admin grid shows the "System" group and is disabled, so it can only be read.
            pgAdmin.Enabled = false;
            pgAdmin.WhereClause = sqlWhereClause;
            await pgAdmin.DrawGrid(false);

            // Without bank details the Financial grid is not redrawn and keeps whatever it showed
            // before.
            if (affiliate.BankDetail != null)
            {
                var bankDetails = db.BankDetails.Where(item => item.BankDetailID == affiliate.BankDetail.BankDetailID);

                //Financial 
                pgFinancial.DB = db;
                pgFinancial.ClassName = "Brimemex.Core.Entities.BankDetail";
                pgFinancial.ClassInstance = db.Set(pgFinancial.ClassName.ToString());
                pgFinancial.Query = bankDetails;
                pgFinancial.GroupNameFilter = "General";
                pgFinancial.WhereClause = $"BankDetailID = {affiliate.BankDetail.BankDetailID}";
                await pgFinancial.DrawGrid(true);
            }

            //Contact
            await DrawContacts(affiliate);

            //Address
            await DrawAddresses(affiliate);
        }

        /// <summary>
        /// Adds a tab whose Tag is "Add". ContactTabSelected treats a tab with that Tag as a
        /// request to create a new contact.
        /// </summary>
        private void AddContactAddButton()
        {
            var tp = new TabPage("Add")
            {
                BackColor = Color.White
            };

            tp.Text = "Add";
            tp.Tag = "Add";

            tcContacts.TabPages.Add(tp);
        }

        /// <summary>
        /// Adds a new contact to the affiliate through its own context and saves it, which gives
        /// the contact its ContactID for the page's query. It returns a TabPage holding a drawn
        /// ContactPage but does not add that page to tcContacts; each caller decides what to do
        /// with it. The ContactPage keeps a reference to this context.
        /// </summary>
        private async System.Threading.Tasks.Task<TabPage> AddDefaultContact(Core.Entities.Affiliate affiliate)
        {
            var db = new DatabaseContext();

            var company = await db.Companies.FindAsync(Core.Entities.Session.Company.CompanyID);

            var editAffiliate = await db.Affiliates.FindAsync(affiliate.AffiliateID);

            var contact = new Contact()
            {
                Description = "Contact",
                Company = company,
                NotificationProfiles = new List<NotificationProfile>() { new NotificationProfile() }
            };

            editAffiliate.Contacts.Add(contact);
            await db.SaveChangesAsync();

            var tp = new TabPage(contact.Description)
            {
                BackColor = Color.White
            };

            // The description here is always "Contact", so both checks fall through and the tab
            // text stays "Contact". They mirror the fallback used in DrawContacts.
            if (contact.Description == "")
            {
                tp.Text = contact.CommunicationCategory.ToString();
            }

            if (contact.Description == null)
            {
                tp.Text = contact.CommunicationCategory.ToString();
            }

            var cp = new ContactPage();
            tp.Controls.Add(cp);
            cp.Dock = DockStyle.Fill;

            var className = "Brimemex.Core.Entities.Contact";
            var classInstance = db.Set(className);

            // Excluding deleted rows means that, once the contact is marked deleted, this page's
            // query returns nothing.
            IQueryable<Contact> sqlQuery = db.Contacts.Where(c => c.ContactID == contact.ContactID)
                                                .Where(c => c.IsDeleted == false);

            cp.DB = db;
            cp.QueryContact = sqlQuery;
            cp.Contact = contact;
            await cp.DrawGrid1();
            await cp.DrawGrid2();

            return tp;
        }

        /// <summary>
        /// An affiliate has a single Address, so assigning a new one replaces the previous
        /// reference, and the new address is saved with the description "Address". The method then
        /// redraws the address tab from this affiliate and reselects it, so the Address property
        /// points at the new row.
        /// </summary>
        private async System.Threading.Tasks.Task AddDefaultAddress(Core.Entities.Affiliate affiliate)
        {
            var db = new DatabaseContext();

            var editAffiliate = await db.Affiliates.FindAsync(affiliate.AffiliateID);

            // When the lookup finds nothing, the passed-in object is used so that the tab is still
            // drawn.
            if (editAffiliate == null)
            {
                editAffiliate = affiliate;
            }

            var address = new Address()
            {
                Description = "Address"
            };

            editAffiliate.Address = address;
            await db.SaveChangesAsync();

            await DrawAddresses(editAffiliate);

            await AddressTabSelected();
        }

        /// <summary>
        /// Rebuilds tcContacts with one tab per contact not marked deleted, ordered by Rank, and
        /// each ContactPage gets its own context. For example, contacts ranked 2, 1 (deleted) and 3
        /// produce tabs for rank 2 and then rank 3. Any exception appears in an ErrorMessage dialog
        /// and does not reach the caller.
        /// </summary>
        private async System.Threading.Tasks.Task DrawContacts(Core.Entities.Affiliate affiliate)
        {
            try
            {
                if (tcContacts.TabPages.Count > 0)
                {
                    foreach (TabPage tp in tcContacts.TabPages)
                    {
                        tcContacts.TabPages.Remove(tp);
                    }
                }

                if (affiliate.Contacts != null)
                {
                    var contacts = affiliate.Contacts.OrderBy(c => c.Rank).ToList();
                    var first = true;

                    foreach (var contact in contacts)
                    {
                        if (!contact.IsDeleted)
                        {
                            var db = new DatabaseContext();

                            var tp = new TabPage(contact.Description)
                            {
                                BackColor = Color.White
                            };

                            // An empty or null description would give a blank tab title, so the
                            // communication category is shown instead.
                            if (contact.Description == "")
                            {
                                tp.Text = contact.CommunicationCategory.ToString();
                            }

                            if (contact.Description == null)
                            {
                                tp.Text = contact.CommunicationCategory.ToString();
                            }

                            var cp = new ContactPage();
                            tp.Controls.Add(cp);
                            cp.Dock = DockStyle.Fill;

                            tcContacts.TabPages.Add(tp);
                            // After the loop, ContactTabPage and Contact refer to the first contact
                            // drawn. The delete button acts on these until another tab is
                            // selected.
                            if (first)
                            {
                                ContactTabPage = tp;
                                first = false;
                            }

                            var className = "Brimemex.Core.Entities.Contact";
                            var classInstance = db.Set(className);

                            // Limits each page to its own contact and excludes it once it has been
                            // marked deleted.
                            var sqlQuery = db.Contacts.Where(item => item.ContactID == contact.ContactID).Where(item => item.IsDeleted == false).OrderBy(item => item.Rank);

                            cp.DB = db;
                            cp.QueryContact = sqlQuery;
                            if (ContactTabPage == tp)
                            {
                                Contact = contact;
                            }
                            cp.Contact = contact;
                            await cp.DrawGrid1();
                            await cp.DrawGrid2();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var form = new ErrorMessage(ex.Message, ex);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Rebuilds tcAddresses, which holds at most one tab because the affiliate has a single
        /// Address. A deleted address produces no tab. Errors are shown in an ErrorMessage dialog.
        /// </summary>
        private async System.Threading.Tasks.Task DrawAddresses(Core.Entities.Affiliate affiliate)
        {
            try
            {
                if (tcAddresses.TabPages.Count > 0)
                {
                    foreach (TabPage tp in tcAddresses.TabPages)
                    {
                        tcAddresses.TabPages.Remove(tp);
                    }
                }

                if (affiliate.Address != null)
                {
                    var a = affiliate.Address;

                    if (!a.IsDeleted)
                    {
                        var db = new DatabaseContext();

                        var tp = new TabPage(a.Description)
                        {
                            BackColor = Color.White
                        };

                        var ap = new AddressPage();
                        tp.Controls.Add(ap);
                        ap.Dock = DockStyle.Fill;

                        tcAddresses.TabPages.Add(tp);
                        AddressTabPage = tp;

                        var className = "Brimemex.Core.Entities.Address";
                        var classInstance = db.Set(className);

                        var sqlQuery = db.Addresses.Where(item => item.AddressID == a.AddressID).Where(item => item.IsDeleted == false);

                        ap.DB = db;
                        ap.QueryAddress = sqlQuery;
                        ap.Address = a;
                        Address = a;
                        await ap.DrawGrid1();
                    }
                }
            }
            catch (Exception ex)
            {
                var form = new ErrorMessage(ex.Message, ex);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Works on Session.Affiliate, not on a field of this control, and then brings the
        /// Addresses tab to the front.
        /// </summary>
        private async void btnAddAddress_Click(object sender, EventArgs e)
        {
            await AddDefaultAddress(Core.Entities.Session.Affiliate);

            tcMain.SelectedTab = tpAddresses;
        }

        private async void btnAddNote_Click(object sender, EventArgs e)
        {
            await AddNote();
        }

        /// <summary>
        /// Puts the new note above the existing text and then stores the whole text in
        /// affiliate.Notes. For example, existing text "old" and input " call back " give
        /// "&lt;yyyy-MM-dd HH:mm:ss&gt; (&lt;display name&gt;): call back\r\nold". Empty input
        /// still adds a line holding only the stamp and the name. notesTextBox is read-only, so
        /// notes change only here.
        /// </summary>
        private async System.Threading.Tasks.Task AddNote()
        {
            var db = new DatabaseContext();

            var affiliate = await db.Affiliates.FindAsync(Core.Entities.Session.Affiliate.AffiliateID);

            var date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            notesTextBox.Text = $"{date} ({Core.Entities.Session.User.DisplayName}): {this.tbNote.Text.Trim()}\r\n{notesTextBox.Text.Trim()}";

            tbNote.Text = "";

            affiliate.Notes = notesTextBox.Text;
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Pressing Return in the note box adds the note, the same as clicking Add Note.
        /// </summary>
        private async void tbNote_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                await AddNote();
            }
        }

        /// <summary>
        /// Soft-deletes by setting IsDeleted; the row stays in the database. The No button is the
        /// default, so pressing Enter cancels. Afterwards it removes the tab held in
        /// ContactTabPage, not necessarily the tab currently selected.
        /// </summary>
        private async void btnDeleteContact_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("You are about to delete this contact.\r\n\r\nAre you sure you want to continue?", "Delete Client Contact", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                var db = new DatabaseContext();

                var c = await db.Contacts.FindAsync(Contact.ContactID);
                c.IsDeleted = true;

                db.SaveChanges();

                tcContacts.TabPages.Remove(ContactTabPage);
            }
        }

        private async void tcContacts_SelectedIndexChanged(object sender, EventArgs e)
        {
            await ContactTabSelected();
        }

        /// <summary>
        /// Picks the current contact tab: the only tab when there is one, or the selected tab when
        /// there are several. A tab tagged "Add" shows "Adding..." while a default contact is
        /// created and then gets its "Add" text back. For any other tab, Contact is read again from
        /// that page's query, so a contact already marked deleted leaves Contact null.
        /// </summary>
        private async System.Threading.Tasks.Task ContactTabSelected()
        {
            if (tcContacts.TabCount >= 1)
            {
                if (tcContacts.TabCount == 1)
                {
                    ContactTabPage = tcContacts.TabPages[0];
                }
                else if (tcContacts.TabCount > 1 && tcContacts.SelectedTab != null)
                {
                    ContactTabPage = tcContacts.SelectedTab;
                }

                if (ContactTabPage != null)
                {
                    if (ContactTabPage.Tag != null)
                    {
                        if (ContactTabPage.Tag.ToString() == "Add")
                        {
                            ContactTabPage.Text = "Adding...";

                            var tp = await AddDefaultContact(Core.Entities.Session.Affiliate);

                            ContactTabPage.Text = "Add";
                            tcMain.SelectedTab = tpContacts;

                            tcContacts.SelectedTab = tp;
                        }
                    }
                    else
                    {
                        foreach (var control in ContactTabPage.Controls)
                        {
                            if (control is ContactPage)
                            {
                                var contacts = await ((ContactPage)control).QueryContact.ToListAsync();

                                if (contacts.Count > 0)
                                {
                                    var contact = contacts.First();
                                    Contact = contact;
                                }
                                else
                                {
                                    Contact = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like ContactTabSelected but for addresses, and without the "Add" tab case. Address
        /// becomes the first row returned by the AddressPage's query.
        /// </summary>
        private async System.Threading.Tasks.Task AddressTabSelected()
        {
            if (tcAddresses.TabCount >= 1)
            {
                if (tcAddresses.TabCount == 1)
                {
                    AddressTabPage = tcAddresses.TabPages[0];
                }
                else if (tcAddresses.TabCount > 1)
                {
                    AddressTabPage = tcAddresses.SelectedTab;
                }

                foreach (var control in AddressTabPage.Controls)
                {
                    if (control is AddressPage)
                    {
                        var addresses = await ((AddressPage)control).QueryAddress.ToListAsync();

                        var address = addresses.First();
                        Address = address;
                    }
                }
            }
        }

        private async void tcAddresses_SelectedIndexChanged(object sender, EventArgs e)
        {
            await AddressTabSelected();
        }

        /// <summary>
        /// Soft-deletes the address held in Address and removes the tab held in AddressTabPage. The
        /// No button is the default.
        /// </summary>
        private async void btnDeleteAddress_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("You are about to delete this address.\r\n\r\nAre you sure you want to continue?", "Delete Client Address ", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                var db = new DatabaseContext();

                var a = await db.Addresses.FindAsync(Address.AddressID);

                a.IsDeleted = true;

                await db.SaveChangesAsync();

                tcAddresses.TabPages.Remove(AddressTabPage);
            }
        }

        /// <summary>
        /// Soft-deletes the session's affiliate, clears Session.Affiliate and hides the whole
        /// control. When no affiliate is in session, confirming does nothing.
        /// </summary>
        private async void btnDeleteAffiliate_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("You are about to delete this Affiliate.\r\n\r\nAre you sure you want to continue?", "Delete Affiliate ", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                var db = new DatabaseContext();

                if (Core.Entities.Session.Affiliate != null)
                {
                    var a = await db.Affiliates.FindAsync(Core.Entities.Session.Affiliate.AffiliateID);
                    a.IsDeleted = true;

                    await db.SaveChangesAsync();

                    Core.Entities.Session.Affiliate = null;

                    this.Visible = false;
                }
            }
        }

        private async void btnAddAffiliate_Click(object sender, EventArgs e)
        {
            await AddAffiliate();
        }

        /// <summary>
        /// Creates and saves a default contact for Session.Affiliate, adds its tab to tcContacts
        /// and selects that tab.
        /// </summary>
        private async void btnAddContact_Click_1(object sender, EventArgs e)
        {
            var tp = await AddDefaultContact(Core.Entities.Session.Affiliate);
            tcMain.SelectedTab = tpContacts;

            tcContacts.TabPages.Add(tp);
            tcContacts.SelectedTab = tp;
        }

        /// <summary>
        /// Lets the user pick a contact through SelectContact. When one is chosen, shows its first
        /// name and surname in a message box.
        /// </summary>
        private async void btnAddExistingContact_Click(object sender, EventArgs e)
        {
            var contact = await SelectContact();

            if (contact != null)
            {
                MessageBox.Show("Do you want to clone '" + contact.FirstName + " " + contact.Surname + "'?");
            }
        }

        /// <summary>
        /// Opens a Search dialog over ContactsGrid, limited to the session company and ordered by
        /// DisplayName. It returns null when the dialog is cancelled or the chosen value is null or
        /// empty. A value that is not a number leaves id at 0, and that key is looked up.
        /// </summary>
        private async System.Threading.Tasks.Task<Contact> SelectContact()
        {
            var db = new DatabaseContext();

            var f = new Search();
            f.Heading = "Select a Contact";
            f.DB = db;
            f.SearchText = "DisplayName";
            f.DisplayText = "DisplayName";
            f.PrimaryKey = "ContactID";
            f.TableName = "ContactsGrid";
            f.OrderColumn = "DisplayName";
            f.WhereClause = $"Company_CompanyID = {Core.Entities.Session.Company.CompanyID}";
            f.LoadDefaultData();
            f.ShowDialog();

            if (!f.Cancelled)
            {
                if (f.SearchValue != null)
                {
                    if (f.SearchValue != "")
                    {
                        long.TryParse(f.SearchValue, out long id);

                        var contact = await db.Contacts.FindAsync(id);

                        return contact;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same flow as SelectContact, but over Users: it searches by UserName and shows
        /// DisplayName. For company 7 the filter is "Company_CompanyID = 7 AND IsDeleted = 0",
        /// which leaves deleted users out of the list.
        /// </summary>
        private async System.Threading.Tasks.Task<Core.Entities.User> SelectUser()
        {
            var db = new DatabaseContext();

            var f = new Search();
            f.Heading = "Select a User";
            f.DB = db;
            f.SearchText = "UserName";
            f.DisplayText = "DisplayName";
            f.PrimaryKey = "UserID";
            f.TableName = "Users";
            f.OrderColumn = "DisplayName";
            f.WhereClause = $"Company_CompanyID = {Core.Entities.Session.Company.CompanyID} AND IsDeleted = 0";
            f.LoadDefaultData();
            f.ShowDialog();

            if (!f.Cancelled)
            {
                if (f.SearchValue != null)
                {
                    if (f.SearchValue != "")
                    {
                        long.TryParse(f.SearchValue, out long id);

                        var user = await db.Users.FindAsync(id);

                        return user;
                    }
                }
            }

            return null;
        }

        private void pgGeneral_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This button starts hidden, set in the designer. The activity indicator is closed in
        /// finally, so it closes even when the import throws. The string the import returns is
        /// shown to the user as it stands.
        /// </summary>
        private async void btnGeofenceImport_Click(object sender, EventArgs e)
        {
            var openFileDialog1 = new OpenFileDialog
            {
                Title = "Browse KML shape files",
                CheckFileExists = true,
                CheckPathExists = true,
                DefaultExt = "KML",
                Filter = "KML files (*.kml)|*.kml",
                FilterIndex = 2,
                RestoreDirectory = true,
                ReadOnlyChecked = true,
                ShowReadOnly = true
            };

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                var activity = new ActivityIndicator();
                activity.SetText("Importing geofence data...");
                activity.Show();

                try
                {
                    var result = await Geolocation.ImportKMLGeofences(openFileDialog1.FileName, "Area", "", null);

                    MessageBox.Show(result);
                }
                finally
                {
                    activity.Close();
                }
            }
        }

        /// <summary>
        /// Lets the user pick a user through SelectUser. When one is chosen, shows the first and
        /// last name in a message box.
        /// </summary>
        private async void btnCreateContactFromUser_Click(object sender, EventArgs e)
        {
            var user = await SelectUser();

            if (user != null)
            {
                MessageBox.Show("Do you want to add '" + user.FirstName + " " + user.LastName + "'?");
            }
        }
    }
}

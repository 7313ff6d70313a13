/*
 * Lets an administrator manage a company's users in a WinForms control. It lists active or
 * inactive users, shows one user's details with their assigned forms, checklists, sub users and
 * visible affiliates, and saves the company settings that hold default roles and layouts for new
 * users. Most of these lists are stored in the database as comma-separated strings: the grids are
 * filled by splitting them, and saved by joining the checked rows back together. Selecting a row
 * in dgvUsers sets CurrentUserID through LoadUserDetail, and the CellEndEdit handlers write back
 * to that user. New users are created through a web API, where an invitation is posted before any
 * registration.
 */
using Brimemex.Communication.Classes.SMS;
using Brimemex.Core.Classes;
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Search = Brimemex.Core.Forms.Search;
using Affiliate = Brimemex.Core.Entities.Affiliate;
using RestSharp;
using RestSharp.Authenticators;
using Newtonsoft;
using Newtonsoft.Json;
using System.Transactions;
using ClosedXML.Excel;

namespace Brimemex.UserManager.Controls
{
    public partial class UserList : UserControl
    {
        /// <summary>
        /// The user shown in the detail tabs; -1 when none is chosen.
        /// </summary>
        public long CurrentUserID { get; set; } = -1;

        /// <summary>
        /// True lists the active users, false the inactive ones (the tabs of tcUserTypes).
        /// </summary>
        public bool ActiveFilter { get; set; } = true;

        /// <summary>
        /// Set by the Invite and Add buttons. RegisterUser stops after the invitation in Invite
        /// mode, and in Add mode it also registers the account.
        /// </summary>
        public UserCreation UserCreation { get; set; } = UserCreation.Invite;

        public UserList()
        {
            InitializeComponent();

            DataGridViewExpantension.DoubleBuffered(this.dgvUsers, true);
            DataGridViewExpantension.DoubleBuffered(this.dgvWorksheetAccess, true);
        }

        /// <summary>
        /// This is an async void event handler, so an exception from SetGUI has no awaiting caller
        /// and is raised on the UI thread.
        /// </summary>
        private async void UserList_Load(object sender, EventArgs e)
        {
            await SetGUI();
        }

        /// <summary>
        /// Fills the roles, layouts and worksheet access grids and the user list.
        /// </summary>
        private async Task SetGUI()
        {
            DatabaseContext db = new DatabaseContext();
            // This settings row may be null. In that case each default list below falls back to an
            // empty string, and no worksheet group columns are created.
            Setting setting = await db.Settings.FirstOrDefaultAsync(s => s.Company.CompanyID == Session.Company.CompanyID);

            dgvRoles.Rows.Clear();
            // The list is split and trimmed, so a stored "Admin, Sales" matches the role names
            // "Admin" and "Sales". A role is pre-checked only on an exact, case-sensitive name
            // match.
            string[] defaultRoles = (setting?.DefaultRolesForNewUsers ?? "").Split(',').Select(r => r.Trim()).ToArray();
            foreach (MenuRole role in await Core.API.Menu.GetRolesAsync())
            {
                // Roles named in HiddenRoles get no row, so they can't be chosen here.
                // btnSetDefaultRoles_Click carries them over in the saved setting instead.
                if (!HiddenRoles.Contains(role.RoleName))
                    dgvRoles.Rows.Add(defaultRoles.Contains(role.RoleName), role.RoleName);
            }

            dgvLayouts.Rows.Clear();
            // Layouts use the same comma-list match as roles, keyed on the layout Code. Only
            // active, non-deleted layouts are listed, in Code order.
            string[] defaultLayouts = (setting?.DefaulLayoutsForNewUsers ?? "").Split(',').Select(l => l.Trim()).ToArray();
            foreach (Layout layout in await db.Layouts.Where(l => l.IsActive && !l.IsDeleted).OrderBy(l => l.Code).ToListAsync())
            {
                dgvLayouts.Rows.Add(defaultLayouts.Contains(layout.Code), layout.Code);
            }

            // One row per user, one check column per worksheet group of the settings.
            dgvWorksheetAccess.Rows.Clear();
            // The columns are rebuilt on every call because the group columns come from the
            // settings. The menu items are cleared with them, so the toggle items match the
            // current columns.
            dgvWorksheetAccess.Columns.Clear();
            cmsWorksheetAccess.Items.Clear();
            dgvWorksheetAccess.Columns.Add("WorksheetUserID", "ID");
            dgvWorksheetAccess.Columns.Add("WorksheetUser", "User");
            // Blank entries are dropped here, unlike in the role and layout lists, because each
            // group becomes a column name. For example, "A, ,B" gives the columns A and B.
            string[] groups = (setting?.WorksheetGroups ?? "").Split(',').Select(g => g.Trim()).Where(g => g != "").ToArray();
            foreach (string group in groups)
            {
                dgvWorksheetAccess.Columns.Add(new DataGridViewCheckBoxColumn() { Name = group, HeaderText = group });
                // The Tag holds the group name. There is one item per group column, and all items
                // are wired to the same click handler.
                ToolStripMenuItem item = new ToolStripMenuItem("Toggle " + group) { Tag = group };
                item.Click += ToggleWorksheetAccessMenuItem_Click;
                cmsWorksheetAccess.Items.Add(item);
            }
            // Only active, non-deleted users of the company get a row here, whatever ActiveFilter
            // is set to.
            var users = await db.Users.Where(u => u.Company.CompanyID == Session.Company.CompanyID && u.IsActive && !u.IsDeleted).OrderBy(u => u.DisplayName).ToListAsync();
            foreach (User user in users)
            {
                // Rows.Add() returns the index of the new row, which is used to fetch the row so
                // its cells can be filled by column name.
                DataGridViewRow row = dgvWorksheetAccess.Rows[dgvWorksheetAccess.Rows.Add()];
                row.Cells["WorksheetUserID"].Value = user.UserID;
                row.Cells["WorksheetUser"].Value = user.DisplayName;
                // A cell is checked when its group appears in the user's VisibleGroups. With
                // VisibleGroups "A,C" and groups A, B and C, the row shows true, false, true.
                string[] visible = (user.VisibleGroups ?? "").Split(',').Select(g => g.Trim()).ToArray();
                foreach (string group in groups)
                    row.Cells[group].Value = visible.Contains(group);
            }

            await LoadUserGrid(ActiveFilter);
        }

        /// <summary>
        /// Binds dgvUsers to an anonymous projection of the company's non-deleted users whose
        /// IsActive equals active, ordered by display name. The selection, SMS and license handlers
        /// read the projection's property names (UserID, MobileNumber) as column names.
        /// </summary>
        private async Task LoadUserGrid(bool active)
        {
            lblLoading.Text = "Loading users...";
            DatabaseContext db = new DatabaseContext();
            dgvUsers.DataSource = await db.Users.
                Where(u => u.Company.CompanyID == Session.Company.CompanyID && u.IsActive == active && !u.IsDeleted).
                OrderBy(u => u.DisplayName).
                Select(u => new { u.UserID, u.UserName, u.DisplayName, u.Email, u.MobileNumber, u.IsEnterprise, u.LastLoginDate }).
                ToListAsync();
            lblLoading.Text = "";
        }

        private async void dgvUsers_SelectionChanged(object sender, EventArgs e)
        {
            // The null checks skip moments when no row is current and rows with no ID. The cell is
            // unboxed as int, so the bound UserID must be an int.
            if (dgvUsers.CurrentRow != null && dgvUsers.CurrentRow.Cells["UserID"].Value != null)
                await LoadUserDetail((int)dgvUsers.CurrentRow.Cells["UserID"].Value);
        }

        /// <summary>
        /// Shows the user in pgUser and fills the forms, checklists, sub users and visible
        /// affiliates grids from the user's assigned lists.
        /// </summary>
        private async Task LoadUserDetail(long userID)
        {
            // CurrentUserID is set before the lookup. It therefore changes even when the user is
            // not found and the method returns early.
            CurrentUserID = userID;
            DatabaseContext db = new DatabaseContext();
            User user = await db.Users.FindAsync((int)userID);
            if (user == null)
                return;

            // pgUser is handed this context, the User entity set, and both a query and a where
            // clause that select only this user. Its grid is limited to the General group, and
            // DrawGrid is awaited only after all of these are set.
            pgUser.DB = db;
            pgUser.ClassName = "Brimemex.Core.Entities.User";
            pgUser.ClassInstance = db.Set(pgUser.ClassName);
            pgUser.Query = db.Users.Where(u => u.UserID == user.UserID);
            pgUser.ID = user.UserID;
            pgUser.GroupNameFilter = "General";
            pgUser.WhereClause = $"UserID = {user.UserID}";
            await pgUser.DrawGrid(true);

            Setting setting = await db.Settings.FirstOrDefaultAsync(s => s.Company.CompanyID == Session.Company.CompanyID);
            // The offered forms and checklists are the company defaults plus whatever the user
            // already has. An assignment that is not among the defaults still gets a row and can
            // be unchecked.
            FillAssignedGrid(dgvForms, setting?.DefaultFormsForNewUsers, user.AssignedForms);
            FillAssignedGrid(dgvChecklists, setting?.DefaultChecklistsForNewUsers, user.AssignedChecklists);

            dgvSubUsers.Rows.Clear();
            // Gives one trimmed row per non-blank name in the user's SubUsers list.
            foreach (string subUser in user.SubUsers.Split(',').Where(s => s.Trim() != ""))
                dgvSubUsers.Rows.Add(subUser.Trim());

            dgvVisibleAffiliates.Rows.Clear();
            // Affiliates are matched by ID text: AssignedAffiliates "4,9" checks the rows of
            // affiliates 4 and 9. Every active, non-deleted affiliate of the company is listed,
            // checked or not.
            string[] assigned = (user.AssignedAffiliates ?? "").Split(',').Select(a => a.Trim()).ToArray();
            var affiliates = await db.Affiliates.Where(a => a.Company.CompanyID == Session.Company.CompanyID && a.IsActive && !a.IsDeleted).OrderBy(a => a.Name).ToListAsync();
            foreach (Affiliate affiliate in affiliates)
                dgvVisibleAffiliates.Rows.Add(assigned.Contains(affiliate.AffiliateID.ToString()), affiliate.AffiliateID, affiliate.Name);
        }

        /// <summary>
        /// One row per available or assigned item, checked when assigned; the row Tag holds the item.
        /// </summary>
        private static void FillAssignedGrid(DataGridView dgv, string available, string assigned)
        {
            dgv.Rows.Clear();
            // Blank entries are removed, so a null or empty assigned list checks nothing.
            var chosen = (assigned ?? "").Split(',').Select(s => s.Trim()).Where(s => s != "").ToList();
            // Union lists the available items first, then appends any assigned items not among
            // them, without duplicates. For example, available "A,B" and assigned "B,C" give the
            // rows A (unchecked), B (checked) and C (checked).
            foreach (string item in (available ?? "").Split(',').Select(s => s.Trim()).Where(s => s != "").Union(chosen))
            {
                int r = dgv.Rows.Add(chosen.Contains(item), item);
                // The form and checklist CellEndEdit handlers read this Tag back when saving.
                dgv.Rows[r].Tag = item;
            }
        }

        /// <summary>
        /// Saves each row's checked worksheet groups as that user's VisibleGroups.
        /// </summary>
        private async Task SaveWorksheetAccessAsync()
        {
            // Every row is changed in one context and written by a single SaveChangesAsync, so
            // nothing is stored until all rows have been processed.
            lblLoading.Text = "Saving worksheet access...";
            DatabaseContext db = new DatabaseContext();
            foreach (DataGridViewRow row in dgvWorksheetAccess.Rows)
            {
                // The ID cell is unboxed as int. A user who is not found is skipped.
                User user = await db.Users.FindAsync((int)row.Cells["WorksheetUserID"].Value);
                if (user == null)
                    continue;
                // Only check-box columns count, so the ID and name columns are ignored. A cell
                // counts only when it holds true, so a null cell means not granted. With A and C
                // checked, the result is "A,C".
                user.VisibleGroups = string.Join(",", dgvWorksheetAccess.Columns.Cast<DataGridViewColumn>().
                    Where(c => c is DataGridViewCheckBoxColumn && row.Cells[c.Name].Value is bool granted && granted).
                    Select(c => c.Name));
            }
            await db.SaveChangesAsync();
            lblLoading.Text = "";
        }

        private void btnAddUser_Click(object sender, EventArgs e)
        {
            // Reuses the invitation panel in Add mode. RegisterUser reads UserCreation when the
            // send button is pressed.
            this.panInviteUser.Visible = true;
            this.btnSendInvitation.Text = "&Add";
            UserCreation = UserCreation.Add;
        }

        private async void btnSetAsDefaultLayout_Click(object sender, EventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            lblLoading.Text = "Saving default layouts to settings...";

            string layouts = "";
            foreach(DataGridViewRow drv in dgvLayouts.Rows)
            {
                // The cell is unboxed as bool, so every row's check cell must hold a value.
                bool isChecked = (bool)drv.Cells["SelectedLayout"].Value;
                // Commas are removed from the code because the setting is stored as a
                // comma-separated list.
                string layout = drv.Cells["Layout"].Value.ToString().Replace(",","");

                if(isChecked)
                {
                    layouts += layout + ",";
                }
            }
            // If the company has no settings row, nothing is saved and no message is shown.
            Setting setting = await db.Settings.FirstOrDefaultAsync(s => s.Company.CompanyID == Session.Setting.Company.CompanyID);
            if(setting != null)
            {
                // Trim drops the trailing comma: with L1 and L2 checked, the loop builds "L1,L2,"
                // and "L1,L2" is stored.
                setting.DefaulLayoutsForNewUsers = layouts.Trim(',');
                await db.SaveChangesAsync();
                lblLoading.Text = "";
                MessageBox.Show("These layouts will be assigned to newly Invited and Added users:\r\n" + layouts.Replace(",","\r\n"));
            }
        }

        /// <summary>
        /// Returns a random non-negative number as uppercase hex of up to eight digits. Four bytes
        /// from the cryptographic generator become an Int32, and masking with int.MaxValue clears
        /// the sign bit, so the result runs from 0 to 7FFFFFFF with no leading zeros. RegisterUser
        /// uses it as the new user's password.
        /// </summary>
        private string RandomHex()
        {
            byte[] bytes = new byte[4];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            return (BitConverter.ToInt32(bytes, 0) & int.MaxValue).ToString("X");
        }

        /// <summary>
        /// Decides whether a new user may be added. If the session user already has a linked
        /// client, the admin is asked to confirm, with No as the default button. Otherwise, when
        /// the setting requires it, the admin must pick a client. That client is reloaded in a new
        /// context and stored on Session.User.LinkedClient. Cancelling the picker, or a client that
        /// is not found, gives false. When neither case applies, the result is true.
        /// </summary>
        private async Task<bool> EnforceLinkedClient()
        {
            bool okToAdd = true;

            if (Session.User.LinkedClient != null)
                okToAdd = MessageBox.Show("You are about to add this user to '" + Session.User.LinkedClient.CompanyName + "'\r\n\r\nAre you sure?", "Add User", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
            else if (Session.Setting.IsValidateNewUserLinkedClients)
            {
                DatabaseContext db = new DatabaseContext();
                Client client = await SelectClient();
                if (client != null)
                {
                    Client c = await db.Clients.FindAsync(client.ClientID);
                    if(c != null)
                    {
                        // With the client stored on the session, later calls take the confirmation
                        // branch, and RegisterUser uses its ClientID for the new user.
                        Session.User.LinkedClient = c;
                        okToAdd = true;
                    }
                    else okToAdd = false;
                }
                else okToAdd = false;
            }

            return okToAdd;
        }

        private async void btnSendInvitation_Click(object sender, EventArgs e)
        {
            // Reads the panel fields, shows whatever message RegisterUser returns, hides the panel
            // and reloads all grids through SetGUI.
            string mobile = tbMobile.Text.Trim();
            string email = tbEmail.Text.Trim();
            string firstname = tbName.Text.Trim();
            string surname = tbSurname.Text.Trim();
            bool sendEmail = cbSendEmail.Checked;
            bool sendSms = cbSendSms.Checked;
            MessageBox.Show(await RegisterUser(mobile, email, firstname, surname, sendEmail, sendSms));
            this.panInviteUser.Visible = false;
            await SetGUI();
        }

        /// <summary>
        /// Posts an invitation for the mobile and email to the web API's invitation/send route,
        /// using the session's basic credentials. In Invite mode it returns the status and body. In
        /// Add mode it reads back the newest matching invitation from the database to get its code,
        /// then posts a user to user/register with a random hex password. If no matching invitation
        /// is found, it reaches the final return.
        /// </summary>
        private async Task<string> RegisterUser(string mobile, string registrationEmail, string firstname, string surname, bool sendEmail, bool sendSms)
        {

            // The linked-client check comes first, so a refused or cancelled check sends no
            // request at all.
            if (!await EnforceLinkedClient()) return "Unable to add new User. A Client must be linked to your account first.";

            Invitation invitation = new Invitation();
            invitation.MobileNumber = mobile;
            invitation.RegistrationEmail = registrationEmail;
            invitation.IsSendWelcomeMessage = false;

            var route = "invitation/send";

            var client = new RestClient(Session.WebAPIPath);
            var request = new RestRequest(route, Method.Post)
            {
                Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password)
            };
            request.AddJsonBody(invitation);

            var response = client.Execute<string>(request);
            // Any status other than 200 OK returns the raw body before either mode is handled.
            if (response.StatusCode != HttpStatusCode.OK) return response.Content;

            
            if (UserCreation == UserCreation.Invite) return "Invitation Response: " + response.StatusDescription + "\r\n" + response.Content;
            else if (UserCreation == UserCreation.Add)
            {
                DatabaseContext db = new DatabaseContext();
                // Email and mobile must both match, and the invitation must be unredeemed and not
                // yet expired. Sorting newest first by CreatedAt, then Take(1), picks the most
                // recent one.
                var invitations = db.Invitations.
                    Where(i => i.RegistrationEmail == invitation.RegistrationEmail && i.MobileNumber == invitation.MobileNumber && i.IsRedeemed == false && i.ExpireAt > DateTime.Now).
                    OrderByDescending(o => o.CreatedAt).
                    Take(1).ToArray();

                if (invitations.Length > 0)
                {
                    string code = invitations[0].Code;

                    AppUser user = new AppUser();
                    user.RegistrationEmail = invitation.RegistrationEmail;
                    user.MobileNumber = invitation.MobileNumber;
                    user.InvitationCode = code;
                    user.FirstName = firstname;
                    user.LastName = surname;
                    user.Password = RandomHex();
                    // -1 is kept only when the session user has no linked client; the next lines
                    // replace it otherwise.
                    user.LinkedClientID = -1;
                    user.InvitedByEmail = Session.User.Email;
                    user.SendSms = sendSms;
                    user.SendEmail = sendEmail;
                    

                    if (Session.User.LinkedClient != null) user.LinkedClientID = Session.User.LinkedClient.ClientID;

                    route = "user/register";
                    client = new RestClient(Session.WebAPIPath);
                    // This second request is built without an authenticator, unlike the invitation
                    // request.
                    request = new RestRequest(route, Method.Post);
                    request.AddJsonBody(user);
                    response = client.Execute<string>(request);
                    return "Response: " + response.StatusDescription + "\r\n" + response.Content;

                }
            }

            return "Unknown UserCreation";
        }

        private async void sendSMSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string responses = "";
            // For each selected user row, sends the typed text with a fixed prefix as an SMS and
            // collects one status line per number.
            if (dgvUsers.SelectedRows.Count > 0)
            {

                UserInput input = new UserInput();
                input.FieldTitle = string.Format("Type an SMS to be sent to {0} user{1}", dgvUsers.SelectedRows.Count, dgvUsers.SelectedRows.Count == 1 ? "" : "s");
                input.ShowDialog();
                if (!input.IsCancel)
                {
                    foreach (DataGridViewRow drv in dgvUsers.SelectedRows)
                    {
                        string MobileNumber = drv.Cells["MobileNumber"].Value.ToString();
                        ActivityIndicator  activity = new ActivityIndicator();
                        activity.Show();
                        activity.SetText("Sending SMS to " + MobileNumber);
                        DatabaseContext db = new DatabaseContext();
                        var company = await db.Companies.FindAsync(Session.Company.CompanyID);
                        // One SMS credit is counted and saved on the company before each send, so
                        // a send that fails still uses a credit.
                        company.SMSCreditsUsed++;
                        await db.SaveChangesAsync();
                        Sms sms = new Sms();
                        sms.Campaign = "pic2task";
                        sms.Message = "Pic2Task: " + input.Value.Trim();
                        sms.RecipientNumber = MobileNumber;
                        string response = await SMS.Send(sms);

                        string r = "";
                        try
                        {

                            // The gateway reply is read as a JSON array whose first element holds
                            // status.type. A reply that doesn't fit this shape is shown as raw
                            // text instead, and an empty reply is shown as an error.
                            var json_data = JsonConvert.DeserializeObject<dynamic>(response);
                            r = json_data[0].status.type;

                        }
                        catch
                        {
                            r = String.IsNullOrWhiteSpace(response) ? "ERROR (no response from gateway)" : response.Trim();
                        }

                        responses += MobileNumber + ": " + r + "\r\n";

                        // Every attempt is logged with its message, number and outcome.
                        await Helpers.LogAsync("SMS", "SMS '" + sms.Message + "' sent to " + MobileNumber + ": " + r);
                        activity.Close();
                    }
                }
                // The summary is shown even when the input was cancelled, in which case it is
                // empty.
                MessageBox.Show(responses);
            }
        }

        private void btnCancelAdd_Click(object sender, EventArgs e)
        {
            this.panInviteUser.Visible = false;
        }

        /// <summary>
        /// Shows the Search dialog over the Clients table, limited to active, non-deleted rows
        /// whose Tags equal the company's translated term for Client. The same term is used in the
        /// heading. The chosen key is parsed as a long and the client is loaded from this method's
        /// own context. The method returns null when the dialog is cancelled or nothing is chosen.
        /// Both callers reload the client in their own context before assigning it.
        /// </summary>
        public static async Task<Client> SelectClient()
        {
            DatabaseContext db = new DatabaseContext();
            string clientTerm = "Client";
            var dic = Helpers.CreateDictionary(Languages.English, Session.Company.CompanyID, showAction: true) ;
            clientTerm = Helpers.Translate("*|" + clientTerm + "|*", dic);
            

            Search search = new Search();
            search.Heading = "Select a " + clientTerm;
            search.DB = db;
            search.SearchText = "CompanyName";
            search.DisplayText = "CompanyName";
            search.PrimaryKey = "ClientID";
            search.TableName = "Clients";
            search.OrderColumn = "CompanyName";
            search.WhereClause = "Tags = '" + clientTerm  + "' AND IsActive = 1 AND IsDeleted = 0";
            search.LoadDefaultData();
            search.ShowDialog();

            if (!search.Cancelled && search.SearchValue != null && search.SearchValue != "")
            {
                long clientID = long.Parse(search.SearchValue);
                Client client = await db.Clients.FindAsync(clientID);
                return client;
            }
            return null;
        }

        private void btnInviteUser_Click_1(object sender, EventArgs e)
        {
            // Opens the same panel as Add, but in Invite mode.
            this.panInviteUser.Visible = true;
            this.btnSendInvitation.Text = "&Invite";
            UserCreation = UserCreation.Invite;
        }

        /// <summary>
        /// Saves the checked role rows as the company's default roles for new users. The indicator
        /// is closed in finally, including on the early return when there is no settings row.
        /// </summary>
        private async void btnSetDefaultRoles_Click(object sender, EventArgs e)
        {
            var activity = new ActivityIndicator();
            activity.SetText("Setting default roles...");
            activity.Show();
            try
            {
                DatabaseContext db = new DatabaseContext();
                lblLoading.Text = "Saving default roles to settings...";

                var setting = await db.Settings.FirstOrDefaultAsync(s => s.Company.CompanyID == Session.Setting.Company.CompanyID);
                if (setting == null)
                {     return;       }

                // Hidden roles already in the setting are kept first, because they have no row to
                // be checked. For example, stored "H,Old" with H in HiddenRoles and only New
                // checked saves "H,New".
                var existing = (setting.DefaultRolesForNewUsers ?? "").Split(',').Select(r => r.Trim()).Where(r => HiddenRoles.Contains(r)).ToList();

                foreach (DataGridViewRow drv in dgvRoles.Rows)
                {
                    bool isChecked = (bool)drv.Cells["SelectedRole"].Value;
                    string role = drv.Cells["Role"].Value.ToString().Replace(",", "");

                    if (isChecked)
                    {
                        existing.Add(role);
                    }
                }
                string roles = string.Join(",", existing);
                setting.DefaultRolesForNewUsers = roles;
                await db.SaveChangesAsync();
                lblLoading.Text = "";
                MessageBox.Show("These roles will be assigned to newly Invited and Added users:\r\n" + roles.Replace(",", "\r\n"));
            }
            finally
            {
                activity.Close();
            }
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// After any cell edit, rebuilds the AssignedForms of CurrentUserID from every checked row,
        /// using the Tag set by FillAssignedGrid rather than the displayed text. Checked A and C
        /// save "A,C". Nothing is saved when the user can't be found.
        /// </summary>
        private async void dgvForms_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            lblLoading.Text = "Saving forms...";

            string forms = "";
            foreach (DataGridViewRow drv in dgvForms.Rows)
            {
                bool isChecked = (bool)drv.Cells["SelectedForm"].Value;
                string form = drv.Tag.ToString().Replace(",", "").Trim();
                                
                if (isChecked)
                {
                    forms += form + ",";
                }
            }
            forms = forms.Trim(',');

            User user = await db.Users.FindAsync(CurrentUserID);
            if (user != null)
            {
                user.AssignedForms = forms;
                await db.SaveChangesAsync();
                lblLoading.Text = "";
            }
        }

        /// <summary>
        /// Rebuilds the checklists the same way as the forms handler, into AssignedChecklists.
        /// </summary>
        private async void dgvChecklists_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            lblLoading.Text = "Saving checklists...";

            string checklists = "";
            foreach (DataGridViewRow drv in dgvChecklists.Rows)
            {
                bool isChecked = (bool)drv.Cells["SelectedChecklist"].Value;
                string checklist = drv.Tag.ToString().Replace(",", "").Trim();

                if (isChecked)
                {
                    checklists += checklist + ",";
                }
            }
            checklists = checklists.Trim(',');

            User user = await db.Users.FindAsync(CurrentUserID);
            if (user != null)
            {
                user.AssignedChecklists = checklists;
                await db.SaveChangesAsync();
                lblLoading.Text = "";
            }
        }

        /// <summary>
        /// Creates a RoleDescription for each role in the grid that has no active, non-deleted
        /// description in the company yet, using the role name as its description. Each one is
        /// saved as it is created, so a failure partway through keeps those already added. Hidden
        /// roles have no row, so none are created for them.
        /// </summary>
        private async void btnCreateBaseRoleDescriptions_Click(object sender, EventArgs e)
        {
            var activity = new ActivityIndicator();
            activity.SetText("Creating base role descriptions...");
            activity.Show();
            try
            {
                DatabaseContext db = new DatabaseContext();

                foreach (DataGridViewRow row in dgvRoles.Rows)
                {
                    var company = await db.Companies.FindAsync(Session.Company.CompanyID);
                    var roleName = row.Cells["Role"].Value.ToString().Replace(",", "").Trim();
                    var existssing = await db.RoleDescriptions.FirstOrDefaultAsync(r => r.Role == roleName && !r.IsDeleted && r.IsActive && r.Company.CompanyID == Session.Company.CompanyID);

                    if (existssing == null)
                    {
                        RoleDescription roleDescription = new RoleDescription();
                        roleDescription.Company = company;
                        roleDescription.Role = roleName;
                        roleDescription.Description = roleName;
                        roleDescription.CreatedAt = DateTime.Now;
                        roleDescription.CreatedBy = Session.User.UserName;
                        db.RoleDescriptions.Add(roleDescription);
                        await db.SaveChangesAsync();
                    }
                }


            }
            finally
            {
                activity.Close();
            }
        }

        private void tbEmail_TextChanged(object sender, EventArgs e)
        {
            // The send button is enabled only while the email text passes
            // RegexUtilities.IsValidEmail. The warning label shows whenever it fails.
            if(RegexUtilities.IsValidEmail(tbEmail.Text))
            {
                lblInvalidEmail.Visible = false;
                btnSendInvitation.Enabled = true;
            }
            else
            {
                this.lblInvalidEmail.Visible = true;
                btnSendInvitation.Enabled = false;
            }           
        }

        /// <summary>
        /// Clicking the LinkedClientName row lets a System Administrator pick a client for the
        /// loaded user (CurrentUserID above -1). Cancelling the picker clears the link instead. The
        /// detail view is reloaded after either change, so the new value shows.
        /// </summary>
        private async void pgUser_OnUserControlCellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (pgUser.GetRowDataProperty(e.RowIndex) == "LinkedClientName")
            {
                if (Session.User.Roles.Contains("System Administrators"))
                {
                    if (CurrentUserID > -1)
                    {
                        Client client = await SelectClient();
                        if (client != null)
                        {
                            DatabaseContext db = new DatabaseContext();
                            User user = await db.Users.FindAsync(CurrentUserID);
                            if (user != null)
                            {
                                Client c = await db.Clients.FindAsync(client.ClientID);
                                user.LinkedClient = c;
                                await db.SaveChangesAsync();
                                await LoadUserDetail(CurrentUserID);
                            }

                        }
                        else
                        {
                            await RemoveLink(CurrentUserID);
                            await LoadUserDetail(CurrentUserID);
                        }
                    }
                }
                else MessageBox.Show("Requires the 'System Administrators' role to use this function");
            }
        }

        /// <summary>
        /// Clears the user's linked client with a direct SQL update instead of through an entity
        /// context. The ID is formatted into the statement as a number.
        /// </summary>
        public static async Task RemoveLink(long userID)
        {
            await Helpers.SQLQuery(string.Format("UPDATE Users SET LinkedClient_ClientID = null WHERE UserID = {0}", userID));
        }

        /// <summary>
        /// Lists every active, non-deleted affiliate, from any company, that has an active contact
        /// with an active email notification profile. The profile address, trimmed and lower-cased,
        /// must equal the user's Email. An affiliate is listed once per matching profile, so it can
        /// appear more than once.
        /// </summary>
        private async void btnFindAffiliates_Click(object sender, EventArgs e)
        {
            var activity = new ActivityIndicator();
            activity.SetText("Finding affiliates...");
            activity.Show();

            try
            {
                DatabaseContext db = new DatabaseContext();
                User user = await db.Users.FindAsync(CurrentUserID);
                string affiliateNames = "Affiliates: \r\n\r\n";
                if( user != null)
                {
                    var affiliates = await db.Affiliates.Where(a => a.IsActive && !a.IsDeleted).ToListAsync();
                    foreach(Affiliate affiliate in affiliates)
                    {
                        foreach(Contact contact in affiliate.Contacts)
                        {
                            if(contact.IsActive && !contact.IsDeleted)
                            {
                                foreach(NotificationProfile notificationProfile in contact.NotificationProfiles)
                                {
                                    if(notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.Email && notificationProfile.NumberOrAddress !=null && notificationProfile.NumberOrAddress.Trim().ToLower() == user.Email)
                                    {
                                        affiliateNames += affiliate.Name + "\r\n";
                                    }
                                }
                            }
                        }
                    }
                    MessageBox.Show(affiliateNames);
                }
            }
            finally
            {
                activity.Close();
            }
        }

        /// <summary>
        /// After a typed YES, marks each selected user as active, undeleted and enterprise, flags
        /// it for sync and saves it. Users who are already active, undeleted and enterprise are
        /// counted as skipped, as are users not found. The grids are reloaded and the counts
        /// reported even when nothing was selected or the prompt was declined.
        /// </summary>
        private async void activatePic2TaskLicenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DatabaseContext db = new DatabaseContext();

            int userCount = 0;
            int skippedAlready = 0;
            int skippedNotFound = 0;
            string suffix = "";

            if (this.dgvUsers.SelectedRows.Count > 0)
            {
                UserInput input = new UserInput();
                suffix = this.dgvUsers.SelectedRows.Count == 1 ? "" : "s";
                input.FieldTitle = string.Format("This will incur a monthly fee. Do you want to continue to activate {0} license{1}?\r\n\r\nType YES to continue", this.dgvUsers.SelectedRows.Count, suffix);
                input.ShowDialog();

                // ToUpper lets "yes" in any case through. Any other text cancels the activation.
                if (!input.IsCancel && input.Value.ToUpper() == "YES")
                {
                    foreach (DataGridViewRow drv in this.dgvUsers.SelectedRows)
                    {
                        // The cell is unboxed as int and then widened to long for the query.
                        long _userID = (int)drv.Cells["UserID"].Value;

                        User user = await db.Users.FirstOrDefaultAsync(u => u.UserID == _userID);

                        if (user == null)
                        {
                            skippedNotFound++;
                            continue;
                        }

                        if (user.IsActive && !user.IsDeleted && user.IsEnterprise)
                        {
                            skippedAlready++;
                            continue;
                        }

                        user.IsDeleted = false;
                        user.IsActive = true;
                        user.IsEnterprise = true;
                        user.IsSyncPending = true;
                        await db.SaveChangesAsync();
                        userCount++;
                    }
                }
            }

            await SetGUI();

            suffix = userCount == 1 ? "" : "s";
            string msg = $"{userCount} license{suffix} activated";
            if (skippedAlready > 0) msg += $"\r\n{skippedAlready} skipped (already active and licensed)";
            if (skippedNotFound > 0) msg += $"\r\n{skippedNotFound} skipped (user not found)";
            MessageBox.Show(msg);
        }

        private void btnSetAsDefaultForms_Click(object sender, EventArgs e)
        {           
        }
        
        /// <summary>
        /// Saves every non-null DisplayName cell, with commas removed, as the user's SubUsers, and
        /// flags the user for sync.
        /// </summary>
        private async void dgvSubUsers_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            lblLoading.Text = "Saving Sub Users...";
            
            string subUsers = "";
            foreach (DataGridViewRow drv in dgvSubUsers.Rows)
            {
                // Rows whose cell is null, such as the grid's new-row placeholder, are skipped.
                if (drv.Cells["DisplayName"].Value != null)
                {
                    string subUser = drv.Cells["DisplayName"].Value.ToString().Replace(",", "");
                    subUsers += subUser + ",";
                }
            }
            subUsers = subUsers.Trim(',');

            User user = await db.Users.FindAsync(CurrentUserID);
            if (user != null)
            {
                user.SubUsers = subUsers;
                user.IsSyncPending = true;
                await db.SaveChangesAsync();
                lblLoading.Text = "";
            }
        }

        /// <summary>
        /// Saves the IDs of the checked affiliate rows as AssignedAffiliates, in the format
        /// LoadUserDetail reads back, for example "4,9".
        /// </summary>
        private async void dgvVisibleAffiliates_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            lblLoading.Text = "Saving assigned affiliates...";

            string affiliateIDs = "";
            foreach (DataGridViewRow drv in dgvVisibleAffiliates.Rows)
            {
                bool isChecked = (bool)drv.Cells["cbcAffiliates"].Value;
                string affiliateID = drv.Cells["tbcID"].Value.ToString();
                
                if(isChecked)
                {
                    affiliateIDs += affiliateID + ",";
                }
            }
            affiliateIDs = affiliateIDs.Trim(',');
            User user = await db.Users.FindAsync(CurrentUserID);

            if (user != null)
            {
                user.AssignedAffiliates = affiliateIDs;
                await db.SaveChangesAsync();
                lblLoading.Text = "";
            }
        }

        private async void tcUserTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected tab's Tag decides the filter. A tag other than ACTIVE or INACTIVE keeps
            // the previous filter and reloads with it.
            var tag = tcUserTypes.SelectedTab.Tag.ToString();

            if (tag == "ACTIVE")
            {
                ActiveFilter = true;
            }else if (tag == "INACTIVE")
            {
                ActiveFilter = false;
            }

            await LoadUserGrid(ActiveFilter);
        }
    }
}

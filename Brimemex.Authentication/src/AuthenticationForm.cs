/*
 * Signs a user in to a web API with the user name and password entered here, or with credentials
 * stored for Windows Hello, and then fills the shared Session with that user's profile, company,
 * connection string, settings, menus and theme. Login, the Windows Hello button and
 * SignInWithWindowsHelloAsync all pick an API path and then call ValidateUser. ValidateUser
 * reports each step in the message label and on the progress bar, and it closes the form once the
 * user is authenticated. On Load the form clears the Session user, reads saved user names and the
 * VPN flag from the registry, and shows version and change-log details. A stored user name list
 * holds tab-separated entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Drawing;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Andrology.Forms;
using Brimemex.Authentication.Classes;
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Microsoft.Build.Tasks.Deployment.ManifestUtilities;
using Microsoft.Win32;
using Newtonsoft.Json;
using MenuItem = Brimemex.Core.Entities.MenuItem;
using Search = Brimemex.Core.Classes.Search;

namespace Brimemex.Authentication
{
    public partial class AuthenticationForm : Form
    {
        private const string welcomeMessage = "";
        /// <summary>
        /// Set on Load from the registry VPN flag, set to true when Shift is held at login, and set
        /// to false by SignInWithWindowsHelloAsync; ValidateUser passes it to the connection-string
        /// lookup.
        /// </summary>
        public bool IsVpn { get; set; }
        /// <summary>
        /// ValidateUser sends this as a "2fa" request header, but only when it is not empty.
        /// </summary>
        private string token2FA = "";

        public AuthenticationForm() { InitializeComponent(); }

        /// <summary>
        /// Creates a User holding the typed user name when Session.User is null, so an error raised
        /// before sign-in still leaves a user in the session while the modal dialog is shown.
        /// </summary>
        public void ShowError(object message, object detail)
        {
            if (Session.User == null) Session.User = new User { UserName = cmbUserNames.Text };
            var em = new ErrorMessage(message, detail);
            em.ShowDialog();
        }

        /// <summary>
        /// Requests the user's company with the same Basic credentials used for sign-in, and
        /// updates the message label between steps.
        /// </summary>
        private async Task<Company> GetCompany(string userName, string password)
        {
            var context = new DatabaseContext();

            var company = new Company();

            // The handler attaches the credentials to each request made through this client, and
            // the Accept header asks for JSON.
            var handler = new HttpClientHandler { Credentials = new NetworkCredential(userName, password) };
            var httpClient = new HttpClient(handler);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                lblMessage.Text = "Authenticating user account ...";
                var response = await httpClient.GetAsync(Session.WebAPIPath + "/user/company");
                // A non-success status skips the body entirely, so the method returns the new,
                // empty Company created above rather than null.
                if (response.IsSuccessStatusCode)
                {
                    var jsondata = await response.Content.ReadAsStringAsync();

                    try
                    {
                        lblMessage.Text = "Loading company information ...";
                        company = JsonConvert.DeserializeObject<Company>(jsondata);
                    }
                    catch (Exception p)
                    {
                        // Malformed JSON returns null, and so does any exception thrown by the
                        // request; ValidateUser treats a null result as "no company".
                        return null;
                    }
                }
            }
            catch (Exception u)
            {
                return null;
            }

            return company;
        }

        /// <summary>
        /// Checks whether a TCP connection can be opened to the server named in the connection
        /// string's Data Source, waiting at most timeout milliseconds (1000 by default). Any
        /// exception, such as a connection string that cannot be parsed, gives false.
        /// </summary>
        public static bool IsSqlServerReachable(string connString, int port = 1433, int timeout = 1000)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connString);
                var host = builder.DataSource;

                using (var client = new TcpClient())
                {
                    var ar = client.BeginConnect(host, port, null, null);
                    var ok = ar.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(timeout));

                    // The result is true only if the connect finished within the wait and the
                    // socket reports that it is connected. A wait that runs out gives false, and
                    // so does a refused connection.
                    return ok && client.Connected;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Authenticates the user through /user/info and then loads everything the session needs,
        /// moving the progress bar through steps 1 to 12 of 12. On success it closes the form. On
        /// failure it counts the attempt where this applies and re-enables the inputs. Callers
        /// check Session.User.IsAuthenticated afterwards, because the method returns nothing.
        /// </summary>
        public async Task ValidateUser(string userName, string password, bool isVPN)
        {
            // At three or more failed attempts, this asks the message loop of the current thread
            // to end.
            if (Session.FailedLoginAttempts >= 3) Application.ExitThread();
            var handler = new HttpClientHandler { Credentials = new NetworkCredential(userName, password) };
            var httpClient = new HttpClient(handler);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (token2FA != "") httpClient.DefaultRequestHeaders.Add("2fa", token2FA);

            try
            {
                lblMessage.Text = "Authenticating user account ...";
                var requestUrl = Session.WebAPIPath + "/user/info";
                // A non-success status, such as a rejected password, is handled in the else branch
                // below as a failed attempt. Network failures and timeouts arrive as the
                // exceptions caught at the end.
                var response = await httpClient.GetAsync(requestUrl);
                if (response.IsSuccessStatusCode)
                {
                    var jsondata = await response.Content.ReadAsStringAsync();

                    try
                    {
                        var user = new User();

                        // The body is parsed without a fixed type, so a missing property such as
                        // Membership or Roles surfaces as a runtime error, which is handled by the
                        // catch that calls ShowError.
                        dynamic UserInfo = JsonConvert.DeserializeObject(jsondata);

                        lblMessage.Text = "Validating membership ...";
                        UpdateProgressBar(1, 12);
                        dynamic membership = UserInfo.Membership;

                        // Everything below runs only when Membership.Approved is true; an
                        // unapproved account falls through with nothing loaded and the inputs
                        // re-enabled.
                        var isApproved = (bool)membership.Approved == true;

                        if (isApproved)
                        {
                            lblMessage.Text = "Validating roles ...";
                            UpdateProgressBar(2, 12);
                            dynamic roles = UserInfo.Roles;
                            // Each role is cast to string. Only the role named exactly "Desktop
                            // Users" loads the session, and the comparison is case-sensitive.
                            foreach (string role in roles)
                            {
                                lblMessage.Text = string.Format("Authenticating user role '{0}' ...", role);
                                UpdateProgressBar(3, 12);
                                if (role == "Desktop Users")
                                {
                                    UpdateProgressBar(4, 12);
                                    // Copies five known profile properties onto the new User by
                                    // matching their names; properties with other names are
                                    // ignored.
                                    dynamic profiles = UserInfo.Profile.ProfileProperties;
                                    foreach (dynamic profile in profiles)
                                    {
                                        if (profile.PropertyName == "FirstName")
                                            user.FirstName = profile.PropertyValue;

                                        if (profile.PropertyName == "LastName")
                                            user.LastName = profile.PropertyValue;

                                        if (profile.PropertyName == "Signature")
                                            user.Signature = profile.PropertyValue;

                                        if (profile.PropertyName == "Cell")
                                            user.MobileNumber = profile.PropertyValue;

                                        if (profile.PropertyName == "PreferredTimeZone")
                                            user.PreferredTimeZone = profile.PropertyValue;
                                    }

                                    user.UserName = UserInfo.Username;
                                    user.UserID = UserInfo.UserID;
                                    user.DisplayName = UserInfo.DisplayName;
                                    user.Email = UserInfo.Email;
                                    user.PhotoURL = UserInfo.Profile.PhotoURL;
                                    // Roles is a Json.NET token, converted here into a plain
                                    // string array for the User entity.
                                    user.Roles = UserInfo.Roles.ToObject<string[]>();
                                    user.LastLoginDate = membership.LastLoginDate;

                                    user.IsAuthenticated = isApproved;
                                    Session.User = user;
                                    Session.UserName = userName;
                                    Session.Password = password;

                                    // The connection string is chosen by the VPN flag passed in.
                                    // It is fetched after Session.User, UserName and Password are
                                    // set, which are assigned just above.
                                    Session.ConnectionString = await Classes.Database.GetConnectionSession(isVPN);

                                    // A connection string that starts with neither "Data Source="
                                    // nor "Server=" clears Session.User. For example,
                                    // "Server=db1;Database=x" keeps the user.
                                    if (Session.ConnectionString.IndexOf("Data Source=") != 0 && Session.ConnectionString.IndexOf("Server=") != 0)
                                    {
                                        Session.User = null;
                                    }

                                    UpdateProgressBar(5, 12);
                                    lblMessage.Text = "Loading profile ...";
                                    lblMessage.Refresh();

                                    // The desktop-login bundle is tried first; if the call throws
                                    // or returns null, each later step reads the same data from
                                    // the database through Entity Framework instead.
                                    DesktopLoginBundle loginBundle = null;
                                    try
                                    {
                                        loginBundle = await Core.API.User.DesktopLogin();
                                    }
                                    catch (Exception)
                                    {
                                        // fall back to legacy EF path below
                                    }

                                    // With a bundle, only the linked client's ID, number and
                                    // company name are copied into a new Client. The legacy path
                                    // below assigns the whole LinkedClient entity.
                                    if (loginBundle != null)
                                    {
                                        var profile = loginBundle.Profile;
                                        if (profile != null)
                                        {
                                            if (profile.LinkedClient != null)
                                            {
                                                Session.User.LinkedClient = new Client
                                                {
                                                    ClientID = profile.LinkedClient.ClientID,
                                                    ClientNumber = profile.LinkedClient.ClientNumber,
                                                    CompanyName = profile.LinkedClient.CompanyName,
                                                };
                                            }
                                            Session.User.IsForcePasswordReset = profile.IsForcePasswordReset;
                                            Session.User.Credentials = profile.Credentials;
                                            Session.User.Signature = profile.Signature;
                                            Session.User.WorkflowAccess = profile.WorkflowAccess;
                                        }
                                    }
                                    else
                                    {
                                        // Looks up the stored profile by the user name typed in,
                                        // not by the user name returned from the API.
                                        var legacyProfile = await new DatabaseContext().Users.FirstOrDefaultAsync(u => u.UserName == userName);
                                        if (legacyProfile != null)
                                        {
                                            if (legacyProfile.LinkedClient != null)
                                                Session.User.LinkedClient = legacyProfile.LinkedClient;
                                            Session.User.IsForcePasswordReset = legacyProfile.IsForcePasswordReset;
                                            Session.User.Credentials = legacyProfile.Credentials;
                                            Session.User.Signature = legacyProfile.Signature;
                                            Session.User.WorkflowAccess = legacyProfile.WorkflowAccess;
                                        }
                                    }

                                    // Reuses the credentials from this attempt. It runs before the
                                    // search cache, settings and menus, all of which depend on
                                    // Session.Company.
                                    Session.Company = await GetCompany(Session.UserName, password);
                                    // Leaves the role loop at once, so later roles are not
                                    // examined; Session.User keeps the values set above but is
                                    // marked as not authenticated.
                                    if (Session.Company == null)
                                    {
                                        if (Session.User != null) Session.User.IsAuthenticated = false;
                                        lblMessage.Text = "No company information found for user";
                                        break;
                                    }

                                    UpdateProgressBar(6, 12);
                                    lblMessage.Text = "Loading search cache ...";

                                    // The search cache comes from the bundle when one exists;
                                    // otherwise it is loaded from the database for this user's ID.
                                    if (loginBundle != null)
                                    {
                                        Search.ApplyCache(loginBundle.SearchCache);
                                    }
                                    else
                                    {
                                        await Search.LoadCacheFromDatabase(Session.User.UserID);
                                    }

                                    UpdateProgressBar(7, 12);
                                    lblMessage.Text = "Loading settings ...";
                                    if (loginBundle != null)
                                    {
                                        Session.Setting = loginBundle.Setting;
                                    }
                                    else
                                    {
                                        // The legacy settings are the first Settings row whose
                                        // company matches the session company. When no row
                                        // matches, Session.Setting stays null and the theme falls
                                        // back to the default colour.
                                        Session.Setting = await new DatabaseContext().Settings.FirstOrDefaultAsync(s
                                            => s.Company.CompanyID == Session.Company.CompanyID);
                                    }

                                    // Users flagged for a forced password reset skip menus, theme,
                                    // registry and developer settings; the else branch below only
                                    // moves the progress bar to 12 of 12.
                                    if (!Session.User.IsForcePasswordReset)
                                    {
                                        lblMessage.Text = "Loading menu structure ...";
                                        UpdateProgressBar(8, 12);
                                        var menus = new List<MenuItem>();
                                        // This second client shares the credential handler. The
                                        // menu request is keyed by the company's DesktopTabEntry,
                                        // and a failed status leaves Session.MenuItems unchanged.
                                        var httpClient2 = new HttpClient(handler);
                                        httpClient2.DefaultRequestHeaders.Accept.Clear();
                                        httpClient2.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                                        var requestUrl2 = $"{Session.WebAPIPath}/user/desktopmenu/{Session.Company.DesktopTabEntry}";
                                        response = await httpClient2.GetAsync(requestUrl2);
                                        if (response.IsSuccessStatusCode)
                                        {
                                            lblMessage.Text = "Customizing menu ...";
                                            UpdateProgressBar(9, 12);

                                            jsondata = await response.Content.ReadAsStringAsync();
                                            Session.MenuItems =
                                                JsonConvert.DeserializeObject<List<MenuItem>>(jsondata);
                                        }

                                        lblMessage.Text = $"Loading theme ...";
                                        UpdateProgressBar(10, 12);

                                        // Default highlight colour. A Setting replaces it with its
                                        // HighlightColour string, in the form "R,G,B".
                                        var highlightColour = "0,136,204";
                                        if (Session.Setting != null) highlightColour = Session.Setting.HighlightColour;
                                        var highlight = highlightColour.Split(',');
                                        var red = 00;
                                        var green = 136;
                                        var blue = 204;
                                        // Only a string with exactly three parts is parsed. For
                                        // example, "10,20" keeps 0,136,204. A part that fails to
                                        // parse becomes 0 because TryParse clears its output, so
                                        // "255,x,0" gives 255,0,0.
                                        if (highlight.Length == 3)
                                        {
                                            int.TryParse(highlight[0].Trim(), out red);
                                            int.TryParse(highlight[1].Trim(), out green);
                                            int.TryParse(highlight[2].Trim(), out blue);
                                        }

                                        // Color.FromArgb throws for components outside 0–255, for
                                        // example "300,0,0". The exception is caught by the catch
                                        // that calls ShowError.
                                        Session.Highlight = Color.FromArgb(red, green, blue);
                                        Session.HighlightDisabled = Color.FromArgb(171, 180, 190);
                                        Session.HighlightDisabledDark = Color.FromArgb(64, 64, 64);

                                        lblMessage.Text = $"Loading theme ...";
                                        UpdateProgressBar(11, 12);

                                        var appkey = Registry.CurrentUser;
                                        appkey = appkey.OpenSubKey(@"Software\Brimemex\TransactionDetail");
                                        // The splitter distance is read only when the
                                        // TransactionDetail key exists, and its value is unboxed
                                        // as an int, so it must be stored as a DWORD.
                                        if (appkey != null)
                                            Session.TransactionSplitterDistance = (int)appkey.GetValue("SplitterDistance");

                                        // The bundle's dictionary is used when a bundle was
                                        // returned; otherwise an English dictionary is built for
                                        // the session company.
                                        Session.GUIDictionary = loginBundle?.GUIDictionary
                                            ?? Helpers.CreateDictionary(Languages.English, Session.Company.CompanyID, true);

                                        // The TransactionColumns JSON replaces the default grid
                                        // columns only when it deserializes to a non-null list.
                                        if (Session.Setting?.TransactionColumns != null)
                                        {
                                            var columns =
                                                JsonConvert.DeserializeObject<List<GridColumns>>(Session.Setting.TransactionColumns);
                                            if (columns != null) Session.TransactionGrids = columns;
                                        }

                                        if (Session.Setting?.Developer != null)
                                        {
                                            try
                                            {
                                                // The Developer JSON is read dynamically. Its
                                                // Trainer value is lower-cased and trimmed and then
                                                // compared with the user's email, ignoring case; a
                                                // Trainer of "all" turns training on for every user.
                                                // Any error in this block is swallowed, leaving the
                                                // values set so far.
                                                Session.Developer = JsonConvert.DeserializeObject(Session.Setting.Developer);
                                                if (Session.Developer.Trainer != null)
                                                {
                                                    Session.Developer.Trainer = Session.Developer.Trainer.ToString().Trim().ToLower();
                                                    if (Session.Developer.Trainer == Session.User.Email.ToLower())
                                                        Session.Developer.Training = true;
                                                    else if (Session.Developer.Trainer.ToUpper() == "ALL") Session.Developer.Training = true;
                                                }
                                            }
                                            catch (Exception e2)
                                            {
                                            }
                                        }
                                    }
                                    else
                                    {
                                        lblMessage.Text = string.Format($"No company information found for user", "group");
                                        UpdateProgressBar(12, 12);
                                    }

                                } // role = Desktop Users
                            }

                            // The role message shows only while Session.User is null. Load clears
                            // it, but a failed attempt or a ShowError call leaves a User object in
                            // place.
                            if (Session.User == null)
                                lblMessage.Text = string.Format($"User doesn't belong to the 'Desktop Users' role",
                                    "group");
                        }

                    }
                    catch (Exception p)
                    {
                        ShowError(p.Message, p);
                    }
                }
                else
                {
                    // A status of 401 or 500, for example, counts toward the limit of three
                    // checked at the start. The label shows the count on its second line, for
                    // example "2/3 Failed attempt(s)" after the second failure.
                    Session.FailedLoginAttempts++;
                    Session.User = new User { UserName = userName };
                    // Logs the status code, the reason phrase and the content object under the
                    // "Authentication" category.
                    await Helpers.LogAsync("Authentication",
                        $"Incorrect user name or password. StatusCode = {response.StatusCode}. {response.ReasonPhrase}. {response.Content}.");
                    lblMessage.Text = $"{welcomeMessage}\r\n{Session.FailedLoginAttempts}/3 Failed attempt(s)";
                }
            }
            catch (HttpRequestException t)
            {
                // Network errors also count as failed attempts. Two known connection-failure texts
                // found in the exception text get a plainer message, and any other text shows the
                // exception's own message.
                Session.FailedLoginAttempts++;
                lblMessage.Text = $"{welcomeMessage}\r\n{Session.FailedLoginAttempts}/3 Failed attempt(s)";

                if (t.ToString().Contains("Unable to connect to the Cloud Service") || t.ToString().Contains("The remote name could not be resolved"))
                {
                    string msg = "The Internet connection to the Cloud Service is unavailable.";
                    ShowError(msg, t);
                }
                else ShowError(t.Message, t);
            }
            catch (TaskCanceledException t)
            {
                // A timeout, raised by HttpClient as TaskCanceledException, is reported but not
                // counted as a failed attempt.
                lblMessage.Text = welcomeMessage;
                ShowError("The connection to the Cloud Service timed out.", t);
            }

            // Stops the clock in the header, whatever the outcome of the attempt.
            tmrMain.Enabled = false;

            // Success requires a session user marked authenticated, so an approved user without
            // the Desktop Users role, or without a company, stays on the form.
            if (Session.User?.IsAuthenticated == true)
            {
                if (Session.Developer?.LoginMessage != null)
                    MessageBox.Show($"{Session.Developer?.LoginMessage}", "Login Message", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                // PromptWindowsHelloEnrollment is async void and returns at its first await that
                // does not complete at once, so Close can run before the enrollment question
                // appears.
                PromptWindowsHelloEnrollment();
                Close();
            }
            else
            {
                // Failure paths re-enable the inputs that Login and the Windows Hello button
                // disable before they call this method.
                SetInputsEnabled(true);
            }

            cmbUserNames.Focus();
        }

        /// <summary>
        /// In the password box, Enter starts a login and Escape closes the form.
        /// </summary>
        private async void tbPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) await Login();
            else if (e.KeyCode == Keys.Escape) Close();
        }

        /// <summary>
        /// Resets the shared session for a new sign-in, including the failed-attempt counter, and
        /// then prepares the user name list, version text, change log and Windows Hello button.
        /// </summary>
        private void AuthenticationForm_Load(object sender, EventArgs e)
        {
            Session.User = null;
            Session.Company = null;
            Session.FailedLoginAttempts = 0;
            // The VPN state comes from the registry flag "VPN"; only the value "ON" counts as
            // enabled.
            IsVpn = checkVpn();

            vPNToolStripMenuItem.Text = IsVpn ? "VPN: Enabled" : "VPN: Disabled";

            // ActivationContext is present only when the app runs as a ClickOnce deployment. Both
            // branches write "www" to the API registry value and differ only in the menu label.
            if (AppDomain.CurrentDomain.ActivationContext != null)
            {
                // Read through a lambda, compiled apart from this handler, since Mono's ActivationContext lacks the manifest bytes.
                using (var MemStream = new System.IO.MemoryStream(((Func<byte[]>)(() => AppDomain.CurrentDomain.ActivationContext.DeploymentManifestBytes))()))
                {
                    // Reads the deployment manifest from the bytes returned by the lambda above.
                    var versionctl = (DeployManifest)ManifestReader.ReadManifest("Deployment", MemStream, true);
                    if (versionctl != null)
                    {
                        var strUpdateLocation = versionctl.DeploymentUrl.ToLower();
                        Helpers.WriteToRegistry("API", "www");
                        aPIPathToolStripMenuItem.Text = "API: Production";
                    }
                }
            }
            else
            {
                Helpers.WriteToRegistry("API", "www");
                aPIPathToolStripMenuItem.Text = "API: Production (Not Deployed)";
            }

            ibShowPassword.ActiveColor = Color.FromArgb(0, 136, 204);
            ibShowPassword.InActiveColor = Color.FromArgb(0, 0, 0);

            lblMessage.Text = "";
            // Builds a label such as "CORP\jdoe (PC42)" from the domain, the account and the
            // machine name.
            Session.ComputerName = Environment.UserDomainName + @"\" + Environment.UserName + " (" + Environment.MachineName + ")";
            var computerName = "Computer: " + Session.ComputerName;

            // AppStream auto login
            string appStreamUser = null;
            string appStreamDateTime = null;

            // The nested try/finally blocks make sure the AppStream values are logged even if
            // reading either environment variable throws.
            try
            {
                appStreamUser = Environment.GetEnvironmentVariable("AppStream_UserName");
                if (appStreamUser != null)
                    versionToolStripMenuItem.Text = "AppStream ";
                else
                    versionToolStripMenuItem.Text = "";
            }
            finally
            {
                try
                {
                    appStreamDateTime = Environment.GetEnvironmentVariable("AppStream_Session_Reservation_DateTime");
                }
                finally
                {
                    Helpers.Log("AppStream2.0", appStreamUser + ": " + appStreamDateTime);
                }
            }

            // An AppStream user name takes priority over the registry list and is placed in the
            // user name box as plain text, not added to the list.
            if (appStreamUser != null)
            {
                cmbUserNames.Text = appStreamUser;
                tbPassword.Focus();
            }
            else if (Helpers.ReadFromRegistry("UserNames") != null)
            {
                // The saved list is tab-separated, as written by Login. For example, "ann\tbob"
                // adds the two entries "ann" and "bob".
                var userNames = Helpers.ReadFromRegistry("UserNames").ToString().Split('\t');
                foreach (var userName in userNames) cmbUserNames.Items.Add(userName);

                if (Helpers.ReadFromRegistry("UserName") != null)
                    cmbUserNames.Text = Helpers.ReadFromRegistry("UserName").ToString();

                tbPassword.Focus();
            }


            // Appends the package version when one is available; otherwise a build description is
            // used, and the AppStream prefix set above, if any, is kept.
            var appVersion = Helpers.GetAppVersionObject();

            versionToolStripMenuItem.Text += appVersion != null
                ? $" {appVersion}"
                : " " + Helpers.GetUnpackagedBuildDisplay();
            versionToolStripMenuItem.Visible = true;

            // This call is not awaited, so it runs in the background, and an update notice may be
            // added to the label after Load has finished.
            if (appVersion != null)
                CheckRemoteVersionAsync(appVersion.ToString());

            // Changelog
            var changelog = Helpers.CreateFileFromResource("Brimemex.Core.Resources.Changelog.txt");
            // The embedded change log is copied to a file first. A null result is taken to mean
            // the temp folder had no room, and the label then shows a message instead of the log.
            if (changelog != null) tbChangeLog.Text = System.IO.File.ReadAllText(changelog);
            else tbChangeLog.Text =
                    "There is not enough disk space available at '" + System.IO.Path.GetTempPath() + "' to load the change log. Make some disk space available and try again.";

            ShowWindowsHelloButton();
        }

        /// <summary>
        /// Compares the remote package version with the local one, using a cached lookup. If the
        /// remote one is newer, it appends an update notice to the version label; any failure
        /// leaves the label as it is.
        /// </summary>
        private async void CheckRemoteVersionAsync(string localVersionText)
        {
            try
            {
                var service = new MsixUpdateService(new HttpClient(), "https://get.portal.example/");
                var remote = await service.GetRemoteVersionCachedAsync();
                var local = Helpers.GetAppVersionObject();
                if (remote > local)
                    versionToolStripMenuItem.Text += $" (Update available: {remote})";
            }
            catch
            {
                // Network unavailable — silently ignore.
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e) { }

        /// <summary>
        /// The designer sets the timer to tick every 1000 ms, so the header clock updates once a
        /// second until ValidateUser stops it.
        /// </summary>
        private void tmrMain_Tick(object sender, EventArgs e) { lblDate.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"); }

        private void cancelToolStripMenuItem_Click(object sender, EventArgs e) { Close(); }

        private async void lblLogin_Click(object sender, EventArgs e) { await Login(); }

        /// <summary>
        /// Chooses the API base URL from the modifier keys held. Exactly Control selects
        /// development. Exactly Shift selects production and also turns on VPN. Any other state,
        /// including no keys or Control+Shift, selects plain production.
        /// </summary>
        private void SelectWebAPIPath(Keys modifiers)
        {
            if (modifiers == Keys.Control)
            {
                Session.WebAPIPath = "https://dev.portal.example/desktopmodules/webapi/api";
                lblHeading.Text = " API: Development";
            }
            else if (modifiers == Keys.Shift)
            {
                IsVpn = true;
                Session.WebAPIPath = "https://www.portal.example/desktopmodules/webapi/api";
                lblHeading.Text = " API: VPN Production";
            }
            else
            {
                Session.WebAPIPath = "https://www.portal.example/desktopmodules/webapi/api";
                lblHeading.Text = " API: Production";
            }
            // A WebAPIPath app setting, when present, overrides every choice above, but the
            // heading still shows the choice made by the keys.
            Session.WebAPIPath = System.Configuration.ConfigurationManager.AppSettings["WebAPIPath"] ?? Session.WebAPIPath;
        }

        /// <summary>
        /// Runs on Enter in the password box and when the Login label is clicked. It saves the user
        /// name list to the registry before validation, so a name is remembered even when the
        /// sign-in fails.
        /// </summary>
        private async Task Login()
        {
            // The modifier keys are read here, at the moment of the key press or click that
            // started the login.
            SelectWebAPIPath(ModifierKeys);

            // An empty password (or only spaces) does not call the API. If the Windows Hello
            // button is visible, the Hello flow runs instead.
            if (tbPassword.Text.Trim() == "")
            {
                if (ibWindowsHello.Visible)
                {
                    ibWindowsHello_Click(ibWindowsHello, EventArgs.Empty);
                    return;
                }

                lblMessage.Text = "Please enter your password and try again";
                tbPassword.Focus();
                return;
            }

            // Rebuilds the saved list from the combo box items, skipping blank entries, and adds
            // the typed name if the list does not already contain it followed by a tab. For
            // example, items "ann" and "bob" with "cy" typed are saved as "ann\tbob\tcy".
            var userName = cmbUserNames.Text.Trim();
            var userNames = "";

            foreach (string un in cmbUserNames.Items)
                if (un.Trim() != "")
                    userNames = userNames + un + "\t";

            if (!userNames.Contains(userName + "\t"))
                userNames = userNames + userName + "\t";

            Helpers.WriteToRegistry("UserNames", userNames.Trim('\t'));
            Helpers.WriteToRegistry("UserName", userName);

            // Disables the inputs for the whole round trip; ValidateUser re-enables them on
            // failure.
            SetInputsEnabled(false);

            await ValidateUser(userName, tbPassword.Text.Trim(), IsVpn);
        }

        /// <summary>
        /// Sets the bar width to progress/total of the container width, with the fraction dropped.
        /// For example, 5 of 12 in a 391-pixel container is 162.9, which becomes 162. Refresh
        /// repaints at once, because the UI thread is busy between awaits.
        /// </summary>
        private void UpdateProgressBar(decimal progress, decimal total)
        {
            var p = progress / total * panProgressBarContainer.Width;

            panProgressBar.Width = decimal.ToInt32(p);

            panProgressBar.Refresh();
        }

        /// <summary>
        /// Toggles every input that can start a sign-in, so a second login cannot begin while one
        /// is running.
        /// </summary>
        private void SetInputsEnabled(bool enabled)
        {
            cmbUserNames.Enabled = enabled;
            tbPassword.Enabled = enabled;
            ibShowPassword.Enabled = enabled;
            ibWindowsHello.Enabled = enabled;
            lblLogin.Enabled = enabled;
        }

        /// <summary>
        /// Enter moves focus to the password box once a user name is typed, and Escape closes the
        /// form.
        /// </summary>
        private void tbUserName_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (cmbUserNames.Text.Trim() != "") tbPassword.Focus();
            }
            else if (e.KeyCode == Keys.Escape) Close();
        }

        /// <summary>
        /// Shows the password only while the mouse button is held on the eye icon; MouseUp hides it
        /// again.
        /// </summary>
        private void ibShowPassword_MouseDown(object sender, MouseEventArgs e) { tbPassword.UseSystemPasswordChar = false; }

        private void ibShowPassword_MouseUp(object sender, MouseEventArgs e) { tbPassword.UseSystemPasswordChar = true; }

        /// <summary>
        /// The eye icon appears only while the trimmed password has characters, and typing replaces
        /// any status text with the Enter hint.
        /// </summary>
        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            var text = tbPassword.Text.Trim();
            ibShowPassword.Visible = text.Length > 0;

            if (text.Length > 0) lblMessage.Text = "\r\nPress Enter to login";
        }

        private void ibShowPassword_Click(object sender, EventArgs e) { }

        /// <summary>
        /// Hides this form while the FieldWork dialog runs modally.
        /// </summary>
        private void fieldworkApplicationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var form = new FieldWork();
            Visible = false;
            form.ShowDialog();
        }

        private void cmbUserNames_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (cmbUserNames.Text.Trim() != "") tbPassword.Focus();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // Removes the item at the index last recorded in Tag by SelectedIndexChanged. The
                // registry list changes only when the next Login saves the remaining items.
                if (cmbUserNames.Tag != null)
                {
                    cmbUserNames.Items.RemoveAt((int)cmbUserNames.Tag);
                    MessageBox.Show("'" + cmbUserNames.Text + "' removed from your saved username list");
                }
            }
        }

        /// <summary>
        /// Records the selected index so Delete can remove it later, and checks again whether the
        /// newly selected user can use Windows Hello.
        /// </summary>
        private void cmbUserNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbUserNames.Tag = cmbUserNames.SelectedIndex;
            ShowWindowsHelloButton();
        }

        private void systemStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://status.portal.example/");
        }

        private void aPIPathToolStripMenuItem_Click(object sender, EventArgs e) { }

        private void AuthenticationForm_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Makes the change-log box visible and sets the height to 400. The change-log panel is
        /// anchored on all four sides, so it grows from 0 to about 182 pixels as the form grows
        /// from its 218-pixel client height.
        /// </summary>
        private void changeLogToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            tbChangeLog.Visible = true;
            Height = 400;
        }

        /// <summary>
        /// Switches the registry VPN flag and Session.VpnEnabled and returns the new state for the
        /// menu label. A missing value or any value other than "ON" becomes "ON"; "ON" becomes
        /// "OFF". IsVpn keeps the value read on Load.
        /// </summary>
        private string setVpn()
        {
            var reg = Helpers.ReadFromRegistry("VPN");
            if (reg == null)
            {
                Helpers.WriteToRegistry("VPN", "ON");
                Session.VpnEnabled = true;
                return "Enabled";
            }

            if (reg.ToString() == "ON")
            {
                Helpers.WriteToRegistry("VPN", "OFF");
                Session.VpnEnabled = false;
                return "Disabled";
            }

            Helpers.WriteToRegistry("VPN", "ON");
            Session.VpnEnabled = true;
            return "Enabled";
        }

        /// <summary>
        /// Returns true only when the registry VPN value is exactly "ON"; a missing value or any
        /// other text gives false.
        /// </summary>
        public bool checkVpn()
        {
            var reg = Helpers.ReadFromRegistry("VPN");
            if (reg == null)
            {
                return false;
            }

            if (reg.ToString() == "ON")
            {
                return true;
            }

            return false;
        }

        private void vPNToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var vpn = setVpn();
            vPNToolStripMenuItem.Text = "VPN: " + vpn;
        }

        /// <summary>
        /// The Hello button shows only when a user name is entered, Windows Hello is available on
        /// this machine, and Hello has been enabled for that user name.
        /// </summary>
        private async void ShowWindowsHelloButton()
        {
            var userName = cmbUserNames.Text.Trim();
            if (string.IsNullOrEmpty(userName))
            {
                ibWindowsHello.Visible = false;
                return;
            }

            var helloAvailable = await Classes.WindowsHelloHelper.IsAvailableAsync();
            ibWindowsHello.Visible = helloAvailable && Classes.WindowsHelloHelper.IsEnabledForUser(userName);
        }

        /// <summary>
        /// Verifies the user with Windows Hello, signs in with the credentials stored for that user
        /// name, and clears the stored data if they no longer work.
        /// </summary>
        private async void ibWindowsHello_Click(object sender, EventArgs e)
        {
            // The modifier keys are captured before any await, so the API path follows the keys
            // held at the click rather than those held after the verification prompt.
            var modifiers = ModifierKeys;

            var userName = cmbUserNames.Text.Trim();
            if (string.IsNullOrEmpty(userName)) return;

            ibWindowsHello.Visible = false;
            lblMessage.Text = "Verifying identity...";
            SetInputsEnabled(false);

            var verified = await Classes.WindowsHelloHelper.VerifyIdentityAsync();
            if (!verified)
            {
                lblMessage.Text = "Verification cancelled. Use your password to sign in.";
                SetInputsEnabled(true);
                tbPassword.Focus();
                return;
            }

            // If verification succeeds but no credentials are stored, Hello is switched off for
            // this user name so the button stays hidden afterwards.
            var creds = Classes.WindowsHelloHelper.RetrieveCredentials(userName);
            if (creds == null)
            {
                lblMessage.Text = "No stored credentials. Please sign in with your password.";
                Classes.WindowsHelloHelper.SetEnabled(userName, false);
                ibWindowsHello.Visible = false;
                SetInputsEnabled(true);
                tbPassword.Focus();
                return;
            }

            SelectWebAPIPath(modifiers);
            await ValidateUser(creds.Item1, creds.Item2, IsVpn);

            // Rejected stored credentials are removed and Hello is switched off, so the next
            // attempt must use the password.
            if (Session.User == null || !Session.User.IsAuthenticated)
            {
                Classes.WindowsHelloHelper.RemoveCredentials(userName);
                Classes.WindowsHelloHelper.SetEnabled(userName, false);
                ibWindowsHello.Visible = false;
                lblMessage.Text = "Stored credentials are invalid. Please sign in with your password.";
                tbPassword.Focus();
                return;
            }

            // Unlike Login, this path saves the user name list only after a successful sign-in,
            // using the same tab-separated format.
            var userNames = "";
            foreach (string un in cmbUserNames.Items)
                if (un.Trim() != "")
                    userNames = userNames + un + "\t";
            if (!userNames.Contains(userName + "\t"))
                userNames = userNames + userName + "\t";

            Helpers.WriteToRegistry("UserNames", userNames.Trim('\t'));
            Helpers.WriteToRegistry("UserName", userName);
        }

        /// <summary>
        /// Signs in using a Windows Hello enrolled user without showing this form.
        /// Always authenticates against the production API with VPN disabled.
        /// Returns true on a successful sign-in; false otherwise.
        /// </summary>
        public async Task<bool> SignInWithWindowsHelloAsync(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName)) return false;

            // No modifier keys are read here. This path always uses production without VPN, unless
            // the WebAPIPath app setting overrides the URL.
            IsVpn = false;
            Session.WebAPIPath = "https://www.portal.example/desktopmodules/webapi/api";
            Session.WebAPIPath = System.Configuration.ConfigurationManager.AppSettings["WebAPIPath"] ?? Session.WebAPIPath;

            if (!await Classes.WindowsHelloHelper.IsAvailableAsync()) return false;

            var verified = await Classes.WindowsHelloHelper.VerifyIdentityAsync();
            if (!verified) return false;

            var creds = Classes.WindowsHelloHelper.RetrieveCredentials(userName);
            if (creds == null) return false;

            // ValidateUser closes this form on success and returns normally on failure, so the
            // result is read from the session afterwards.
            await ValidateUser(creds.Item1, creds.Item2, IsVpn);
            return Session.User != null && Session.User.IsAuthenticated;
        }

        /// <summary>
        /// Offers Hello enrollment after a successful sign-in, but only on machines where Windows
        /// Hello is available and only for users not already enrolled.
        /// </summary>
        private async void PromptWindowsHelloEnrollment()
        {
            if (Session.User?.IsAuthenticated != true) return;

            var helloAvailable = await Classes.WindowsHelloHelper.IsAvailableAsync();
            if (!helloAvailable) return;

            if (Classes.WindowsHelloHelper.IsEnabledForUser(Session.UserName)) return;

            var result = MessageBox.Show(
                "Would you like to enable Windows Hello for faster sign-in next time?",
                "Windows Hello",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                // Stores the user name and password from the session that just signed in, so the
                // Hello button can later pass them to ValidateUser.
                Classes.WindowsHelloHelper.StoreCredentials(Session.UserName, Session.Password);
                Classes.WindowsHelloHelper.SetEnabled(Session.UserName, true);
            }
        }
    }
}

/*
 * Shows an email for review before it is queued. The caller sets the public properties and calls
 * SetFields, which fills an eleven-row label/value grid and renders the HTML body, with
 * placeholders substituted, in the embedded browser. Clicking the To or CC row runs a contact
 * search through the shared Session state and appends the chosen address. Edits to Other, Subject
 * and Custom Text flow back into the properties and re-render the body. The Queue Email button
 * writes a NotificationPayload, an audit entry and one Attachment row per URL to the database,
 * then closes the form.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Invoice = Brimemex.Core.Entities.Invoice;
using Search = Brimemex.Core.Forms.Search;

namespace Brimemex.Communication.Forms
{
    public partial class Email : Form
    {
        /// <summary>
        /// A null timestamp is shown by SetFields as placeholder text ("Draft", "Not Sent",
        /// "Unknown") instead of a date.
        /// </summary>
        public DateTime? CreatedAtDate { get; set; }
        public DateTime? SentAtDate { get; set; }
        public DateTime? ReadAtDate { get; set; }

        public string From { get; set; } = "";
        public string To { get; set; } = "";
        public string CC { get; set; } = "";
        public string Other { get; set; } = "";
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
        public string Template { get; set; } = "";
        public string CommunicationType { get; set; } = "Email";
        /// <summary>
        /// This has no default value. SetBody, tcMain_MouseClick and btnSendEmail_Click all read
        /// its Length or loop over it, so the caller must assign it (an empty array is enough)
        /// before calling SetFields.
        /// </summary>
        public string[] URLLinks { get; set; }
        public string CustomText { get; set; } = "";

        /// <summary>
        /// Display strings that SetFields builds from the nullable date properties.
        /// </summary>
        string createdAt = "";
        string sentAt = "";
        string readAt = "";
        /// <summary>
        /// The HTML after placeholder substitution. btnSendEmail_Click stores this, not Body, as
        /// HTMLBody, so SetBody must have run before sending.
        /// </summary>
        string body = "";

        /// <summary>
        /// Set when the contact search returns a null value. It tells dgvEmail_CellClick to clear
        /// the field instead of appending to it.
        /// </summary>
        bool isResetField = false;

        public Email()
        {
            InitializeComponent();
        }

        private void Email_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the grid in a fixed row order. dgvEmail_CellEndEdit reads rows 5, 6 and 10 by
        /// index, so any reordering here must be mirrored there.
        /// </summary>
        public void SetFields()
        {
            // Dates are formatted year first on a 24-hour clock, for example "yyyy/MM/dd HH:mm".
            if (!CreatedAtDate.HasValue)
                createdAt = "Draft";
            else
                createdAt = CreatedAtDate.Value.ToString("yyyy/MM/dd HH:mm");

            if (!SentAtDate.HasValue)
                sentAt = "Not Sent";
            else
                sentAt = SentAtDate.Value.ToString("yyyy/MM/dd HH:mm");

            if (!ReadAtDate.HasValue)
                readAt = "Unknown";
            else
                readAt = ReadAtDate.Value.ToString("yyyy/MM/dd HH:mm");

            dgvEmail.Rows.Clear();
            dgvEmail.Rows.Add("Template Used:",Template);
            dgvEmail.Rows.Add("Type: ", CommunicationType);
            dgvEmail.Rows.Add("From:", From);
            dgvEmail.Rows.Add("To:", To);
            dgvEmail.Rows.Add("CC:", CC);
            dgvEmail.Rows.Add("Other:", Other);
            dgvEmail.Rows.Add("Subject: ", Subject);
            dgvEmail.Rows.Add("Created At: ", createdAt);
            dgvEmail.Rows.Add("Sent At: ", sentAt);
            dgvEmail.Rows.Add("Last Read: ", readAt);
            dgvEmail.Rows.Add("Custom Text: ", CustomText);

            // Only Other (5), Subject (6) and Custom Text (10) stay editable. The cell lines that
            // follow then lock the label column of those rows, so only their value cells accept
            // input.
            dgvEmail.Rows[0].ReadOnly = true;
            dgvEmail.Rows[1].ReadOnly = true;
            dgvEmail.Rows[2].ReadOnly = true;
            dgvEmail.Rows[3].ReadOnly = true;
            dgvEmail.Rows[4].ReadOnly = true;
            dgvEmail.Rows[5].ReadOnly = false;
            dgvEmail.Rows[6].ReadOnly = false;
            dgvEmail.Rows[7].ReadOnly = true;
            dgvEmail.Rows[8].ReadOnly = true;
            dgvEmail.Rows[9].ReadOnly = true;
            dgvEmail.Rows[10].ReadOnly = false;
            dgvEmail[0, 5].ReadOnly = true;
            dgvEmail[0, 6].ReadOnly = true;
            dgvEmail[0, 10].ReadOnly = true;
            // Sizes the grid to one row more than it holds. With eleven rows of 30 px this gives
            // 30 * 12 = 360 px.
            dgvEmail.Height = dgvEmail.RowTemplate.Height * (dgvEmail.RowCount + 1);

            SetBody();
        }   

        /// <summary>
        /// Builds one "Attachment" link per URL, each followed by &lt;br/&gt;, and puts the list in
        /// place of *|LINKS|*. *|LINK|* becomes the first URL only, and *|CUSTOMTEXT|* becomes the
        /// trimmed custom text.
        /// </summary>
        private void SetBody()
        {
            string URLSText = "";
           
            foreach(string url in URLLinks)
            {
                URLSText += "<a href=\"" + url + "\">Attachment</a><br/>";
            }

            body = Body.Replace("*|LINKS|*", URLSText);

            // With no URLs, any *|LINK|* placeholder stays in the body as literal text.
            if (URLLinks.Length > 0)
                body = body.Replace("*|LINK|*", URLLinks[0]);

            body = body.Replace("*|CUSTOMTEXT|*", CustomText.Trim());

            // Resets the browser to a blank document before the new HTML is assigned.
            wbBody.Navigate("about:blank");
            if (wbBody.Document != null)
            {
                wbBody.Document.Write(String.Empty);
            }
            wbBody.DocumentText = body;


            dgvEmail.ClearSelection();
        }

        /// <summary>
        /// Opens a modal search over email contacts of the given client. Each key is
        /// "NotificationProfileID,ContactID", so the selected value is split on the comma. A
        /// non-empty pick loads both entities into Session. A null value sets isResetField. A
        /// cancel or an empty string changes neither Session nor the flag.
        /// </summary>
        public void SelectContactEmailAddress(Client Client)
        {
            DatabaseContext db = new DatabaseContext();

            Search search = new Search();
            search.Heading = "Select an E-mail Contact";
            search.DB = db;
            search.SearchText = "DisplayName";
            search.DisplayText = "DisplayName";
            search.PrimaryKey = "CONCAT(NotificationProfileID,',',ContactID)";
            search.TableName = "ContactsGrid";
            search.OrderColumn = "DisplayName";
            // The ClientID is written into the filter text by string.Format.
            search.WhereClause = string.Format("CommunicationType = {0} AND Client_ClientID = {1}", (byte)Brimemex.Core.Entities.CommunicationTypes.Email, Client.ClientID);
            search.LoadDefaultData();
            search.ShowDialog();

            if (!search.Cancelled)
            {
                if (search.SearchValue != null)
                {
                    if (search.SearchValue != "")
                    {
                        long notificatioProfileID = -1;
                        long contactID = -1;

                        string[] IDs = search.SearchValue.Split(',');
                        string nID = IDs[0];
                        string cID = IDs[1];

                        long.TryParse(nID, out notificatioProfileID);
                        long.TryParse(cID, out contactID);


                        // First throws when no row matches, so both parsed IDs must name existing
                        // rows.
                        Session.NotificationProfile = db.NotificationProfiles.Where(notificationProfile => notificationProfile.NotificationProfileID == notificatioProfileID).First();
                        Session.Contact = db.Contacts.Where(contact => contact.ContactID == contactID).First();

                        isResetField = false;
                    }
                }
                else
                {
                    isResetField = true;
                }
            }
        }

        private void wbMain_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        /// <summary>
        /// While the Attachment tab is selected, a click hands the first URL to Process.Start,
        /// which opens it with the shell's default handler. An empty first URL shows a message
        /// instead. With zero URLs nothing happens.
        /// </summary>
        private void tcMain_MouseClick(object sender, MouseEventArgs e)
        {
            if (tcMain.SelectedTab == tpPreview)
            {
                if (URLLinks.Length >= 1)
                {
                    if (URLLinks[0] != "")
                    {
                        lblMessage.Text = "Opening attachment in default PDF viewer...";

                        // send attachment to default pdf viewer
                        Process.Start(URLLinks[0]);
                    }
                    else
                    {
                        lblMessage.Text = "";
                        MessageBox.Show("No attachment found");
                    }
                }
            }
        }

        private void dgvEmail_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void wbBody_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }

        private void btnRecallEmail_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Header clicks (RowIndex -1) are ignored. Rows are matched by their label text. Among the
        /// labels, only "To:" contains "TO:" and only "CC:" contains "CC:".
        /// </summary>
        private void dgvEmail_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if(e.RowIndex > -1)
            {
                if (Session.Client == null)
                    return;

                //TO
                if (dgvEmail[0, e.RowIndex].Value.ToString().ToUpper().Contains("TO:"))
                {
                    // Cleared first, so a cancelled or empty search leaves it null and nothing is
                    // appended.
                    Session.NotificationProfile = null;
                    SelectContactEmailAddress(Session.Client);

                    if (isResetField)
                    {
                        To = "";
                        SetFields();
                    }
                    else if (Session.NotificationProfile != null)
                    {
                        // For example, To "a@x" plus "b@y" gives "a@x;b@y". When To is empty,
                        // ";b@y" is trimmed to "b@y".
                        To += ";" + Session.NotificationProfile.NumberOrAddress;
                        To = To.Trim(';');
                        SetFields();
                    }
                }

                // CC
                else if (dgvEmail[0, e.RowIndex].Value.ToString().ToUpper().Contains("CC:"))
                {
                    Session.NotificationProfile = null;
                    SelectContactEmailAddress(Session.Client);

                    if (isResetField)
                    {
                        CC = "";
                        SetFields();
                    }
                    else if (Session.NotificationProfile != null)
                    {
                        CC += ";" + Session.NotificationProfile.NumberOrAddress;
                        CC = CC.Trim(';');
                        SetFields();
                    }
                }
            }
        }

        /// <summary>
        /// The activity indicator is closed in the finally block even if a database call throws. A
        /// session invoice takes precedence over a session client. In that case the invoice is
        /// marked sent and filed under the Financial category; otherwise the client alone is filed
        /// under General.
        /// </summary>
        private async void btnSendEmail_Click(object sender, EventArgs e)
        {
            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Sending email...");
            activity.Show();

            try
            {
                DatabaseContext db = new DatabaseContext();
                NotificationPayload notification = new NotificationPayload();

                Company company = await db.Companies.FindAsync(Session.Company.CompanyID);


                if (Session.Invoice != null)
                {
                    Invoice invoice = await db.Invoices.SingleOrDefaultAsync(s => s.InvoiceID == Session.Invoice.InvoiceID);

                    if (invoice != null)
                    {
                        invoice.IsSent = true;
                        invoice.SentAt = DateTime.Now;

                        notification.Invoice = invoice;
                        notification.Client = await db.Clients.FindAsync(invoice.Client.ClientID);
                        notification.Affiliate = await db.Affiliates.FindAsync(invoice.Affiliate.AffiliateID);
                        notification.CommunicationCategoryID = (int)CommunicationCategories.Financial;
                    }
                }
                else if (Session.Client != null)
                {
                    Client client = await db.Clients.SingleOrDefaultAsync(c => c.ClientID == Session.Client.ClientID);

                    if (client != null)
                    {
                        notification.Client = client;
                        notification.CommunicationCategoryID = (int)CommunicationCategories.General;
                    }
                }

                notification.Company = company;
                notification.CreatedAt = DateTime.Now;
                notification.CommunicationTypeID = (byte)Brimemex.Core.Entities.CommunicationTypes.Email;
                notification.HTMLBody = body;
                notification.Subject = Subject;
                // Other is joined to the To list. For example, To "a@x" with an empty Other gives
                // "a@x;", which is trimmed to "a@x".
                notification.ToAddress = (To + ";" + Other).Trim(';');
                notification.CCAddress = CC;
                notification.IsSendToAffiliate = true;
                notification.FromAddress = From;
                notification.IsSandboxEnabled = false;
                notification.SandboxEmailTo = "";

                // Only the first URL goes into URLLink1. Every URL is still saved as an Attachment
                // row below.
                if (URLLinks.Length > 0)
                    notification.URLLink1 = URLLinks[0];

                db.NotificationPayloads.Add(notification);
                // The payload is saved before the audit entry and the attachments that reference
                // it are written.
                await db.SaveChangesAsync();

                // AUDIT TRAIL
                await AuditTrails.AddAsync(db, company, AuditCategories.Notification, AuditSubCategories.NotificationQueue, "Email Queued", "To: " + notification.ToAddress + ", Subject: " + notification.Subject);

                // save all attachments
                foreach (string url in URLLinks)
                {
                    Attachment attachment = new Attachment();
                    attachment.Company = company;
                    attachment.NotificationPayload = notification;
                    attachment.URL = url;
                    // For example, a URL ending in "inv-12.pdf" gives the extension ".pdf" and the
                    // file name "inv-12".
                    attachment.FileExtension = Path.GetExtension(url);
                    attachment.FileName = Path.GetFileNameWithoutExtension(url);

                    db.Attachments.Add(attachment);

                    // Each attachment is saved in its own SaveChangesAsync call.
                    await db.SaveChangesAsync();
                }

                this.Close();

            }
            finally
            {
                activity.Close();
            }

        }

        /// <summary>
        /// Reads the editable rows by the fixed indices that SetFields uses. Other is trimmed here.
        /// Custom text is trimmed only when SetBody substitutes it, and Subject is stored as typed.
        /// </summary>
        private void dgvEmail_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            Other = dgvEmail[1, 5].Value.ToString().Trim();
            Subject = dgvEmail[1, 6].Value.ToString();
            CustomText = dgvEmail[1, 10].Value.ToString();
            SetBody();
        }
    }
}

/*
 * Creates statement email records for the clients of the current company and affiliate when the
 * send button is clicked. It reads a duplicate window in hours, loads a table of client balances
 * through GetDataAsync and asks the user to confirm. It then walks the rows one at a time: each
 * client owing at least 10 gets a severity category from its aged balance buckets, an optional
 * rendered statement link and an optional invoice link. The HTML body is filled in from
 * per-language dictionary templates and a matching cover letter, and the result is saved as a
 * NotificationPayload. One DatabaseContext and one batch name serve the whole run, and Session
 * supplies the company, affiliate, user, settings and dictionary.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using InvoiceClass = Brimemex.Transactions.Classes.Invoice;
using Invoice = Brimemex.Core.Entities.Invoice;
using StatementAPI = Brimemex.Core.API.Statement;

namespace Brimemex.Transactions.Controls
{
    public partial class Statement : UserControl
    {
        private async void btnSendStatements_Click_1(object sender, EventArgs e)
        {
            // A single context serves the whole run. The company, client and invoice entities
            // found through it are attached to the new Report and NotificationPayload rows, so
            // they must come from this same context.
            DatabaseContext databaseContext = new DatabaseContext();
            // These defaults stay in effect when Session.Setting is null, and the empty strings
            // then pass straight into every payload.
            string ccAddress = "";
            string fromAddress = "";
            string defaultSubject = "";
            bool sandboxEnabled = false;
            string sandboxEmailTo = "";
            int duplicateHours = 0;
            // Text that is not a whole number stops the run with a message, before any data is
            // loaded.
            if (!int.TryParse(this.tbDuplicateHoursCheck.Text.Trim(), out duplicateHours))
            {
                MessageBox.Show("Please enter a valid number for the Duplicate Hours Check.");
            }
            else
            {
                // A negative value is clamped to 0. That makes hoursAgo equal to the moment of the
                // click, so the duplicate check only matches payloads created from then on.
                if (duplicateHours < 0)
                    duplicateHours = 0;
                // A null table ends the run and shows the loading label's text instead (see the
                // else branch at the end).
                DataTable dataTable = await this.GetDataAsync("", true);
                if (dataTable != null)
                {
                    // The cut-off is fixed once, before the loop, so every row uses it. For
                    // example, 24 gives now minus 24 hours.
                    DateTime hoursAgo = DateTime.Now.AddHours((double)(duplicateHours * -1));
                    int rowCount = dataTable.Rows.Count;
                    // When this is not empty, it becomes the ToAddress of every payload in the
                    // batch.
                    string additionalEmail = this.tbAdditionalEmailAddress.Text.Trim().ToLower();
                    // The count includes rows that are later skipped for owing less than 10 or for
                    // having no matching client.
                    DialogResult dialogResult = MessageBox.Show(string.Format("You are about to evaluate and send {0} statements on behalf of {1}. ", rowCount, Session.Affiliate.Name) + string.Format("Ignoring emails with the same subject and recipient sent during the past {0} hours (i.e. sent after {1:yyyy-MM-dd HH:mm})\r\n", duplicateHours, hoursAgo) + "If provided, an email will also be sent to '" + additionalEmail + "'\r\n\r\nOnly clients owing R10.00 or more will be included\r\n\r\nAre you sure " + Session.User.DisplayName + "?", "Confirmation Required", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    // The default button is No (Button2), so pressing Enter cancels.
                    if (DialogResult.Yes == dialogResult)
                    {
                        // The indicator is closed in the finally block, whether the loop completes
                        // or throws.
                        var activityIndicator = new ActivityIndicator();
                        activityIndicator.SetText("Sending statements...");
                        activityIndicator.Show();
                        try
                        {
                            // Every payload from this run shares this second-resolution batch
                            // name, in yyyyMMdd-HHmmss form.
                            string batchName = DateTime.Now.ToString("yyyyMMdd-HHmmss");
                            Setting setting = Session.Setting;
                            if (setting != null)
                            {
                                ccAddress = setting.CCEmailAddress;
                                fromAddress = setting.InvoiceEmailFrom;
                                defaultSubject = setting.InvoiceEmailSubject;
                                sandboxEnabled = setting.InvoiceSandboxIsEnabled;
                                sandboxEmailTo = setting.InvoiceSandboxEmailTo;
                            }
                            // With auto-detect off, Add still attaches new entities, but edits to
                            // entities already tracked are only seen after an explicit
                            // DetectChanges call (see the invoice update below). Turning
                            // validation off skips entity validation on save.
                            databaseContext.Configuration.AutoDetectChangesEnabled = false;
                            databaseContext.Configuration.ValidateOnSaveEnabled = false;
                            // The company loaded here becomes the Company of each Report row
                            // created below.
                            Company company = await databaseContext.Companies.FindAsync(new object[1]
                            {
                                Session.Company.CompanyID
                            });
                            await databaseContext.Affiliates.FindAsync(new object[1]
                            {
                                Session.Affiliate.AffiliateID
                            });
                            for (int index = 0; index < dataTable.Rows.Count; ++index)
                            {
                                // The button caption shows progress, for example "3/40".
                                this.btnSendStatements.Text = string.Format("{0}/{1}", index + 1, dataTable.Rows.Count);
                                // Each bucket keeps its value only when it is zero or more, so
                                // negative amounts count as 0. For example, a TotalAmount of -50
                                // becomes 0 and the row is skipped. The casts need non-null
                                // decimal columns.
                                decimal oneTwentyPlus = 0M;
                                decimal ninetyToOneTwenty = 0M;
                                decimal sixtyToNinety = 0M;
                                decimal totalAmount = 0M;
                                if ((decimal)dataTable.Rows[index]["OneTwentyPlus"] >= 0M)
                                    oneTwentyPlus = (decimal)dataTable.Rows[index]["OneTwentyPlus"];
                                if ((decimal)dataTable.Rows[index]["NinetyToOneTwenty"] >= 0M)
                                    ninetyToOneTwenty = (decimal)dataTable.Rows[index]["NinetyToOneTwenty"];
                                if ((decimal)dataTable.Rows[index]["SixtyToNinety"] >= 0M)
                                    sixtyToNinety = (decimal)dataTable.Rows[index]["SixtyToNinety"];
                                if ((decimal)dataTable.Rows[index]["TotalAmount"] >= 0M)
                                    totalAmount = (decimal)dataTable.Rows[index]["TotalAmount"];
                                // This matches the threshold announced in the confirmation
                                // message.
                                if (totalAmount >= 10M)
                                {
                                    // Worked cases. A total of 1500 with 600 in the 120+ bucket
                                    // gives OnHold. A total of 1500 with 100 at 120+ and 150 at
                                    // 90–120 gives overNinety = 250, so FinalNotice. A total of
                                    // 300 with 0, 50 and 180 gives overNinety = 50 and overSixty =
                                    // 230, so PaymentRequired. Any total of 200 or less stays at
                                    // NoCollectionsAction.
                                    Categories severity = Categories.NoCollectionsAction;
                                    // Only totals above 1000 can reach OnHold. The rule below it
                                    // is the same overNinety/overSixty test used for totals
                                    // between 200 and 1000.
                                    if (totalAmount > 1000M)
                                    {
                                        if (oneTwentyPlus > 500M)
                                            severity = Categories.OnHold;
                                        else
                                        {
                                            decimal overNinety = oneTwentyPlus + ninetyToOneTwenty;
                                            decimal overSixty = overNinety + sixtyToNinety;
                                            if (overNinety > 200M)
                                                severity = Categories.FinalNotice;
                                            else if (overSixty > 200M)
                                                severity = Categories.PaymentRequired;
                                        }
                                    }
                                    else if (totalAmount > 200M)
                                    {
                                        decimal overNinety = oneTwentyPlus + ninetyToOneTwenty;
                                        decimal overSixty = overNinety + sixtyToNinety;
                                        if (overNinety > 200M)
                                            severity = Categories.FinalNotice;
                                        else if (overSixty > 200M)
                                            severity = Categories.PaymentRequired;
                                    }
                                    // The client is looked up by number within the session
                                    // company. When no client matches, the row produces no payload
                                    // and no message.
                                    string clientNumber = dataTable.Rows[index]["ClientNumber"].ToString();
                                    Client client = await databaseContext.Clients.FirstOrDefaultAsync(c => c.ClientNumber == clientNumber && c.Company.CompanyID == Session.Company.CompanyID);
                                    if (client != null)
                                    {
                                        // A client who does not take outstanding-payment alerts
                                        // always gets the NoCollectionsAction cover letter,
                                        // whatever its balances.
                                        if (!client.IncludeOutstandingPaymentAlert)
                                            severity = Categories.NoCollectionsAction;
                                        // The dictionary is rebuilt for each client's language.
                                        // The subject therefore comes from that language, and the
                                        // duplicate check compares against it.
                                        Session.ReportDictionary = Helpers.CreateDictionary((byte)client.Language, Session.Company.CompanyID, false, true, false);
                                        defaultSubject = Session.ReportDictionary["EMAILSUBJECT"];
                                        NotificationPayload existingPayload = null;
                                        // With suppression on, an existing payload for the same
                                        // client, affiliate and subject created at or after
                                        // hoursAgo makes this client skipped entirely: no
                                        // statement, no invoice and no payload.
                                        if (this.cbSuppressDuplicateEmails.Checked)
                                        {
                                            existingPayload = await databaseContext.NotificationPayloads.FirstOrDefaultAsync(p => p.Client.ClientID == client.ClientID && p.Affiliate.AffiliateID == Session.Affiliate.AffiliateID && p.Subject == defaultSubject && p.CreatedAt >= hoursAgo);
                                        }
                                        if (existingPayload == null)
                                        {
                                            NotificationPayload notificationPayload = new NotificationPayload();
                                            // Templates use *|NAME|* placeholders. Replace leaves
                                            // the text unchanged when a placeholder is absent.
                                            string html = Session.ReportDictionary["EMAILBODY"];
                                            string customBody = Session.ReportDictionary["EMAILCUSTOMBODY"];
                                            html = html.Replace("*|STATEMENTLINKTEXT|*", Session.ReportDictionary["STATEMENTLINKTEXT"]);
                                            string url = "";
                                            // In newsletter mode no statement is rendered, so url
                                            // stays empty and the statement link placeholder is
                                            // replaced with an empty string.
                                            if (!this.cbSendNewsletter.Checked)
                                            {
                                                int balanceDays = 120;
                                                // TryParse sets balanceDays to 0 on failure, so it
                                                // is reset to 120 here. The statement start date is
                                                // then now minus that many days.
                                                if (!int.TryParse(this.tbBalanceBroughtForwardDays.Text, out balanceDays))
                                                    balanceDays = 120;
                                                url = await StatementAPI.View(client.ClientID, Session.Company.CompanyID, Session.Affiliate.AffiliateID, "PDF", DateTime.Now.AddDays((double)(balanceDays * -1)));
                                                // Any result that does not begin with "http" counts
                                                // as a failure. The link is blanked and no Report
                                                // row is written.
                                                if (url.IndexOf("http") != 0)
                                                    url = "";
                                                else
                                                {
                                                    DateTime createdAt = DateTime.Now;
                                                    Report report = new Report()
                                                    {
                                                        Company = company,
                                                        Client = client,
                                                        ConversionCost = 0,
                                                        CreatedAt = createdAt,
                                                        CreatedBy = Session.User.DisplayName,
                                                        Extension = Extensions.PDF,
                                                        Invoice = null,
                                                        Description = "Statement - " + createdAt.ToString("yyyy-MM-dd"),
                                                        Language = client.Language,
                                                        Path = url,
                                                        ReportStatus = ReportStatus.Completed
                                                    };
                                                    databaseContext.Reports.Add(report);
                                                    // Each successful statement's Report row is saved
                                                    // straight away, before the payload for that client.
                                                    await databaseContext.SaveChangesAsync();
                                                }
                                            }
                                            string invoiceUrl = "";
                                            html = html.Replace("*|STATEMENTLINK|*", url);
                                            html = html.Replace("*|TOTALOWING|*", totalAmount.ToString("0.00"));
                                            // The cover letter must match the company, affiliate,
                                            // severity and language. Without one, the note records
                                            // the gap and the body placeholder is not replaced.
                                            CoverLetter coverLetter = databaseContext.CoverLetters.FirstOrDefault(c => c.Company.CompanyID == Session.Company.CompanyID && c.Affiliate.AffiliateID == Session.Affiliate.AffiliateID && c.Category == severity && c.Language == client.Language);
                                            if (coverLetter == null)
                                            {
                                                // If an invoice is included later for this client,
                                                // its note replaces this one.
                                                notificationPayload.InternalNote = string.Format("ERROR: Missing '{0}' cover letter for AffiliateID {1} and Severity {2}", client.Language, Session.Affiliate.AffiliateID, severity);
                                            }
                                            else
                                            {
                                                html = html.Replace("*|BODY|*", coverLetter.HTML.Replace("\r\n", "<br>"));
                                            }
                                            html = html.Replace("*|TO|*", "Client Number: " + client.ClientNumber);
                                            html = html.Replace("*|EMAILCUSTOMBODY|*", customBody);
                                            if (this.cbIncludeInvoice.Checked)
                                            {
                                                // Formatting to midnight and parsing back strips the
                                                // time of day, so the equality test below matches a
                                                // TransactionDate at midnight on the chosen day.
                                                DateTime today = DateTime.Parse(this.dtpInvoice.Value.ToString("yyyy-MM-dd 00:00"));
                                                // Only an auto-created invoice of transaction type
                                                // 7, dated that day, for this client, company and
                                                // affiliate qualifies. The first match is used.
                                                Invoice invoice = databaseContext.Invoices.FirstOrDefault(i => i.Company.CompanyID == Session.Company.CompanyID && i.Affiliate.AffiliateID == Session.Affiliate.AffiliateID && i.Client.ClientID == client.ClientID && i.TransactionType.TransactionTypeID == 7L && i.TransactionDate == today && i.IsAutoCreated == true);
                                                if (invoice != null)
                                                {
                                                    invoice.IsSent = true;
                                                    invoice.SentAt = DateTime.Now;
                                                    // This call is needed because auto-detect is off.
                                                    // Without it, IsSent and SentAt would not be written
                                                    // by the SaveChanges at the end of this client's
                                                    // block.
                                                    databaseContext.ChangeTracker.DetectChanges();
                                                    bool downloadLocally = false;
                                                    // Local download is on only when Session.Developer
                                                    // exists and its flag is true. A null at either
                                                    // level leaves it false.
                                                    if (Session.Developer?.DownloadPDFLocally != null)
                                                    {
                                                        if ((bool)Session.Developer?.DownloadPDFLocally)
                                                            downloadLocally = true;
                                                    }
                                                    invoiceUrl = await InvoiceClass.RenderInvoice("PDF", invoice, downloadLocally);
                                                    // The same "http" rule applies here. On failure the
                                                    // invoice button is still inserted, with an empty
                                                    // link.
                                                    if (invoiceUrl.IndexOf("http") != 0)
                                                        invoiceUrl = "";
                                                    string invoiceButton = Session.ReportDictionary["INVOICEBUTTON"];
                                                    invoiceButton = invoiceButton.Replace("*|INVOICELINK|*", invoiceUrl);
                                                    invoiceButton = invoiceButton.Replace("*|INVOICELINKTEXT|*", Session.ReportDictionary["INVOICELINKTEXT"]);
                                                    html = html.Replace("*|INVOICEBUTTON|*", invoiceButton);
                                                    notificationPayload.Invoice = invoice;
                                                    notificationPayload.InternalNote = "Invoice " + invoice.InvoiceNumber + " included";
                                                }
                                                else
                                                {
                                                    // The placeholder is removed when no qualifying
                                                    // invoice exists for the chosen date.
                                                    html = html.Replace("*|INVOICEBUTTON|*", "");
                                                }
                                            }
                                            else
                                            {
                                                html = html.Replace("*|INVOICEBUTTON|*", "");
                                            }
                                            // Company and affiliate are queried again through the
                                            // same context, so the tracked entities are attached
                                            // to the payload.
                                            notificationPayload.Company = databaseContext.Companies.SingleOrDefault(s => s.CompanyID == Session.Company.CompanyID);
                                            notificationPayload.Client = client;
                                            notificationPayload.CreatedAt = DateTime.Now;
                                            notificationPayload.Affiliate = databaseContext.Affiliates.SingleOrDefault(s => s.AffiliateID == Session.Affiliate.AffiliateID);
                                            notificationPayload.CommunicationTypeID = (byte)CommunicationTypes.Email;
                                            notificationPayload.CommunicationCategoryID = (long)CommunicationCategories.Financial;
                                            notificationPayload.HTMLBody = html;
                                            notificationPayload.Subject = defaultSubject;
                                            notificationPayload.IsSendToAffiliate = false;
                                            notificationPayload.IsSendToClient = true;
                                            notificationPayload.FromAddress = fromAddress;
                                            notificationPayload.IsSandboxEnabled = sandboxEnabled;
                                            // Without an additional address, ToAddress is left
                                            // unset, and IsSendToClient marks the payload for the
                                            // client.
                                            if (additionalEmail != "")
                                                notificationPayload.ToAddress = additionalEmail;
                                            // The sandbox recipient is blank unless sandbox mode
                                            // is enabled in the settings.
                                            notificationPayload.SandboxEmailTo = "";
                                            if (sandboxEnabled)
                                                notificationPayload.SandboxEmailTo = sandboxEmailTo;
                                            notificationPayload.URLLink1 = url;
                                            notificationPayload.URLLink2 = invoiceUrl;
                                            notificationPayload.BatchName = batchName;
                                            notificationPayload.CCAddress = ccAddress;
                                            databaseContext.NotificationPayloads.Add(notificationPayload);
                                            // Each payload, together with any invoice change, is
                                            // saved before the next row. An exception here ends
                                            // the loop, and earlier rows stay saved.
                                            databaseContext.SaveChanges();
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // The indicator closes even when rendering or saving throws partway
                            // through the batch.
                            activityIndicator.Close();
                        }
                    }
                }
                else
                {
                    // The loading label's text explains why no table was returned.
                    MessageBox.Show(this.lblLoading.Text);
                }
            }
        }
    }
}

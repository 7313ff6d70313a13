/*
 * Creates a new document (an Invoice row) in one of several ways and then hands it to a
 * TransactionDetail control inside panMain. On the first timer tick, SetGUI reads
 * Session.ControlParameter and picks a flow: duplicate an invoice for an affiliate, register a lab
 * case with its samples, start from a template, or pick a transaction type, affiliate and client.
 * The duplicating flows ask Core.API.Laboratory for a copy, which answers with the new invoice id
 * as text. They load that invoice through this control's DatabaseContext, fill in client,
 * affiliate and numbering, store it in Session.Invoice and call SetControl. Callers can skip the
 * automatic flow by calling SuppressAutoLoad, LaunchTemplate or CreateFromTemplate before the
 * first tick, because each of these disables the timer.
 */
using Brimemex.Core.Classes;
using Search = Brimemex.Core.Forms.Search;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Entities.Interface;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;
using Brimemex.Transactions.Forms;
using Invoice = Brimemex.Core.Entities.Invoice;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    public partial class NewTransaction : UserControl
    {
        /// <summary>
        /// Used by every method except CreateInterfaceSession, so entities found through it stay
        /// tracked, and each SaveChangesAsync writes changes made to any of them since the last
        /// save.
        /// </summary>
        private DatabaseContext db = new DatabaseContext();
        /// <summary>
        /// Set only by SelectTransactionType, to the Code column of the chosen TransactionTypes
        /// row.
        /// </summary>
        private string TransactionType { get; set; }
        private long ClientID { get; set; }

        /// <summary>
        /// The timer is enabled by InitializeComponent, so no work starts here; SetGUI runs on the
        /// first tick unless the timer is disabled first.
        /// </summary>
        public NewTransaction()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Shows a modal search over active, visible transaction types and returns true only for a
        /// real selection, after storing the code here and the matching entity in
        /// Session.TransactionType.
        /// </summary>
        private bool SelectTransactionType()
        {
            Search form = new Search();
            form.Heading = "Select a Transaction Type";
            form.DB = db;
            form.SearchText = "Description";
            form.DisplayText = "Description";
            form.PrimaryKey = "Code";
            form.TableName = "TransactionTypes";
            form.OrderColumn = "DisplayOrder";
            form.WhereClause = "IsActive = 1 AND IsVisible = 1";
            // Unlike the template search, this list is not filtered by company.
            form.IsCompanyFilterSuppressed = true;
            form.LoadDefaultData();
            form.ShowDialog();
            // A null or empty SearchValue counts as no selection, the same as cancelling.
            if (!form.Cancelled && form.SearchValue != "" && form.SearchValue != null)
            {

                this.TransactionType = form.SearchValue;
                // First throws if no row has the returned code, so this step depends on the dialog
                // returning a code taken from the same table.
                Session.TransactionType = db.TransactionTypes.Where(t => t.Code == this.TransactionType).First();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Lets the user pick a template invoice and returns it as an entity tracked by this
        /// control's context, or null when the dialog is cancelled or nothing is chosen.
        /// </summary>
        private async Task<Invoice> SelectInvoiceTemplate()
        {
            Search form = new Search();
            form.Heading = "Select a Template";
            form.DB = db;
            form.SearchText = "Description";
            form.DisplayText = "Description";
            form.PrimaryKey = "InvoiceID";
            form.TableName = "Invoices";
            form.OrderColumn = "Description";
            form.WhereClause = "IsTemplate = 1";
            form.IsCompanyFilterSuppressed = false;
            // Training is a nullable flag. Only a true value limits the list to templates whose
            // description contains "Brimemex Training".
            if (Session.Developer?.Training != null)
            {
                if ((bool)Session.Developer?.Training)
                {
                    // With Training set to true, the filter becomes "IsTemplate = 1 AND
                    // Description LIKE '%Brimemex Training%'", because SearchText names the
                    // Description column.
                    form.WhereClause = form.WhereClause + " AND " + form.SearchText + " LIKE '%Brimemex Training%'";
                }
            }
            form.LoadDefaultData();
            form.ShowDialog();

            if (!form.Cancelled && form.SearchValue != "" && form.SearchValue != null)
            {
                // SearchValue holds the InvoiceID because PrimaryKey is InvoiceID. Convert.ToInt64
                // throws on non-numeric text, and FindAsync returns null if that row no longer
                // exists.
                return await db.Invoices.FindAsync(Convert.ToInt64(form.SearchValue));
            }


            return null;
        }
        /// <summary>
        /// Left empty; all start-up work runs from tmrMain_Tick instead.
        /// </summary>
        private void NewTransaction_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Dispatches on Session.ControlParameter in a fixed order: the "ID&lt;digit&gt;" copy
        /// request, then "GUI", then "TEMPLATE:", then any other "TEMPLATE", and finally the
        /// transaction-type picker. "TEMPLATE:" has to be tested before the plain "TEMPLATE" check,
        /// because that check would also match it. A parameter containing both "GUI" and "TEMPLATE"
        /// takes the GUI branch.
        /// </summary>
        private async Task SetGUI()
        {
            // Created Copy for Affiliate.
            if (Session.ControlParameter.StartsWith("ID") && Session.ControlParameter.Length > 2 && char.IsDigit(Session.ControlParameter[2]))
            {
                bool isSessionSet = false;
                long invoiceID = -1;
                long affiliateID = -1;
                string shift = "";
                string heading = "";

                // Expects "ID<invoice>-<affiliate>-<shift>-<heading>". For example,
                // "ID1234-56-Night-Copy" gives invoiceID 1234, affiliateID 56, shift "Night" and
                // heading "Copy". A heading that itself contains '-' gives more than four parts.
                string[] parameterSplit = Session.ControlParameter.Split('-');
                DateTime collectionDate = DateTime.Now;

                // Any other part count leaves isSessionSet false, so the branch ends without
                // creating anything or showing a message.
                if (parameterSplit.Length == 4)
                {
                    // Replace removes every "ID" from the first part, and long.Parse throws if
                    // anything other than digits is left.
                    invoiceID = long.Parse(parameterSplit[0].Replace("ID", ""));
                    affiliateID = long.Parse(parameterSplit[1]);
                    shift = parameterSplit[2];
                    heading = parameterSplit[3];
                    // Only a temporary super user is asked for a collection date. Cancelling the
                    // picker, or not being asked, keeps DateTime.Now.
                    if (Session.IsTemporarySuperUser)
                    {
                        DatePicker datePicker = new DatePicker();
                        datePicker.ShowDialog();
                        DateTime choDateTime = datePicker.SelectedDate;
                        if (!datePicker.Cancelled)
                        {
                            collectionDate = choDateTime;
                        }
                    }


                    isSessionSet = true;
                }

                if (isSessionSet)
                {
                    Session.Affiliate = await db.Affiliates.FindAsync(affiliateID);
                    this.lblHeading.Text = $"Creating '{heading}' for {Session.Affiliate.Company}... Please wait";
                    this.lblHeading.Visible = true;
                    long invoiceID2 = -1;
                    // A response that parses as a number is the new invoice's id. Anything else is
                    // treated as an error text and appended to the message shown below.
                    string response = await Core.API.Laboratory.Duplicate(invoiceID, affiliateID, shift, collectionDate, Session.Company.CompanyID, "LAB", "ORIGINAL");
                    if (long.TryParse(response, out invoiceID2))
                    {
                        // Session.Invoice is set before the detail control is created and placed.
                        Session.Invoice = await db.Invoices.FindAsync(invoiceID2);
                        var uc = new TransactionDetail();
                        SetControl(uc, heading);
                    }
                    else
                    {
                        // Clears the "Please wait" text so the failure message is not shown under
                        // a stale heading.
                        this.lblHeading.Text = "";
                        MessageBox.Show("Unable to create document. " + response);
                    }
                }
            }
            else
            {
                if (Session.ControlParameter.Contains("GUI"))  // GUI is for the new Lab report screen.
                {
                    // Interfaced results still filed under this fixed lab number are the ones
                    // moved below onto the new invoice's number.
                    string labNumber = "00000";
                    var form = new LabCaseRegistration();
                    form.ShowDialog();
                    // When the registration dialog does not report IsGoodToGo, the branch ends
                    // without creating anything.
                    if (form.IsGoodToGo)
                    {

                        var activity = new ActivityIndicator();
                        activity.Show();

                        // Client and affiliate are read again through this control's context, so
                        // the entities assigned to the invoice below are tracked by the same
                        // context that saves it.
                        var client = await db.Clients.FindAsync(Session.Client.ClientID);
                        var affiliate = await db.Affiliates.FindAsync(Session.Affiliate.AffiliateID);
                        long invoiceID = -1;
                        activity.SetText("Registering New Case");
                        // The invoice chosen in the registration dialog is the source of the copy,
                        // dated now, for the session company and the re-read client.
                        string response = await Core.API.Laboratory.DuplicateSimple(form.Invoice.InvoiceID, affiliate.AffiliateID, DateTime.Now, Session.Company.CompanyID, client.ClientID);
                        if (long.TryParse(response, out invoiceID))
                        {
                            
                            var invoice = await db.Invoices.FindAsync(invoiceID);
                            invoice.Client = client;
                            invoice.Affiliate = affiliate;
                            invoice.AffiliateBankDetails = "";
                            invoice.AffiliateContactDetails = "";
                            if(form.SampleTypes != null)
                            {
                                // A list such as "Blood\r\nUrine\r\n" becomes "Blood,Urine," and
                                // then "Blood,Urine" once the outer commas are trimmed.
                                invoice.Shift = form.SampleTypes.Replace("\r\n", ",").Trim(',');
                            }

                            if (form.ReportTemplateGUID != null)
                            {
                                invoice.ReportTemplateGUID = form.ReportTemplateGUID;
                            }
                            
                            invoice.IsTemplate = false;
                            invoice.FlagColor = "219,68,55";
                            invoice.Description = "";
                            // A pending linked invoice is used once: its id goes into Custom1 and
                            // the session reference is cleared, so a later case is not linked to
                            // it as well.
                            if (Session.LinkedInvoice != null)
                            {
                                invoice.Custom1 = Session.LinkedInvoice.InvoiceID.ToString();
                                Session.LinkedInvoice = null;
                            }
                            await db.SaveChangesAsync();


                            Session.Invoice = invoice;

                            // SingleOrDefault throws if the company has more than one settings row
                            // and returns null if it has none.
                            var setting = db.Settings.SingleOrDefault(s => s.Company.CompanyID == Session.Company.CompanyID);
                            // Only an empty string starts automatic numbering, and then only when
                            // settings exist. Any other value, null included, is copied into
                            // InvoiceNumber as it is.
                            if(form.LabNumber == "")
                            {
                                if (setting != null)
                                {
                                    Brimemex.Transactions.Classes.Invoice.AssignNextInvoiceNumber(setting, invoice, invoice.TransactionType.Code);
                                    // AssignPattern's result overwrites InvoiceNumber, so it has
                                    // to run after AssignNextInvoiceNumber has worked on this
                                    // invoice.
                                    invoice.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(invoice, null);
                                }
                            }
                            else
                            {
                                invoice.InvoiceNumber = form.LabNumber;
                            }
                            // The number is saved before UpdateInvoiceMetaData, which is given
                            // only the invoice id.
                            await db.SaveChangesAsync();
                            await Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);
                            activity.SetText("Assign Contact to Case");
                            Classes.Invoice.AssignContactToInvoice(invoice);
                            // Counts the samples handled. Each sample's LABID rows get the count
                            // reached at that sample, and the NUMS row below gets the final total,
                            // which is 0 when there are no samples.
                            int newSampleCounter = 0;
                            string sourceGroup = "SampleTemplate";
                            if (form.SampleNumbers.Count > 0)
                            {
                                foreach (string sampleNumber in form.SampleNumbers)
                                {
                                    newSampleCounter++;
                                    activity.SetText($"{newSampleCounter}: Moving Prepared Sample Number {sampleNumber} from Interfaced Results");
                                    // Finds the sample's results that are not deleted, are still
                                    // filed under the fixed lab number, and belong to the "Before"
                                    // or "ReferenceBefore" session.
                                    List<InterfaceResult> interfaceResults = await db.InterfaceResults.Where(i=>i.SampleNumber == sampleNumber && 
                                                                                                                 i.IsDeleted == false &&
                                                                                                                 i.LabNumber == labNumber &&
                                                                                                                 (i.SessionName == "Before" || i.SessionName == "ReferenceBefore")).ToListAsync();

                                    if(interfaceResults != null)
                                    {
                                        foreach(InterfaceResult ir in interfaceResults)
                                        {
                                            // Both session names are handled the same way. Each
                                            // result is marked unprocessed, given a note such as
                                            // "Moved from '00000' to '<new number>'" and re-filed
                                            // under the new invoice number.
                                            if (ir.SessionName == "ReferenceBefore")
                                            {
                                                ir.IsProcessed = false;
                                                ir.Note = "Moved from '" + labNumber + "' to '" + invoice.InvoiceNumber + "'";
                                                ir.LabNumber = invoice.InvoiceNumber;
                                            }
                                            else if (ir.SessionName == "Before")
                                            {
                                                ir.IsProcessed = false;
                                                ir.Note = "Moved from '" + labNumber + "' to '" + invoice.InvoiceNumber + "'";
                                                ir.LabNumber = invoice.InvoiceNumber;
                                            }
                                            await db.SaveChangesAsync();
                                        }
                                    }
                                    activity.SetText($"{newSampleCounter}: Adding Sample Number '{sampleNumber}' to '{invoice.InvoiceNumber}'");
                                    // Reloads the new invoice's "SampleTemplate" rows in display
                                    // order for each sample, so every sample starts from the same
                                    // template rows.
                                    List<Core.Entities.Transaction> sourceSampleTransactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID &&
                                                                            t.Group == sourceGroup && t.IsDeleted == false).OrderBy(o=>o.DisplayOrder).ToListAsync();
                                    foreach (Core.Entities.Transaction transaction in sourceSampleTransactions)
                                    {
                                        // For a third sample "S-77", rows coded FFN, SAMID or
                                        // SAMPID get "S-77" and LABID rows get "3". Rows with
                                        // other codes keep their value and only change group and
                                        // audit fields.
                                        if (transaction.BillableItem.Code == "FFN" || transaction.BillableItem.Code == "SAMID" || transaction.BillableItem.Code == "SAMPID")
                                        {
                                            transaction.Value = sampleNumber;
                                        }
                                        else if(transaction.BillableItem.Code == "LABID")
                                        {
                                            transaction.Value = newSampleCounter.ToString();
                                        }
                                        transaction.Group = sampleNumber;
                                        transaction.CreatedAt = DateTime.Now;
                                        transaction.CreatedBy = Session.User.UserName;
                                        // Add on an entity this context already tracks marks it
                                        // Added, so saving inserts it as a new row under the
                                        // sample's group instead of updating it. The stored
                                        // template rows are left unchanged, which lets the next
                                        // sample's query find them again.
                                        db.Transactions.Add(transaction);
                                        await db.SaveChangesAsync();
                                    }
                                }
                            }

                            // The invoice's NUMS row for the session company, if there is one,
                            // records how many samples were added.
                            var numberTransaction = await db.Transactions.FirstOrDefaultAsync(t => t.Invoice.InvoiceID == invoice.InvoiceID &&
                                                                                t.BillableItem.Code == "NUMS" && t.IsDeleted == false &&
                                                                                t.Company.CompanyID == Session.Company.CompanyID);
                            if(numberTransaction != null)
                            {
                                numberTransaction.Value = newSampleCounter.ToString();
                            }
                            await db.SaveChangesAsync();

                            activity.SetText("Updating Transaction Group Status");
                            await Classes.Transaction.AddTransactionGroupStatus(Session.Company.CompanyID, client.ClientID, invoice.InvoiceID, Session.User.UserName);

                            activity.SetText("Refreshing");
                            await Core.API.Laboratory.Calculate(Session.Invoice.InvoiceID);

                            // ControlParameter is replaced before the detail control is created,
                            // so the GUI request is no longer seen through the session.
                            Session.ControlParameter = "LAB";

                            var uc = new TransactionDetail();
                            // The control stays hidden while SetControl docks, localises and adds
                            // it; the Show call in SetControl then makes it visible.
                            uc.Visible = false;
                            SetControl(uc, $"Sample Reference# {invoice.InvoiceID}");

                            activity.Visible = false;
                        }
                        else
                        {
                            this.lblHeading.Text = "";
                            MessageBox.Show("Unable to create document. " + response);
                        }
                    }
                    
                }
                else if (Session.ControlParameter.Contains("TEMPLATE:"))
                {
                    // Expects "TEMPLATE:<template>,<client>,<affiliate>". For example,
                    // "TEMPLATE:10,20,30" launches template 10 for client 20 and affiliate 30.
                    var splits = Session.ControlParameter.Split(':');
                    if (splits.Length == 2)
                    {
                        var ids = splits[1].Split(',');
                        if (ids.Length == 3)
                        {
                            long templateId = -1;
                            long clientId = -1;
                            long affiliateId = -1;

                            // A failed TryParse sets its output to 0, not -1. An unreadable id
                            // therefore becomes 0 and still passes the check below, which turns
                            // away only negative values.
                            long.TryParse(ids[0], out templateId);
                            long.TryParse(ids[1], out clientId);
                            long.TryParse(ids[2], out affiliateId);

                            if (templateId > -1 && clientId > -1 && affiliateId > -1)
                            {
                                // No JSON template, code, category, site or sample point is
                                // passed, so LaunchTemplate sets no Custom fields or interface
                                // session.
                                await LaunchTemplate(templateId, clientId, affiliateId, 0, null,null,null,null);
                            }
                        }
                    }
                }
                else if (Session.ControlParameter.Contains("TEMPLATE")) // Example : TEMPLATE-SESSION
                {
                    // The session selections are cleared first, so the template, client and
                    // affiliate pickers start empty and nothing from an earlier document carries
                    // over.
                    long invoiceId = -1;
                    var dateOfReport = DateTime.Now;
                    Session.Invoice = null;
                    Session.Affiliate = null;
                    Session.Client = null;
                    Session.Contact = null;
                    Session.NotificationProfile = null;
                    // Choices are made in the order template, client, affiliate. Cancelling any of
                    // them ends the branch with no message.
                    var selectedTemplate = await SelectInvoiceTemplate();

                    if (selectedTemplate != null)
                    {
                        var clientSelected = await Core.Classes.Clients.SelectClient("");
                        if (clientSelected && Session.Client != null)
                        {
                            var affiliateSelected = await Core.Classes.Affiliate.SelectAffiliate(false);
                            if (affiliateSelected && Session.Affiliate != null)
                            {

                                // The description prompt is shown only for "TEMPLATE-SESSION", but
                                // its IsCancel value is read later in either case.
                                UserInput input = new UserInput();
                                if (Session.ControlParameter.Contains("TEMPLATE-SESSION"))
                                {
                                    input.FieldTitle = "Please provide a description";
                                    input.ShowDialog();
                                }

                                this.lblHeading.Text = $"Creating '{selectedTemplate.Description}' Template... Please wait";
                                this.lblHeading.Visible = true;

                                var client = await db.Clients.FindAsync(Session.Client.ClientID);
                                var affiliate = await db.Affiliates.FindAsync(Session.Affiliate.AffiliateID);

                                // The report date is the time the branch started, not the time the
                                // copy is requested.
                                string response = await Core.API.Laboratory.DuplicateSimple(selectedTemplate.InvoiceID, affiliate.AffiliateID, dateOfReport, Session.Company.CompanyID, client.ClientID);

                                if (long.TryParse(response, out invoiceId))
                                {
                                    var invoice = await db.Invoices.FindAsync(invoiceId);
                                    // A parsed id with no matching row is reported as the template
                                    // being unavailable.
                                    if(invoice != null)
                                    {
                                        invoice.Client = client;

                                        invoice.Affiliate = affiliate;
                                        invoice.AffiliateBankDetails = "";
                                        invoice.AffiliateContactDetails = "";
                                        invoice.IsTemplate = false;
                                        await db.SaveChangesAsync();

                                        Session.Invoice = invoice;

                                        var setting = db.Settings.SingleOrDefault(s => s.Company.CompanyID == Session.Company.CompanyID);
                                        if (setting != null)
                                        {
                                            

                                            // Here only the next number is assigned. AssignPattern
                                            // runs further down whether or not a settings row
                                            // exists.
                                            Brimemex.Transactions.Classes.Invoice.AssignNextInvoiceNumber(setting, invoice, invoice.TransactionType.Code);
                                        }

                                        if (!input.IsCancel)
                                        {

                                            // For example, a name "Morning" with client "Client A"
                                            // and affiliate "Lab B" gives the secondary
                                            // description "Morning for Client A - Lab B".
                                            string sessionName = input.Value.Trim();
                                            string secondaryDescription = sessionName + " for " + Session.Client.CompanyName + " - " + Session.Affiliate.CompanyName;
                                            InterfaceSession interfaceSession = await CreateInterfaceSession(sessionName, secondaryDescription);
                                            // Only the session's Description is stored on the
                                            // invoice, as text.
                                            invoice.InterfaceSession = interfaceSession.Description;
                                            await db.SaveChangesAsync();
                                        }

                                        // The pattern is applied after any interface session name
                                        // has been stored on the invoice and saved.
                                        invoice.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(invoice, null);
                                        await db.SaveChangesAsync();
                                        await Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);
                                        Classes.Invoice.AssignContactToInvoice(invoice);
                                        await Classes.Transaction.AddTransactionGroupStatus(Session.Company.CompanyID, client.ClientID, invoice.InvoiceID, Session.User.UserName);

                                        var uc = new TransactionDetail();
                                        uc.Visible = false;
                                        SetControl(uc, $"Sample Reference# {invoice.InvoiceID}");

                                    }
                                    else
                                    {
                                        MessageBox.Show($"The '{selectedTemplate.Description}' template is no longer available");
                                    }
                                }
                                else
                                {
                                    this.lblHeading.Text = "";
                                    MessageBox.Show("Unable to create document. " + response);
                                }
                            }
                        }
                    }
                }
                else if (SelectTransactionType())
                {

                    // This path picks the affiliate before the client, the reverse of the template
                    // branch. The previous invoice, contact and notification profile are cleared
                    // only after both picks succeed.
                    var affiliateSelected = await Core.Classes.Affiliate.SelectAffiliate(false);
                    if (affiliateSelected)
                    {
                        var clientSelected = await Core.Classes.Clients.SelectClient("");
                        if (clientSelected)
                        {
                            Session.Invoice = null;
                            Session.Contact = null;
                            Session.NotificationProfile = null;

                            // Remove the previous control
                            if (panMain.Controls.Count > 0)
                            {
                                panMain.Controls.RemoveAt(0);
                            }

                            // SetControl disposes whatever is still in the panel, so the single
                            // removal above is not the only cleanup.
                            SetControl(new Transactions.Controls.TransactionDetail(), "New Transaction");

                        }
                    }
                }

            }

        }
        /// <summary>
        /// Uses its own local DatabaseContext, which hides the field. Company, affiliate and client
        /// are loaded through it so that the new session refers only to entities it tracks. The
        /// returned entity belongs to that context, not to the field's.
        /// </summary>
        private async Task<InterfaceSession> CreateInterfaceSession(string sessionName, string secondaryDescription)
        {
            DatabaseContext db = new DatabaseContext();
            InterfaceSession interfaceSession = new InterfaceSession();
            var company = await db.Companies.FindAsync(Session.Company.CompanyID);
            var affiliate = await db.Affiliates.FindAsync(Session.Affiliate.AffiliateID);
            var client = await db.Clients.FindAsync(Session.Client.ClientID);
            interfaceSession.Description = sessionName;
            interfaceSession.SecondaryDescription = secondaryDescription;
            interfaceSession.Company = company;
            interfaceSession.Affiliate = affiliate;
            interfaceSession.Client = client;
            // The creator is recorded by DisplayName, while the lab-case transactions record
            // UserName.
            interfaceSession.CreatedBy = Session.User.DisplayName;
            db.InterfaceSessions.Add(interfaceSession);
            await db.SaveChangesAsync();
            return interfaceSession;
        }
        /// <summary>
        /// Must be called before the first tick to have any effect, because SetGUI is started only
        /// from the timer.
        /// </summary>
        public void SuppressAutoLoad()
        {
            this.tmrMain.Enabled = false;
        }
        /// <summary>
        /// Copies a template for a given client and affiliate without any dialogs, after checking
        /// that both belong to the session company. It then applies optional sample point, category
        /// and site values and numbers the new invoice.
        /// </summary>
        public async Task LaunchTemplate(long templateID, long clientID, long affiliateID, long jsonTemplateId, string code, string category, string site, string samplePoint)
        {
            this.tmrMain.Enabled = false;
            lblHeading.Text = "Creating new form... Please wait";
            lblHeading.Visible = true;

            var client = await db.Clients.FindAsync(clientID);
            var affiliate = await db.Affiliates.FindAsync(affiliateID);
            // A client or affiliate from another company stops the launch with a message before
            // anything is copied.
            if (client.Company.CompanyID != Session.Company.CompanyID)
            {
                MessageBox.Show("Client does not belong to this company");
            }
            else
            {
                if (affiliate.Company.CompanyID != Session.Company.CompanyID)
                {
                    MessageBox.Show("Affiliate does not belong to this company");
                }
                else
                {
                    string response = await Core.API.Laboratory.DuplicateSimple(templateID, affiliate.AffiliateID, DateTime.Now, Session.Company.CompanyID, client.ClientID);
                    long invoiceID = -1;
                    if (long.TryParse(response, out invoiceID))
                    {
                        var invoice = await db.Invoices.FindAsync(invoiceID);
                        if (invoice != null)
                        {
                            invoice.Client = client;
                            invoice.Affiliate = affiliate;
                            invoice.AffiliateBankDetails = "";
                            invoice.AffiliateContactDetails = "";
                            invoice.IsTemplate = false;

                            if (!string.IsNullOrEmpty(samplePoint))
                            {
                                // The interface session becomes today's date as eight digits
                                // (yyyyMMdd) followed by the sample point, and the sample point is
                                // also kept in Custom3.
                                invoice.InterfaceSession =  $"{DateTime.Now:yyyyMMdd}{samplePoint}";
                                invoice.Custom3 = samplePoint;
                            }
                            if (!string.IsNullOrEmpty(category))
                            {
                                invoice.Custom1 = category;
                            }
                            if (!string.IsNullOrEmpty(site))
                            {
                                invoice.Custom2 = site;
                            }

                            await db.SaveChangesAsync();


                            Session.Invoice = invoice;

                            var setting = db.Settings.SingleOrDefault(s => s.Company.CompanyID == Session.Company.CompanyID);
                            // Without a settings row the copy is saved and becomes
                            // Session.Invoice, but it gets no number and no detail control is
                            // shown, so the "Please wait" heading stays.
                            if (setting != null)
                            {
                                Brimemex.Transactions.Classes.Invoice.AssignNextInvoiceNumber(setting, invoice, invoice.TransactionType.Code);

                                invoice.InvoiceNumber = await Core.Classes.Invoice.AssignPattern(invoice, null);
                                await db.SaveChangesAsync();
                                await Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);
                                Classes.Invoice.AssignContactToInvoice(invoice);

                                var uc = new TransactionDetail();
                                uc.Visible = false;
                                SetControl(uc, $"Reference# {invoice.InvoiceID}");
                            }
                        }
                    }

                }
            }
        }

        
        /// <summary>
        /// Copies a template like LaunchTemplate, but any caller-supplied invoice number is used
        /// after trimming instead of a generated one. A missing client or affiliate produces a
        /// warning. A settings row is needed only to update metadata and show the detail control.
        /// </summary>
        public async Task CreateFromTemplate(long templateID, long clientID, long affiliateID, string invoiceNumber)
        {
            this.tmrMain.Enabled = false;
            lblHeading.Text = "Creating new lab report... Please wait";
            lblHeading.Visible = true;


            var client = await db.Clients.FindAsync(clientID);
            var affiliate = await db.Affiliates.FindAsync(affiliateID);
            if (client != null && affiliate != null)
            {
                string response = await Core.API.Laboratory.DuplicateSimple(templateID, affiliate.AffiliateID, DateTime.Now, Session.Company.CompanyID, client.ClientID);
                long invoiceID = -1;
                if (long.TryParse(response, out invoiceID))
                {
                    var invoice = await db.Invoices.FindAsync(invoiceID);
                    if (invoice != null)
                    {
                        invoice.Client = client;
                        invoice.Affiliate = affiliate;
                        invoice.AffiliateBankDetails = "";
                        invoice.AffiliateContactDetails = "";
                        invoice.IsTemplate = false;
                        // A null, empty or whitespace number leaves whatever number the copied
                        // invoice already has.
                        if (!string.IsNullOrWhiteSpace(invoiceNumber))
                        {
                            invoice.InvoiceNumber = invoiceNumber.Trim();
                        }
                      
                        await db.SaveChangesAsync();

                        Session.Invoice = invoice;

                        if (db.Settings.SingleOrDefault(s => s.Company.CompanyID == Session.Company.CompanyID) != null)
                        {
                            await Classes.Invoice.UpdateInvoiceMetaData(invoice.InvoiceID);
                            Classes.Invoice.AssignContactToInvoice(invoice);
                            // Switches the session to "LAB" before the detail control is created,
                            // the same as the lab-case branch.
                            Session.ControlParameter = "LAB";
                            var uc = new TransactionDetail();
                            uc.Visible = false;
                            SetControl(uc, $"Reference# {invoice.InvoiceID}");
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("The default Client or Affiliate could not be found.", "New Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Replaces the panel's contents with the given control and sets this control's Text to the
        /// localised heading. Any exception is shown as a message instead of being thrown.
        /// </summary>
        private void SetControl(Control p_Control, String p_Heading)
        {
            try
            {
                // Disposing a child removes it from the Controls collection, so the loop runs from
                // the end to keep the remaining indices valid. lblHeading is one of these children
                // and is disposed here too.
                for (int i = panMain.Controls.Count - 1; i >= 0; --i)
                {
                    panMain.Controls[i].Dispose();
                }

                p_Control.Dock = DockStyle.Fill;
                // The control returned by LocaliseControl2 is the one added and shown, not
                // necessarily the one passed in.
                p_Control = Helpers.LocaliseControl2(p_Control);
                this.panMain.Controls.Add(p_Control);
                p_Control.Show();

                this.Text = Helpers.LocaliseText(p_Heading);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void panMain_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// The timer is switched off before SetGUI is awaited. That makes this a one-shot start
        /// even though SetGUI waits on dialogs and API calls, during which the timer would
        /// otherwise keep firing and start the flow again.
        /// </summary>
        private async void tmrMain_Tick(object sender, EventArgs e)
        {
            this.tmrMain.Enabled = false;
            await this.SetGUI();
        }

        private void lblHeading_Click(object sender, EventArgs e)
        {

        }
    }
}

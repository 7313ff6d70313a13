/*
 * Handles the sign-and-email action for the current invoice. A user in the signatory role starts a
 * run that loads the invoice and client, builds a localised subject and body, imports interface
 * results, recalculates, creates the report and opens a prefilled email dialog. The order matters:
 * results are imported before calculation so calculated values take precedence, and the report is
 * built after both. The company's settings supply the sender, copy and sandbox addresses. The
 * button stays disabled while the work runs.
 */
using Brimemex.Core.API;
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Microsoft.Web.WebView2.WinForms;
using Brimemex.Transactions.Controls;
using Brimemex.ReportViewer;
using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;
using Spire.Xls;
using System.Diagnostics.Eventing.Reader;
using Brimemex.Communication.Forms;
using RestSharp;
using Brimemex.Transactions.Classes;
using Microsoft.CSharp;
using Newtonsoft.Json;
using Invoice = Brimemex.Core.Entities.Invoice;
using Client = Brimemex.Core.Entities.Client;
using Affiliate = Brimemex.Core.Entities.Affiliate;
using Laboratory = Brimemex.Core.API.Laboratory;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// Represents the control for observing and managing detailed information about a specific invoice.
    /// </summary>
    public partial class TransactionDetail : UserControl
    {
        
        #region "Events"

        /// <summary>
        /// Because the handler is async void, the try/catch inside is what turns failures into a
        /// message box rather than an unhandled exception.
        /// </summary>
        private async void btnSignEmail_Click(object sender, EventArgs e)
        {
            string[] rolesAllowedToSign = new[] { "Report Signatories" };
            // Only the first entry of the roles array is checked, so adding a second role name has
            // no effect unless this test changes.
            if (Session.User.Roles.Contains(rolesAllowedToSign[0]))
            {
                // Disabling the button stops a second click from starting a parallel run during
                // the awaits; the finally block turns it back on.
                btnSignEmail.Enabled = false;

                var activityIndicator = new ActivityIndicator();
                activityIndicator.SetText($"Signing report for '{rolesAllowedToSign[0]}' user '{Session.UserName}'");
                activityIndicator.Show();

                try
                {
                // This one context loads the invoice and later saves its flag change, so the
                // tracked entity is what SaveChangesAsync writes.
                var db = new DatabaseContext();

                Invoice invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);
                Client client = await db.Clients.FindAsync(Session.Invoice.Client.ClientID);
                Session.Client = client;
                Affiliate affiliate = await db.Affiliates.FindAsync(Session.Invoice.Affiliate.AffiliateID);

                string to = "";
                string cc = "";
                string from = "";
                string subject = "";
                string body = "";
                Dictionary<string, string> localisationDictionary = Helpers.CreateDictionary((byte)client.Language, Session.Company.CompanyID, false, true, false);
                // Localisation keys come from the transaction type code: a code of "AB" gives
                // "AB_EMAIL_TEMPLATE" and "AB_EMAIL_SUBJECT", or the _TRAINING forms in training
                // mode.
                string template = $"{invoice.TransactionType.Code}_EMAIL_TEMPLATE";
                string emailSubject = $"{invoice.TransactionType.Code}_EMAIL_SUBJECT";

                bool isTraining = false;
                // Training mode needs both a developer record and a non-null Training value;
                // otherwise it stays false.
                if (Session.Developer?.Training != null)
                {
                    isTraining = Session.Developer.Training.Value;
                }

                if (isTraining)
                {
                    template = $"{invoice.TransactionType.Code}_EMAIL_TEMPLATE_TRAINING";
                    emailSubject = $"{invoice.TransactionType.Code}_EMAIL_SUBJECT_TRAINING";
                }

                body = Helpers.Translate($"*|{template}|*", localisationDictionary);
                // A translated result equal to the wrapped token is treated as a missing entry,
                // and a readable notice replaces the body so the gap is visible in the email.
                if (body == $"*|{template}|*")
                {
                    body = $"The {client.Language} token {template} not found in Localisation Dictionary";
                }
                subject = Helpers.Translate($"*|{emailSubject}|*", localisationDictionary);
                if (subject == $"*|{emailSubject}|*")
                {
                    subject = $"The {client.Language} token {emailSubject} not found in the Localisation Dictionary";
                }
                
                to = invoice.RecipientEmail;
                Email email = new Email();

                // With no settings row, the recipient stays the invoice address and CC and From
                // stay empty; more than one row makes SingleOrDefaultAsync throw into the catch.
                Setting setting = await db.Settings
                    .SingleOrDefaultAsync(s => s.Company.CompanyID == Session.Company.CompanyID);
                if (setting != null)
                {
                    cc = setting.CCEmailAddress;
                    from = setting.LaboratoryFromEmailAddress;
                
                    // Sandbox mode redirects only the To address; CC and From are unchanged.
                    if (setting.IsLaboratorySandboxEnabled == true)
                    {
                        to = setting.LaboratorySandboxEmailTo; 
                    }
                }

                // Before we create the report we need to import the interface results 
                // this will lose manual edits in the Invoice Details but code designed to use Interface results
                activityIndicator.SetText("Importing Interface Results...");
                await Laboratory.SyncInterfaceResults(Session.Invoice.InvoiceNumber);

                // Next we need to calculate the result, this will potentially override the interface results
                activityIndicator.SetText("Calculating...");
                await Laboratory.Calculate(Session.Invoice.InvoiceID);
                
                activityIndicator.SetText("Creating Report...");
                string reportURL = await CreateReportFromTemplate();
                string reportPath = "";
                // When several eReports exist, the one with the highest ReportID is taken as the
                // newest, and its path fills the LINK2 placeholder.
                var report = await db.Reports
                    .Where(r => r.Invoice.InvoiceID == Session.Invoice.InvoiceID && r.ReportType == ReportType.eReport)
                    .OrderByDescending(r => r.ReportID)
                    .FirstOrDefaultAsync();
                if (report != null)
                {
                    reportPath = report.Path;
                }

                // An empty URL, or one not starting with "http", ends the run silently: no email
                // is shown and finally restores the button.
                if (reportURL != null && reportURL != "" && reportURL.StartsWith("http"))
                {
                    btnSignEmail.Enabled = true;
                    activityIndicator.Hide();
                    
                    email.Template = template;
                    email.From = from;
                    email.To = to;
                    email.CC = cc;
                    email.Subject = subject;
                    email.CreatedAtDate = DateTime.Now;
                    email.URLLinks = new string[] { reportURL };
                    // LINK and LINK2 are replaced after translation, so template text must contain
                    // these exact placeholders.
                    body = body.Replace("*|LINK|*", reportURL);
                    body = body.Replace("*|LINK2|*", reportPath);
                    email.Body = body;
                    email.SetFields();

                    // The invoice is flagged and saved before the dialog opens, so it stays marked
                    // even if the email is then closed unsent.
                    invoice.FlagColor = "0,128,0";
                    await db.SaveChangesAsync();

                    email.ShowDialog();
                }
                
                }
                catch (Exception ex)
                {
                    activityIndicator.Hide();
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                btnSignEmail.Enabled = true;
                activityIndicator.Hide();
                }
            }
            else
            {
                // Users outside the role get only this message; nothing is loaded or changed.
                MessageBox.Show($"Only users in the '{rolesAllowedToSign[0]}' role are allowed to sign reports");
            }
        }
        

        #endregion "Events"
    }
}

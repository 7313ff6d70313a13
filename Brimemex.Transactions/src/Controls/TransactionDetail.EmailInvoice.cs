/*
 * Builds and shows an invoice email for the invoice held in Session. It reloads the invoice,
 * client and affiliate through a new DatabaseContext. It picks localisation tokens from the
 * transaction type code and the developer training flag, and translates the subject and body into
 * the client's language. Company settings add a CC address and can switch to a sandbox recipient
 * and subject. The rendered PDF's URL is attached before the email form opens modally.
 */
using Brimemex.Communication.Forms;
using Brimemex.Core.Classes;
using Helpers = Brimemex.Core.Classes.Helpers;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.ReportViewer;
using Brimemex.Transactions.Classes;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Report = Brimemex.ReportViewer.Classes.Report;
using Brimemex.Transactions.Forms;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        private async void EmailInvoiceAsync()
        {
            // The button stays disabled across every await so that a second click cannot start a
            // parallel run; the finally block re-enables it.
            btnEmail.Enabled = false;
            var activityIndicator = new ActivityIndicator();
            activityIndicator.SetText("Preparing email...");
            activityIndicator.Show();

            try
            {
                var context = new DatabaseContext();
                var invoice = await context.Invoices.FindAsync(Session.Invoice.InvoiceID);

                var client = await context.Clients.FindAsync(Session.Invoice.Client.ClientID);
                Session.Client = client;

                await context.Affiliates.FindAsync(Session.Invoice.Affiliate.AffiliateID);

                string recipientEmail = "";
                string ccEmail = "";
                string emailSubject = "";
                string emailBody = "";

                var dictionary = Helpers.CreateDictionary((byte)client.Language, Session.Company.CompanyID, false, true, false);
                // For example, a transaction type code of INV gives the tokens INV_EMAIL_TEMPLATE
                // and INV_EMAIL_SUBJECT.
                var templateToken = $"{invoice.TransactionType.Code}_EMAIL_TEMPLATE";
                var subjectToken = $"{invoice.TransactionType.Code}_EMAIL_SUBJECT";

                var isTraining = false;
                // A missing developer or a null Training value counts as not training.
                if (Session.Developer?.Training != null)
                {
                    isTraining = Session.Developer.Training.Value;
                }

                if (isTraining)
                {
                    templateToken = $"{invoice.TransactionType.Code}_EMAIL_TEMPLATE_TRAINING";
                    subjectToken = $"{invoice.TransactionType.Code}_EMAIL_SUBJECT_TRAINING";
                }

                emailBody = Helpers.Translate($"*|{templateToken}|*", dictionary);
                // The check relies on Translate handing back the placeholder unchanged when no
                // entry exists, and swaps in a message that names the language and token.
                if (emailBody == $"*|{templateToken}|*")
                {
                    emailBody = $"The {client.Language} token {templateToken} not found in Localisation Dictionary";
                }

                emailSubject = Helpers.Translate($"*|{subjectToken}|*", dictionary);
                if (emailSubject == $"*|{subjectToken}|*")
                {
                    emailSubject = $"The {client.Language} token {subjectToken} not found in the Localisation Dictionary";
                }

                // recipient
                recipientEmail = invoice.RecipientEmail;

                var email = new Email();
                // SingleOrDefaultAsync throws if one company has more than one settings row.
                var settings = await context.Settings.SingleOrDefaultAsync(s => s.Company.CompanyID == Session.Company.CompanyID);
                if (settings != null)
                {
                    ccEmail = settings.CCEmailAddress;
                    // Sandbox mode replaces only the recipient and subject; the body and CC stay
                    // as set above.
                    if (settings.InvoiceSandboxIsEnabled)
                    {
                        recipientEmail = settings.InvoiceSandboxEmailTo;
                        emailSubject = settings.InvoiceEmailSubject;
                    }
                }

                btnEmail.Text = "Creating Attachment...";
                var url = await Classes.Invoice.RenderInvoice("PDF", invoice, false);

                btnEmail.Text = "Queueing...";
                email.Template = templateToken;
                email.From = Session.User.Email;
                email.To = recipientEmail;
                email.CC = ccEmail;
                email.Subject = emailSubject;
                email.Body = emailBody;
                email.CreatedAtDate = DateTime.Now;
                email.URLLinks = new string[] { url };

                email.SetFields();

                // The indicator closes before the modal dialog so it does not stay open over the
                // form.
                activityIndicator.Close();
                email.ShowDialog();
            }
            finally
            {
                // This covers an exception thrown before the indicator was closed above; the
                // IsDisposed check skips it when it is already gone.
                if (activityIndicator != null && !activityIndicator.IsDisposed)
                {
                    activityIndicator.Close();
                }

                // This runs after the dialog closes or on failure, and restores the button's label
                // and its access key.
                btnEmail.Enabled = true;
                btnEmail.Text = "New &Email";
            }
        }
    }
}

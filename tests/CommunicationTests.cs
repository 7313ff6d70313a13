/*
 * Checks that the Email form, filled and sent with its own button, queues exactly one
 * NotificationPayload, one Attachment and an "Email Queued" audit row. The constructor rebuilds
 * the seeded database and signs in the first user of company 1. WaitFor keeps the form's messages
 * running until the send has finished.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Brimemex.Communication.Forms;
using Brimemex.Core.Entities;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// Brimemex.Communication: the Email form queues its message with the attachment links.
    /// </summary>
    [Collection("Database")]
    public class CommunicationTests
    {
        public CommunicationTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            using (var db = new DatabaseContext())
            {
                Session.Company = db.Companies.Find(1L);
                Session.User = db.Users.First();
            }
            // The form may read the current invoice and client from Session, so these are cleared
            // to keep an earlier test's choice from leaking in.
            Session.Invoice = null;
            Session.Client = null;
        }

        /// <summary>
        /// Runs DoEvents with 20 ms sleeps for up to 20 seconds. It then asserts the condition once
        /// more, so a timeout fails with the condition still false.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        [Fact]
        public void Queue_Email_saves_the_payload_its_attachment_and_audit()
        {
            var email = new Email
            {
                From = "lab@example.com", To = "grower@example.com", Subject = "Your report", Template = "LABREPORT",
                Body = "<p>Dear client *|CUSTOMTEXT|*</p>*|LINKS|*", URLLinks = new[] { "http://127.0.0.1/reports/LAB0001.pdf" },
                CreatedAtDate = DateTime.Now, CustomText = "see attached",
            };
            email.SetFields();
            email.Show();
            ((Button)typeof(Email).GetField("btnSendEmail", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(email)).PerformClick();
            // Sending either disposes or hides the form, so both count as done.
            WaitFor(() => email.IsDisposed || !email.Visible);

            using (var db = new DatabaseContext())
            {
                NotificationPayload payload = db.NotificationPayloads.Include("Company").Single();
                Assert.Equal("grower@example.com", payload.ToAddress);
                Assert.Equal("Your report", payload.Subject);
                // *|CUSTOMTEXT|* is replaced by CustomText, and *|LINKS|* by one anchor per URL,
                // each followed by <br/>.
                Assert.Equal("<p>Dear client see attached</p><a href=\"http://127.0.0.1/reports/LAB0001.pdf\">Attachment</a><br/>", payload.HTMLBody);
                Assert.Equal((byte)CommunicationTypes.Email, payload.CommunicationTypeID);
                Assert.Equal(1, payload.Company.CompanyID);
                Attachment attachment = db.Attachments.Single();
                // The URL's last segment is split into a name and an extension: "LAB0001.pdf"
                // gives "LAB0001" and ".pdf".
                Assert.Equal("LAB0001", attachment.FileName);
                Assert.Equal(".pdf", attachment.FileExtension);
                Assert.Contains(db.AuditTrails.ToList(), a => a.Description == "Email Queued");
            }
        }
    }
}

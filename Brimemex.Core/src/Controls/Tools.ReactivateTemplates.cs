/*
 * Reactivates inactive report templates in a target company when a template with the same key
 * (Description, Entity, Extension, Language) is active in a source company, optionally limited to
 * one language. The handler checks both IDs and loads both companies. It builds key sets from the
 * source's active rows and the target's active rows. It keeps one inactive target row per matching
 * key, asks the user to confirm, then sets IsActive and the audit fields on those rows and saves
 * them through the same context that loaded them.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Auth;
using Microsoft.Azure.Storage.Blob;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PushoverClient;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Windows.Forms;
using static Brimemex.Core.Forms.LoadingFindMessageBox;
using System.Diagnostics;
using System.Transactions;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Validation runs before the try block, so a bad or equal ID shows a message and returns
        /// without touching the database; every later failure is caught below.
        /// </summary>
        private async void btnReactivateTemplates_Click(object sender, EventArgs e)
        {
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Reactivate matching Templates: starting...\r\n";
            // DoEvents lets the output tab repaint before the slower database work begins.
            Application.DoEvents();

            if (!long.TryParse(tbCloneFromCompanyID.Text, out long fromCompanyID) ||
                !long.TryParse(tbCloneToCompanyID.Text, out long toCompanyID))
            {
                MessageBox.Show("Please enter valid numeric IDs for From and To Company.");
                return;
            }

            if (fromCompanyID == toCompanyID)
            {
                MessageBox.Show("From and To Company must be different.");
                return;
            }

            // A null selection becomes AllLanguagesOption, and text that does not parse as a
            // Languages value also means all languages; selectedLanguage is read only when
            // allLanguages stays false.
            string langSelection = cmbTemplateLanguage.SelectedItem as string ?? AllLanguagesOption;
            bool allLanguages = string.IsNullOrEmpty(langSelection) || langSelection == AllLanguagesOption;
            Languages selectedLanguage = Languages.English;
            if (!allLanguages && !Enum.TryParse(langSelection, out selectedLanguage))
                allLanguages = true; // fall back to all languages if the selection is unrecognized
            string langLabel = allLanguages ? "all languages" : langSelection;

            ActivityIndicator loadingForm = null;
            try
            {
                // The target rows are loaded tracked from this one context, so the IsActive
                // changes made later are the ones SaveChangesAsync writes; CommandTimeout 0 lets
                // long queries run without a time limit.
                DatabaseContext db = new DatabaseContext();
                db.Database.CommandTimeout = 0;

                Company fromCompany = await db.Companies.FindAsync(fromCompanyID);
                if (fromCompany == null)
                {
                    MessageBox.Show("'From' Company not found.");
                    return;
                }
                Company toCompany = await db.Companies.FindAsync(toCompanyID);
                if (toCompany == null)
                {
                    MessageBox.Show("'To' Company not found.");
                    return;
                }

                // A label falls back from DisplayName to RegisteredName to the numeric ID.
                string fromLabel = fromCompany.DisplayName ?? fromCompany.RegisteredName ?? fromCompanyID.ToString();
                string toLabel = toCompany.DisplayName ?? toCompany.RegisteredName ?? toCompanyID.ToString();

                loadingForm = new ActivityIndicator();
                loadingForm.SetText("Comparing report templates...");
                loadingForm.Show();

                // Source rows are only read, so they are not tracked, and only the four key fields
                // are fetched.
                IQueryable<ReportTemplate> srcQuery = db.ReportTemplates.AsNoTracking().Where(
                    r => r.Company.CompanyID == fromCompanyID && r.IsActive);
                if (!allLanguages)
                    srcQuery = srcQuery.Where(r => r.Language == selectedLanguage);

                var srcItems = await srcQuery.Select(
                    r => new { r.Description, r.Entity, r.Extension, r.Language }).ToListAsync();

                HashSet<string> srcKeys = new HashSet<string>(srcItems.Select(
                    r => NormalizeKey(r.Description, r.Entity, r.Extension, r.Language)));

                // All target rows are loaded, active and inactive, because both sets below come
                // from this list.
                var tgtItems = await db.ReportTemplates.Where(
                    r => r.Company.CompanyID == toCompanyID).ToListAsync();

                // Keys that already have an active row in the target are excluded, so reactivation
                // never creates a second active copy of a template.
                HashSet<string> activeKeys = new HashSet<string>(tgtItems.Where(t => t.IsActive).Select(
                    t => NormalizeKey(t.Description, t.Entity, t.Extension, t.Language)));

                List<ReportTemplate> matchRows = tgtItems.Where(
                    t => !t.IsActive && srcKeys.Contains(NormalizeKey(t.Description, t.Entity, t.Extension, t.Language))
                        && !activeKeys.Contains(NormalizeKey(t.Description, t.Entity, t.Extension, t.Language))).ToList();

                // Counts the inactive rows that share a key with another chosen row; for example,
                // key A with 3 inactive rows and key B with 1 gives 4 rows in 2 groups, so 2
                // extras stay inactive.
                int extraDuplicates = matchRows.Count - matchRows.GroupBy(
                    t => NormalizeKey(t.Description, t.Entity, t.Extension, t.Language)).Count();

                // Per key, the newest row wins: UpdatedAt, or CreatedAt when UpdatedAt is null,
                // with the higher ReportTemplateID breaking ties; the other rows in the group are
                // left untouched.
                List<ReportTemplate> toActivate = matchRows.GroupBy(
                    t => NormalizeKey(t.Description, t.Entity, t.Extension, t.Language)).Select(
                        g => g.OrderByDescending(t => t.UpdatedAt ?? t.CreatedAt).ThenByDescending(t => t.ReportTemplateID).First()).ToList();

                tbOutputGeneral.AppendText($"From: {fromLabel} ({fromCompanyID})  ->  To: {toLabel} ({toCompanyID})\r\n");
                tbOutputGeneral.AppendText($"Language: {langLabel}.\r\n");
                tbOutputGeneral.AppendText($"Inactive target templates matching a source-active template: {toActivate.Count:N0}.\r\n");
                Application.DoEvents();

                // The indicator is closed before any modal dialog, and it is nulled so the finally
                // block does not close it a second time.
                loadingForm.Close();
                loadingForm = null;

                if (toActivate.Count == 0)
                {
                    MessageBox.Show(
                        "No templates to reactivate.\r\n\r\n" +
                        $"Every source-active template ({langLabel}) " +
                        $"already has an active copy in {toLabel} (or has no inactive copy there).",
                        "Reactivate matching Templates",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                StringBuilder nameList = new StringBuilder();
                int nameCount = 0;
                foreach (ReportTemplate t in toActivate.OrderBy(t => t.Description))
                {
                    // The confirmation list stops at 60 lines to keep the dialog a usable size;
                    // with 75 templates it shows 60 names and then "...and 15 more."
                    if (nameCount >= 60) break;

                    string name = !string.IsNullOrWhiteSpace(t.Description)
                        ? t.Description
                        : $"(no description) #{t.ReportTemplateID}";

                    nameList.AppendLine($"  #{t.ReportTemplateID}  {name}   [{t.Entity}/{t.Extension}/{t.Language}]");
                    nameCount++;
                }
                if (toActivate.Count > 60)
                    nameList.AppendLine($"  ...and {toActivate.Count - 60:N0} more.");

                // No (Button2) is the default button, and any result other than Yes cancels
                // without changing data.
                if (MessageBox.Show(
                        $"{toActivate.Count:N0} inactive template(s) in {toLabel} match an active template in {fromLabel} and will be set ACTIVE.\r\n\r\n" +
                        $"Language: {langLabel}.\r\n" +
                        "(Only IsActive is changed — no file content is copied or overwritten, nothing is inserted or deleted.)\r\n\r\n" +
                        (extraDuplicates > 0
                            ? $"({extraDuplicates} extra duplicate inactive row(s) for the same templates will be left inactive.)\r\n\r\n"
                            : "") +
                        $"Templates:\r\n{nameList}\r\n" +
                        "Continue?",
                        "Reactivate matching Templates - Confirm",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    tbOutputGeneral.AppendText("Cancelled by user.\r\n");
                    return;
                }

                loadingForm = new ActivityIndicator();
                loadingForm.SetText("Reactivating templates...");
                loadingForm.Show();

                // The audit user is the session Email, then the UserName, then the literal
                // "ReactivateTemplates" when neither is present.
                string user = Session.User != null && !string.IsNullOrEmpty(Session.User.Email)
                    ? Session.User.Email
                    : Session.User != null && !string.IsNullOrEmpty(Session.User.UserName) ? Session.User.UserName : "ReactivateTemplates";

                // All reactivated rows share a single timestamp, so one run can be identified by
                // its UpdatedAt value.
                DateTime now = DateTime.Now;
                foreach (ReportTemplate t in toActivate)
                {
                    t.IsActive = true;
                    t.UpdatedBy = user;
                    t.UpdatedAt = now;
                    tbOutputGeneral.AppendText($"  Reactivated #{t.ReportTemplateID} '{t.Description}'.\r\n");
                }

                // All the changes are sent in one SaveChangesAsync call after the loop; if it
                // throws, the catch block reports the error.
                await db.SaveChangesAsync();
                loadingForm.Close();
                loadingForm = null;

                string summary = $"Reactivated {toActivate.Count:N0} template(s) in {toLabel}.";
                tbOutputGeneral.AppendText(summary + "\r\n");
                MessageBox.Show(summary, "Reactivate matching Templates", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // The stack trace goes only to the output box, while the message box shows just
                // the message.
                tbOutputGeneral.AppendText($"\r\nError: {ex.Message}\r\n{ex.StackTrace}\r\n");
                MessageBox.Show("Reactivate matching Templates failed: " + ex.Message);
            }
            finally
            {
                // Closes an indicator that is still open when an exception or early return leaves
                // one showing, for example a failure during the save.
                loadingForm?.Close();
            }
        }

    }
}

/*
 * Copies report templates from one company to another when the target has no template with the
 * same Description, Entity, Extension and Language key. The Click handler parses and checks both
 * company IDs and resolves the language filter. It then loads the active source templates and
 * every target key, and keeps each source template whose key is absent, taking only the first of
 * any duplicates. After a capped preview and a Yes/No confirmation, it adds, saves and detaches
 * one clone at a time, updating the progress bar. The shared _cloneCancelled flag is reset before
 * the loop and checked at the start of each pass.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using iText.Kernel.Pdf;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using DataTable = System.Data.DataTable;

#endregion

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Clone missing Templates. Doesn't clone the company itself -
        /// finds every ACTIVE ReportTemplate in the FROM company (optionally
        /// filtered to one language) that has NO active counterpart
        /// (Description | Entity | Extension | Language) in the TO company, and
        /// adds a copy of each, re-parented to the TO company with a fresh
        /// GUID, CreatedAt and Version=1. Progress is written to the
        /// Output tab (tbOutputGeneral).
        /// </summary>
        private async void btnCopyMissingTemplates_Click(object sender, EventArgs e)
        {
            // Show the Output tab before any work; the handler runs on the UI thread, so DoEvents
            // forces a repaint before the database calls block it.
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Clone missing Templates: starting...\r\n";
            Application.DoEvents();

            // Both IDs must parse as long, otherwise the handler returns before touching the
            // database.
            if (!long.TryParse(tbCloneFromCompanyID.Text, out var fromCompanyID) ||
                !long.TryParse(tbCloneToCompanyID.Text,   out var toCompanyID))
            {
                MessageBox.Show("Please enter valid numeric IDs for From and To Company.");
                return;
            }
            if (fromCompanyID == toCompanyID)
            {
                MessageBox.Show("From and To Company must be different.");
                return;
            }

            // Language selector on the Templates tab decides whether we clone everything or a single language.
            var selectedLanguageText = cmbTemplateLanguage.SelectedItem as string ?? AllLanguagesOption;
            // An empty selection or the all-languages option clones every language; any other text
            // must parse as a Languages value.
            var cloneAllLanguages    = string.IsNullOrEmpty(selectedLanguageText) || selectedLanguageText == AllLanguagesOption;
            // This initial value is only read when a single language was chosen and parsed
            // successfully; a failed parse switches back to all languages below.
            Languages selectedLanguage = Languages.English;           // overwritten when applicable
            if (!cloneAllLanguages &&
                !Enum.TryParse(selectedLanguageText, out selectedLanguage))
            {
                // unrecognized selection - fall back to all languages
                cloneAllLanguages = true; // treat as all
            }
            var languageLabel = cloneAllLanguages ? "all languages" : selectedLanguageText;

            // Declared outside the try so the finally can close it; it is set to null after each
            // explicit Close so the finally does not close it twice.
            ActivityIndicator activity = null;
            try
            {
                var context = new DatabaseContext();
                // A timeout of 0 lets commands run without a time limit.
                context.Database.CommandTimeout = 0;

                // An early return here still runs the finally, with activity still null.
                var from = await context.Companies.FindAsync(fromCompanyID);
                if (from == null) { MessageBox.Show("'From' Company not found."); return; }
                var to = await context.Companies.FindAsync(toCompanyID);
                if (to == null)   { MessageBox.Show("'To' Company not found.");   return; }

                var fromLabel = from.DisplayName ?? from.RegisteredName ?? fromCompanyID.ToString();
                var toLabel   = to.DisplayName   ?? to.RegisteredName   ?? toCompanyID.ToString();

                activity = new ActivityIndicator();
                activity.SetText("Comparing report templates...");
                activity.Show();

                // Pull active source + already-existing target rows and compare in memory.
                var sourceQuery = context.ReportTemplates.AsNoTracking()
                    .Where(r => r.Company.CompanyID == fromCompanyID && r.IsActive);
                if (!cloneAllLanguages)
                    sourceQuery = sourceQuery.Where(r => (int) r.Language == (int) selectedLanguage);
                var sourceTemplates = await sourceQuery.ToListAsync();

                // Only the four key fields are projected, and there is no IsActive filter, so
                // inactive target rows also count as already present.
                var targetExisting = await context.ReportTemplates.AsNoTracking()
                    .Where(r => r.Company.CompanyID == toCompanyID)
                    .Select(r => new { r.Description, r.Entity, r.Extension, r.Language })
                    .ToListAsync();

                var existingKeys = new HashSet<string>(
                    targetExisting.Select(r => CloneMissingTemplates_DescKey(
                        r.Description, r.Entity, r.Extension, r.Language)));

                // missing = source list minus existing target keys, deduplicated
                var missingSeen = new HashSet<string>();
                var missingTemplates = new List<ReportTemplate>();
                foreach (var s in sourceTemplates)
                {
                    var k = CloneMissingTemplates_DescKey(s.Description, s.Entity, s.Extension, s.Language);
                    // missingSeen drops later source rows with a repeated key. Example: source
                    // keys A, A, B with target key B gives one missing template (the first A); the
                    // summary then reports 3 source, 2 already in target, 1 missing.
                    if (!existingKeys.Contains(k) && missingSeen.Add(k))
                        missingTemplates.Add(s);
                }

                tbOutputGeneral.AppendText(string.Format("From: {0} ({1})  ->  To: {2} ({3})\r\n",
                    fromLabel, fromCompanyID, toLabel, toCompanyID));
                tbOutputGeneral.AppendText("Language: " + languageLabel + ".\r\n");
                tbOutputGeneral.AppendText(string.Format("Active source templates: {0:N0}. Already in target: {1:N0}. Missing: {2:N0}.\r\n",
                    sourceTemplates.Count, sourceTemplates.Count - missingTemplates.Count, missingTemplates.Count));
                Application.DoEvents();

                // Close the indicator before any message box so it does not sit over the dialog.
                activity.Close();
                activity = null;

                if (missingTemplates.Count == 0)
                {
                    MessageBox.Show(
                        "No missing report templates found.\r\n\r\nEvery active template in " + fromLabel +
                        " (" + languageLabel + ") already exists in " + toLabel + ".",
                        "Clone missing Templates", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The preview lists at most 60 templates, ordered by Description; with 75 missing
                // it shows 60 lines plus "...and 15 more."
                var preview = new StringBuilder();
                var n = 0;
                foreach (var t in missingTemplates.OrderBy(t => t.Description))
                {
                    if (n >= 60) break;
                    var desc = string.IsNullOrWhiteSpace(t.Description) ? "(no description) #" + t.ReportTemplateID : t.Description;
                    preview.AppendLine("  " + desc + "   [" + t.Entity + "/" + t.Extension + "/" + t.Language + "]");
                    n++;
                }
                if (missingTemplates.Count > 60)
                    preview.AppendLine(string.Format("  ...and {0:N0} more.", missingTemplates.Count - 60));

                var msg = string.Format(
                              "{0:N0} active report template(s) are in {1} but missing from {2}.\r\n\r\n",
                              missingTemplates.Count, fromLabel, toLabel) +
                          "Language: " + languageLabel + ".\r\n" +
                          "(Report templates are company-wide — the affiliate list and look-back days do not apply.)\r\n\r\n" +
                          string.Format("Templates:\r\n{0}\r\n", preview) +
                          "Each missing template (including its file) will be copied. Continue?";
                // The default button is No, so only an explicit Yes continues; any other result
                // logs the cancellation and returns.
                if (MessageBox.Show(msg,
                            "Clone missing Templates - Confirm",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    tbOutputGeneral.AppendText("Cancelled by user.\r\n");
                    return;
                }

                // ---- ready to copy: switch the progress bar to real count mode ----
                _cloneCancelled                 = false;
                // From here the progress bar counts templates (Maximum = missing count), and the
                // button is disabled so it cannot start a second run during the loop.
                btnCancelClone.Visible           = true;
                progressBarCloneCompany.Style    = ProgressBarStyle.Blocks;
                progressBarCloneCompany.Minimum  = 0;
                progressBarCloneCompany.Maximum  = missingTemplates.Count;
                progressBarCloneCompany.Value    = 0;
                progressBarCloneCompany.Visible  = true;
                lblCloneProgress.Visible         = true;
                btnCopyMissingTemplates.Enabled  = false;

                activity = new ActivityIndicator();
                activity.SetText("Cloning missing templates...");
                activity.Show();

                // CreatedBy falls back to a fixed label when no user name is available in Session.
                var forUser = Session.User != null && !string.IsNullOrEmpty(Session.User.UserName)
                    ? Session.User.UserName
                    : "CloneMissingTemplates";

                var stopwatch = Stopwatch.StartNew();
                var copied = 0;
                var processed = 0;
                foreach (var template in missingTemplates)
                {
                    // Cancellation is only seen between templates, and the DoEvents at the end of
                    // each pass lets a pending cancel click be processed.
                    if (_cloneCancelled) break;

                    processed++;
                    // Math.Min keeps Value within Maximum, since a ProgressBar rejects values
                    // above it.
                    progressBarCloneCompany.Value = Math.Min(processed, progressBarCloneCompany.Maximum);
                    lblCloneProgress.Text = string.Format("{0:N0} / {1:N0}  |  Elapsed: {2}",
                            processed, missingTemplates.Count, FormatTimeSpan(stopwatch.Elapsed));

                    // Report templates are company-level content.
                    var newTemplate = CloneReportTemplateScalars(template);
                    // Identity and audit fields are replaced on the clone: a new 32-character
                    // upper-case GUID, the current user and time, Version 1, and cleared update
                    // fields.
                    newTemplate.GUID      = Guid.NewGuid().ToString("N").ToUpper();
                    newTemplate.CreatedBy = forUser;
                    newTemplate.CreatedAt = DateTime.Now;
                    newTemplate.Version   = 1;
                    newTemplate.UpdatedBy = "";
                    newTemplate.UpdatedAt = null;
                    // to was loaded by this context, so the clone is linked to the existing
                    // company rather than adding a new one.
                    newTemplate.Company   = to;

                    context.ReportTemplates.Add(newTemplate);

                    // Each template is saved on its own, so copies saved before a cancel or an
                    // exception stay in the target company.
                    await SaveCloneAsync(context);

                    // Detaching after the save stops the context from collecting every inserted
                    // template over a long run.
                    context.Entry(newTemplate).State = EntityState.Detached;

                    copied++;
                    tbOutputGeneral.AppendText(string.Format("  Copied template '{0}' [{1}/{2}/{3}].\r\n",
                        template.Description, template.Entity, template.Extension, template.Language));
                    Application.DoEvents();
                }

                stopwatch.Stop();
                // Restore the idle UI before reporting the result.
                progressBarCloneCompany.Visible = false;
                lblCloneProgress.Visible        = false;
                btnCancelClone.Visible          = false;
                btnCopyMissingTemplates.Enabled = true;

                var elapsedText = FormatTimeSpan(stopwatch.Elapsed);
                // The cancelled headline gives only the count copied so far; the normal one also
                // gives the elapsed time.
                var headline = _cloneCancelled
                    ? string.Format("Cancelled. Copied {0:N0} template(s) before cancel.", copied)
                    : string.Format("Done in {0}. Copied {1:N0} template(s).", elapsedText, copied);
                tbOutputGeneral.AppendText(headline + "\r\n");
                MessageBox.Show(headline, "Clone missing Templates",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Reset the progress controls and re-enable the button, whichever step threw, then
                // write the message and stack trace to the output.
                progressBarCloneCompany.Visible = false;
                lblCloneProgress.Visible        = false;
                btnCancelClone.Visible          = false;
                btnCopyMissingTemplates.Enabled = true;
                tbOutputGeneral.AppendText("\r\nError: " + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
                MessageBox.Show("Clone missing Templates failed: " + ex.Message);
            }
            finally
            {
                // Closes an indicator still open after an exception or a return.
                activity?.Close();
            }
        }
    }
}

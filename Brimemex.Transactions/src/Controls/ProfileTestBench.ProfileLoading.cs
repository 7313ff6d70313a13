/*
 * Manages the test bench's row list of profiles and cases, and turns a selected row into a lab
 * report whose items fill the items grid. Clipboard loads look up each pasted code in the database
 * for the session's company. They add a ProfileEntry for every new code, including unmatched ones
 * flagged by a zero ID, and then persist the list. Clicking a row runs LoadProfileAsync, which
 * asks EnsureInvoiceForProfileAsync for an invoice ID and then reloads items. That ID comes from
 * the session cache, from the ID saved on the entry, or from a newly created hidden report or a
 * cloned case. Seeds are saved values per profile and item, held in _seeds and matched ignoring
 * case.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Invoice = Brimemex.Core.Entities.Invoice;	// resolves the ambiguity with Brimemex.Transactions.Classes.Invoice (a helper class)
using Brimemex.Transactions.Classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO;

namespace Brimemex.Transactions.Controls
{
    public partial class ProfileTestBench : UserControl
    {
        #region Bench Data bundle

        /// <summary>
        /// Empties the row list and every saved seed and result after confirmation and after
        /// backing up both stored files; with nothing loaded it only informs and returns.
        /// </summary>
        private void deleteLoadedProfilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this._profiles.Count == 0)
            {
                MessageBox.Show(this, "There are no loaded rows to clear.", "Clear Rows",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            // Button2 (No) is the default button, so pressing Enter cancels the clear.
            if (MessageBox.Show(this,
                string.Format("Clear all {0} loaded row(s) (profiles / cases) and their saved values?", this._profiles.Count) + Environment.NewLine + Environment.NewLine +
                "This clears the list AND all saved seed/result values (input values, expected" + Environment.NewLine +
                "values, results and notes). Backups of profiles.json and seeds.json are saved first.", "Clear Rows",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // Backups are taken before the files are overwritten with empty lists; the final
                // message names a backup path only when its call returned non-null.
                string profilesBackup = ProfileTestBenchStore.BackupRecentProfiles();
                string seedsBackup = ProfileTestBenchStore.BackupSeeds();

                ProfileTestBenchStore.SaveRecentProfiles(new List<SavedProfile>());
                ProfileTestBenchStore.SaveSeeds(new List<SeedEntry>());

                // In-memory state is reset to match the emptied files: seeds replaced, results
                // cleared and saved when a store exists, and the items grid rebound to a fresh
                // empty list.
                this._seeds = new List<SeedEntry>();
                this._store?.Results.Clear();
                this._store?.SaveResults();

                this._profiles.Clear();
                // Dropping the code-to-invoice cache means a later load of the same code goes back
                // through the saved-ID or create path in EnsureInvoiceForProfileAsync.
                this._invoiceByProfileCode.Clear();
                // dgvProfiles_CellClick ignores a click on the code equal to _currentProfileCode,
                // so it is nulled here to let that code load again later.
                this._currentProfileCode = null;
                this._items = new BindingList<ItemRow>();
                this.dgvItems.DataSource = this._items;
                this.lblItemsHeading.Text = "Select a profile to begin";

                string message = "Loaded rows and saved values cleared.";
                if (profilesBackup != null)
                {
                    message += Environment.NewLine + "Profiles backup: " + profilesBackup;
                }

                if (seedsBackup != null)
                {
                    message += Environment.NewLine + "Seeds backup: " + seedsBackup;
                }

                MessageBox.Show(this, message, "Clear Rows", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Any exception from the backups, saves or UI reset lands here; steps that already
                // completed before the throw stay done.
                MessageBox.Show(this, "Clear failed: " + ex.Message, "Clear Rows",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Replaces the rows, seeds and blank-values flag with a bundle read from a chosen JSON
        /// file; returns silently when the bench isn't ready or either dialog is declined.
        /// </summary>
        private void importBenchDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!this._ready)
            {
                return;
            }

            string fileName;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Bench data (*.json)|*.json|All files (*.*)|*.*";
                // The dialog starts in the store's project folder only when a store exists and
                // that folder is on disk.
                if (this._store != null && Directory.Exists(this._store.ProjectFolder))
                {
                    dialog.InitialDirectory = this._store.ProjectFolder;
                }

                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                // The chosen path is copied out before the using block disposes the dialog.
                fileName = dialog.FileName;
            }

            if (MessageBox.Show(this,
                "Importing will REPLACE the currently loaded profiles and all saved seed/result data with the bundle's contents. Continue?",
                "Import Profiles + Data",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                BenchBundle bundle = ProfileTestBenchStore.ImportBundle(fileName);

                // The bundle's profiles and seeds are written to storage before anything in memory
                // changes, so a throw during import or saving leaves the loaded state untouched.
                ProfileTestBenchStore.SaveRecentProfiles(bundle.Profiles);
                ProfileTestBenchStore.SaveSeeds(bundle.Seeds);

                this._seeds = bundle.Seeds;
                this._blankValues = bundle.BlankValues;
                ProfileTestBenchStore.SaveBlankValues(this._blankValues);

                // Same reset as the clear path: no cached invoices, no current code, and an empty
                // items grid until a row is clicked.
                this._invoiceByProfileCode.Clear();
                this._currentProfileCode = null;
                this._items = new BindingList<ItemRow>();
                this.dgvItems.DataSource = this._items;
                this.lblItemsHeading.Text = "Select a profile to begin";

                // RestoreRecentProfiles runs only after the saves and the reset above have
                // completed.
                this.RestoreRecentProfiles();

                MessageBox.Show(this,
                    string.Format("Imported {0} profile(s) and {1} item value(s).", bundle.Profiles.Count, bundle.Seeds.Count),
                    "Import Profiles + Data", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Import failed: " + ex.Message, "Import Profiles + Data",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Finds the saved seed row for a profile/item, if any.</summary>
        private SeedEntry FindSeed(string profileCode, string itemCode)
        {
            // Both codes are compared ignoring case; returns null when nothing matches, and the
            // first entry in list order when several do.
            return this._seeds.FirstOrDefault(s =>
                string.Equals(s.ProfileCode, profileCode, StringComparison.OrdinalIgnoreCase)
                && string.Equals(s.ItemCode, itemCode, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Adds or updates a seed row's input value, known answer and note.</summary>
        private void UpsertSeed(string profileCode, string itemCode, string input, string known, string note)
        {
            // Reuses the found entry or appends a new one, then overwrites all three values with
            // null turned into ""; nothing is written to disk here.
            SeedEntry entry = this.FindSeed(profileCode, itemCode);
            if (entry == null)
            {
                entry = new SeedEntry { ProfileCode = profileCode, ItemCode = itemCode };
                this._seeds.Add(entry);
            }

            entry.InputValue = input ?? "";
            entry.KnownAnswer = known ?? "";
            entry.Note = note ?? "";
        }

        /// <summary>
        /// Returns the first argument that is neither null nor empty, else ""; for example (null,
        /// "", "5") gives "5", while " " counts as non-empty.
        /// </summary>
        private static string FirstNonEmpty(params string[] values)
        {
            return values.FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
        }

        #endregion

        #region Loading

        /// <summary>
        /// Besides disabling both buttons, clearing _ready makes import, both load handlers and row
        /// clicks return early.
        /// </summary>
        private void DisableLoading()
        {
            this._ready = false;
            this.btnLoadProfiles.Enabled = false;
            this.btnLoadCases.Enabled = false;
        }

        #endregion

        #region Splitter styling

        /// <summary>
        /// Shows a Cursors.VSplit over the main Profile/Items splitter bar so users know it resizes.
        /// </summary>
        private void ScMain_MouseMove(object sender, MouseEventArgs e)
        {
            // SplitterRectangle and e.Location are both in scMain's client coordinates, so a plain
            // Contains test picks the cursor.
            this.scMain.Cursor = this.scMain.SplitterRectangle.Contains(e.Location)
                ? Cursors.VSplit
                : Cursors.Default;
        }

        private void ScMain_Paint(object sender, PaintEventArgs e)
        {
            // Draws a light diagonal hatch of white at alpha 110 of 255 over the container's back
            // color across the splitter bar; the brush is disposed after the fill.
            using (HatchBrush brush = new HatchBrush(
                HatchStyle.LightUpwardDiagonal,
                Color.FromArgb(110, Color.White),
                this.scMain.BackColor))
            {
                e.Graphics.FillRectangle(brush, this.scMain.SplitterRectangle);
            }
        }

        /// <summary>
        /// Shows a Cursors.HSplit over the items heading splitter bar.
        /// </summary>
        private void ScItems_MouseMove(object sender, MouseEventArgs e)
        {
            // Same hit test as the main splitter, with a horizontal-split cursor for the items
            // bar.
            this.scItems.Cursor = this.scItems.SplitterRectangle.Contains(e.Location)
                ? Cursors.HSplit
                : Cursors.Default;
        }

        private void ScItems_Paint(object sender, PaintEventArgs e)
        {
            // Same hatch as the main splitter, drawn over the items splitter bar.
            using (HatchBrush brush = new HatchBrush(
                HatchStyle.LightUpwardDiagonal,
                Color.FromArgb(110, Color.White),
                this.scItems.BackColor))
            {
                e.Graphics.FillRectangle(brush, this.scItems.SplitterRectangle);
            }
        }

        #endregion

        #region Load / test actions

        /// <summary>
        /// Refuses when the bench isn't ready, then asks for confirmation with No as the default
        /// before reading the clipboard.
        /// </summary>
        private void btnLoadProfiles_Click(object sender, EventArgs e)
        {
            if (!this._ready)
            {
                MessageBox.Show(this, "The test bench is not ready. Configure the default Client/Affiliate first.",
                    "Profile Test Bench", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            if (MessageBox.Show(this,
                "You are about to import profiles from the clipboard." + Environment.NewLine +
                "Copy your data first in the format: Code <TAB> Description (one per line)." + Environment.NewLine + Environment.NewLine +
                "Continue?", "Load Profiles",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // LoadProfilesFromClipboard is async void, so this catch only sees exceptions
                // thrown before its first await; database errors inside its loop are reported by
                // its own catch.
                this.LoadProfilesFromClipboard();
            }
            catch (Exception ex)
            {
                ErrorMessage p = new ErrorMessage(ex.Message, ex);
                p.ShowDialog();
            }
        }

        /// <summary>
        /// Builds rows from clipboard text: each non-blank line is split on tabs, column 0 is the
        /// code, and an optional column 1 overrides the description.
        /// </summary>
        private async void LoadProfilesFromClipboard()
        {
            if (!Clipboard.ContainsText(TextDataFormat.Text))
            {
                MessageBox.Show(this, "The clipboard does not contain any text.", "Load Profiles",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            // "\r\n" is listed first so a CRLF pair splits as one break; RemoveEmptyEntries drops
            // empty lines, and whitespace-only lines are skipped in the loop.
            string[] lines = Clipboard.GetText(TextDataFormat.Text)
                .Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

            long companyId = Session.Company.CompanyID;
            DatabaseContext db = new DatabaseContext();

            // _suppressSelection stays set for the whole loop and is cleared on both the error
            // path and the normal path.
            this._suppressSelection = true;

            // Seeded with the codes already loaded, so a pasted code already present in any letter
            // case is skipped, and Add also catches repeats within the same paste.
            HashSet<string> existingCodes = new HashSet<string>(this._profiles.Select(p => p.Code), StringComparer.OrdinalIgnoreCase);

            // A clipboard load turns the blank-values flag off in memory and in storage before any
            // line is read.
            this._blankValues = false;
            ProfileTestBenchStore.SaveBlankValues(false);

            int notFound = 0;

            try
            {
                                foreach (string line in lines)
                                {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                // For example "ABC\tLipid panel" gives code ABC and description "Lipid panel",
                // while "ABC" alone gives an empty description, so the database one is used.
                string[] parts = line.Split('\t');
                string code = parts[0].Trim();
                if (code.Length == 0 || !existingCodes.Add(code))
                {
                    continue;							// blank, or already in the list — never duplicate a row
                }

				string description = parts.Length > 1 ? parts[1].Trim() : "";

				// Looks for a non-deleted billable item flagged as a profile in the session
				// company; the code equality runs in the database query, one query per line.
				BillableItem item = await db.BillableItems
                    .FirstOrDefaultAsync(i => i.Code == code && i.IsProfile && !i.IsDeleted && i.Company.CompanyID == companyId);

                if (item == null)
                {
                    // Unmatched codes still get a row with BillableItemID 0, which
                    // dgvProfiles_CellClick reports as "not a profile, cannot test".
                    notFound++;
                    this._profiles.Add(new ProfileEntry
                    {
                        Code = code,
						Description = description.Length > 0 ? description : "(not found as a profile)",
						BillableItemID = 0
					});

					continue;
                }

                // Matched rows take the code as spelled in the database and keep its
                // BillableItemID for report creation later.
                this._profiles.Add(new ProfileEntry
                {
                    Code = item.Code,
                    Description = description.Length > 0 ? description : item.Description,
					BillableItemID = item.BillableItemID
				});
                    }
                    
            }
            catch (Exception ex)
            {
                // On failure, rows added before the throw stay in the grid but are not persisted,
                // because this return skips PersistRecentProfiles.
                this._suppressSelection = false;
                ErrorMessage p = new ErrorMessage(ex.Message, ex);
                p.ShowDialog();
                return;
            }

            // Selection and current code are reset so the first click after loading loads items
            // rather than matching a stale code.
            this._suppressSelection = false;
            this.dgvProfiles.ClearSelection();
            this._currentProfileCode = null;

            this.PersistRecentProfiles();

            // Count covers the whole list, earlier rows included, so the empty message shows only
            // when no rows exist at all, and the summary reports the total, not just new rows.
            if (this._profiles.Count == 0)
            {
                MessageBox.Show(this, "No profiles were found in the clipboard text.", "Load Profiles",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (notFound > 0)
            {
                MessageBox.Show(this,
                    string.Format("Loaded {0} row(s). {1} code(s) were not found as profiles and cannot be tested.", this._profiles.Count, notFound),
                    "Load Profiles", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
		}

		/// <summary>
		/// Same readiness guard and No-default confirmation as Load Profiles, for pasted lab
		/// numbers or report IDs.
		/// </summary>
		private void btnLoadCases_Click(object sender, EventArgs e)
		{
			if (!this._ready)
			{
				MessageBox.Show(this, "The test bench is not ready. Configure the default Client/Affiliate first.",
					"Profile Test Bench", MessageBoxButtons.OK, MessageBoxIcon.Information);

				return;
			}

			if (MessageBox.Show(this,
				"You are about to load existing cases (lab reports) from the clipboard." + Environment.NewLine +
				"Copy your data first: one Lab Number (Invoice Number) or system Lab Report ID per line." + Environment.NewLine + Environment.NewLine +
				"Unlike Load Profiles, no new lab report is created — the supplied report is used as-is." + Environment.NewLine + Environment.NewLine +
				"Continue?", "Load Cases",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				return;
			}

			try
			{
				this.LoadCasesFromClipboard();
			}
			catch (Exception ex)
			{
				ErrorMessage p = new ErrorMessage(ex.Message, ex);
				p.ShowDialog();
			}
		}

		/// <summary>
		/// Like the profile load but for existing lab reports: each token is matched first as an
		/// invoice number, then, if it parses as a long, as an invoice ID, both within the session
		/// company.
		/// </summary>
		private async void LoadCasesFromClipboard()
		{
			if (!Clipboard.ContainsText(TextDataFormat.Text))
			{
				MessageBox.Show(this, "The clipboard does not contain any text.", "Load Cases",
					MessageBoxButtons.OK, MessageBoxIcon.Information);

				return;
			}

			string[] lines = Clipboard.GetText(TextDataFormat.Text)
				.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

			long companyId = Session.Company.CompanyID;
			DatabaseContext db = new DatabaseContext();

			this._suppressSelection = true;

			// Two guards: existingCodes stops the same token twice, and existingInvoiceIds stops
			// one report reached by its number on one line and by its ID on another.
			HashSet<string> existingCodes = new HashSet<string>(this._profiles.Select(p => p.Code), StringComparer.OrdinalIgnoreCase);
			HashSet<long> existingInvoiceIds = new HashSet<long>(this._profiles.Where(p => p.IsCase && p.SourceInvoiceId > 0).Select(p => p.SourceInvoiceId));

			this._blankValues = false;
			ProfileTestBenchStore.SaveBlankValues(false);

			int notFound = 0;

			try
			{
			foreach (string line in lines)
			{
				if (string.IsNullOrWhiteSpace(line))
				{
					continue;
				}

				string[] parts = line.Split('\t');
				string token = parts[0].Trim();
				if (token.Length == 0 || !existingCodes.Add(token))
				{
					continue;							// blank, or already in the list — never duplicate a row
				}

				Invoice invoice = await db.Invoices
					.FirstOrDefaultAsync(i => i.InvoiceNumber == token && i.Company.CompanyID == companyId);

				long invoiceId;
				// For example token "1045" with no invoice numbered 1045 falls back to InvoiceID
				// 1045, while a token that isn't a number stays unmatched.
				if (invoice == null && long.TryParse(token, out invoiceId))
				{
					invoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceID == invoiceId && i.Company.CompanyID == companyId);
				}

				if (invoice == null)
				{
					notFound++;
					// Unmatched tokens still get a case row with SourceInvoiceId 0, which the row
					// click reports as "no lab report found".
					this._profiles.Add(new ProfileEntry
					{
						IsCase = true,
						Code = token,
						Description = "(no lab report found)",
						BillableItemID = 0,
						SourceInvoiceId = 0,
						InvoiceId = 0
					});

					continue;
				}

				// The token was already added to existingCodes above, so a skipped duplicate's
				// token is still counted as seen.
				if (!existingInvoiceIds.Add(invoice.InvoiceID))
				{
					continue;							// this lab report is already loaded via its other identifier — skip the duplicate
				}

				// Matched cases are keyed by the invoice ID as text with the lab number as
				// description; InvoiceId 0 means no test copy exists yet, so the first click
				// clones.
				this._profiles.Add(new ProfileEntry
				{
					IsCase = true,
					Code = invoice.InvoiceID.ToString(),
					Description = invoice.InvoiceNumber,
					BillableItemID = 0,
					SourceInvoiceId = invoice.InvoiceID,
					InvoiceId = 0
				});
			}

			}
			catch (Exception ex)
			{
				this._suppressSelection = false;
				ErrorMessage p = new ErrorMessage(ex.Message, ex);
				p.ShowDialog();
				return;
			}

			// Same closing steps as the profile load: end suppression, reset selection and current
			// code, then persist.
			this._suppressSelection = false;
			this.dgvProfiles.ClearSelection();
			this._currentProfileCode = null;

			this.PersistRecentProfiles();

			if (this._profiles.Count == 0)
			{
				MessageBox.Show(this, "No cases were found in the clipboard text.", "Load Cases",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else if (notFound > 0)
			{
				MessageBox.Show(this,
					string.Format("Loaded {0} row(s). {1} entry/entries did not match a Lab Number or Lab Report ID and cannot be loaded.", this._profiles.Count, notFound),
					"Load Cases", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Shows the counter tooltip for 4000 ms just below the clicked cell, then loads that row's
		/// items unless the bench isn't ready, the row isn't bound, or it is the row already shown.
		/// </summary>
		private async void dgvProfiles_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            // Always explain the counters, even when nothing can be loaded yet.
            string hint = "Tests = number of calculated items in this profile (the values being verified)." + Environment.NewLine +
                          "P / F / Pend = Passed / Failed / Pending (not yet marked Pass or Fail)." + Environment.NewLine +
                          "Counters stay 'Pending' until you open the profile and mark its items.";
            // The cell rectangle is in grid coordinates, matching the grid passed as the tooltip's
            // owner; the tooltip sits 2 px under the cell.
            Rectangle cell = this.dgvProfiles.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            this._counterHint.Show(hint, this.dgvProfiles, cell.Left, cell.Bottom + 2, 4000);

            if (!this._ready)
            {
                return;
            }

            ProfileEntry profile = this.dgvProfiles.Rows[e.RowIndex].DataBoundItem as ProfileEntry;
            if (profile == null)
            {
                return;
            }

            // The code is recorded before loading, so even a failed load counts as current and
            // clicking the same row again does nothing.
            if (string.Equals(profile.Code, this._currentProfileCode, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            this._currentProfileCode = profile.Code;

            // Rows without a usable ID clear the items and explain in the heading instead of
            // reaching the database.
            if (profile.IsCase)
            {
                if (profile.SourceInvoiceId <= 0)
                {
                    this._items.Clear();
                    this.lblItemsHeading.Text = profile.Code + " — no lab report found, cannot load";
                    return;
                }
            }
            else if (profile.BillableItemID <= 0)
            {
                this._items.Clear();
                this.lblItemsHeading.Text = profile.Code + " — not a profile, cannot test";
                return;
            }

            try
            {
                await this.LoadProfileAsync(profile);
            }
            catch (Exception ex)
            {
                ErrorMessage p = new ErrorMessage(ex.Message, ex);
                p.ShowDialog();
            }
        }

        /// <summary>
        /// Shows a progress window, makes sure a lab report exists, reloads its items and sets the
        /// heading; the finally block closes the window even when a step throws, and the exception
        /// reaches the caller.
        /// </summary>
        private async Task LoadProfileAsync(ProfileEntry profile)
        {
            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Preparing lab report for " + profile.Code + "...");
            activity.Show();

            try
            {
                this.lblItemsHeading.Text = "Loading " + profile.Code + "...";

                // Only chooses log and progress wording: a row counts as new when no invoice is
                // cached for its code this session, even if a saved report is reused later.
                bool createdNew = !this._invoiceByProfileCode.ContainsKey(profile.Code);

                this.Log("");   // blank line separating one profile's log from the previous

                if (profile.IsCase)
                {
                    this.Log("Selected case: Lab Number " + profile.Description + " (source Lab Report #"
                        + profile.SourceInvoiceId + ").");
                    if (createdNew)
                    {
                        this.Log("Making a throw-away copy of the lab report in the background (this can take a moment)...");
                        activity.SetText("Copying lab report " + profile.Description + "...");
                    }
                }
                else
                {
                    this.Log("Selected profile: " + profile.Code + " — " + profile.Description);
                    if (createdNew)
                    {
                        this.Log("Creating a new lab report and adding the profile in the background (this can take a moment)...");
                        activity.SetText("Creating lab report for " + profile.Code + "...");
                    }
                }

                long invoiceId = await this.EnsureInvoiceForProfileAsync(profile);

                this.Log(string.Format("Lab report #{0} ready.", invoiceId));

                activity.SetText("Loading items...");

                // The log line after this call counts _items and its calculated rows.
                await this.ReloadItemsAsync(profile, invoiceId, false);

                this.Log(string.Format("Loaded {0} item(s) — {1} calculated.", this._items.Count,
                    this._items.Count(i => i.IsCalculated)));

                this.lblItemsHeading.Text = profile.IsCase
                    ? string.Format("Lab Number {0}   (Lab Report #{1})", profile.Description, invoiceId)
                    : string.Format("{0} — {1}   (Lab Report #{2})", profile.Code, profile.Description, invoiceId);
            }
            finally
            {
                activity.Close();
            }
        }

        /// <summary>
        /// Resolves a row's report in three tiers: the session cache by code, then the InvoiceId
        /// saved on the entry if that report still exists, then a new report or clone; each tier
        /// fills the cache so later clicks return at once.
        /// </summary>
        private async Task<long> EnsureInvoiceForProfileAsync(ProfileEntry profile)
        {
			if (profile.IsCase)
			{
				long cachedCaseInvoice;
				if (this._invoiceByProfileCode.TryGetValue(profile.Code, out cachedCaseInvoice))
				{
					return cachedCaseInvoice;
				}

				// Persisted from a previous launch — reuse the test copy if it's still intact rather than
				// making another clone every time the Test Bench is opened.
				if (profile.InvoiceId > 0 && await new DatabaseContext().Invoices.AnyAsync(i => i.InvoiceID == profile.InvoiceId))
				{
					this.Log("Reusing existing test copy #" + profile.InvoiceId + " of Lab Number " + profile.Description + ".");
					this._invoiceByProfileCode[profile.Code] = profile.InvoiceId;
					return profile.InvoiceId;
				}

				// Cases are cloned from their source report; the copy's ID is stored on the entry
				// and persisted so a later launch can reuse it.
				long caseInvoiceId = await this.CloneInvoiceForCaseAsync(profile);

				this._invoiceByProfileCode[profile.Code] = caseInvoiceId;
				profile.InvoiceId = caseInvoiceId;

				this.PersistRecentProfiles();

				return caseInvoiceId;
			}

			long cachedInvoiceId;
            if (this._invoiceByProfileCode.TryGetValue(profile.Code, out cachedInvoiceId))
            {
				return cachedInvoiceId;
            }

            // Persisted from a previous launch — reuse it instead of creating a duplicate report every time
            // the Test Bench is opened.
            if (profile.InvoiceId > 0 && await new DatabaseContext().Invoices.AnyAsync(i => i.InvoiceID == profile.InvoiceId))
            {
                this.Log("Reusing existing lab report #" + profile.InvoiceId + " for " + profile.Code + ".");
                this._invoiceByProfileCode[profile.Code] = profile.InvoiceId;
                return profile.InvoiceId;
            }

			// New report dated today for the bench's client, affiliate and lab transaction type,
			// created under the user's display name or a fixed fallback when no user is set.
			Invoice invoice = await Brimemex.Transactions.Classes.Invoice.CreateNewInvoice(
                "ProfileTestBench: " + profile.Code,
                false,
                null,
                DateTime.Today,
                null,
                Session.Company.CompanyID,
                this._affiliateId,
                this._labTransactionTypeId,
                this._clientId,
                Session.User?.DisplayName ?? "ProfileTestBench");

            // Adds the profile's billable item to the new report, passing "ALL" and the same user
            // name.
            await Brimemex.Transactions.Classes.Invoice.AddProfile(profile.BillableItemID, null, invoice.InvoiceID,
                Session.User?.DisplayName ?? "ProfileTestBench", "ALL");

            // mark it as a throw-away test artifact so normal benchwork doesn't stumble into it
            DatabaseContext db = new DatabaseContext();
            // Reloaded in a fresh context and hidden with IsVisible false; if the record can't be
            // found the flag is skipped, but the ID is still cached and returned.
            Brimemex.Core.Entities.Invoice record = await db.Invoices.FindAsync(invoice.InvoiceID);
            if (record != null)
            {
                record.IsVisible = false;
                await db.SaveChangesAsync();
            }

            // Cached by code and saved on the entry, then persisted, so both this session and the
            // next launch reuse this report.
            this._invoiceByProfileCode[profile.Code] = invoice.InvoiceID;
            profile.InvoiceId = invoice.InvoiceID;

            this.PersistRecentProfiles();

            return invoice.InvoiceID;
        }

        #endregion
    }
}

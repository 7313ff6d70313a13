/*
 * Edits and maintenance actions for the items grid of the profile test bench, reached from buttons
 * and context menus. Edits in the grid can be written back to a test or source report's
 * transactions, their billable item definitions and matching profile items. Values can be pasted
 * from the clipboard onto the loaded report or exported to an Excel file. Items or a whole lab
 * report can be deleted, and notes added. The code shares the bound `_items` list, the
 * `_invoiceByProfileCode` map and `_store`, which `SyncStoreFromItems` then `SaveResults` persist.
 * Each database action opens its own `DatabaseContext` behind an `ActivityIndicator` that is
 * closed on both the success and the error path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Data.Entity;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using OfficeOpenXml;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;
using Transaction = Brimemex.Core.Entities.Transaction;

namespace Brimemex.Transactions.Controls {
	public partial class ProfileTestBench : UserControl {

		/// <summary>
		/// Runs in four stages: two confirmations, an optional source-code lookup, then one
		/// write-and-save per grid row, with counters feeding the final log line.
		/// </summary>
		private async Task UpdateDatabaseItemsAsync(ProfileEntry profile, bool updateSource) {
			// Updates whichever copy of the case the ticked switch points at: the
			// test-only case copy, or the source lab report itself. The selected row's
			// identity is preserved when the values are refreshed in place.
			if(profile == null) return;
			var targetName = updateSource ? "source lab report" : "temporary test report";
			// Commits any cell still being edited so the snapshot below holds the typed value, not
			// the old one.
			dgvItems.EndEdit();
			var rows = _items.ToList();
			if(rows.Count == 0) {
				MessageBox.Show(this, "There are no items to update — select a profile first.", "Update Database Item", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			// A Lab Template's items belong to that lab report itself, so confirm first.
			if(await IsLabTemplateAsync(profile)) {
				// `Button2` (No) is the default, and any answer other than Yes leaves the database
				// untouched.
				if(MessageBox.Show(this,
					"This case is a Lab Template.\r\n\r\n"
					+ "Updating will change the billable items and transactions in this lab report (invoice) only. "
					+ "Are you sure you want to continue?",
					"Update Database Item — Lab Template",
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) {

					return;
				}
			}

			// This result only shapes the confirmation text; the loop below still queries profile
			// items for every row with a billable item.
			var profileHasItems = await HasProfileItemsAsync(profile, rows);
			var writeList = "• Transaction: Calculation, Unit, Description, Display Order, Group\r\n"
				+ "• Billable Item definition: Calculation, Unit, Rounding, Description\r\n"
				+ (profileHasItems ? "• Profile item: Description, Display Order\r\n" : "");
			var sharedWarn = profileHasItems
				? "\r\nThis changes the live billable item definitions used in the profile."
				: "\r\nNo profile items are linked, so no profile definition is updated. "
				+ "This still changes the live billable item definitions, which are shared by "
				+ "every profile/case that uses them.";

			if(MessageBox.Show(this,
				$"Update the {targetName} for ALL {rows.Count} item(s) in '{profile.Code}'?\r\n\r\n"
				+ writeList + sharedWarn,
				"Update Database Item",
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) {

				return;
			}

			var activity = new ActivityIndicator();
			activity.SetText("Updating database...");
			activity.Show();
			try {
				var db = new DatabaseContext();

				// Built only in source mode; in test mode it stays null and rows are found by
				// `TransactionID` instead.
				Dictionary<string, Transaction> sourceByCode = null;
				if(updateSource) {
					var sourceTransactions = await db.Transactions
						.Where(t => t.Invoice.InvoiceID == profile.SourceInvoiceId && !t.IsDeleted).ToListAsync();
					sourceByCode = new Dictionary<string, Transaction>(StringComparer.OrdinalIgnoreCase);
					foreach(var st in sourceTransactions) {
						// A transaction's code is `BillableItemCode` when set, else the linked
						// item's `Code`, else empty; empty codes can't be matched. Keys ignore
						// case, so "ab1" and "AB1" collide and the first one is kept.
						var stCode = !string.IsNullOrEmpty(st.BillableItemCode) ? st.BillableItemCode : st.BillableItem?.Code ?? "";
						if(!string.IsNullOrEmpty(stCode)) {
							if(!sourceByCode.ContainsKey(stCode))
								sourceByCode[stCode] = st;
							else
								Log($"WARNING: duplicate Code [{stCode}] in the source report — using the first match.");
						}
					}
				}

				var txCount = 0;
				var biCount = 0;
				var piCount = 0;

				// Each row is saved on its own pass, so if an exception occurs partway, rows
				// already processed stay written.
				for(int i = 0; i < rows.Count; i++) {
					var r = rows[i];
					activity.SetText($"Updating {i + 1} of {rows.Count}: {r.Code}...");
					activity.Refresh();

					Transaction t;
					if(updateSource) {
						// Source mode matches by code and logs each skip; test mode below skips a
						// missing transaction silently.
						if(string.IsNullOrEmpty(r.Code) || !sourceByCode.TryGetValue(r.Code, out t)) {
							Log($"WARNING: no matching source transaction for Code [{r.Code}] — skipped.");
							continue;
						}
					} else {
						t = await db.Transactions.FindAsync(r.TransactionID);
						if(t == null) continue;
					}

					// The stored calculation is the prefix joined to the displayed text. It is
					// written back to the row so the grid and database agree.
					var fullCalc = r.CalcPrefix + r.CalculationDisplay;
					r.Calculation = fullCalc;

					// --- Transaction (test case data): Calculation, Unit, Description, Display Order, Group
					t.Calculation = fullCalc;
					// Null row values become empty strings, so these columns are cleared rather
					// than set to null.
					t.UnitOfMeasure = r.Unit ?? "";
					t.Description = r.Description ?? "";
					t.DisplayOrder = r.DisplayOrder;
					t.Group = r.Group ?? "";
					txCount++;

					// --- Billable item definition (the rule this item runs): Calculation,
					//     Unit, Rounding and Description.
					var bi = t.BillableItem;
					// Falls back to loading the definition by the row's id when the transaction
					// has no linked billable item.
					if(bi == null && r.BillableItemId > 0)
						bi = await db.BillableItems.FindAsync(r.BillableItemId);
					if(bi != null) {
						bi.Calculation = fullCalc;
						bi.UnitOfMeasure = r.Unit ?? "";
						// `Format` receives the row's `RawFormat`; this is the "Rounding" named in
						// the confirmation and log text.
						bi.Format = r.RawFormat ?? "";
						bi.Description = r.Description ?? "";
						biCount++;
					} else {
						Log($"WARNING: no billable item linked to [{r.Code}] — definition not updated.");
					}

					// --- Profile item (only when the profile has a billable item):
					//     the row's description + order
					if(profile.BillableItemID > 0 && r.BillableItemId > 0) {
						var pis = await db.ProfileItems.Where(p =>
							p.BillableItem.BillableItemID == profile.BillableItemID &&
							p.ChildItemReferenceID == r.BillableItemId && !p.IsDeleted).ToListAsync();
						foreach(var pi in pis) {
							pi.Description = r.Description ?? "";
							pi.DisplayOrder = r.DisplayOrder;
						}
						piCount += pis.Count;
					}

					await db.SaveChangesAsync();

					// Refresh the row in place so the selection and focus are
					// preserved.
					r.Updated = true;
					var ridx = FindItemRowIndex(r);
					if(ridx >= 0) {
						dgvItems.InvalidateRow(ridx);
						dgvItems.Update();
					}
				}

				// The leading count is all rows, including any skipped above; the three counters
				// show what was actually written.
				Log($"Updated the {targetName} for {rows.Count} item(s): {txCount} transaction(s), "
					+ $"{biCount} billable item(s), {piCount} profile item(s) — Calculation/Unit/Rounding/Description + Display Order/Group.");
			}
			catch(Exception ex) {
				// Closed here because the `return` skips the `Close` after the catch block.
				activity.Close();
				Log("ERROR updating database: " + ex.Message);
				new ErrorMessage(ex.Message, ex).ShowDialog();
				return;
			}
			activity.Close();
		}

		/// <summary>
		/// Compares by reference against each grid row's bound object; -1 means the item has no
		/// visible row.
		/// </summary>
		private int FindItemRowIndex(ItemRow row) {
			// Matches the grid row bound to the given ItemRow, so the row can be
			// refreshed in place instead of repositioning the grid.
			for(int ri = 0; ri < dgvItems.Rows.Count; ri++) {
				if(dgvItems.Rows[ri].DataBoundItem == row) return ri;
			}
			return -1;
		}

		private async Task<bool> IsLabTemplateAsync(ProfileEntry profile) {
			// A case uses its source invoice; otherwise the invoice is resolved
			// through the invoice code map.
			var invoiceId = profile.IsCase && profile.SourceInvoiceId > 0
				? profile.SourceInvoiceId
				: (_invoiceByProfileCode.TryGetValue(profile.Code, out var mapped) ? mapped : 0);
			// No resolvable invoice means "not a template" without querying the database.
			if(invoiceId <= 0) return false;

			var invoice = await new DatabaseContext().Invoices.FindAsync(invoiceId);
			if(invoice == null) return false;
			// Requires both the template flag and a transaction type equal to
			// `LabTemplateTransactionTypeID`; a missing type counts as not a template.
			return invoice.IsTemplate && invoice.TransactionType != null
				&& invoice.TransactionType.TransactionTypeID == LabTemplateTransactionTypeID;
		}

		/// <summary>
		/// True when any non-deleted profile item links the profile's billable item to any row's
		/// billable item. Rows with id 0 or less are ignored, and duplicate ids are collapsed
		/// before the query.
		/// </summary>
		private async Task<bool> HasProfileItemsAsync(ProfileEntry profile, List<ItemRow> rows) {
			if(profile.BillableItemID <= 0) return false;
			var childIds = rows.Where(r => r.BillableItemId > 0)
				.Select(r => r.BillableItemId).Distinct().ToList();
			if(childIds.Count == 0) return false;
			return await new DatabaseContext().ProfileItems.AnyAsync(p =>
				p.BillableItem.BillableItemID == profile.BillableItemID &&
				childIds.Contains(p.ChildItemReferenceID) && !p.IsDeleted);
		}

		private void btnUpdateValues_Click(object sender, EventArgs e) {
			// Drops the import menu just below the button's bottom-left corner.
			cmsImport.Show(btnUpdateValues, new Point(0, btnUpdateValues.Height));
		}

		private async void importToolStripMenuItem_Click(object sender, EventArgs e) {
			await ImportValuesAsync(false);
		}

		private async void clearImportToolStripMenuItem_Click(object sender, EventArgs e) {
			await ImportValuesAsync(true);
		}

		/// <summary>
		/// Overwrites `Value` on the loaded report's transactions from "Code TAB Value" clipboard
		/// lines, mirrors the change into `_items` and the store, then reloads the grid.
		/// </summary>
		private async Task ImportValuesAsync(bool clearExistingFirst) {
			var profile = CurrentProfile();
			if(profile == null) {
				MessageBox.Show(this, "Select a profile or case on the left first.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// Import needs the invoice that a profile load recorded in the map; it does not fall
			// back to `profile.InvoiceId`.
			if(!_invoiceByProfileCode.TryGetValue(profile.Code, out var invoiceId)) {
				MessageBox.Show(this, "No lab report is loaded yet — re-select the profile/case on the left first.",
					"Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if(!Clipboard.ContainsText(TextDataFormat.Text)) {
				MessageBox.Show(this, "The clipboard does not contain any text.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			var confirmText = clearExistingFirst
				? "Clear ALL existing input values on the loaded report, then import from the clipboard?\r\nCopy your data first in the format: Code <TAB> Value (one per line).\r\n\r\nEvery input value is cleared first, so the pasted values override the existing ones."
				: "Update item values from the clipboard?\r\nCopy your data first in the format: Code <TAB> Value (one per line).\r\n\r\nMatching items on the loaded report will be updated, then reloaded.";
			if(MessageBox.Show(this, confirmText,
				clearExistingFirst ? "Clear and Import" : "Import",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
				return;
			}

			var clipboard = Clipboard.GetText(TextDataFormat.Text);
			var valueByCode = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			// Blank lines are dropped, lines without a tab are skipped, and columns after the
			// second are ignored. For "K1\t 4.2 \tx", code "K1" gets "4.2"; a repeated code keeps
			// its last value.
			foreach(var line in clipboard.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries)) {
				var cols = line.Split('\t');
				if(cols.Length < 2) continue;
				var code = cols[0].Trim();
				if(code.Length == 0) continue;
				valueByCode[code] = cols[1].Trim();
			}
			if(valueByCode.Count == 0) {
				MessageBox.Show(this, "No 'Code <TAB> Value' rows were found in the clipboard.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			var activity = new ActivityIndicator();
			activity.SetText("Updating values...");
			activity.Show();
			try {
				var db = new DatabaseContext();
				var transactions = await db.Transactions
					.Where(t => t.Invoice.InvoiceID == invoiceId && !t.IsDeleted).ToListAsync();

				var matched = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				var updated = 0;
				var cleared = 0;
				foreach(var t in transactions) {
					// Uses the same code resolution as the database update, so codes match the
					// same way in both places.
					var c = (!string.IsNullOrEmpty(t.BillableItemCode) ? t.BillableItemCode : t.BillableItem?.Code ?? "");
					if(c.Length > 0 && valueByCode.TryGetValue(c, out var v)) {
						t.Value = v ?? "";
						matched.Add(c);
						updated++;
					}
					else if(clearExistingFirst && string.IsNullOrWhiteSpace(t.Calculation) && !string.IsNullOrEmpty(t.Value)) {
						t.Value = "";
						cleared++;
					}
				}

				// The invoice's `UpdatedAt` is stamped in the same save as the values.
				var invoice = await db.Invoices.FindAsync(invoiceId);
				if(invoice != null) invoice.UpdatedAt = DateTime.Now;
				await db.SaveChangesAsync();

				// Keep the in-memory grid in step with the stored values.
				foreach(var row in _items) {
					if(!string.IsNullOrEmpty(row.Code) && valueByCode.TryGetValue(row.Code, out var v)) {
						row.Value = v ?? "";
					}
					else if(clearExistingFirst && !row.IsCalculated) {
						row.Value = "";
					}
				}
				SyncStoreFromItems(profile);
				_store.SaveResults();

				Log("");
				Log(clearExistingFirst
					? $"Clear and Import: cleared {cleared} existing value(s) and set {updated} item value(s) on lab report #{invoiceId} (the case being tested)."
					: $"Import: set {updated} item value(s) on lab report #{invoiceId} (the case being tested) from the clipboard.");
				// Lists pasted codes that matched no transaction on the report, so typos or
				// wrong-report pastes show in the log.
				var missing = valueByCode.Keys.Where(k => !matched.Contains(k)).ToList();
				if(missing.Count > 0)
					Log($"{missing.Count} code(s) not found on this report: {string.Join(", ", missing)}");

				// Reload so the grid reflects the stored values.
				await ReloadItemsAsync(profile, invoiceId, false);
			}
			catch(Exception ex) {
				activity.Close();
				Log("ERROR updating values: " + ex.Message);
				new ErrorMessage(ex.Message, ex).ShowDialog();
				return;
			}
			activity.Close();
		}

		private void btnExportValues_Click(object sender, EventArgs e) {
			// Nothing is exported when no profile is selected or the grid is empty.
			if(CurrentProfile() == null || _items.Count == 0) {
				MessageBox.Show(this, "Select a profile or case with items first.", "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			try {
				// EPPlus requires the license context to be set before any ExcelPackage is
				// created.
				// The file name is stamped to the second, so exports made in different seconds do
				// not overwrite each other.
				var path = Path.Combine(Path.GetTempPath(), $"ProfileTestBench_Values_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx");
				using(var package = new ExcelPackage()) {
					var ws = package.Workbook.Worksheets.Add("Values");
					var header = new[] { "Code", "Description", "Value", "Unit" };
					// Row 1 holds the bold headers; items fill rows from 2 onward in `_items`
					// order, one row each.
					for(int i = 0; i < header.Length; i++) ws.Cells[1, i + 1].Value = header[i];
					ws.Cells[1, 1, 1, header.Length].Style.Font.Bold = true;
					int r = 2;
					foreach(var row in _items) {
						ws.Cells[r, 1].Value = row.Code;
						ws.Cells[r, 2].Value = row.Description;
						ws.Cells[r, 3].Value = row.Value;
						ws.Cells[r, 4].Value = row.Unit;
						r++;
					}
					// `Dimension` is null for an empty sheet; here the header row always gives it
					// a range to auto-fit.
					if(ws.Dimension != null) ws.Cells[ws.Dimension.Address].AutoFitColumns();
					package.SaveAs(new FileInfo(path));
				}
				// Opens the saved file with whatever application is registered for `.xlsx`.
				System.Diagnostics.Process.Start(path);
			}
			catch(Exception ex) {
				MessageBox.Show(this, "Export failed: " + ex.Message, "Export", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void passToolStripMenuItem_Click(object sender, EventArgs e) {
			// These four handlers only pass the status text; marking and saving happen in
			// `MarkSelected` and `MarkAll`.
			MarkSelected("Pass");
		}

		private void failToolStripMenuItem_Click(object sender, EventArgs e) {
			MarkSelected("Fail");
		}

		private void passAllToolStripMenuItem_Click(object sender, EventArgs e) {
			MarkAll("Pass");
		}

		private void failAllToolStripMenuItem_Click(object sender, EventArgs e) {
			MarkAll("Fail");
		}

		/// <summary>
		/// Soft-deletes the selected rows' transactions and their matching profile items by setting
		/// `IsDeleted`. All flags go to the database in one `SaveChangesAsync`, and rows leave
		/// `_items` only after that save succeeds.
		/// </summary>
		private async void deleteFromProfileToolStripMenuItem_Click(object sender, EventArgs e) {
			var profile = CurrentProfile();
			if(profile == null) return;
			var rows = SelectedItemRows();
			if(rows.Count == 0) {
				MessageBox.Show(this, "Select one or more items to delete.", "Delete from Profile", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if(MessageBox.Show(this,
				$"Delete {rows.Count} item(s) from profile '{profile.Code}'?\r\n\r\n"
				+ "This removes them from the profile definition (ProfileItem) and from the test case.",
				"Delete from Profile", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
				return;
			}
			var activity = new ActivityIndicator();
			activity.SetText("Deleting...");
			activity.Show();
			try {
				var db = new DatabaseContext();
				int txCount = 0, piCount = 0;
				foreach(var r in rows) {
					var t = await db.Transactions.FindAsync(r.TransactionID);
					// A missing transaction is simply not counted; its profile items are still
					// flagged.
					if(t != null) { t.IsDeleted = true; txCount++; }
					if(profile.BillableItemID > 0 && r.BillableItemId > 0) {
						var pis = await db.ProfileItems.Where(p =>
							p.BillableItem.BillableItemID == profile.BillableItemID &&
							p.ChildItemReferenceID == r.BillableItemId && !p.IsDeleted).ToListAsync();
						foreach(var pi in pis) pi.IsDeleted = true;
						piCount += pis.Count;
					}
				}
				await db.SaveChangesAsync();
				Log($"Deleted {rows.Count} item(s) from {profile.Code}: {txCount} transaction(s), {piCount} profile item(s).");
				foreach(var r in rows) _items.Remove(r);
				SyncStoreFromItems(profile);
				_store.SaveResults();
			}
			catch(Exception ex) {
				activity.Close();
				Log("ERROR deleting from profile: " + ex.Message);
				new ErrorMessage(ex.Message, ex).ShowDialog();
				return;
			}
			activity.Close();
		}

		private async void deleteLabReportToolStripMenuItem_Click(object sender, EventArgs e) {
			var profile = CurrentProfile();
			if(profile == null) {
				MessageBox.Show(this, "Select a profile first.", "Delete Lab Report", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// Prefer the mapped invoice; otherwise fall back to the profile's own invoice id.
			var invoiceId = _invoiceByProfileCode.TryGetValue(profile.Code, out var mapped) && mapped > 0
				? mapped : profile.InvoiceId;
			var what = profile.IsCase
				? $"Delete the throw-away test copy for Lab Number '{profile.Description}' and re-copy it from the "
				  + $"source lab report (#{profile.SourceInvoiceId})?\r\n\r\n"
				  + "Use this to discard your edits and start again from a fresh copy. The original lab report is never touched. "
				  + "Saved values (seeds) are kept and re-applied to the rebuilt items."
				: $"Delete the lab report for '{profile.Code}' and re-import the profile from its current definition?\r\n\r\n"
				  + "Use this after fixing/changing the profile or its items, to retest against the latest definition.\r\n"
				  + "Saved values (seeds) are kept and re-applied to the rebuilt items.";
			if(MessageBox.Show(this, what, "Delete Lab Report", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
				return;
			}
			var activity = new ActivityIndicator();
			activity.SetText("Deleting lab report...");
			activity.Show();
			try {
				// With no invoice id nothing is deleted, and the method goes straight to clearing
				// state and reloading.
				if(invoiceId > 0) {
					var db = new DatabaseContext();
					// Dependent rows are removed before the `Invoices` row. Attachments go before
					// `NotificationPayloads` because they are found through the payload ids. One
					// `@ID` parameter serves every statement.
					const string cleanupSql =
						"DELETE FROM TransactionGroups WHERE Invoice_InvoiceID = @ID;" +
						"DELETE FROM Transactions WHERE Invoice_InvoiceID = @ID;" +
						"DELETE FROM Reports WHERE Invoice_InvoiceID = @ID;" +
						"DELETE FROM Attachments WHERE NotificationPayload_NotificationPayloadID IN (SELECT NotificationPayloadID FROM NotificationPayloads WHERE Invoice_InvoiceID = @ID);" +
						"DELETE FROM NotificationPayloads WHERE Invoice_InvoiceID = @ID;" +
						"DELETE FROM InvoiceCollections WHERE ChildInvoice_InvoiceID = @ID OR ParentInvoice_InvoiceID = @ID;" +
						"DELETE FROM Invoices WHERE InvoiceID = @ID";
					// Raw SQL runs immediately and bypasses change tracking; no `SaveChangesAsync`
					// is needed.
					await db.Database.ExecuteSqlCommandAsync(cleanupSql, new SqlParameter("@ID", invoiceId));
					Log($"Deleted lab report #{invoiceId} for {profile.Code}.");
				} else {
					Log($"No existing lab report for {profile.Code} — importing fresh.");
				}
				// Removes the deleted invoice from both the map and the profile before the
				// recent-profile list is persisted.
				_invoiceByProfileCode.Remove(profile.Code);
				profile.InvoiceId = 0;
				PersistRecentProfiles();
			}
			catch(Exception ex) {
				activity.Close();
				Log("ERROR deleting lab report: " + ex.Message);
				new ErrorMessage(ex.Message, ex).ShowDialog();
				return;
			}
			// The indicator closes before reloading, so a reload error shows only in its own
			// dialog and is not logged.
			activity.Close();
			try {
				await LoadProfileAsync(profile);
			}
			catch(Exception ex) {
				new ErrorMessage(ex.Message, ex).ShowDialog();
			}
		}

		private void addNoteToolStripMenuItem_Click(object sender, EventArgs e) {
			// The context menu is shared by the profile grid and the items grid —
			// dispatch on where it was opened.
			if(cmsPassFail.SourceControl == dgvProfiles) {
				var p = dgvProfiles.CurrentRow?.DataBoundItem as ProfileEntry;
				if(p == null) return;
				// `PromptForText` returning null is treated as cancel; any other text, even empty,
				// replaces the note.
				var typed = PromptForText("Add Note", $"Note for profile {p.Code}:", p.Note);
				if(typed == null) return;
				p.Note = typed;
				dgvProfiles.Refresh();
				PersistRecentProfiles();
			} else {
				var profile = CurrentProfile();
				if(profile == null) return;
				var rows = SelectedItemRows();
				if(rows.Count == 0) return;
				// A single selected row pre-fills its note; with several rows the box starts empty
				// and every row gets the same text.
				var currentNote = rows.Count == 1 ? rows[0].Note : "";
				var typed = PromptForText("Add Note", $"Note for {rows.Count} selected item(s):", currentNote);
				if(typed == null) return;
				foreach(var r in rows) r.Note = typed;
				dgvItems.Refresh();
				SyncStoreFromItems(profile);
				_store.SaveResults();
			}
		}
	}
}

/*
 * Imports tab-separated code/value pairs from the clipboard into the open document's transactions.
 * Matching values are saved and the list is reloaded, with an option to blank other plain input
 * values first. A summary then reports counts and any codes that matched nothing. Keystrokes in
 * the search box run a quick add on Enter, move the selection into the billable item grid on Down,
 * and clear the search on Escape.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
	public partial class TransactionDetail : UserControl
	{
		private async Task ImportValuesAsync(bool clearExistingFirst)
		{
			if (Session.Invoice == null)
			{
				MessageBox.Show(this, "Open a document first.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// The id is read once here, and every later step uses this id rather than
			// Session.Invoice.
			long invoiceId = Session.Invoice.InvoiceID;
			if (!Clipboard.ContainsText(TextDataFormat.Text))
			{
				MessageBox.Show(this, "The clipboard does not contain any text.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			string question = clearExistingFirst ? "Clear ALL existing input values on this document, then import from the clipboard?\r\nCopy your data first in the format: Code <TAB> Value (one per line).\r\n\r\nEvery input value is cleared first, so the pasted values override the existing ones." : "Update item values from the clipboard?\r\nCopy your data first in the format: Code <TAB> Value (one per line).\r\n\r\nMatching items on this document will be updated, then reloaded.";
			// The default button is No (Button2), so pressing Enter cancels the import.
			if (MessageBox.Show(this, question, clearExistingFirst ? "Clear and Import" : "Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				return;
			}
			// "\r\n" is listed first so a Windows line break splits once and does not leave an
			// empty piece, and any blank lines are dropped anyway.
			string[] lines = Clipboard.GetText(TextDataFormat.Text).Split(new string[3] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
			// Keys compare case-insensitively and later lines overwrite earlier ones: "ab\t5"
			// followed by "AB\t7" leaves one entry with value 7. Lines without a tab are skipped,
			// and columns after the second are ignored.
			Dictionary<string, string> valueByCode = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in lines)
			{
				string[] parts = line.Split('\t');
				if (parts.Length >= 2)
				{
					string code = parts[0].Trim();
					if (code.Length != 0)
					{
						valueByCode[code] = parts[1].Trim();
					}
				}
			}
			if (valueByCode.Count == 0)
			{
				MessageBox.Show(this, "No 'Code <TAB> Value' rows were found in the clipboard.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			try
			{
				DatabaseContext db = new DatabaseContext();
				List<Transaction> transactions = await db.Transactions.Where((Transaction t) => t.Invoice.InvoiceID == invoiceId && !t.IsDeleted).ToListAsync();
				HashSet<string> matched = new HashSet<string>((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase);
				int updated = 0;
				int cleared = 0;
				foreach (Transaction item in transactions)
				{
					// The code stored on the transaction wins, and the linked item's code is the
					// fallback. An empty code can never match a pasted row.
					string itemCode = ((!string.IsNullOrEmpty(item.BillableItemCode)) ? item.BillableItemCode : (item.BillableItem?.Code ?? ""));
					if (itemCode.Length > 0 && valueByCode.TryGetValue(itemCode, out string value))
					{
						item.Value = value ?? "";
						matched.Add(itemCode);
						updated++;
					}
					else if (clearExistingFirst && string.IsNullOrWhiteSpace(item.Calculation) && !string.IsNullOrEmpty(item.Value))
					{
						// Only transactions with no Calculation and a non-empty value are blanked
						// and counted as cleared.
						item.Value = "";
						cleared++;
					}
				}
				Invoice invoice = await db.Invoices.FindAsync(invoiceId);
				if (invoice != null)
				{
					// Setting UpdatedAt here means the timestamp is saved in the same
					// SaveChangesAsync call as the item values.
					invoice.UpdatedAt = DateTime.Now;
				}
				await db.SaveChangesAsync();
				// Reloading after the save makes the grid show the values that were stored.
				await LoadTransactions(false, false);
				// These are the pasted codes that matched no transaction on this document.
				List<string> notFound = (from k in valueByCode.Keys
					where !matched.Contains(k)
					select k).ToList();
				string message = (clearExistingFirst ? $"Clear and Import: cleared {cleared} existing value(s) and set {updated} item value(s)." : $"Import: set {updated} item value(s) from the clipboard.");
				if (notFound.Count > 0)
				{
					message += $"\r\n\r\n{notFound.Count} code(s) not found on this document: {string.Join(", ", notFound)}";
				}
				MessageBox.Show(this, message, clearExistingFirst ? "Clear and Import" : "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				ErrorMessage errorMessage = new ErrorMessage(ex.Message, ex);
				errorMessage.ShowDialog();
			}
		}
		private async void tbSearch_KeyDown(object sender, KeyEventArgs e)
		{
			new DatabaseContext();
			if (e.KeyData == Keys.Return)
			{
				await QuickAdd();
				return;
			}
			if (e.KeyData == Keys.Down)
			{
				if (dgvBillableItems.SelectedRows.Count > 0)
				{
					// This checks that a next row exists. With 5 rows and index 3 selected, 5 >=
					// 5, so row 4 gets selected. With index 4 selected, 5 >= 6 fails and the
					// selection stays where it is.
					if (dgvBillableItems.RowCount >= dgvBillableItems.SelectedRows[0].Index + 2)
					{
						dgvBillableItems.Focus();
						int index = dgvBillableItems.SelectedRows[0].Index;
						dgvBillableItems.Rows[index].Selected = false;
						dgvBillableItems.Rows[index + 1].Selected = true;
					}
				}
				else if (dgvBillableItems.Rows.Count >= 1)
				{
					// When no row is selected yet, Down focuses the grid and selects its first
					// row.
					dgvBillableItems.Focus();
					dgvBillableItems.Rows[0].Selected = true;
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				tbSearch.Clear();
				tbSearch.Focus();
			}
		}
	}
}

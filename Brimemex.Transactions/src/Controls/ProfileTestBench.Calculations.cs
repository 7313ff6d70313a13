/*
 * Runs a selected test profile's calculations against a lab report and explains the results in a
 * colored log. For a case, the source report is first copied to a hidden throw-away report. The
 * run button then writes the grid's inputs into that report's transactions, blanks the calculated
 * ones, calls Laboratory.Calculations, reloads the grid with the engine's output and saves the
 * stored results. Each calculated expression is then shown with current values substituted and
 * reduced bracket by bracket to one number, followed by a copyable prompt for any failing rows.
 * Grid, log and store share _items, _store and _invoiceByProfileCode, so the reload must finish
 * before the breakdown reads _items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.Transactions.Classes;
using Microsoft.Win32;
using Transaction = Brimemex.Core.Entities.Transaction;
using Laboratory = Brimemex.Transactions.Classes.Laboratory;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace Brimemex.Transactions.Controls
{
    public partial class ProfileTestBench : UserControl
    {
        /// <summary>
        /// Copies the case's source report into a new hidden report, duplicates every non-deleted
        /// source transaction onto it and returns the new report's ID. It throws when the source
        /// report no longer exists. The copies keep the source order (DisplayOrder, then
        /// TransactionID) and get the current user, or the literal bench name, as creator and
        /// updater.
        /// </summary>
        private async Task<long> CloneInvoiceForCaseAsync(ProfileEntry profile)
        {
            // Used only to read the source report; the copy is built through CreateNewInvoice and
            // a second context.
            var context = new DatabaseContext();
            // FindAsync returns null for an unknown ID, and the check below turns that into an
            // exception whose message includes the ID.
            var source = await context.Invoices.FindAsync(profile.SourceInvoiceId);
            if (source == null)
            {
                throw new Exception("The source lab report #" + profile.SourceInvoiceId + " no longer exists.");
            }

            // Builds the new report from the source's date, company, affiliate, type and client;
            // the description names the source's number and ID so the copy can be traced back to
            // it.
            var copy = await Brimemex.Transactions.Classes.Invoice.CreateNewInvoice(
                "ProfileTestBench (copy of " + source.InvoiceNumber + " #" + source.InvoiceID + ")",
                true,
                null,
                source.TransactionDate,
                null,
                source.Company.CompanyID,
                source.Affiliate?.AffiliateID,
                source.TransactionType.TransactionTypeID,
                source.Client.ClientID,
                Session.User?.DisplayName ?? "ProfileTestBench");

            // The new report is loaded again by ID in this context, so it can be flagged and
            // attached to the copied rows in the same context that saves them.
            var context2 = new DatabaseContext();
            var copyInvoice = await context2.Invoices.FindAsync(copy.InvoiceID);
            // Persisted by the single SaveChangesAsync below, together with the new transactions.
            copyInvoice.IsVisible = false;

            // Read through context2 so that related entities copied below, such as BillableItem
            // and Company, belong to the same context the copies are added to.
            var sourceTransactions = await context2.Transactions
                .Where(t => t.Invoice.InvoiceID == profile.SourceInvoiceId && !t.IsDeleted)
                .OrderBy(t => t.DisplayOrder)
                .ThenBy(t => t.TransactionID)
                .ToListAsync();

            foreach (var t in sourceTransactions)
            {
                // Field-by-field copy. The invoice, timestamps, audit names, IsDeleted and
                // IsAutoCreated are set fresh; every other field mirrors the source row, including
                // Value, CalculationError and the limit settings.
                var d = new Transaction();
                d.Invoice = copyInvoice;
                d.BillableItem = t.BillableItem;
                d.Company = t.Company;
                d.Affiliate = t.Affiliate;
                d.Client = t.Client;
                d.TransactionType = t.TransactionType;
                d.Batch = t.Batch;
                d.Payment = t.Payment;
                d.Total = t.Total;
                d.TotalIncTax = t.TotalIncTax;
                d.CreatedAt = DateTime.Now;
                d.CreatedBy = Session.User?.DisplayName ?? "ProfileTestBench";
                d.UpdatedAt = DateTime.Now;
                d.UpdatedBy = Session.User?.DisplayName ?? "ProfileTestBench";
                d.LegacyTransactionID = t.LegacyTransactionID;
                d.Quantity = t.Quantity;
                d.Description = t.Description;
                d.UnitPrice = t.UnitPrice;
                d.InterestRate = t.InterestRate;
                d.TotalClientDebitInterest = t.TotalClientDebitInterest;
                d.IsFinalised = t.IsFinalised;
                d.BillableItemCode = t.BillableItemCode;
                d.InterfaceCode = t.InterfaceCode;
                d.TaxDescription = t.TaxDescription;
                d.IsTaxApplicable = t.IsTaxApplicable;
                d.IsInvoiceCreated = t.IsInvoiceCreated;
                d.IsDeleted = false;
                d.DisplayOrder = t.DisplayOrder;
                d.Value = t.Value;
                d.IsImported = t.IsImported;
                d.LegacyInvoiceNumber = t.LegacyInvoiceNumber;
                d.Calculation = t.Calculation;
                d.UnitOfMeasure = t.UnitOfMeasure;
                d.ExcelCell = t.ExcelCell;
                d.ExcelCellQC = t.ExcelCellQC;
                d.IsLimitWarningEnabled = t.IsLimitWarningEnabled;
                d.LowerLimitWarning = t.LowerLimitWarning;
                d.LowerLimitReference = t.LowerLimitReference;
                d.UpperLimitReference = t.UpperLimitReference;
                d.UpperLimitWarning = t.UpperLimitWarning;
                d.ShowOnReport = t.ShowOnReport;
                d.Department = t.Department;
                d.IsWarningNotificationsEnabled = t.IsWarningNotificationsEnabled;
                d.IsManualEntryAllowed = t.IsManualEntryAllowed;
                d.QualityControl = t.QualityControl;
                d.SampleNumber = t.SampleNumber;
                d.Group = t.Group;
                d.CalculationError = t.CalculationError;
                d.ClientNotes = t.ClientNotes;
                d.OriginalTotal = t.OriginalTotal;
                d.OriginalTotalIncTax = t.OriginalTotalIncTax;
                // Every copy is marked auto-created, whatever the source row's flag was.
                d.IsAutoCreated = true;
                d.InputType = t.InputType;
                d.IsRetest = t.IsRetest;
                d.EstimateValue = t.EstimateValue;
                d.ClaimedValue = t.ClaimedValue;
                d.ActualValue = t.ActualValue;
                d.IsExcludedFromRunningTotal = t.IsExcludedFromRunningTotal;
                d.FormattedValue = t.FormattedValue;
                d.Custom1 = t.Custom1;
                d.Custom2 = t.Custom2;
                d.Custom3 = t.Custom3;
                d.Custom4 = t.Custom4;
                d.Custom5 = t.Custom5;
                context2.Transactions.Add(d);
            }

            // One save commits the hidden flag and all the copied rows together; when the source
            // has no rows, only the flag is saved.
            await context2.SaveChangesAsync();
            Log("Copied lab report #" + source.InvoiceID + " (Lab Number " + source.InvoiceNumber + ") "
                + "to throw-away report #" + copy.InvoiceID + " — " + sourceTransactions.Count + " item(s).");
            return copy.InvoiceID;
        }

        /// <summary>
        /// Rebuilds the grid from a report's non-deleted transactions. For each row, input, known
        /// answer, result and note come from the stored profile first, then from a seed entry for
        /// the profile and code, and the input may finally fall back to the transaction's value.
        /// When applyEngineResults is true, Actual comes from the transaction's value or error;
        /// otherwise the stored Actual is kept.
        /// </summary>
        private async Task ReloadItemsAsync(ProfileEntry profile, long invoiceId, bool applyEngineResults)
        {
            var context = new DatabaseContext();
            var transactions = await context.Transactions
                .Where(t => t.Invoice.InvoiceID == invoiceId && !t.IsDeleted)
                .OrderBy(t => t.DisplayOrder)
                .ThenBy(t => t.TransactionID)
                .ToListAsync();

            // Makes sure the store has an entry for this profile bound to this report; its saved
            // items are matched to rows by code below.
            var existing = _store.GetOrAddProfile(profile.Code, profile.Description,
                profile.BillableItemID, invoiceId);

            var bindingList = new BindingList<ItemRow>();
            foreach (var t in transactions)
            {
                // A transaction without its own code falls back to its item's code, and to "" when
                // neither exists.
                var code = string.IsNullOrEmpty(t.BillableItemCode) ? (t.BillableItem?.Code ?? "") : t.BillableItemCode;
                // The match ignores case, and with duplicate codes every such row takes the first
                // saved item.
                var saved = existing.Items.FirstOrDefault(i =>
                    string.Equals(i.Code, code, StringComparison.OrdinalIgnoreCase));
                // The seed is looked up by profile code and item code, and its values are used
                // only where the saved item gives none.
                var seed = FindSeed(profile.Code, code);
                var format = t.BillableItem?.Format ?? "";
                var isCalculated = !string.IsNullOrWhiteSpace(t.Calculation);
                // Candidates are listed in priority order: saved, then seed, then transaction.
                // With _blankValues set, input rows never fall back to the transaction's stored
                // value, so a test starts only from saved or seeded inputs. Calculated rows can
                // still use it.
                bindingList.Add(new ItemRow
                {
                    TransactionID = t.TransactionID,
                    BillableItemId = t.BillableItem?.BillableItemID ?? 0,
                    Code = code,
                    Description = t.Description,
                    Calculation = t.Calculation ?? "",
                    CalcPrefix = CalcPrefix(t.Calculation ?? ""),
                    CalculationDisplay = ExpressionBody(t.Calculation ?? ""),
                    RawFormat = format,
                    IsCalculated = isCalculated,
                    Group = t.Group ?? "",
                    DisplayOrder = t.DisplayOrder,
                    Unit = t.UnitOfMeasure ?? "",
                    Value = _blankValues && !isCalculated
                        ? FirstNonEmpty(saved?.InputValue, seed?.InputValue)
                        : FirstNonEmpty(saved?.InputValue, seed?.InputValue, t.Value),
                    KnownAnswer = FirstNonEmpty(saved?.KnownAnswer, seed?.KnownAnswer),
                    Result = FirstNonEmpty(saved?.Result, seed?.Result),
                    Note = FirstNonEmpty(saved?.Note, seed?.Note),
                    Actual = applyEngineResults
                        ? FormatActual(t.Value, t.CalculationError)
                        : (saved?.Actual ?? "")
                });
            }

            // Replacing the binding list rebinds the grid. Selection and the current cell are
            // cleared so no row starts selected, and the new rows are then copied back into the
            // store.
            _items = bindingList;
            dgvItems.DataSource = _items;
            dgvItems.ClearSelection();
            dgvItems.CurrentCell = null;
            SyncStoreFromItems(profile);
        }

        /// <summary>
        /// Error text takes precedence over any value. Value "12.5" with error " divide by zero "
        /// gives "ERROR: divide by zero"; no error and a null value give "". StripErrorPrefix
        /// reverses this prefix for the error prompt.
        /// </summary>
        private static string FormatActual(string value, string error)
        {
            if (!string.IsNullOrWhiteSpace(error))
            {
                return "ERROR: " + error.Trim();
            }
            return value ?? "";
        }

        /// <summary>
        /// After a cell edit, copies the grid into the profile's stored results and saves them.
        /// </summary>
        private void dgvItems_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Without a selected profile there is nothing to sync, so the edit is not saved to the
            // store.
            var profile = CurrentProfile();
            if (profile == null)
            {
                return;
            }
            SyncStoreFromItems(profile);
            _store.SaveResults();
        }
        /// <summary>
        /// Async void click handler that needs a selected profile, a resolved item (unless the
        /// profile is a case) and a report already recorded for the profile's code. Failures inside
        /// the try are logged and shown in a dialog.
        /// </summary>
        private async void btnRunCalculations_Click(object sender, EventArgs e)
        {
            ClearLog();
            var profile = CurrentProfile();
            if (profile == null)
            {
                Log("No profile selected — click a profile in the left-hand list first.");
                return;
            }
            // A non-case profile with an item ID of zero or below was not resolved for this
            // company.
            if (!profile.IsCase && profile.BillableItemID <= 0)
            {
                Log("'" + profile.Code + "' was not found as a profile for this company, so it cannot be tested.");
                return;
            }

            long invoiceId;
            // The report is created when the profile is selected; this run only uses an existing
            // one.
            if (!_invoiceByProfileCode.TryGetValue(profile.Code, out invoiceId))
            {
                Log("No lab report exists yet for '" + profile.Code + "'. Re-select the profile on the left to create one.");
                return;
            }

            Log("Running calculations for " + profile.Code + "  (Lab Report #" + invoiceId + ")");
            Log(new string('-', 60));

            // The indicator is closed in finally, so it goes away even when a step throws.
            var activity = new ActivityIndicator();
            activity.SetText("Running calculations...");
            activity.Show();
            try
            {
                // Push the Input column into the DB for non-calculated rows and
                // clear the stored value on calculated rows, so the engine
                // recomputes them from the inputs.
                var pushContext = new DatabaseContext();
                int pushed = 0, cleared = 0;
                // Rows whose transaction no longer exists are skipped and counted in neither
                // total. For example, three input rows and two calculated rows log "Pushed 3 ...
                // cleared 2".
                foreach (var row in _items)
                {
                    var t = await pushContext.Transactions.FindAsync(row.TransactionID);
                    if (t == null)
                    {
                        continue;
                    }
                    if (row.IsCalculated)
                    {
                        t.Value = "";
                        cleared++;
                    }
                    else
                    {
                        t.Value = row.Value ?? "";
                        pushed++;
                    }
                }
                // Saved before the engine runs, because the engine is given only the report ID and
                // must see the new inputs.
                await pushContext.SaveChangesAsync();
                Log("Pushed " + pushed + " input value(s) and cleared " + cleared + " calculated value(s) before recalculating.");

                var calcItems = _items.Count(r => r.IsCalculated);
                Log(calcItems + " calculated row(s) to evaluate.");
                if (calcItems == 0)
                {
                    Log("(This profile has no items with a calculation, so there is nothing to compute.)");
                }

                // The result may be null; the null-conditional then logs an empty Success value.
                var calculation = await Laboratory.Calculations(invoiceId, null);
                Log("Engine finished. Success = " + calculation?.IsCalculationSuccessful);

                // Reloading with engine results fills Actual with the new values or errors. The
                // checks are evaluated on those values, and the breakdown below depends on them
                // too.
                await ReloadItemsAsync(profile, invoiceId, true);
                EvaluateChecks(profile);
                _store.SaveResults();

                LogCalculationBreakdown();

                Log(new string('-', 60));
                Log("Done.");
            }
            catch (Exception ex)
            {
                Log("ERROR: " + ex.Message);
                var form = new ErrorMessage(ex.Message, ex);
                form.ShowDialog();
            }
            finally
            {
                activity.Close();
            }
        }

        // ---- calculation breakdown in the log ------------------------------

        /// <summary>Current code → value map for substituting, using an input row's Input value and a calculated row's computed result.</summary>
        private Dictionary<string, string> BuildValueByCode()
        {
            // Keys ignore case. Empty codes are skipped, and for a duplicate code the first row in
            // grid order wins. Input rows contribute Value and calculated rows contribute Actual,
            // which can be an "ERROR: ..." string.
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in _items)
            {
                if (string.IsNullOrEmpty(row.Code) || map.ContainsKey(row.Code))
                {
                    continue;
                }
                map[row.Code] = row.IsCalculated ? (row.Actual ?? "") : (row.Value ?? "");
            }
            return map;
        }

        /// <summary>
        /// After a calculation run, writes one log block per calculated row:
        /// the expression, the expression with the current values substituted,
        /// each reduction step down to a single number, then the rounding token
        /// and the final result.
        /// </summary>
        private void LogCalculationBreakdown()
        {
            var valueByCode = BuildValueByCode();
            foreach (var row in _items.Where(r => r.IsCalculated))
            {
                Log("");
                Log("[" + row.Code + "] (" + row.Description + ")", LogHeaderColor);
                Log(ExpressionBody(row.Calculation));
                // Each code is replaced with its value padded to the code's width, so the
                // substituted line lines up under the expression line. The prefix is still present
                // here and is stripped by EmitReductionSteps.
                var substituted = AlignedSubstitute(row.Calculation, valueByCode);
                EmitReductionSteps("", substituted);
                // Show the rounding token exactly as the item's format stores it.
                Log("rounding : " + (string.IsNullOrWhiteSpace(row.RawFormat) ? "(none)" : row.RawFormat));
                // Failing rows print their result in the error color.
                Log("result   : " + row.Actual, RowHasError(row) ? LogErrorColor : LogTextColor);
            }

            AppendErrorPrompt(valueByCode);
        }

        // ---- error prompt ---------------------------------------------------

        /// <summary>
        /// When any calculated row failed, writes a self-contained prompt at the
        /// bottom of the log — the failing expressions, the values they reference,
        /// and the engine's error — so it can be copied straight into Claude.
        /// </summary>
        private void AppendErrorPrompt(Dictionary<string, string> valueByCode)
        {
            // RowHasError selects the failing rows; nothing is written when none failed.
            var errors = _items.Where(RowHasError).ToList();
            if (errors.Count == 0)
            {
                return;
            }

            var bar = new string('=', 70);
            Log("");
            Log(bar);
            Log("CALCULATION ERROR(S) — select & copy the prompt below to Claude, paste the fix back:");
            Log(bar);
            Log("These lab-test calculations are evaluated with DynamicExpresso, which runs C# inline");
            Log("expression notation. The expressions below fail. Rewrite each as a valid C# inline");
            Log("expression. Keep any leading prefix (Value-> / GValue-> / QC->) unchanged and only fix");
            Log("the part after '->'. Variables are other test codes (treated as doubles). Helper");
            Log("functions available: Laboratory.VLookup(code,table), Laboratory.LoD(code),");
            Log("Laboratory.LoQ(code,decimals), Transactions.Sum(...), Transactions.Count(...).");
            Log("Return one corrected expression per code, nothing else.");
            Log("");

            foreach (var row in errors)
            {
                Log("[" + row.Code + "] (" + row.Description + ")");
                Log("  expression : " + row.Calculation);
                // Only codes known to the grid are listed; helper names and prefix tags are left
                // out unless a row happens to use that code.
                var vals = ReferencedValues(row.Calculation, valueByCode);
                if (vals.Length > 0)
                {
                    Log("  values     : " + vals);
                }
                // The "ERROR:" prefix added by FormatActual is removed so only the engine's
                // message remains.
                Log("  error      : " + StripErrorPrefix(row.Actual));
                Log("");
            }

            Log(bar);
        }

        /// <summary>
        /// Ignores case, so both "error: x" and "ERROR: x" give "x". Text without the prefix is
        /// only trimmed, and null gives "".
        /// </summary>
        private static string StripErrorPrefix(string actual)
        {
            actual = actual ?? "";
            if (actual.StartsWith("ERROR:", StringComparison.OrdinalIgnoreCase))
            {
                return actual.Substring("ERROR:".Length).Trim();
            }
            return actual.Trim();
        }


        /// <summary>
        /// Lists each identifier-shaped token that is a known code once, in order of first
        /// appearance, as code=value, with "?" for an empty value. For example, "A*B+A" with A=2
        /// and B empty gives "A=2, B=?".
        /// </summary>
        private static string ReferencedValues(string expression, Dictionary<string, string> valueByCode)
        {
            var parts = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Regex.Matches(expression ?? "", @"[A-Za-z_][A-Za-z0-9_]*"))
            {
                var t = m.Value;
                string v;
                if (valueByCode.TryGetValue(t, out v) && seen.Add(t))
                {
                    parts.Add(t + "=" + (string.IsNullOrEmpty(v) ? "?" : v));
                }
            }
            return string.Join(", ", parts);
        }

        /// <summary>
        /// Replaces each known code in the expression with its current value,
        /// padding a shorter value to the code's width so the columns line up.
        /// </summary>
        private static string AlignedSubstitute(string expression, Dictionary<string, string> valueByCode)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(expression))
            {
                return expression;
            }
            var sb = new StringBuilder();
            int i = 0;
            while (i < expression.Length)
            {
                char c = expression[i];
                // An identifier starts with a letter or underscore and runs through letters,
                // digits and underscores. So the digits of a code like X12 stay inside its token,
                // while a plain number is copied one character at a time.
                if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < expression.Length && (char.IsLetterOrDigit(expression[i]) || expression[i] == '_'))
                    {
                        i++;
                    }
                    var token = expression.Substring(start, i - start);
                    string v;
                    if (valueByCode.TryGetValue(token, out v) && !string.IsNullOrEmpty(v))
                    {
                        // A shorter value is right-padded to the token's length, while a longer
                        // one is written whole and shifts the rest of the line. For example, code
                        // "Mass" with value "5" becomes "5   ". Unknown tokens and codes with
                        // empty values stay as names.
                        sb.Append(v.Length >= token.Length ? v : v.PadRight(token.Length));
                    }
                    else
                    {
                        sb.Append(token);
                    }
                    continue;
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        // ---- step-by-step PEMDAS working ------------------------------------

        private void EmitReductionSteps(string indent, string substituted)
        {
            // Logs the body and then each changed reduction. It stops when a step fails, makes no
            // change or reports that it reached the final number, or after 40 steps as a guard
            // against looping.
            var body = ExpressionBody(substituted);
            Log(indent + body);
            for (int guard = 0; guard < 40; guard++)
            {
                string reduced;
                bool last;
                if (!TryReduceStep(body, out reduced, out last))
                {
                    break;
                }
                if (reduced == body)
                {
                    break;
                }
                body = reduced;
                Log(indent + body);
                if (last)
                {
                    break;
                }
            }
        }

        /// <summary>The leading "Tag->" prefix of a calculation (letters only before the arrow), or "" when there is none.</summary>
        private static string CalcPrefix(string calculation)
        {
            // For example, "Value->A+B" gives "Value->", and "QC -> A" gives "QC ->" because the
            // tag is trimmed before the letters-only test. "A-B->C" gives "" because its tag
            // contains a minus sign. The arrow is included so callers can strip the prefix by its
            // length.
            if (string.IsNullOrEmpty(calculation))
            {
                return "";
            }
            var arrow = calculation.IndexOf("->", StringComparison.Ordinal);
            if (arrow < 0)
            {
                return "";
            }
            var tag = calculation.Substring(0, arrow).Trim();
            return Regex.IsMatch(tag, @"^[A-Za-z]+$") ? calculation.Substring(0, arrow + 2) : "";
        }

        private static string ExpressionBody(string calculation)
        {
            var prefix = CalcPrefix(calculation);
            // Null gives "", and a calculation without a valid prefix is returned as is, so
            // "A-B->C" keeps its arrow.
            return prefix.Length > 0 ? calculation.Substring(prefix.Length) : (calculation ?? "");
        }

        /// <summary>One reduction of the body: collapse every bracket group whose
        /// children are already single numbers, else evaluate the whole body to one number.</summary>
        private static bool TryReduceStep(string body, out string reduced, out bool done)
        {
            // Starts with reduced equal to body, so a false return leaves the caller's text
            // unchanged. A group collapses when its content is not yet a single number, has a
            // top-level binary operator and every group nested in it is already a single number.
            // For example, "(2+3)*(4-1)" becomes "(5  )*(3  )"; on the next step no group
            // qualifies, so the whole body evaluates to "15" and done is set.
            reduced = body;
            done = false;

            var groups = FindGroups(body);
            var collapsible = new List<int[]>();
            foreach (var g in groups)
            {
                var content = body.Substring(g[0] + 1, g[1] - g[0] - 1);
                if (IsSingleNumber(content))
                {
                    continue; // already consolidated to a single number
                }
                if (HasTopLevelOperator(content) && AllChildrenSingleNumber(content))
                {
                    collapsible.Add(g);
                }
            }

            if (collapsible.Count > 0)
            {
                // Collapse every such group in one step, right to left so earlier positions stay valid.
                var sb = new StringBuilder(body);
                // Collapsible groups never nest, because a parent of an unreduced group fails
                // AllChildrenSingleNumber. Working from the rightmost group leftwards keeps the
                // start index of every group still to be replaced correct, even when a longer
                // result shifts the text.
                foreach (var g in collapsible.OrderByDescending(x => x[0]))
                {
                    var width = g[1] - g[0] + 1;
                    double gv;
                    // One group that cannot be evaluated fails the whole step, so the breakdown
                    // ends at the previous line.
                    if (!TryEvalArith(body.Substring(g[0] + 1, width - 2), out gv))
                    {
                        return false;
                    }
                    var num = FormatNum(gv);
                    var inner = width - 2;
                    // The number is right-padded to the old inner width so the columns stay
                    // aligned; a longer result is written whole.
                    var alignedNum = num.Length < inner ? num + new string(' ', inner - num.Length) : num;
                    var parenNum = "(" + alignedNum + ")";
                    sb.Remove(g[0], width);
                    sb.Insert(g[0], parenNum);
                }
                reduced = sb.ToString();
                return true;
            }

            // A body that is already one number, or that has no operator and no bracket (such as a
            // lone unresolved name), has nothing left to reduce.
            if (IsSingleNumber(body))
            {
                return false;
            }
            if (!HasTopLevelOperator(body) && !body.Contains("("))
            {
                return false;
            }

            double value;
            if (!TryEvalArith(body, out value))
            {
                return false;
            }
            // The final value is written without padding, and done tells the caller to stop.
            reduced = FormatNum(value);
            done = true;
            return true;
        }

        /// <summary>
        /// Pairs each ')' with the nearest unmatched '(' and returns [open, close] index pairs in
        /// closing order, so inner groups come before the groups that contain them. For example,
        /// "(1+(2))" gives [3,5] and then [0,6]. An unmatched ')' is ignored, and an unmatched '('
        /// produces no pair.
        /// </summary>
        private static List<int[]> FindGroups(string s)
        {
            var groups = new List<int[]>();
            var stack = new Stack<int>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(')
                {
                    stack.Push(i);
                }
                else if (s[i] == ')' && stack.Count > 0)
                {
                    groups.Add(new[] { stack.Pop(), i });
                }
            }
            return groups;
        }

        private static bool IsSingleNumber(string s)
        {
            // Accepts an optional sign, digits with at most one decimal point and surrounding
            // spaces, such as " -0.5 " or ".5". It rejects "1.", "1e3" and "".
            return Regex.IsMatch(s ?? "", @"^\s*[-+]?\d*\.?\d+\s*$");
        }

        // A top-level +/-/*// that follows a value or ')' — not a unary sign.
        private static bool HasTopLevelOperator(string s)
        {
            // Depth tracking ignores operators inside brackets, and prev holds the last non-space
            // character. "-3" gives false, while "4 - 3" gives true because the '-' follows the 4
            // across the space. An operator after a name, as in "A+1", is not counted.
            int depth = 0;
            char prev = '\0';
            foreach (var c in s)
            {
                if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                else if (depth == 0 && (c == '+' || c == '-' || c == '*' || c == '/'))
                {
                    if (prev == ')' || char.IsDigit(prev) || prev == '.')
                    {
                        return true;
                    }
                }
                if (!char.IsWhiteSpace(c))
                {
                    prev = c;
                }
            }
            return false;
        }

        private static bool AllChildrenSingleNumber(string content)
        {
            // Checks only the nested groups; content with no nested groups passes.
            foreach (var g in FindGroups(content))
            {
                if (!IsSingleNumber(content.Substring(g[0] + 1, g[1] - g[0] - 1)))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool TryEvalArith(string expr, out double value)
        {
            value = 0;
            try
            {
                // Spaces left by the alignment padding are removed first, and an empty result
                // fails.
                var e = (expr ?? "").Replace(" ", "");
                if (e.Length == 0)
                {
                    return false;
                }
                // Make whole numbers real so the division is not an integer division.
                e = Regex.Replace(e, @"(?<![\d.])\d+(?![\d.])", "$0.0");
                var variables = new Dictionary<string, object>();
                // Empty variable dictionaries are passed, and a null result or any thrown
                // exception makes this method return false.
                var r = DynamicExpresso.Evaluate("STEP", e, variables, variables, variables, null);
                if (r == null)
                {
                    return false;
                }
                value = Convert.ToDouble(r);
                return true;
            }
            catch { return false; }
        }

        private static string FormatNum(double value)
        {
            // Invariant culture keeps '.' as the decimal separator, so the text can be evaluated
            // again in the next step. The format drops trailing zeros and adds no group
            // separators, so 15.0 gives "15" and 2.50 gives "2.5".
            return value.ToString("0.################", CultureInfo.InvariantCulture);
        }

        // ---- log -----------------------------------------------------------

        private void Log(string message)
        {
            Log(message, LogTextColor);
        }

        private void Log(string message, Color color)
        {
            // With the caret at the end and an empty selection, the color applies only to the
            // appended text. The color is then reset so later text uses the normal color.
            txtLog.SelectionStart = txtLog.TextLength;
            txtLog.SelectionLength = 0;
            txtLog.SelectionColor = color;
            txtLog.AppendText(message + Environment.NewLine);
            txtLog.SelectionColor = LogTextColor;
            UpdateLogButtons();
        }

        private void ClearLog()
        {
            txtLog.Clear();
            UpdateLogButtons();
        }

        /// <summary>
        /// Clicking a row in the items grid highlights that row's per-item log
        /// section (blocks start with the item's code in square brackets at the
        /// start of a line) and scrolls it into view.
        /// </summary>
        private void dgvItems_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // The header row (index -1) and out-of-range rows are ignored.
            if (e.RowIndex < 0 || e.RowIndex >= dgvItems.Rows.Count)
            {
                return;
            }
            HighlightLogForRow(dgvItems.Rows[e.RowIndex].DataBoundItem as ItemRow);
        }

        private void HighlightLogForRow(ItemRow row)
        {
            if (row == null || string.IsNullOrEmpty(row.Code) || txtLog.TextLength == 0)
            {
                return;
            }

            var fullText = txtLog.Text;
            // The leading newline makes the code match only at the start of a line. The first
            // match is taken, so the breakdown block is found before the same code's entry in the
            // error prompt further down.
            var marker = "\n[" + row.Code + "]";
            var start = fullText.IndexOf(marker, StringComparison.Ordinal);

            // Any earlier highlight across the whole log is cleared before the new block is
            // marked; when no block is found, the caret moves to the end.
            txtLog.SelectAll();
            txtLog.SelectionBackColor = txtLog.BackColor;

            if (start < 0)
            {
                txtLog.Select(txtLog.TextLength, 0);
                return;
            }

            // The block runs from its header line to the start of the next
            // item header or the closing '===' banner.
            start += 1; // skip the leading '\n' so the highlight starts at the bracket
            var end = fullText.Length;
            // The search starts past the bracket so it does not find this block's own header.
            var nextHeader = fullText.IndexOf("\n[", start + 1, StringComparison.Ordinal);
            if (nextHeader >= 0)
            {
                end = Math.Min(end, nextHeader);
            }
            var nextBanner = fullText.IndexOf("\n===", start, StringComparison.Ordinal);
            if (nextBanner >= 0)
            {
                end = Math.Min(end, nextBanner);
            }

            txtLog.Select(start, end - start);
            txtLog.SelectionBackColor = LogHighlightBack;
            txtLog.Select(start, 0);
            ScrollLogToChar(start);
        }

        /// <summary>Puts the given character index at the top of the log's visible area.</summary>
        private void ScrollLogToChar(int charIndex)
        {
            if (!txtLog.IsHandleCreated)
            {
                return;
            }
            // Scrolls by the difference between the target line and the first visible line, so a
            // positive count scrolls down and a negative one scrolls up. Without a window handle
            // there is nothing to scroll yet.
            var targetLine = txtLog.GetLineFromCharIndex(charIndex);
            var currentLine = SendMessage(txtLog.Handle, EM_GETFIRSTVISIBLELINE, 0, 0);
            var dy = targetLine - currentLine;
            if (dy != 0)
            {
                SendMessage(txtLog.Handle, EM_LINESCROLL, 0, dy);
            }
        }

        /// <summary>The toolbar's log buttons only mean something once the log has text.</summary>
        private void UpdateLogButtons()
        {
            var hasLog = txtLog.TextLength > 0;
            btnSaveLog.Enabled = hasLog;
            btnExportPanels.Enabled = hasLog;
        }

        private void btnClearLog_Click(object sender, EventArgs e)
        {
            ClearLog();
        }

        private void btnSaveLog_Click(object sender, EventArgs e)
        {
            if (txtLog.TextLength == 0)
            {
                MessageBox.Show(this, "The log is empty — nothing to save.",
                    "Save Log", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                saveDialog.DefaultExt = "txt";
                // The default name includes the current date and time to the second.
                saveDialog.FileName = "ProfileTestBench_log_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";
                // The project folder is offered only if it exists on disk.
                if (_store != null && Directory.Exists(_store.ProjectFolder))
                {
                    saveDialog.InitialDirectory = _store.ProjectFolder;
                }

                if (saveDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    // Only the plain text is written; colors and highlights are lost.
                    File.WriteAllText(saveDialog.FileName, txtLog.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Could not save the log: " + ex.Message,
                        "Save Log", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var answer = MessageBox.Show(this, "Log saved. Open it in your default editor now?",
                    "Save Log", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                {
                    try
                    {
                        // Starting a file path opens the file with the program the shell
                        // associates with it.
                        System.Diagnostics.Process.Start(saveDialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "Saved, but could not open the file: " + ex.Message,
                            "Save Log", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Offers a two-item menu under the button; both items call UpdateDatabaseItemsAsync, with
        /// true meaning the source report. The source-report item is disabled when the profile's
        /// SourceInvoiceId is not positive.
        /// </summary>
        private void btnUpdateDbItem_Click(object sender, EventArgs e)
        {
            var profile = CurrentProfile();
            if (profile == null)
            {
                return;
            }

            var menu = new ContextMenuStrip();
            var fromCase = new ToolStripMenuItem("Update Source Report");
            var inTemp = new ToolStripMenuItem("Update Temporary Test Report");

            fromCase.Enabled = profile.SourceInvoiceId > 0;
            if (!fromCase.Enabled)
            {
                fromCase.ToolTipText = "Only available for a loaded case — it has a source lab report.";
            }

            // The handlers capture this profile, so changing the selection before clicking does
            // not change which profile is updated.
            fromCase.Click += async (s, ev) => await UpdateDatabaseItemsAsync(profile, true);
            inTemp.Click += async (s, ev) => await UpdateDatabaseItemsAsync(profile, false);

            menu.Items.Add(fromCase);
            menu.Items.Add(inTemp);
            // The menu is placed at the button's lower-left corner, so it drops down beneath it.
            menu.Show(btnUpdateDbItem, new Point(0, btnUpdateDbItem.Height));
        }
    }
}

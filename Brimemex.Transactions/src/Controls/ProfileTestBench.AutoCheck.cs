using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Brimemex.Communication;
using Brimemex.Core;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.EMS;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brimemex.Transactions.Controls
{
	public partial class ProfileTestBench : UserControl
	{
		// ----------------------------------------------------------------
		// Auto-check
		// ----------------------------------------------------------------

		/// <summary>
		/// Marks one row Pass / Fail (CheckPassed + Result + Note) by comparing its
		/// actual answer to the expected value (KnownAnswer).
		///
		/// Match  -> Pass  (profile gets marked "PASS ALL" if EVERY check passes)
		/// Differ -> Fail  + the WHY (value vs rounding)
		/// </summary>
		private void EvaluateChecks(ProfileEntry profile)
		{
			// only calculated items are checkable
			var calculated = _items.Where(r => r.IsCalculated).ToList();

			foreach (var r in calculated)
			{
				bool? pass = CheckRow(r);               // null | false | true
				r.CheckPassed = pass;

				if (pass == true)
				{
					r.Result = "Pass";
					r.Note   = "Pass";
				}
				else if (pass == false)
				{
					r.Result = "Fail";
					r.Note   = "Fail: " + FailReasons(r);      // why value/rounding mismatch
				}
				else
				{
					r.Result = "";
					// Only clears notes this check wrote (Pass/Fail prefixes). Any other note on
					// the row is kept.
					if ((r.Note ?? "").StartsWith("Pass", StringComparison.OrdinalIgnoreCase)
					 || (r.Note ?? "").StartsWith("Fail", StringComparison.OrdinalIgnoreCase))
						r.Note = "";
				}
			}

			int passedCount = calculated.Count(r => r.CheckPassed == true);
			// The Count > 0 guard is needed because All() is true on an empty list. Without it, a
			// profile with no calculated items would get PASS ALL.
			bool allPass = calculated.Count > 0 && calculated.All(r => r.CheckPassed == true);

			//──── Log summary + per-failure breakdown ────
			Log("");
			Log($"Auto-check: {passedCount}/{calculated.Count} calculated item(s) " +
			    $"match expected value + rounding." + (allPass ? "   => PASS ALL" : ""),
			    allPass ? LogPassColor : LogTextColor);

			var valueByCode = BuildValueByCode();
			foreach (var f in calculated.Where(x => x.CheckPassed == false))
			{
				Log("");
				Log($"FAIL [{f.Code}] ({f.Description})", LogErrorColor);
				Log($"  calculation : {ExpressionBody(f.Calculation)}");
				string ins = ReferencedValues(f.Calculation, valueByCode);   // inputs used
				if (ins.Length > 0) Log($"  inputs      : {ins}");

				if (RowHasError(f))
				{
					Log($"  fails       : calculation error — {StripErrorPrefix(f.Actual)}",
					    LogErrorColor);
				}
				else
				{
					string exp = (f.KnownAnswer ?? "").Trim();
					string act = (f.Actual ?? "").Trim();
					Log($"  expected    : {exp}");
					Log($"  actual      : {act}");
					bool vOk  = NumbersEqual(act, exp);
					bool full = string.Equals(act, exp, StringComparison.OrdinalIgnoreCase);
					var reasons = new List<string>();
					if (!vOk) reasons.Add("value");
					// Rounding is only reported when the value already matches, so the two reasons
					// never appear together.
					if (vOk && !full) reasons.Add("rounding");
					Log($"  fails       : {string.Join(" + ", reasons)}", LogErrorColor);
				}
			}

			//──── mark the profile only if EVERY check passed ────
			if (allPass) profile.Note = "PASS ALL";
			else if (profile.Note == "PASS ALL") profile.Note = "";

			dgvItems.Refresh();
			SyncStoreFromItems(profile);       // save marks back to the profile item store
			dgvProfiles.Refresh();             // re-render the profile list
		}

		/// <returns>true = match · false = mismatch · null = not checkable</returns>
		private static bool? CheckRow(ItemRow r)
		{
			if (r == null || !r.IsCalculated) return null;        // not calculated — skip
			// An error fails the row even when no expected value is set.
			if (RowHasError(r))               return false;       // it errored ⇒ Fail

			string exp = (r.KnownAnswer ?? "").Trim();
			// No expected value gives null, so the row stays unmarked. It still blocks PASS ALL,
			// because that needs CheckPassed == true on every row.
			if (exp.Length == 0) return null;                     // no expected to compare

			string act = (r.Actual ?? "").Trim();
			// A pass needs an equal number and identical text. Equal numbers with different text,
			// e.g. "4,000.00" vs "4,000.0", fail as rounding.
			return NumbersEqual(act, exp) && string.Equals(act, exp, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Numeric equality when both parse as numbers, else case-insensitive text.</summary>
		private static bool NumbersEqual(string a, string b)
		{
			// Tries a numeric comparison first, so "4,000.00" and "4,000.0" count as the same
			// value where the current culture reads the comma as a thousands separator. If either
			// side does not parse, it falls back to trimmed, case-insensitive text.
			if (decimal.TryParse(a, out var x) && decimal.TryParse(b, out var y)) return x == y;
			return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// READ-ONLY, fail only — list WHY a row failed check:
		///    value    = the calculation/input doesn't give the expected number
		///    rounding = the number is right, but the rounding/format differs
		///               (e.g. expected “4,000.00” vs actual “4,000.0”)
		/// </summary>
		private static string FailReasons(ItemRow r)
		{
			if (RowHasError(r)) return "calculation error — " + StripErrorPrefix(r.Actual);

			string exp = (r.KnownAnswer ?? "").Trim();
			string act = (r.Actual ?? "").Trim();
			bool vOk = NumbersEqual(act, exp);
			bool full = string.Equals(act, exp, StringComparison.OrdinalIgnoreCase);
			var reasons = new List<string>();
			if (!vOk)          reasons.Add("value (calculation/input)");
			if (vOk && !full)  reasons.Add("rounding");
			// Falls back to "value" if no reason was found, so the note never ends empty after
			// "Fail: ".
			return reasons.Count > 0 ? string.Join(", ", reasons) : "value";
		}
		private static long GetDeveloperLong(string propertyName)
		{
			long n = 0L;
			try
			{
				dynamic dev = Session.Developer;
				// A missing developer, a missing property, an unparsable value and any exception
				// all return 0. Callers cannot tell these apart from a real 0.
				if (dev == null) return 0L;
				dynamic val = dev[propertyName];
				if (val == null) return 0L;
				return long.TryParse(val.ToString(), out n) ? n : 0L;
			}
			catch { return 0L; }
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}
	}
}

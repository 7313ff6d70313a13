using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;

namespace Brimemex
{
    /// <summary>
    /// Evaluates laboratory formulas and report row conditions with the DynamicExpresso library.
    /// Declared in the Brimemex namespace so that callers in every part find it before the
    /// library's own namespace of the same name.
    /// </summary>
    public static class DynamicExpresso
    {
        private static readonly Regex Identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>
        /// Evaluates the expression with the dictionaries as Value, QC and Description, each code
        /// that is a valid name as a variable holding its value, and Transactions for Count and
        /// Sum. On failure returns null and leaves the message in Session.LastError.
        /// </summary>
        public static object Evaluate(string code, string expression, Dictionary<string, object> values, Dictionary<string, object> qualityControls,
            Dictionary<string, object> descriptions = null, Dictionary<string, object> extra = null)
        {
            Session.LastError = "";
            try
            {
                var interpreter = new global::DynamicExpresso.Interpreter();
                values = values ?? new Dictionary<string, object>();
                qualityControls = qualityControls ?? new Dictionary<string, object>();
                foreach (var pair in values)
                    if (Identifier.IsMatch(pair.Key) && pair.Value != null)
                        interpreter.SetVariable(pair.Key, pair.Value);
                foreach (var pair in extra ?? new Dictionary<string, object>())
                    if (Identifier.IsMatch(pair.Key) && pair.Value != null)
                        interpreter.SetVariable(pair.Key, pair.Value);
                interpreter.SetVariable("Value", values);
                interpreter.SetVariable("QC", qualityControls);
                interpreter.SetVariable("Description", descriptions ?? new Dictionary<string, object>());
                interpreter.SetVariable("Code", code ?? "");
                interpreter.SetVariable("Transactions", new Transactions(qualityControls, values));
                return interpreter.Eval(expression);
            }
            catch (Exception ex)
            {
                Session.LastError = "ERROR: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Formats a numeric result with a .NET number format ("0.00", "N1" …); text that is not a
        /// number, or an invalid format, is returned unchanged.
        /// </summary>
        public static string ApplyFormat(string value, string format)
        {
            if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out var number))
                return value;
            try { return number.ToString(format, CultureInfo.CurrentCulture); }
            catch (FormatException) { return value; }
        }
    }
}

using System;
using System.Text.RegularExpressions;

namespace Brimemex.Transactions.Classes
{
    /// <summary>
    /// Split one test's Calculation string into "sub-calculations"
    /// separated by ';', and read the override prefix off each one.
    ///
    /// A sub-calculation may start with one of:
    ///   GValue   G-level Value                 (GROUP grain)
    ///   GQC      G-level Quality Control       (GROUP grain)
    ///   Value    Value at the profile's grain  (MEMBER grain)
    ///   QC       QC    at the profile's grain  (MEMBER grain)
    ///
    /// A bare expression with no prefix is the DEFAULT.
    ///
    /// Valid forms:
    ///   "Value->Max(MValues)"                 -> (Value, member, "Max(MValues)")
    ///   "GValue->Sum(MValues)"                -> (Value, group,  "Sum(MValues)")
    ///   "GValue->Sum(MValues);QC->ROUND(...)" -> two parsed sub-calcs
    ///   "ROUND(Value, 1) * 0.4"               -> (Value, member, full text unchanged)
    ///   ""                                    -> (Value, member, "")  default(empty)
    ///
    /// The detection is exact: a sub-calc is "prefixed" only when it begins
    /// with [ws]*PREFIX->. Any arrow appearing later in the expression is
    /// the evaluator's problem, not this splitter's.
    /// </summary>
    internal static class CalculationPrefix
    {
        /// <summary>
        /// Anchored with ^ so only a leading prefix counts; an arrow later in the text is left
        /// inside the expression.
        /// </summary>
        private static readonly Regex PrefixAtStart = new Regex(
            @"^\s*(?<prefix>GValue|GQC|Value|QC)\s*->\s*",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // ';' split that does NOT cut inside an IIF(cond; then; else).
        //
        // A ';' followed by GValue/GQC/Value/QC-> is a real sub-calc boundary;
        // a ';' followed by anything else (e.g. 'IIF(Value->...->Max; ') is
        // an IIF comma-substitute and must stay glued to its sub-calc.
        private static readonly Regex SubCalcSeparator = new Regex(
            @";(?=\s*(?:GValue|GQC|Value|QC)\s*->)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Split the full stored Calculation string into sub-calcs.
        /// Null / empty input returns a single empty sub-calc.
        /// </summary>
        public static string[] Split(string calculation)
        {
            // Split never returns an empty array, so null or "" gives one empty sub-calc. The
            // lookahead keeps the prefix on the following piece, so "GValue->A;QC->B" gives
            // "GValue->A" and "QC->B".
            return SubCalcSeparator.Split(calculation ?? "");
        }

        /// <summary>
        /// Parse one sub-calc.
        ///
        /// Returns (Level, IsGroupGrain, Expression):
        ///  - Level          "Value" or "QualityControl"
        ///  - IsGroupGrain   does the expression reduce to a group scalar
        ///  - Expression     the clean expression after the prefix is stripped
        /// </summary>
        public static (string Level, bool IsGroupGrain, string Expression) Parse(string subCalculation)
        {
            if (string.IsNullOrEmpty(subCalculation))
                return ("Value", false, subCalculation ?? "");

            Match m = PrefixAtStart.Match(subCalculation);
            if (!m.Success)
                return ("Value", false, subCalculation);  // default

            // Upper-casing lets "gqc" and "GQC" take the same path, since the regex ignores case.
            string prefix = m.Groups["prefix"].Value.ToUpperInvariant();
            // Only GValue and GQC start with G, so this marks group grain; Value and QC start
            // otherwise.
            bool isGroup  = prefix.StartsWith("G");
            // Both QC and GQC end in QC; every other prefix maps to Value.
            string level = prefix.EndsWith("QC")
                ? "QualityControl"
                : "Value";

            // m.Length covers leading whitespace, the prefix, the arrow and trailing whitespace,
            // so "  QC -> X" yields "X".
            string expression = subCalculation.Substring(m.Length);
            return (level, isGroup, expression);
        }

        /// <summary>
        /// True when the input text starts with a Value or GValue prefix.
        /// </summary>
        public static bool HasValuePrefix(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            Match m = PrefixAtStart.Match(text);
            if (!m.Success) return false;
            // Matches both Value and GValue; QC and GQC return false.
            return m.Groups["prefix"].Value
                .EndsWith("Value", StringComparison.OrdinalIgnoreCase);
        }
    }
}

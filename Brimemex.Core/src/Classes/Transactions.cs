using Brimemex.Core.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Brimemex.Core.Classes
{
    public class Transactions
    {
        private Dictionary<string, object> _qcDictionary;
        private Dictionary<string, object> _valueDictionary;
        /// <summary>
        /// Both dictionaries are kept by reference, not copied, so entries the caller adds or
        /// changes later are seen by Count and Sum, which pick one of them by the name "QC" or
        /// "VALUE".
        /// </summary>
        public Transactions(Dictionary<string, object> qcDictionary, Dictionary<string, object> valueDictionary)
        {
            this._qcDictionary = qcDictionary;
            this._valueDictionary = valueDictionary;
        }

        /// <summary>
        /// Turns a wildcard into an anchored pattern. For example "GL?C*" is escaped to "GL\?C\*"
        /// and becomes "^GL.C.*$", so it must match the whole text. A leading "REGEX:" in any case
        /// is cut off and the rest is used as a raw pattern.
        /// </summary>
        static string WildCardToRegular(string value)
        {
            if (value.ToUpper().StartsWith("REGEX:"))
                return value.Substring(6, value.Length - 6);
            else
                return "^" + Regex.Escape(value).Replace("\\?", ".").Replace("\\*", ".*") + "$";
        }

        /// <summary>
        /// Counts entries with a non-null value whose key matches partialTestCode and whose value
        /// matches keywordToCount. It returns the count as text, or null after storing the error
        /// message in Session.LastError, so callers must check for null.
        /// </summary>
        public string Count(string partialTestCode, bool testCodeMustStartWith, string keywordToCount, string dictionaryToUse)
        {
            try
            {
                Dictionary<string, object> dictionary = null;

                // The name is compared ignoring case. Any other name leaves dictionary null, so
                // the foreach throws and the catch returns null.
                if (dictionaryToUse.ToUpper() == "QC") dictionary = this._qcDictionary;
                if (dictionaryToUse.ToUpper() == "VALUE") dictionary = this._valueDictionary;

                int cnt = 0;

                foreach (KeyValuePair<string, object> gr in dictionary)
                {
                    object value = gr.Value;
                    if (value != null)
                    {
                        // In prefix mode only the key and the value are uppercased, so both
                        // arguments are expected in upper case. For example, code "HB" with
                        // keyword "POS" counts key "hba1c" with value "positive", since
                        // "HBA1C".IndexOf("HB") is 0 and "POSITIVE" contains "POS".
                        if (testCodeMustStartWith)
                        {
                            if (partialTestCode.Length <= gr.Key.Length)
                            {
                                if (value.ToString().ToUpper().Contains(keywordToCount))
                                {
                                    if (gr.Key.ToUpper().IndexOf(partialTestCode) == 0)
                                    {
                                        cnt++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A '*' or '?' in the keyword switches both arguments to whole-text
                            // patterns matched ignoring case. Code "GLU" then matches only a key
                            // equal to "glu" in any case, not "GLU_FAST", unless it is written
                            // "GLU*".
                            if (keywordToCount.Contains('*') || keywordToCount.Contains('?'))
                            {
                                if (Regex.IsMatch(gr.Key, WildCardToRegular(partialTestCode), RegexOptions.IgnoreCase))
                                {
                                    if (Regex.IsMatch(gr.Value.ToString(), WildCardToRegular(keywordToCount), RegexOptions.IgnoreCase))
                                    {
                                        cnt++;
                                    }
                                }
                            }
                            else
                            {
                                // Without wildcards both tests are substring checks on the
                                // uppercased text, so "GLU" does match "glu_fast" here.
                                if (value.ToString().ToUpper().Contains(keywordToCount))
                                {
                                    if (gr.Key.ToUpper().Contains(partialTestCode))
                                    {
                                        cnt++;
                                    }
                                }
                            }
                        }
                    }
                }

                return cnt.ToString();
            }
            catch (Exception ex)
            {
                Session.LastError = "ERROR: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Adds the values that parse as decimals under the current culture, for entries whose key
        /// matches partialTestCode by prefix or by substring. Unparsable values are skipped, so
        /// "1.5", "n/a" and "2" give "3.5" where '.' is the decimal separator. An unknown
        /// dictionary name or a decimal overflow ends in the catch, which returns null.
        /// </summary>
        public string Sum(string partialTestCode, bool testCodeMustStartWith, string dictionaryToUse)
        {
            try
            {
                Dictionary<string, object> dictionary = null;

                if (dictionaryToUse.ToUpper() == "QC") dictionary = this._qcDictionary;
                if (dictionaryToUse.ToUpper() == "VALUE") dictionary = this._valueDictionary;

                decimal sum = 0;

                foreach (KeyValuePair<string, object> gr in dictionary)
                {
                    object value = gr.Value;
                    if (value != null)
                    {
                        if (testCodeMustStartWith)
                        {
                            if (partialTestCode.Length <= gr.Key.Length)
                            {
                                // Only the key is uppercased, so partialTestCode must already be
                                // upper case to match.
                                if (gr.Key.ToUpper().IndexOf(partialTestCode) == 0)
                                {
                                    decimal number;
                                    if (decimal.TryParse(value.ToString(), out number))
                                    {
                                        sum += number;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (gr.Key.ToUpper().Contains(partialTestCode))
                            {
                                if (decimal.TryParse(value.ToString(), out decimal number))
                                {
                                    sum += number;
                                }
                            }
                        }
                    }
                }

                return sum.ToString();
            }
            catch (Exception ex)
            {
                Session.LastError = "ERROR: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Gives "" for null and the value's ToString otherwise.
        /// </summary>
        public static string ParseNull(object value)
        {
            if (value != null)
            {
                return value.ToString();
            }
            return "";
        }

        /// <summary>
        /// A missing key yields "" instead of a KeyNotFoundException.
        /// </summary>
        public static string ParseMissingKey(Dictionary<string, object> dictionary, string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key].ToString();
            }
            return "";
        }

    }

    public class Expression
    {
        public string Code { get; set; }
        public string Value { get; set; }
        public string QC { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public string Department { get; set; }
    }
}

/*
 * Builds a Word report request for a list of invoices and sends it to the Web API. The template's
 * header, body and footer segments are combined with token maps: one global map taken from the
 * first invoice, and one ReplacementSet per invoice that exists. Each token name is wrapped as
 * {{NAME}}, and names containing "IMAGE" go into the image map. The assembled ProcessingParameters
 * are posted as the body to the report/word resource under Session.WebAPIPath. The two builders
 * differ only in the status text they write to a label and in the resource path. Validation text,
 * the API result and error text are all returned as plain strings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using Parameter = RestSharp.Parameter;
using ParameterType = RestSharp.ParameterType;
using RestClient = RestSharp.RestClient;
using RestRequest = RestSharp.RestRequest;
using RestSharp;

namespace Brimemex.Core.Classes
{
    public class WordInterop
    {
        /// <summary>
        /// The request body sent to the report API. The three URLs carry the template's header,
        /// body and footer segments in that order. Both builders set ExportPdf to false.
        /// </summary>
        public class ProcessingParameters
        {
            public string FirstDocUrl { get; set; }
            public string SecondDocUrl { get; set; }
            public string ThirdDocUrl { get; set; }
            public Dictionary<string, string> GlobalReplacements { get; set; }
            public List<ReplacementSet> ReplacementSets { get; set; }
            public bool ExportPdf { get; set; }
        }

        /// <summary>
        /// The tokens for a single invoice. Order is the 1-based position of that invoice in the
        /// caller's list, and images are kept apart from text replacements.
        /// </summary>
        public class ReplacementSet
        {
            public int Order { get; set; }
            public Dictionary<string, string> Replacements { get; set; }
            public Dictionary<string, string> ImageReplacements { get; set; }
        }

        /// <summary>
        /// Same result as CreateWordReportFromForm, but it writes progress to the given label at
        /// each step and posts to "/report/word/". The label is overwritten each time, so only the
        /// latest status shows. A non-Word template returns a message string before any database or
        /// API work is done.
        /// </summary>
        public static async Task<string> CreateWordReportFromFormNew(List<long> invoiceIDs, Label label, ReportTemplate template, string mapImage)
        {
            var db = new DatabaseContext();

            // Validate template
            if (template.Extension != Extensions.Word)
            {
                return "This template is not a Word template";
            }

            // Set up processing parameters
            var parameters = new ProcessingParameters
            {
                FirstDocUrl = template.HeaderSegment,
                SecondDocUrl = template.WordSegment,
                ThirdDocUrl = template.FooterSegment,
                GlobalReplacements = new Dictionary<string, string>(),
                ReplacementSets = new List<ReplacementSet>(),
                ExportPdf = false
            };

            // Add global replacements
            var globalReplacements = await ExcelInterop.CreateTransactionDictionary(invoiceIDs[0], Languages.English);
            // An empty invoiceIDs list makes invoiceIDs[0] above throw, and that happens outside
            // the try block. Dictionary.Add also throws if two source keys wrap to the same
            // bracketed token.
            foreach (var entry in globalReplacements)
            {
                parameters.GlobalReplacements.Add(WordInterop.AddBrackets(entry.Key), entry.Value.ToString());
                label.Text = @"Adding token: " + entry.Key;
            }

            // Add replacement sets for each invoice
            int setCounter = 0;
            // setCounter advances before the existence check, so an ID with no invoice row leaves
            // a gap in Order: for IDs [5, 9, 12] with 9 missing, the sets get Order 1 and 3. The
            // loaded invoice is used only for this check.
            foreach (var invoiceID in invoiceIDs)
            {
                setCounter++;
                label.Text = $"Loading form #{setCounter} {invoiceID}...";
                var invoice = await db.Invoices.FindAsync(invoiceID);
                if (invoice != null)
                {
                    label.Text = $"Creating transaction dictionary for {invoiceID}...";
                    var replacements = await ExcelInterop.CreateTransactionDictionary(invoiceID, Languages.English);
                    label.Text = $"Created {replacements.Count} entries";

                    var replacementSet = new ReplacementSet
                    {
                        Order = setCounter,
                        Replacements = new Dictionary<string, string>(),
                        ImageReplacements = new Dictionary<string, string>()
                    };

                    // Add standard replacements
                    replacementSet.Replacements.Add(WordInterop.AddBrackets("REPORT.COUNTER"), setCounter.ToString());
                    // The key test is case-insensitive, so "Logo.Image" counts as an image token.
                    // REPORT.COUNTER is added first, so a source key of the same name makes Add
                    // throw.
                    foreach (var entry in replacements)
                    {
                        if (entry.Key.ToUpper().Contains("IMAGE"))
                        {
                            replacementSet.ImageReplacements.Add(WordInterop.AddBrackets(entry.Key), entry.Value.ToString());
                        }
                        else
                        {
                            replacementSet.Replacements.Add(WordInterop.AddBrackets(entry.Key), entry.Value.ToString());

                        }
                    }

                    // The same map image is attached to every invoice's set. Add throws if the
                    // source data already produced a PROXIMITYMAP.IMAGE key.
                    replacementSet.ImageReplacements.Add(WordInterop.AddBrackets("PROXIMITYMAP.IMAGE"), mapImage);
                    parameters.ReplacementSets.Add(replacementSet);
                    label.Text = $"Done with #{setCounter}";
                }
            }
            label.Text = "About to call API";
            // Make API call to process document
            const string resource = "/report/word/";
            var client = new RestClient(Session.WebAPIPath);

            var request1 = new RestRequest(resource, RestSharp.Method.Post);
            // AddBody serializes the whole ProcessingParameters graph, including the per-invoice
            // sets, into the request body.
            request1.AddBody(parameters);

            try
            {
                var response = await client.ExecuteAsync(request1);
                // The API body is read as a JSON-encoded string and unwrapped to plain text.
                // Exceptions raised while sending or deserializing are caught below and returned
                // as "ERROR: " text.
                string apiResponse = JsonConvert.DeserializeObject<string>(response.Content);
                return apiResponse;
            }
            catch (Exception e)
            {
                label.Text = @"ERROR: " + e.Message;
                return "ERROR: " + e.Message;
            }

        }
        /// <summary>
        /// Builds the same request as CreateWordReportFromFormNew, without label updates, and posts
        /// to the relative resource "report/word". The label parameter is accepted but never
        /// written.
        /// </summary>
        public static async Task<string> CreateWordReportFromForm(List<long> invoiceIDs, Label label, ReportTemplate template, string mapImage)
        {
            var db = new DatabaseContext();

            // Validate template
            if (template.Extension != Extensions.Word)
            {
                return "This template is not a Word template";
            }

            // Set up processing parameters
            var parameters = new ProcessingParameters
            {
                FirstDocUrl = template.HeaderSegment,
                SecondDocUrl = template.WordSegment,
                ThirdDocUrl = template.FooterSegment,
                GlobalReplacements = new Dictionary<string, string>(),
                ReplacementSets = new List<ReplacementSet>(),
                ExportPdf = false
            };

            // Add global replacements
            var globalReplacements = await ExcelInterop.CreateTransactionDictionary(invoiceIDs[0], Languages.English);
            foreach (var entry in globalReplacements)
            {
                parameters.GlobalReplacements.Add(WordInterop.AddBrackets(entry.Key), entry.Value.ToString());
            }

            // Add replacement sets for each invoice
            int setCounter = 0;
            foreach (var invoiceID in invoiceIDs)
            {
                setCounter++;
                var invoice = await db.Invoices.FindAsync(invoiceID);
                if (invoice != null)
                {
                    var replacements = await ExcelInterop.CreateTransactionDictionary(invoiceID, Languages.English);

                    var replacementSet = new ReplacementSet
                    {
                        Order = setCounter,
                        Replacements = new Dictionary<string, string>(),
                        ImageReplacements = new Dictionary<string, string>()
                    };

                    // Add standard replacements

                    replacementSet.Replacements.Add(WordInterop.AddBrackets("REPORT.COUNTER"), setCounter.ToString());
                    foreach (var entry in replacements)
                    {
                        if (entry.Key.ToUpper().Contains("IMAGE"))
                        {
                            replacementSet.ImageReplacements.Add(WordInterop.AddBrackets(entry.Key), entry.Value.ToString());
                        }
                        else
                        {
                            replacementSet.Replacements.Add(WordInterop.AddBrackets(entry.Key), entry.Value.ToString());

                        }
                    }

                    replacementSet.ImageReplacements.Add(WordInterop.AddBrackets("PROXIMITYMAP.IMAGE"), mapImage);
                    parameters.ReplacementSets.Add(replacementSet);

                }
            }

            // Make API call to process document
            const string resource = "report/word";
            var client = new RestClient(Session.WebAPIPath);

            var request1 = new RestRequest(resource, RestSharp.Method.Post);
            request1.AddBody(parameters);

            try
            {
                var response = await client.ExecuteAsync(request1);
                string apiResponse = JsonConvert.DeserializeObject<string>(response.Content);
                return apiResponse;
            }
            catch (Exception e)
            {
                return "ERROR: " + e.Message;
            }

        }

        /// <summary>
        /// Wraps a token name in double braces, e.g. "REPORT.COUNTER" becomes "{{REPORT.COUNTER}}".
        /// </summary>
        public static string AddBrackets(string value)
        {
            return "{{" + value + "}}";
        }
        /// <summary>
        /// Returns "" for null, otherwise the value's ToString().
        /// </summary>
        public static string ParseNull(object value)
        {
            return value?.ToString() ?? "";
        }

        /// <summary>
        /// Like ParseNull, but also maps a database DBNull to "". Any other value uses its
        /// ToString().
        /// </summary>
        private static string FormatNull(object obj)
        {
            var theReturn = "";
            switch (obj)
            {
                case DBNull _:
                    theReturn = "";
                    break;
                case null:
                    theReturn = "";
                    break;
                default:
                    theReturn = obj.ToString();
                    break;
            }
            return theReturn;
        }
    }
}

/*
 * Builds invoice numbers from patterns and flattens invoice properties into placeholder
 * dictionaries. AssignPattern loads the invoice and its company setting through a new
 * DatabaseContext. It chooses a pattern and zero-padding from the certificate, lab, affiliate or
 * company rules, then replaces the tokens and formats the transaction date with the result. The
 * finished number is saved as InvoiceNumber. CreateInvoiceDictionary loads an invoice and hands it
 * to CreatePropertyDictionary, which writes PREFIX.NAME keys. Both paths use FormatNull to turn
 * null and DBNull into empty strings.
 */
using Google.Maps;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Brimemex.Core.Entities;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Data.Entity;
using System.Windows.Forms;
using System.Reflection;

namespace Brimemex.Core.Classes

{

    public static class Invoice
    {
        public static async Task<string> AssignPattern(Entities.Invoice _invoice, string manualPattern)
        {

            var db = new DatabaseContext();
            // The invoice is reloaded in this context so that its InvoiceNumber change can be
            // saved. The setting is matched through the passed invoice's Company.
            var invoice = await db.Invoices.FindAsync(_invoice.InvoiceID);
            var setting = await db.Settings.Where(s => s.Company.CompanyID == _invoice.Company.CompanyID).FirstOrDefaultAsync();

            // If either record is missing, nothing is saved and null is returned.
            if (invoice != null && setting != null)
            {
                // The sequence comes from the passed object, not the reloaded row.
                long sequence = _invoice.InvoiceNumberNumeric;
                string invoicePattern = FormatNull(setting.InvoiceNumberPattern);
                int padding = setting.InvoiceNumberPadding;
                

                // Certificate reports are matched case-insensitively. If the setting says so, they
                // use the client's pattern, otherwise the company certificate pattern. With no
                // client, the company invoice pattern stays.
                if (FormatNull(invoice.ReportName).ToUpper() == "JI CERTIFICATE")
                {
                    if (setting.IsUseClientCertificateNumber)
                    {
                        if (invoice.Client != null)
                        {
                            invoicePattern = FormatNull(invoice.Client.CertificateNumberPattern);
                            padding = invoice.Client.CertificateNumberPadding;
                        }
                    }
                    else
                    {
                        invoicePattern = FormatNull(setting.CertificateNumberPattern);
                        padding = setting.CertificateNumberPadding;
                    }

                }
                else
                {
                    // A lab invoice with no affiliate takes the company lab pattern.
                    if (invoice.TransactionType.Code == "LAB")
                    {
                        // An affiliate with lab naming enabled always supplies the padding, but
                        // the current pattern stays when its own lab pattern is null.
                        if (invoice.Affiliate != null && invoice.Affiliate.IsLabNamingConventionEnabled)
                        {
                            if (invoice.Affiliate.LabNumberPattern != null)
                            {
                                invoicePattern = invoice.Affiliate.LabNumberPattern;
                            }
                            padding = invoice.Affiliate.LabNumberPadding;
                        }
                        else
                        {
                            invoicePattern = FormatNull(setting.LabNumberPattern);
                            padding = setting.LabNumberPadding;
                        }
                    }
                    else
                    {
                        // Other invoices change only for an affiliate with naming enabled.
                        // Otherwise the company invoice pattern and padding stay.
                        if (invoice.Affiliate != null)
                        {
                            if (invoice.Affiliate.IsNamingConventionEnabled)
                            {
                                if (invoice.Affiliate.InvoiceNumberPattern != null)
                                {
                                    invoicePattern = invoice.Affiliate.InvoiceNumberPattern;
                                }
                                padding = invoice.Affiliate.InvoiceNumberPadding;
                            }
                        }
                    }
                }
                // A manual pattern replaces the chosen pattern but keeps the chosen padding.
                if (manualPattern != null)
                {
                    invoicePattern = manualPattern;
                }

                // Padding is a minimum digit count: sequence 42 with padding 5 gives 00042, and a
                // longer number is not cut.
                string strpadding = sequence.ToString($"D{padding}");
                string strRetest2 = invoice.IsRetest ? "RETEST" : "ORIGINAL";

                // Tokens are replaced in a fixed order. A null Version or Shift removes its token,
                // because Replace treats a null replacement as empty.
                invoicePattern = invoicePattern.Replace("SEQ", strpadding);
                invoicePattern = invoicePattern.Replace("VER", invoice.Version);
                invoicePattern = invoicePattern.Replace("RETEST", strRetest2);
                invoicePattern = invoicePattern.Replace("SHIFT", invoice.Shift);
                // AFF and CLN stay in the pattern when no affiliate or client is linked, and they
                // then reach the date formatting below.
                if (invoice.Affiliate != null)
                {
                    invoicePattern = invoicePattern.Replace("AFF", invoice.Affiliate.InvoicePrefix);
                }

                if (invoice.Client != null)
                {
                    invoicePattern = invoicePattern.Replace("CLN", invoice.Client.ClientNumber);
                }


                // replace the invoice date plus remove any single quotes which might wrap the entire string
                invoicePattern = invoice.TransactionDate.ToString(invoicePattern);
                invoicePattern = invoicePattern.Replace("'", "");
                // The number is written to the reloaded invoice and saved before it is returned.
                invoice.InvoiceNumber = invoicePattern;

                await db.SaveChangesAsync();

                return invoicePattern;
            }

            return null;
        }

        public static async Task<Dictionary<string, string>> CreateInvoiceDictionary(long invoiceID)
        {
            var db = new DatabaseContext();

            // FindAsync gives null for an unknown ID, and that produces an empty dictionary.
            var invoice = await db.Invoices.FindAsync(invoiceID);

            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            dictionary = CreatePropertyDictionary(invoice, dictionary, "DOCUMENT");

            return dictionary;

        }

        public static Dictionary<string, string> CreatePropertyDictionary(object obj, Dictionary<string, string> dictionary, string prefix)
        {

            // add a dictionary for placeholders based on the model passed in. The Prefix determines how to address placeholders in the body. 
            // e.g. 'UserFirstName' is defined as User.FirstName in the model
            // this would convert User into USER and defines the Placeholder as USER.FIRSTNAME

            if (obj == null)
            {
                // A null object leaves the passed dictionary unchanged.
                return dictionary;
            }
            // add any property that is a string, integer, date or boolean
            var properties = from p in obj.GetType().GetProperties()
                             where p.PropertyType.Name == "String" ||
                                   p.PropertyType.Name == "Int32" ||
                                   p.PropertyType.Name == "Int64" ||
                                   p.PropertyType.Name == "DateTime" ||
                                   p.PropertyType.Name == "Boolean"
                             select p;

            // Types are matched by short name, so nullable int, long and DateTime properties are
            // skipped, since their type name is Nullable`1.
            foreach (PropertyInfo property in properties)
            {
                // String it up
                string key = property.Name.ToUpper();
                object val = property.GetValue(obj, null);
                // Add throws on a key that already exists, so each prefix can be used only once
                // per dictionary. For example, InvoiceNumber with prefix Document becomes
                // DOCUMENT.INVOICENUMBER.
                dictionary.Add(prefix.ToUpper() + "." + key, FormatNull(val));
            }

            return dictionary;

        }

        public static string FormatNull(object obj)
        {
            // The DBNull check compares references, which works because DBNull has a single
            // instance.
            if (obj == DBNull.Value || obj == null)
            {
                return "";
            }

            // ToString uses the current culture, so dates follow its format and booleans become
            // True or False.
            return obj.ToString();
        }
    }
}

/*
 * Recalculates laboratory documents whose transaction type code is LAB or FRM. It loads the
 * invoice's transactions, indexes their values, quality control text and descriptions by billable
 * item code, evaluates each transaction's calculation lines against either document-wide or
 * group-local indexes, and writes the results back one transaction at a time. Before that, when no
 * single transaction is targeted, CreateSystemTransactions copies scalar properties of the invoice
 * and its linked records into transactions whose codes match the generated keys. Other methods
 * move unprocessed interface results into matching transactions, import tab-separated reference
 * ranges, compute turnaround days and provide small parsing and numbering helpers. Each method
 * opens its own DatabaseContext, so one method's changes reach another only after
 * SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Brimemex.Core.Classes;
using System.Data.Entity;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Brimemex.Core.Entities.Interface;
using Newtonsoft.Json;
using System.Linq;
using Expression = Brimemex.Core.Classes.Expression;
using System.Text.RegularExpressions;

namespace Brimemex.Transactions.Classes
{
    public partial class Laboratory
    {        
        /// <summary>
        /// Returns null for a template invoice and throws when the invoice has no client. It
        /// returns IsCalculationSuccessful false when the invoice is missing or its type code is
        /// neither LAB nor FRM. When transactionID is null, system transactions are refreshed first
        /// and every transaction is evaluated. Otherwise only that transaction is evaluated, but
        /// the lookup dictionaries still hold every transaction of the invoice, so its expressions
        /// can refer to any other code.
        /// </summary>
        public static async Task<Calculation> Calculations(long invoiceID, long? transactionID)
        {
            // Document-wide lookups keyed by billable item code. When a code appears more than
            // once, as in several sample groups, the first transaction seen keeps the key.
            Dictionary<String, Object> transactionDictionary = new Dictionary<string, object>();
            Dictionary<String, Object> qualityControlDictionary = new Dictionary<string, object>();
            Dictionary<String, Object> descriptionDictionary = new Dictionary<string, object>();
            // Holds one entry per transaction, duplicates included, because the group-local
            // dictionaries are rebuilt from these entries and must see each group's own copy of a
            // code.
            List<CalculationDetail> calculationDetails = new List<CalculationDetail>();
            Calculation calculationResult = new Calculation();
            // This context tracks the invoice and its transactions for the whole call, so the
            // UpdatedAt change further down is saved through it.
            DatabaseContext db = new DatabaseContext();
            Core.Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);
            if (invoice != null)
            {
                //don't process templates
                if (invoice.IsTemplate)
                    return null;

                // Checked before the system transactions are built, because that step needs the
                // client's ID.
                if (invoice.Client == null)
                    throw new Exception("No client selected for this document. Unable to proceed.");

                // Runs before the transactions are loaded. CreateSystemTransactions saves through
                // its own context, so the load below already reads the refreshed system values.
                if (transactionID == null)
                    await CreateSystemTransactions(invoice.Client.ClientID, invoiceID);

                //updated the filter to catch both LAB and FRM
                if (invoice.TransactionType.Code == "LAB" || invoice.TransactionType.Code == "FRM")
                {
                    //PREPARE
                    await db.Transactions.Where(item => item.Invoice.InvoiceID == invoice.InvoiceID && item.IsDeleted == false).OrderBy(item => item.DisplayOrder).LoadAsync();
                    // Local exposes the Transaction entities tracked by db after the query above,
                    // wrapped as a BindingList.
                    BindingList<Core.Entities.Transaction> transactions = db.Transactions.Local.ToBindingList();
                    //BUILD DICTIONARY
                    if (transactions != null)
                    {
                        // The first pass only gathers inputs and evaluates nothing. Whether one
                        // calculation sees another's new result depends on the order of the second
                        // pass.
                        foreach (Core.Entities.Transaction transaction in transactions)
                        {
                            // Reset for each transaction, because TryParse below writes it even
                            // when parsing fails.
                            decimal numericValue = 0.0m;
                            if (transaction != null)
                            {
                                string billableItemCode = transaction.BillableItemCode;
                                // ParseNull turns null into an empty string, so the Trim calls
                                // below never run on null.
                                string description = ParseNull(transaction.Description);
                                string qualityControl = ParseNull(transaction.QualityControl);

                                // The detail keeps the raw Description, which may be null.
                                // descriptionDictionary stores the ParseNull form instead.
                                var detail = new CalculationDetail()
                                {
                                    Code = billableItemCode,
                                    Description = transaction.Description,
                                    Group = transaction.Group
                                };

                                // Store QC once and reuse for both objects
                                var qcValue = qualityControl.Trim() + " ";
                                // QC text is trimmed and then given one trailing space, so "  OK"
                                // becomes "OK ". The detail and the dictionary receive the same
                                // string.
                                detail.QualityControl = qcValue;
                                // Only the first transaction with a given code sets the QC lookup,
                                // and later duplicates are ignored.
                                if (!qualityControlDictionary.ContainsKey(billableItemCode))
                                    qualityControlDictionary.Add(billableItemCode, qcValue);

                                // Check if the Value will parse as a decimal. If NOT, DynamicExpresso won't handle it right at all, so we need to treat it as a string.
                                string transactionValue = ParseNull(transaction.Value).Trim();
                                // Uses the current culture. "12.50" becomes the decimal 12.50,
                                // while "<0.01" or "n/a" stays text and is stored as a string.
                                var isDecimal = decimal.TryParse(transactionValue, out numericValue);

                                if (isDecimal)
                                {
                                    // Descriptions are added only together with values, so both
                                    // dictionaries always hold the same set of codes.
                                    if (!transactionDictionary.ContainsKey(billableItemCode))
                                    {
                                        transactionDictionary.Add(billableItemCode, numericValue);
                                        descriptionDictionary.Add(billableItemCode, description);
                                    }
                                    detail.DecimalValue = numericValue;
                                    // An empty TextValue marks the detail as numeric. The
                                    // group-local rebuild reads DecimalValue only in that case.
                                    detail.TextValue = "";
                                }
                                else
                                {
                                    if (!transactionDictionary.ContainsKey(billableItemCode))
                                    {
                                        transactionDictionary.Add(billableItemCode, transactionValue);
                                        descriptionDictionary.Add(billableItemCode, description);
                                    }
                                    // An empty non-numeric value also leaves TextValue empty, so
                                    // in the group-local rebuild it is read as DecimalValue.
                                    detail.TextValue = transactionValue;
                                }
                                // A detail is added for every non-null transaction, including
                                // duplicate codes.
                                calculationDetails.Add(detail);
                            }
                        }

                        //PROCESS TRANSACTIONS
                        BindingList<Core.Entities.Transaction> _transactions = new BindingList<Core.Entities.Transaction>();
                        // Single-transaction mode. FindAsync returns the instance db already
                        // tracks when it was loaded above. A missing ID yields null, which the
                        // loop below skips.
                        if (transactionID != null)
                        {                            
                            Core.Entities.Transaction _transaction = await db.Transactions.FindAsync(transactionID.Value);
                            _transactions.Add(_transaction);
                        }
                        else
                        {                            
                            // In full mode the same tracked list is walked again, in the order it
                            // was loaded.
                            _transactions = transactions;
                        }
                        // Declared outside the loop but replaced with fresh instances whenever a
                        // group-grain line is evaluated, so no values carry over from one
                        // transaction to the next.
                        Dictionary<string, object> localTransactionDictionary = new Dictionary<string, object>();
                        Dictionary<string, object> localQualityControlDictionary = new Dictionary<string, object>();
                        Dictionary<string, object> localDescriptionDictionary = new Dictionary<string, object>();
                        // The second pass evaluates calculations and persists results for each
                        // selected transaction.
                        foreach (Core.Entities.Transaction transaction in _transactions)
                        {
                            if (transaction != null)
                            {
                                String BillableItemCode = transaction.BillableItemCode;
                                String operation = ParseNull(transaction.Calculation);
                                String title = ParseNull(transaction.Value);
                                String QualityControl = ParseNull(transaction.QualityControl);
                                String Description = ParseNull(transaction.Description).Trim();
                                // The stored error is read only to decide whether a successful
                                // evaluation should clear the errors gathered so far.
                                String CalculationError = ParseNull(transaction.CalculationError);
                                String Group = ParseNull(transaction.Group);
                                // Null means no line produced that kind of result, and the stored
                                // field is then left untouched at save time.
                                String newValue = null;
                                String NewQC = null;

                                #region CALCULATIONS
                                // Transactions without calculation text fall through to the
                                // CompiledBy or formatting branches below.
                                if (operation != "")
                                {
                                    // CalculationPrefix splits the calculation text into lines.
                                    // Each line is then parsed into a level, a group-grain flag
                                    // and an expression.
                                    string[] splittedCalculations = CalculationPrefix.Split(operation);
                                    string newCalculationError = "";
                                    // Matched by both code and group, so a code repeated in
                                    // several sample groups updates its own detail. The result is
                                    // null when no detail matches.
                                    var detail = calculationDetails.FirstOrDefault(c => c.Code == BillableItemCode && c.Group == Group);
                                    // Sticky per transaction: once one line is group-grain, every
                                    // later line of the same transaction also uses the local
                                    // dictionaries. For lines [document, group, document], the
                                    // first is evaluated document-wide and the other two locally.
                                    bool usesLocalGroupDictionary = false;
                                    foreach (string line in splittedCalculations)
                                    {
                                        var parsed = CalculationPrefix.Parse(line);
                                        string prefix = parsed.Level;
                                        bool isLocal = parsed.IsGroupGrain;
                                        string expression = parsed.Expression;

                                        if (isLocal) usesLocalGroupDictionary = true;

                                        // operation now holds only this line's expression, without
                                        // its prefix.
                                        operation = expression;
                                        object res = null;

                                        if (usesLocalGroupDictionary)
                                        {
                                            // Rebuilt for every local line from
                                            // calculationDetails. Results from earlier lines
                                            // survive only through the detail updated by
                                            // SetDetailValue or the QC assignment, not through the
                                            // direct dictionary writes below.
                                            localTransactionDictionary = new Dictionary<string, object>();
                                            localQualityControlDictionary = new Dictionary<string, object>();
                                            localDescriptionDictionary = new Dictionary<string, object>();
                                            string transactionGroup = transaction.Group;

                                            // The local view is limited to this transaction's
                                            // group plus the "System" group. Unlike the
                                            // document-wide lookups, the indexer lets a later
                                            // detail with the same code overwrite an earlier one.
                                            var localCalculationDetails = calculationDetails.Where(c => c.Group == Group || c.Group == "System");

                                            foreach (var c in localCalculationDetails)
                                            {
                                                localQualityControlDictionary[c.Code] = c.QualityControl;
                                                localDescriptionDictionary[c.Code] = c.Description;
                                                if (c.TextValue != "")
                                                    localTransactionDictionary[c.Code] = c.TextValue;
                                                else
                                                    localTransactionDictionary[c.Code] = c.DecimalValue;
                                            }

                                            // The local dictionaries replace the document-wide
                                            // ones, so a bare code resolves to the value from this
                                            // sample group.
                                            res = DynamicExpresso.Evaluate(BillableItemCode, operation, localTransactionDictionary, localQualityControlDictionary, localDescriptionDictionary, null);

                                            // A null result with a non-empty Session.LastError
                                            // adds to the error text. A null result with no error
                                            // records nothing.
                                            if (res != null)
                                            {
                                                string resString = res.ToString();

                                                // Only the "Value" and "QualityControl" levels store
                                                // a result. Any other level is evaluated, but its
                                                // result only affects error clearing.
                                                if (prefix == "Value")
                                                {
                                                    // The format comes from the linked BillableItem.
                                                    // Without one the result is stored exactly as
                                                    // ToString produced it.
                                                    string format = transaction.BillableItem?.Format ?? "";
                                                    if (!string.IsNullOrEmpty(format))
                                                        resString = DynamicExpresso.ApplyFormat(resString, format);

                                                    localTransactionDictionary[BillableItemCode] = resString;
                                                    newValue = resString;
                                                    SetDetailValue(detail, resString);
                                                }
                                                else if (prefix == "QualityControl")
                                                {
                                                    localQualityControlDictionary[BillableItemCode] = resString;
                                                    NewQC = resString;
                                                    if (detail != null) detail.QualityControl = resString;
                                                }

                                                // A clean evaluation resets newCalculationError only
                                                // when the stored error was non-empty. That reset
                                                // also drops errors collected from earlier lines of
                                                // this transaction.
                                                if (Brimemex.Core.Entities.Session.LastError == "" && CalculationError != "")
                                                    newCalculationError = "";
                                            }
                                            else if (Brimemex.Core.Entities.Session.LastError != "")
                                            {
                                                // Errors accumulate as "Level: message, ". Two
                                                // failures give "Value: a, QualityControl: b, ",
                                                // which is trimmed before saving.
                                                newCalculationError += $"{prefix}: {Brimemex.Core.Entities.Session.LastError}, ";
                                            }
                                        }
                                        else
                                        {
                                            // Document-wide evaluation uses the dictionaries
                                            // filled in the first pass, including results written
                                            // back by transactions processed earlier in this loop.
                                            res = DynamicExpresso.Evaluate(BillableItemCode, operation, transactionDictionary, qualityControlDictionary, descriptionDictionary);
                                            if (res != null)
                                            {
                                                string resString = res.ToString();

                                                if (prefix == "Value")
                                                {
                                                    string format = transaction.BillableItem?.Format ?? "";
                                                    if (!string.IsNullOrEmpty(format))
                                                        resString = DynamicExpresso.ApplyFormat(resString, format);

                                                    // The write-back replaces the first-pass decimal
                                                    // with the formatted string. Later transactions in
                                                    // this pass then read the new result as text, which
                                                    // makes processing order significant.
                                                    transactionDictionary[BillableItemCode] = resString;
                                                    newValue = resString;
                                                    SetDetailValue(detail, resString);
                                                }
                                                else if (prefix == "QualityControl")
                                                {
                                                    // Later transactions in this pass see the new QC
                                                    // text instead of the first-pass value.
                                                    qualityControlDictionary[BillableItemCode] = resString;
                                                    NewQC = resString;
                                                    if (detail != null) detail.QualityControl = resString;
                                                }

                                                if (Brimemex.Core.Entities.Session.LastError == "" && CalculationError != "")
                                                    newCalculationError = "";
                                            }
                                            else if (Brimemex.Core.Entities.Session.LastError != "")
                                            {
                                                newCalculationError += $"{prefix}: {Brimemex.Core.Entities.Session.LastError}, ";
                                            }
                                        }
                                    }
                                    // Each update goes through a fresh context that reloads the
                                    // row. The entity tracked by db keeps its old values, so
                                    // saving db below does not overwrite this change.
                                    DatabaseContext dbEdit = new DatabaseContext();
                                    var transactionToUpdate = await dbEdit.Transactions.FindAsync(transaction.TransactionID);
                                    // Fields are overwritten only when a line produced a result
                                    // for them.
                                    if (newValue != null) transactionToUpdate.Value = newValue;
                                    if (NewQC != null) transactionToUpdate.QualityControl = NewQC;
                                    // The error is always written, so a run without errors clears
                                    // a previously stored error. Trimming removes the trailing ",
                                    // " separator.
                                    transactionToUpdate.CalculationError = newCalculationError.Trim().Trim(',');
                                    await dbEdit.SaveChangesAsync();
                                    // In full mode this ends up holding the last calculated
                                    // transaction. In single mode it holds the requested one.
                                    calculationResult.Transaction = transactionToUpdate;
                                    // Saved through db after each calculated transaction, so the
                                    // invoice's UpdatedAt reflects the latest write.
                                    invoice.UpdatedAt = DateTime.Now;
                                    await db.SaveChangesAsync();
                                }
                                else if (transaction.BillableItemCode == "CompiledBy")
                                {
                                    // A CompiledBy transaction without a calculation takes the
                                    // invoice's creator as its value and today's date, formatted
                                    // yyyy-MM-dd, as its QC.
                                    DatabaseContext dbEdit = new DatabaseContext();
                                    var transactionToUpdate = await dbEdit.Transactions.FindAsync(transaction.TransactionID);
                                    transactionToUpdate.Value = invoice.CreatedBy ?? "";
                                    transactionToUpdate.QualityControl = DateTime.Now.ToString("yyyy-MM-dd") ?? "";
                                    await dbEdit.SaveChangesAsync();
                                }
                                else
                                {
                                    // Other transactions only have their stored value reformatted.
                                    // A row is written only when formatting actually changes the
                                    // text.
                                    var format = transaction.BillableItem?.Format ?? "";
                                    if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(transaction.Value))
                                    {
                                        var formatted = DynamicExpresso.ApplyFormat(transaction.Value, format);
                                        if (formatted != transaction.Value)
                                        {
                                            DatabaseContext dbEdit = new DatabaseContext();
                                            var transactionToUpdate = await dbEdit.Transactions.FindAsync(transaction.TransactionID);
                                            transactionToUpdate.Value = formatted;
                                            await dbEdit.SaveChangesAsync();
                                        }
                                    }
                                }
                                newValue = null;
                                NewQC = null;
                            }
                        }
                        #endregion

                        // Set even when some lines failed. Those failures are kept in each
                        // transaction's CalculationError.
                        calculationResult.IsCalculationSuccessful = true;
                        
                        // The department summary is rebuilt only for the two company IDs listed
                        // here.
                        if (invoice.Company.CompanyID == 226L || invoice.Company.CompanyID == 275L)
                        {
                            await CreateDepartmentSummary(invoice.InvoiceID);
                        }
                        
                        return calculationResult;
                    }
                }
            }
            // Reached when the invoice is missing or its type code is neither LAB nor FRM.
            calculationResult.IsCalculationSuccessful = false;
            return calculationResult;
        }

        /// <summary>
        /// Counts the invoice's non-deleted transactions outside the "SampleTemplate" group by
        /// department. The counts go to Summary1 for Gravimetric, Summary2 for Metals and Summary3
        /// for Silica, so 4, 2 and 1 transactions give "4", "1" and "2" in that order. A missing
        /// invoice is ignored.
        /// </summary>
        public static async Task CreateDepartmentSummary(long invoiceID)
        {
            DatabaseContext db = new DatabaseContext();
            Core.Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);
            if (invoice == null) return;

            List<Core.Entities.Transaction> trans = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID && !t.IsDeleted && t.Group != "SampleTemplate").ToListAsync();
            int gravimetricCount = trans.Count(t => t.Department == "Gravimetric");
            int silicaCount = trans.Count(t => t.Department == "Silica");
            int metalsCount = trans.Count(t => t.Department == "Metals");
            invoice.Summary1 = gravimetricCount.ToString();
            invoice.Summary2 = metalsCount.ToString();
            invoice.Summary3 = silicaCount.ToString();

            await db.SaveChangesAsync();
        }
        
        /// <summary>
        /// Builds a key-to-string map from scalar properties of the invoice, its company, affiliate
        /// and first active contact, straw, subject, client with primary address and first active
        /// contact, and photo. It then writes each value into the invoice's first non-deleted
        /// transaction whose code equals the key. Every key is added only once, so earlier sections
        /// take precedence. A template invoice returns an empty map before anything is written.
        /// </summary>
        public static async Task<Dictionary<String, Object>> CreateSystemTransactions(long? clientID, long invoiceID)
        {
            Dictionary<String, Object> dictionary = new Dictionary<string, object>();

            // Counts the entries added and is not part of the returned result.
            int hitCounter = 0;
            // One context serves both the reads and the transaction updates at the end.
            DatabaseContext db = new DatabaseContext();

            // With a null clientID the map stays empty and the update loop below writes nothing.
            if (clientID != null)
            {
                #region DOCUMENT
                Core.Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);
                if (invoice.IsTemplate) return dictionary;
                // Filters by the property type's simple name. Nullable properties report
                // "Nullable`1", so they are skipped along with decimals and navigation properties.
                // The same filter is used for every entity below.
                foreach (var prop in invoice.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean"))
                {
                    // Null properties produce no key, so the matching transaction keeps whatever
                    // value it already had.
                    if (prop.GetValue(invoice, null) != null)
                    {
                        // Properties whose names contain "Hash" or "Salt" are never exposed as
                        // keys.
                        if (!prop.Name.Contains("Hash") && !prop.Name.Contains("Salt"))
                        {
                            // Every occurrence of "Invoice" is removed from the property name, so
                            // a property named InvoiceNumber becomes "Document_Number" and
                            // CreatedBy becomes "Document_CreatedBy".
                            string newKey = "Document_" + prop.Name.Replace("Invoice", "");
                            string newValue = "";

                            // A DateTime property yields two keys: the key itself with "yyyy-MM-dd
                            // HH:mm:ss" and the key plus "_DateOnly" with "yyyy-MM-dd".
                            if (prop.PropertyType.Name == "DateTime")
                            {
                                newValue = ((DateTime)prop.GetValue(invoice, null)).ToString("yyyy-MM-dd HH:mm:ss");
                                if (!dictionary.ContainsKey(newKey))
                                {
                                    dictionary.Add(newKey, newValue);
                                    hitCounter++;
                                }

                                newValue = ((DateTime)prop.GetValue(invoice, null)).ToString("yyyy-MM-dd");
                                if (!dictionary.ContainsKey(newKey + "_DateOnly"))
                                {
                                    dictionary.Add(newKey + "_DateOnly", newValue);
                                    hitCounter++;
                                }
                            }
                            else
                            {
                                newValue = prop.GetValue(invoice, null).ToString();
                                // Boolean.ToString gives "True" or "False", which is stored as
                                // "Yes" or "No".
                                if (prop.PropertyType.Name == "Boolean")
                                    newValue = (newValue == "True" ? "Yes" : "No");

                                if (!dictionary.ContainsKey(newKey))
                                {
                                    dictionary.Add(newKey, newValue);
                                    hitCounter++;
                                }
                            }
                        }
                    }
                }
                #endregion

                #region COMPANY
                // Added only when the invoice's own properties did not already produce this key.
                if (invoice != null && invoice.Company != null)
                {
                    string newKey = "Document_CompanyID";
                    string newValue = invoice.Company.CompanyID.ToString();
                    if (!dictionary.ContainsKey(newKey))
                    {
                        dictionary.Add(newKey, newValue);
                        hitCounter++;
                    }
                }
                #endregion

                #region AFFILIATE
                // Only the affiliate's scalar properties and its first usable contact are exposed.
                if (invoice.Affiliate != null)
                {
                    //Load the FULL Affiliate because the linked Affiliate isn't fully populated
                    Core.Entities.Affiliate aff = await db.Affiliates.FindAsync(invoice.Affiliate.AffiliateID);

                    #region AFFILIATE PROPERTIES
                    foreach (var prop in aff.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean"))
                    {
                        if (prop.GetValue(aff, null) != null)
                        {
                            // Every occurrence of "Affiliate" is removed from the property name
                            // before the prefix is added.
                            string newKey = "Affiliate_" + prop.Name.Replace("Affiliate", "");
                            string newValue = prop.GetValue(aff, null).ToString();
                            if (prop.PropertyType.Name == "Boolean")
                                newValue = (newValue == "True" ? "Yes" : "No");
                            if (!dictionary.ContainsKey(newKey))
                            {
                                dictionary.Add(newKey, newValue);
                                hitCounter++;
                            }
                        }
                    }
                    #endregion

                    #region AFFILIATE - Affiliate_Contact_
                    // Contacts are ordered by Rank, and the first active, non-deleted contact is
                    // the only one used.
                    var affiliateContacts = aff.Contacts.OrderBy(c => c.Rank).ToList();
                    Contact firstContact = null;
                    foreach (Contact contact in affiliateContacts)
                    {
                        if (contact.IsActive && !contact.IsDeleted)
                        {
                            firstContact = contact;
                            break;
                        }
                    }

                    if (firstContact != null)
                    {
                        #region Contact PROPERTIES
                        foreach (var prop in firstContact.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean"))
                        {
                            if (prop.GetValue(firstContact, null) != null)
                            {
                                // Keys take the form "Affiliate_Contact_" plus the property name
                                // with every "Contact" removed.
                                string newKey = "Affiliate_Contact_" + prop.Name.Replace("Contact", "");
                                string newValue = prop.GetValue(firstContact, null).ToString();
                                if (prop.PropertyType.Name == "Boolean")
                                    newValue = (newValue == "True" ? "Yes" : "No");
                                if (!dictionary.ContainsKey(newKey))
                                {
                                    dictionary.Add(newKey, newValue);
                                    hitCounter++;
                                }
                            }
                        }
                        #endregion

                        #region Contact_NotificationProfile
                        // Only active, non-deleted profiles of the four listed communication types
                        // produce a key. The first profile of each type wins. A null
                        // NumberOrAddress is stored as a null value, which the update loop skips.
                        foreach (var notificationProfile in firstContact.NotificationProfiles)
                        {
                            string newKey = "";
                            if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.Email)
                                newKey = "Affiliate_Contact_Email";
                            else if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.OfficeTelephone)
                                newKey = "Affiliate_Contact_Landline";
                            else if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.MobileTelephone)
                                newKey = "Affiliate_Contact_Mobile";
                            else if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.Fax)
                                newKey = "Affiliate_Contact_Fax";

                            if (newKey != "")
                            {
                                string newValue = notificationProfile.NumberOrAddress;
                                if (!dictionary.ContainsKey(newKey))
                                {
                                    dictionary.Add(newKey, newValue);
                                    hitCounter++;
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion

                #region STRAW
                // The straw's scalar properties are exposed with every "Straw" removed from the
                // name.
                if (invoice.Straw != null)
                {
                    //Load the FULL Straw because the linked Straw isn't fully populated
                    Straw straw = await db.Straws.FindAsync(invoice.Straw.StrawID);

                    #region STRAW PROPERTIES
                    foreach (var prop in straw.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean"))
                    {
                        if (prop.GetValue(straw, null) != null)
                        {
                            string newKey = "Straw_" + prop.Name.Replace("Straw", "");
                            string newValue = prop.GetValue(straw, null).ToString();
                            if (prop.PropertyType.Name == "Boolean")
                                newValue = (newValue == "True" ? "Yes" : "No");
                            if (!dictionary.ContainsKey(newKey))
                            {
                                dictionary.Add(newKey, newValue);
                                hitCounter++;
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region Subject
                if (invoice.Subject != null)
                {
                    //Load the FULL Subject because the linked Subject isn't fully populated
                    Subject subject = await db.Subjects.FindAsync(invoice.Subject.SubjectID);

                    #region Subject PROPERTIES
                    foreach (var prop in subject.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean"))
                    {
                        if (prop.GetValue(subject, null) != null)
                        {
                            // Subject properties appear under the "Animal_" prefix with "Subject"
                            // removed, so SubjectID becomes "Animal_ID".
                            string newKey = "Animal_" + prop.Name.Replace("Subject", "");
                            string newValue = prop.GetValue(subject, null).ToString();
                            if (prop.PropertyType.Name == "Boolean")
                                newValue = (newValue == "True" ? "Yes" : "No");
                            if (!dictionary.ContainsKey(newKey))
                            {
                                dictionary.Add(newKey, newValue);
                                hitCounter++;
                            }
                        }
                    }

                    // The breed and species descriptions are added under fixed keys, each only
                    // when not already present.
                    if (subject.Breed != null)
                    {
                        var breedString = subject.Breed.Description;
                        if (!dictionary.ContainsKey("Animal_Breed"))
                        {
                            dictionary.Add("Animal_Breed", breedString);
                            hitCounter++;
                        }
                        if (subject.Breed.Specie != null)
                        {
                            var speciesString = subject.Breed.Specie.Description;
                            if (!dictionary.ContainsKey("Animal_Specie"))
                            {
                                dictionary.Add("Animal_Specie", speciesString);
                                hitCounter++;
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region CLIENT
                // Loaded by the clientID argument. Calculations passes invoice.Client.ClientID
                // here.
                Client client = await db.Clients.FindAsync(clientID.Value);
                foreach (var prop in client.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean"))
                {
                    if (prop.GetValue(client, null) != null)
                    {
                        string newKey = "Client_" + prop.Name.Replace("Client", "");
                        string newValue = prop.GetValue(client, null).ToString();
                        if (prop.PropertyType.Name == "Boolean")
                            newValue = (newValue == "True" ? "Yes" : "No");
                        if (!dictionary.ContainsKey(newKey))
                        {
                            dictionary.Add(newKey, newValue);
                            hitCounter++;
                        }
                    }
                }
                #endregion

                #region Client_Addresses
                // The first address in collection order that is primary and not deleted is used.
                // When there is none, no Address_ keys are produced.
                var addresses = client.Addresses;
                Address firstAddress = null;
                foreach (Address address in addresses)
                {
                    if (address.IsPrimary && !address.IsDeleted)
                    {
                        firstAddress = address;
                        break;
                    }
                }

                if (firstAddress != null)
                {
                    var addrProperties = firstAddress.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean");
                    foreach (var prop in addrProperties)
                    {
                        if (prop.GetValue(firstAddress, null) != null)
                        {
                            // Every occurrence of "Address" is removed from the property name
                            // before the "Address_" prefix is added.
                            string newKey = "Address_" + prop.Name.Replace("Address", "");
                            string newValue = prop.GetValue(firstAddress, null).ToString();
                            if (prop.PropertyType.Name == "Boolean")
                                newValue = (newValue == "True" ? "Yes" : "No");
                            if (!dictionary.ContainsKey(newKey))
                            {
                                dictionary.Add(newKey, newValue);
                                hitCounter++;
                            }
                        }
                    }
                }
                #endregion

                #region Client_Contact
                // Selected the same way as the affiliate contact, but keyed with "Contact_". The
                // affiliate keys carry their own prefix, so the two sets never collide.
                var contacts = client.Contacts.OrderBy(c => c.Rank).ToList();
                Contact firstContactC = null;
                foreach (Contact contact in contacts)
                {
                    if (contact.IsActive && !contact.IsDeleted)
                    {
                        firstContactC = contact;
                        break;
                    }
                }

                if (firstContactC != null)
                {
                    var contactProps = firstContactC.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean");
                    foreach (var prop in contactProps)
                    {
                        if (prop.GetValue(firstContactC, null) != null)
                        {
                            string newKey = "Contact_" + prop.Name.Replace("Contact", "");
                            string newValue = prop.GetValue(firstContactC, null).ToString();
                            if (prop.PropertyType.Name == "Boolean")
                                newValue = (newValue == "True" ? "Yes" : "No");
                            if (!dictionary.ContainsKey(newKey))
                            {
                                dictionary.Add(newKey, newValue);
                                hitCounter++;
                            }
                        }
                    }

                    #region Contact_NotificationProfile
                    // Maps profile types to "Contact_Email", "Contact_Landline", "Contact_Mobile"
                    // and "Contact_Fax", and the first active, non-deleted profile of each type
                    // wins.
                    foreach (var notificationProfile in firstContactC.NotificationProfiles)
                    {
                        string newKey = "";
                        if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.Email)
                            newKey = "Contact_Email";
                        else if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.OfficeTelephone)
                            newKey = "Contact_Landline";
                        else if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.MobileTelephone)
                            newKey = "Contact_Mobile";
                        else if (notificationProfile.IsActive && !notificationProfile.IsDeleted && notificationProfile.CommunicationType == CommunicationTypes.Fax)
                            newKey = "Contact_Fax";

                        if (newKey != "")
                        {
                            string newValue = notificationProfile.NumberOrAddress;
                            if (!dictionary.ContainsKey(newKey))
                            {
                                dictionary.Add(newKey, newValue);
                                hitCounter++;
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region TASK
                // Photo properties are exposed as "Task_" plus the unchanged property name.
                if (invoice.Photo != null)
                {
                    //Load the FULL Photo because the linked Photo isn't fully populated
                    Photo photo = await db.Photos.FindAsync(invoice.Photo.PhotoID);
                    foreach (System.Reflection.PropertyInfo prop in photo.GetType().GetProperties().Where(p => p.PropertyType.Name == "String" || p.PropertyType.Name == "Int32" || p.PropertyType.Name == "Int64" || p.PropertyType.Name == "DateTime" || p.PropertyType.Name == "Boolean"))
                    {
                        if (prop.GetValue(photo, null) != null)
                        {
                            string newKey = "Task_" + prop.Name;
                            string newValue = prop.GetValue(photo, null).ToString();
                            if (prop.PropertyType.Name == "Boolean")
                                newValue = (newValue == "True" ? "Yes" : "No");
                            if (!dictionary.ContainsKey(newKey))
                            {
                                dictionary.Add(newKey, newValue);
                                hitCounter++;
                            }
                        }
                    }
                }
                #endregion
            }

            //UPDATE Document with System Transaction Values             
            foreach (KeyValuePair<string, object> entry in dictionary)
            {
                // Use FirstOrDefaultAsync instead of the strict SingleAsync to prevent "Sequence contains more than one element" crashes
                Core.Entities.Transaction transactions = await db.Transactions.FirstOrDefaultAsync(t => t.Invoice.InvoiceID == invoiceID && t.BillableItemCode == entry.Key && t.IsDeleted == false);
                // Keys with no matching transaction are ignored, and only the first match for a
                // key is updated.
                if (transactions != null)
                {
                    // A null value leaves the transaction unchanged.
                    if (entry.Value != null)
                    {
                        transactions.Value = entry.Value.ToString();
                    }
                }
                // Saves once for every map entry, whether or not anything changed.
                await db.SaveChangesAsync();
            }
            return dictionary;
        }
        
        /// <summary>
        /// Weights are synced before tests. The result is the test sync's return value: the invoice
        /// ID, or -1 when no matching invoice exists.
        /// </summary>
        public static async Task<long> SyncInterfaceResults(string labNumber, long companyID)
        {
            await SyncInterfaceWeighs(labNumber, companyID);
            return await SyncInterfaceTests(labNumber, companyID);
        }

        /// <summary>
        /// Applies unprocessed "WEIGHT" interface results to the non-template proforma invoice with
        /// this number and company. Within the transactions of the sample group named by the
        /// result, each session name targets fixed codes. Returns the invoice ID, or -1 when no
        /// invoice matches.
        /// </summary>
        public static async Task<long> SyncInterfaceWeighs(string labNumber, long companyID)
        {
            DatabaseContext db = new DatabaseContext();
            var invoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceNumber == labNumber && i.Company.CompanyID == companyID && !i.IsTemplate && i.IsProforma);
            
            if (invoice != null)
            {
                var interfaceResults = await db.InterfaceResults.Where(i => i.Company.CompanyID == companyID && i.LabNumber == labNumber && !i.IsProcessed && !i.IsDeleted && i.Code == "WEIGHT").ToListAsync();
                var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID && !t.IsDeleted && t.Company.CompanyID == companyID).ToListAsync();

                foreach (var interfaceResult in interfaceResults)
                {
                    var sampleNumber = interfaceResult.SampleNumber;
                    // The sample number is matched against the transaction's Group, so each
                    // sample's transactions form their own group.
                    var _transactions = transactions.Where(t => t.Group == sampleNumber);
                    
                    if (_transactions != null)
                    {
                        // "Before" writes the weight in mg to FFMBS, the result's creation time to
                        // DWPR and its creator to WOPR. The result is marked processed even when
                        // FFMBS is absent.
                        if (interfaceResult.SessionName == "Before")
                        {
                            var transaction = _transactions.FirstOrDefault(t => t.BillableItemCode == "FFMBS");
                            if (transaction != null)
                            {
                                // ParseValue converts grams to milligrams and formats numbers to
                                // five decimals.
                                transaction.Value = ParseValue(interfaceResult.Value, interfaceResult.Unit, "mg");
                                transaction.UnitOfMeasure = "mg";
                                // The sync time replaces CreatedAt on every updated transaction.
                                transaction.CreatedAt = DateTime.Now;
                                var transaction2 = _transactions.FirstOrDefault(t => t.BillableItemCode == "DWPR");
                                if (transaction2 != null)
                                {
                                    transaction2.Value = interfaceResult.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss");
                                    transaction2.CreatedAt = DateTime.Now;
                                }
                                var transaction3 = _transactions.FirstOrDefault(t => t.BillableItemCode == "WOPR");
                                if (transaction3 != null)
                                {
                                    transaction3.Value = interfaceResult.CreatedBy;
                                    transaction3.CreatedAt = DateTime.Now;
                                }
                            }
                            interfaceResult.IsProcessed = true;
                            interfaceResult.ProcessedAt = DateTime.Now;

                            await db.SaveChangesAsync();
                        }
                        else if (interfaceResult.SessionName == "ReferenceBefore")
                        {
                            var transaction = _transactions.FirstOrDefault(t => t.BillableItemCode == "RFMBS");
                            if (transaction != null)
                            {
                                transaction.Value = ParseValue(interfaceResult.Value, interfaceResult.Unit, "mg");
                                transaction.UnitOfMeasure = "mg";
                                transaction.CreatedAt = DateTime.Now;
                            }
                            interfaceResult.IsProcessed = true;
                            interfaceResult.ProcessedAt = DateTime.Now;

                            await db.SaveChangesAsync();
                        }
                        else if (interfaceResult.SessionName == "After")
                        {
                            var transaction = _transactions.FirstOrDefault(t => t.BillableItemCode == "FFMAS");
                            if (transaction != null)
                            {
                                transaction.Value = ParseValue(interfaceResult.Value, interfaceResult.Unit, "mg");
                                transaction.UnitOfMeasure = "mg";
                                transaction.CreatedAt = DateTime.Now;
                                var transaction2 = _transactions.FirstOrDefault(t => t.BillableItemCode == "DWPO");
                                if (transaction2 != null)
                                {
                                    transaction2.Value = interfaceResult.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss");
                                    transaction2.CreatedAt = DateTime.Now;
                                }
                                var transaction3 = _transactions.FirstOrDefault(t => t.BillableItemCode == "WOPO");
                                if (transaction3 != null)
                                {
                                    transaction3.Value = interfaceResult.CreatedBy;
                                    transaction3.CreatedAt = DateTime.Now;
                                }
                                interfaceResult.IsProcessed = true;
                                interfaceResult.ProcessedAt = DateTime.Now;

                                await db.SaveChangesAsync();
                            }
                        }
                        else if (interfaceResult.SessionName == "ReferenceAfter")
                        {
                            var transaction = _transactions.FirstOrDefault(t => t.BillableItemCode == "RFMAS");
                            if (transaction != null)
                            {
                                transaction.Value = ParseValue(interfaceResult.Value, interfaceResult.Unit, "mg");
                                transaction.UnitOfMeasure = "mg";
                                transaction.CreatedAt = DateTime.Now;
                                interfaceResult.IsProcessed = true;
                                interfaceResult.ProcessedAt = DateTime.Now;

                                await db.SaveChangesAsync();
                            }
                        }
                    }
                }
                return invoice.InvoiceID;
            }
            return -1;
        }
               
        /// <summary>
        /// Non-numeric input is returned unchanged. Numeric input is formatted with five decimals
        /// using the current culture. Only a g-to-mg conversion is applied, so "1.2345" in "g"
        /// gives "1234.50000", while "0.5" in "mg" gives "0.50000".
        /// </summary>
        public static string ParseValue(string input, string fromUnit, string toUnit)
        {
            string output = input;
            decimal result;
            if (Decimal.TryParse(input, out result))
            {
                if (fromUnit.ToLower().Trim() == "g" && toUnit.ToLower().Trim() == "mg")
                    result = result * 1000;

                output = string.Format("{0:0.00000}", result);
            }
            return output;
        }

        /// <summary>
        /// Applies every unprocessed non-"WEIGHT" interface result to the same kind of invoice as
        /// the weight sync. The company's InterfaceSync setting picks between matching by interface
        /// code across the whole invoice and matching through a sample-identifier transaction.
        /// Returns the invoice ID, or -1 when no invoice matches.
        /// </summary>
        public static async Task<long> SyncInterfaceTests(string labNumber, long companyID)
        {
            DatabaseContext db = new DatabaseContext();
            var invoice = await db.Invoices.FirstOrDefaultAsync(i => i.InvoiceNumber == labNumber && i.Company.CompanyID == companyID && !i.IsTemplate && i.IsProforma);
            
            if (invoice != null)
            {
                var interfaceResults = await db.InterfaceResults.Where(i => i.Company.CompanyID == companyID && i.LabNumber == labNumber && !i.IsProcessed && !i.IsDeleted && i.Code != "WEIGHT").ToListAsync();
                var transactions = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoice.InvoiceID && !t.IsDeleted && t.Company.CompanyID == companyID).ToListAsync();
                // Read from the company's settings JSON, and empty when absent or unreadable.
                var syncMode = GetInterfaceSyncMode(db, companyID);

                // =========================================================================
                // PRE-FETCH UNIT OF MEASUREMENT (BILLABLE ITEM) DICTIONARY
                // =========================================================================
                var billableItemUnits = await db.BillableItems
                    .Where(b => b.Company.CompanyID == companyID && !b.IsDeleted)
                    .Select(b => new { b.Code, b.UnitOfMeasure })
                    .ToListAsync();
                
                // Dictionary<string, string> where Key = Code, Value = UnitOfMeasure
                var buDict = billableItemUnits
                    .GroupBy(b => b.Code, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First().UnitOfMeasure, StringComparer.OrdinalIgnoreCase);
                
                // Compared case-insensitively. Any other value, including an empty one, selects
                // the sample-based mode below.
                if (string.Equals(syncMode, "LabNumber", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (var interfaceResult in interfaceResults)
                    {
                        // Results without a code are skipped and stay unprocessed.
                        if (string.IsNullOrEmpty(interfaceResult.Code))
                            continue;

                        // Matched on InterfaceCode, and every matching transaction receives the
                        // value. Results without any match stay unprocessed.
                        var matchingTransactions = transactions.Where(t => t.InterfaceCode == interfaceResult.Code).ToList();
                        if (matchingTransactions.Count == 0)
                            continue;
                            
                        foreach (var transaction in matchingTransactions)
                        {
                            decimal decimalValue;
                            // A numeric value is stored with five decimals, so "3.2" becomes
                            // "3.20000". Text is stored as received.
                            if (decimal.TryParse(interfaceResult.Value, out decimalValue))
                                transaction.Value = string.Format("{0:0.00000}", decimalValue);
                            else
                                transaction.Value = interfaceResult.Value;

                            // Use Interface Unit, fallback to Dictionary Lookup, finally default to empty string
                            string finalUnit = interfaceResult.Unit;
                            if (string.IsNullOrEmpty(finalUnit))
                            {
                                // On a miss TryGetValue sets finalUnit to null, which the next
                                // line turns into "". The lookup ignores case.
                                buDict.TryGetValue(transaction.BillableItemCode, out finalUnit);
                            }
                            transaction.UnitOfMeasure = finalUnit ?? "";
                            
                            // The sync time becomes CreatedAt, which CalculateTAT reads as the
                            // start time for an FFM transaction.
                            transaction.CreatedAt = DateTime.Now;
                            transaction.CreatedBy = interfaceResult.CreatedBy;
                        }
                        // Marked processed after all matching transactions are updated, and the
                        // save follows each result.
                        interfaceResult.IsProcessed = true;
                        interfaceResult.ProcessedAt = DateTime.Now;

                        await db.SaveChangesAsync();
                    }
                }
                else
                {
                    // An empty code leaves only FFN and SAMPID as sample-identifier codes.
                    var sampleIdCode = GetDefaultSampleIdCode(db, companyID);

                    foreach (var interfaceResult in interfaceResults)
                    {
                        var sampleNumber = interfaceResult.SampleNumber;

                        if (interfaceResult.Code != null && interfaceResult.Code != "")
                        {
                            // The first identifier transaction whose Value equals the result's
                            // SampleNumber exactly, by ordinal string equality, names the sample
                            // group.
                            var transaction = transactions.FirstOrDefault(t => (t.BillableItemCode == "FFN" || t.BillableItemCode == "SAMPID" || (sampleIdCode != "" && t.BillableItemCode == sampleIdCode)) && t.Value == sampleNumber);
                            if (transaction != null)
                            {
                                var group = transaction.Group;

                                // In this mode the result's Code is compared with
                                // BillableItemCode, not InterfaceCode.
                                var _transaction = transactions.FirstOrDefault(t => t.BillableItemCode == interfaceResult.Code && t.Group == group);
                                if (_transaction != null)
                                {
                                    decimal decimalValue;
                                    if (Decimal.TryParse(interfaceResult.Value, out decimalValue))
                                        _transaction.Value = String.Format("{0:0.00000}", decimalValue);
                                    else
                                        _transaction.Value = interfaceResult.Value;

                                    // Use Interface Unit, fallback to Dictionary Lookup, finally default to empty string
                                    string finalUnit = interfaceResult.Unit;
                                    if (string.IsNullOrEmpty(finalUnit))
                                    {
                                        buDict.TryGetValue(_transaction.BillableItemCode, out finalUnit);
                                    }
                                    _transaction.UnitOfMeasure = finalUnit ?? "";

                                    _transaction.CreatedAt = DateTime.Now;
                                    _transaction.CreatedBy = interfaceResult.CreatedBy;
                                }
                                // Marked processed once the sample is found, even when its group
                                // has no transaction for the code. When the sample is not found,
                                // the result stays unprocessed for a later sync.
                                interfaceResult.IsProcessed = true;
                                interfaceResult.ProcessedAt = DateTime.Now;

                                await db.SaveChangesAsync();
                            }
                        }
                    }
                }
                return invoice.InvoiceID;
            }
            return -1;
        }
        
        /// <summary>
        /// Reads DefaultSampleId from the first settings row's Developer JSON for the company, so
        /// {"DefaultSampleId":"LABID"} yields "LABID". A missing setting, missing property or any
        /// exception yields "".
        /// </summary>
        private static string GetDefaultSampleIdCode(DatabaseContext db, long companyID)
        {
            string sampleIdCode = "";
            try
            {
                var setting = db.Settings.FirstOrDefault(s => s.Company.CompanyID == companyID);
                if (!string.IsNullOrEmpty(setting?.Developer))
                {
                    var dynamicObj = JsonConvert.DeserializeObject<dynamic>(setting.Developer);
                    if (dynamicObj != null && dynamicObj.DefaultSampleId != null)
                    {
                        sampleIdCode = dynamicObj.DefaultSampleId.ToString().Trim();
                    }
                }
            }
            catch
            {
                sampleIdCode = "";
            }

            return sampleIdCode;
        }

        /// <summary>
        /// Reads InterfaceSync from the same Developer JSON, so {"InterfaceSync":"LabNumber"}
        /// yields "LabNumber". A missing value or any exception yields "".
        /// </summary>
        private static string GetInterfaceSyncMode(DatabaseContext db, long companyID)
        {
            string syncMode = "";
            try
            {
                var setting = db.Settings.FirstOrDefault(s => s.Company.CompanyID == companyID);
                if (!string.IsNullOrEmpty(setting?.Developer))
                {
                    var dynamicObj = JsonConvert.DeserializeObject<dynamic>(setting.Developer);
                    if (dynamicObj != null && dynamicObj.InterfaceSync != null)
                    {
                        syncMode = dynamicObj.InterfaceSync.ToString().Trim();
                    }
                }
            }
            catch
            {
                syncMode = "";
            }

            return syncMode;
        }
        
        /// <summary>
        /// The width of start sets the zero padding: prefix "S", start "0098" and total 3 give
        /// S0098, S0099 and S0100. The D format pads but never truncates, so start "99" with total
        /// 2 gives "99" and "100". A total of zero or less returns an empty list.
        /// </summary>
        public static List<string> CreateSampleNumbers(string prefix, string start, int total)
        {            
            int paddingSize = start.Length;
            int number = Int32.Parse(start);
            List<string> result = new List<string>();
            for (int i = 0; i < total; i++)
            {
                result.Add(prefix + number.ToString(String.Format("D{0}", paddingSize)));
                number++;
            }
            return result;
        }

        public static int GetNumberPart(string s)
        {
            int result;
            // Only trailing digits count: "S0042" gives 42, while "S42A" or a digit run too large
            // for int gives -1.
            if (int.TryParse(Regex.Match(s, @"\d+$").Value, out result))
            {
                return result;
            }
            return -1;
        }

        /// <summary>
        /// Both null and DBNull become "", and anything else becomes its ToString result.
        /// </summary>
        public static string ParseNull(object obj)
        {
            if (obj == DBNull.Value) return "";
            if (obj == null) return "";
            return obj.ToString();
        }

        /// <summary>
        /// Each line is split on tabs. Lines with at least seven columns become a ReferenceRange,
        /// whatever their content, and columns beyond the seventh are ignored. Columns are
        /// standard, code, species, alert low, minimum, maximum and alert high. Returns the number
        /// of rows added.
        /// </summary>
        public static async Task<int> ImportReferenceRange(string csvData)
        {
            DatabaseContext db = new DatabaseContext();
            int saved = 0;
            // Rows belong to the session's current company and carry the session user's display
            // name.
            Company company = await db.Companies.FindAsync(Brimemex.Core.Entities.Session.Company.CompanyID);
            string[] lines = csvData.Split('\n');
            foreach (string line in lines)
            {
                string[] columns = line.Split('\t');
                if (columns.Length >= 7)
                {
                    double alertLow = 0d;
                    double alertHigh = 0d;
                    double minimum = 0d;
                    double maximum = 0d;
                    // A failed TryParse leaves 0, so an empty or non-numeric limit is stored as
                    // zero. A trailing carriage return counts as white space for the default
                    // number style.
                    double.TryParse(columns[3], out alertLow);
                    double.TryParse(columns[4], out minimum);
                    double.TryParse(columns[5], out maximum);
                    double.TryParse(columns[6], out alertHigh);

                    ReferenceRange referenceRange = new ReferenceRange();
                    referenceRange.Company = company;
                    referenceRange.CreatedBy = Brimemex.Core.Entities.Session.User.DisplayName;
                    referenceRange.CreatedAt = DateTime.Now;
                    referenceRange.Standard = columns[0];
                    referenceRange.BillableItemCode = columns[1];
                    referenceRange.Specie = columns[2];
                    referenceRange.AlertLow = alertLow;
                    referenceRange.Minimum = minimum;
                    referenceRange.Maximum = maximum;
                    referenceRange.AlertHigh = alertHigh;
                    db.ReferenceRanges.Add(referenceRange);
                    saved++;
                    // Saved after every row, so rows before a failing one stay stored.
                    await db.SaveChangesAsync();
                }
            }
            return saved;
        }

        /// <summary>
        /// Recalculates turnaround for every company invoice whose Summary5 is not "Done", one at a
        /// time. Disabling change detection affects only this context, because CalculateTAT uses
        /// its own. Returns the number of invoices processed.
        /// </summary>
        public static async Task<int> UpdateCompanyTATs(long companyID)
        {
            DatabaseContext db = new DatabaseContext();
            db.Configuration.AutoDetectChangesEnabled = false;
            List<Core.Entities.Invoice> invoices = await db.Invoices.Where(i => i.Company.CompanyID == companyID && i.Summary5 != "Done").ToListAsync();
            int count = 0;
            foreach (Core.Entities.Invoice invoice in invoices)
            {
                await CalculateTAT(invoice.InvoiceID);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Turnaround runs from the earliest-created FFM transaction whose value is not "0" to a
        /// REPS transaction valued "Signed". Whole days are kept, so 2 days and 23 hours gives "2".
        /// With both found the invoice becomes "Done", with only a start it becomes "Busy" measured
        /// up to now, and otherwise it becomes "Not Started" with "0".
        /// </summary>
        public static async Task CalculateTAT(long invoiceID)
        {
            string tatTriggerCode = "FFM";
            string tatTriggerValue = "0";
            string tatEndCode = "REPS";
            DatabaseContext db = new DatabaseContext();
            Core.Entities.Invoice invoice = await db.Invoices.FindAsync(invoiceID);
            if (invoice == null) return;

            // Ordering by CreatedAt picks the earliest start. The interface sync stamps CreatedAt,
            // so a start made by a sync counts from the sync time.
            Core.Entities.Transaction start = await db.Transactions.Where(t => t.Invoice.InvoiceID == invoiceID && t.BillableItemCode == tatTriggerCode && t.Value != tatTriggerValue).OrderBy(t => t.CreatedAt).Take(1).FirstOrDefaultAsync();
            Core.Entities.Transaction end = await db.Transactions.FirstOrDefaultAsync(t => t.Invoice.InvoiceID == invoiceID && t.BillableItemCode == tatEndCode && t.Value == "Signed");

            if (start != null && end != null)
            {
                TimeSpan duration = end.CreatedAt - start.CreatedAt;
                invoice.Summary4 = duration.Days.ToString();
                // Once "Done", UpdateCompanyTATs no longer selects the invoice.
                invoice.Summary5 = "Done";
                await db.SaveChangesAsync();
            }
            else if (start != null && end == null)
            {
                TimeSpan duration = DateTime.Now - start.CreatedAt;
                invoice.Summary4 = duration.Days.ToString();
                invoice.Summary5 = "Busy";
                await db.SaveChangesAsync();
            }
            else
            {
                invoice.Summary4 = "0";
                invoice.Summary5 = "Not Started";
                await db.SaveChangesAsync();
            }
        }

        // Helper: sets the decimal or text value of a calculation detail
        private static void SetDetailValue(CalculationDetail detail, string newCalc)
        {
            // Null when Calculations found no detail with the transaction's code and group, in
            // which case nothing is updated.
            if (detail == null) return;
            decimal dec;
            // "12.5" sets DecimalValue and clears TextValue so the group-local rebuild reads the
            // number. "n/a" sets only TextValue, and the old DecimalValue stays.
            if (decimal.TryParse(newCalc, out dec))
            {
                detail.DecimalValue = dec;
                detail.TextValue = "";
            }
            else
            {
                detail.TextValue = newCalc ?? "";
            }
        }
    }
}

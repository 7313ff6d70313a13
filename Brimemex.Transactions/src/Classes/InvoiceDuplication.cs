/*
 * A plain data holder with no behavior, carrying three long IDs, a transaction date and a list of
 * excluded group strings.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Security.Cryptography;

namespace Brimemex.Transactions.Classes
{
    public class InvoiceDuplication
    {
        public long InvoiceID { get; set; }
        public long AffiliateID { get; set; }
        public long CompanyID { get; set; }
        public DateTime TransactionDate { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<string> GroupsToBeExcluded { get; set; }
    }
}

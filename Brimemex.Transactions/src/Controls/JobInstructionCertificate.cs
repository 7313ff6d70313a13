/*
 * Holds job instruction IDs, a new-invoice flag and an invoice ID; the list starts null.
 */
using System.Collections.Generic;

namespace Brimemex.Transactions.Controls
{
    public class JobInstructionCertificate
    {
        public List<long> JobInstructionIDs  {get;set;}
        public bool CreateNewInvoice { get; set; }

        public long InvoiceIDToUpdate { get; set; }
    }
}

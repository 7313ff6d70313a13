/*
 * Holds one invoice's summary for display, with the transaction value and update time held as text
 * rather than as numbers or dates.
 */
using System;

namespace Brimemex.Transactions.Controls
{
  public class InvoiceCache
  {
    public long InvoiceID { get; set; }
    public string InvoiceNumber { get; set; }
    public DateTime InvoiceCreatedAt { get; set; }
    public string RecipientEmail { get; set; }
    public string Description { get; set; }
    public string ClientPostalDetails { get; set; }
    public string TransactionValue { get; set; }
    public string UpdatedAtRelative { get; set; }
  }
}

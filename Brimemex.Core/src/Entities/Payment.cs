/*
 * Records one received payment: its date, amount and method, and who created it and when.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class Payment
    {
        [Key]
        public long PaymentID { get; set; }
        public DateTime PaymentDate { get; set; }
        public decimal TotalReceived { get; set; }
        public PaymentMethods PaymentMethod { get; set; }
        public DateTime CreatedAt { get; set; }
        public virtual User CreatedBy { get; set; }
        /// <summary>
        /// Not virtual, so EF6 does not lazy-load it; it stays null unless loaded explicitly, such
        /// as with Include, or already tracked.
        /// </summary>
        public Company Company { get; set; }
        public Payment()
        {
        }
    }
}

/*
 * Records one message sent to a client with its status, target, read tracking, type and category.
 * The class is internal, so it is visible only inside its assembly.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    internal class Communication
    {
        public Communication()
        {

        }

        [Key]
        public long CommunicationID { get; set; }
        public virtual Company Company { get; set; }
        public long LegacyID { get; set; }
        public bool IsImported { get; set; }
        public virtual Client Client { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Not nullable and has no initializer, so an unset send time is DateTime.MinValue.
        /// LastReadDate stays null until set.
        /// </summary>
        public DateTime DateSent { get; set; }
        public string SentStatus { get; set; }
        public string SentToNumberOrAddress { get; set; }
        public DateTime? LastReadDate { get; set; }
        public int ReadCount { get; set; }

        public CommunicationTypes CommunicationType { get; set; }
        public CommunicationCategories CommunicationCategory { get; set; }
    }
}

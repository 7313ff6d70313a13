/*
 * Stores one outgoing notification: HTML body, subject, from, to and CC addresses, and sandbox
 * settings. It links to a company, affiliate, client, invoice and photo, and holds up to four URL
 * links. Further fields track send, read and retry state.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Brimemex.Core.Entities
{
    public class NotificationPayload
    {
        [Key]
        public long NotificationPayloadID { get; set; }
        public string HTMLBody { get; set; } = "";
        public string Subject { get; set; } = "";
        public string FromAddress { get; set; } = "";
        public string SandboxEmailTo { get; set; } = "";
        public virtual Affiliate Affiliate { get; set; }

        /// <summary>
        /// A byte, so the value is limited to the range 0 to 255.
        /// </summary>
        public byte CommunicationTypeID { get; set; }

        public long CommunicationCategoryID { get; set; }

        public bool IsSent { get; set; }

        public string SendResult { get; set; } = "";

        public bool IsRead { get; set; }

        /// <summary>
        /// LastReadAt, SentAt and LastRetryAt are nullable and stay null until set. CreatedAt is
        /// non-nullable with no initialiser, so it reads as DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime? LastReadAt { get; set; }

        public int ReadCounter { get; set; }

        public DateTime CreatedAt { get; set; }

        public string ToAddress { get; set; } = "";

        public string CCAddress { get; set; } = "";

        public DateTime? SentAt { get; set; }

        public bool IsSandboxEnabled { get; set; }

        public string BatchName { get; set; } = "";

        public virtual Company Company { get; set; }

        public virtual Invoice Invoice { get; set; }

        public virtual Client Client { get; set; }

        public string URLLink1 { get; set; } = "";

        public string URLLink2 { get; set; } = "";

        public string URLLink3 { get; set; } = "";

        public string URLLink4 { get; set; } = "";

        public string InternalNote { get; set; } = "";

        public string SentAddresses { get; set; } = "";

        public bool IsSendToClient { get; set; }

        public bool IsSendToAffiliate { get; set; }

        public virtual Photo Photo { get; set; }

        public long RetryCount { get; set; }

        public DateTime? LastRetryAt { get; set; }
    }
}

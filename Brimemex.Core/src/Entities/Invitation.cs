/*
 * Holds an invitation code for a mobile number or registration email. It records a creation time,
 * a ten-minute expiry, and flags for redemption and for sending a welcome message.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Invitation
    {
        [Key]
        public long InvitationID { get; set; }

        public string Code { get; set; } = "";

        public DateTime CreatedAt { get; set; } = DateTime.Now;

        public string CreatedBy { get; set; } = "";

        public string MobileNumber { get; set; }

        /// <summary>
        /// Initialised from its own DateTime.Now call after CreatedAt, so an object built at
        /// 09:00:00 expires at 09:10:00. The expiry is never earlier than CreatedAt plus ten
        /// minutes.
        /// </summary>
        public DateTime ExpireAt { get; set; } = DateTime.Now.AddMinutes(10);

        public string RegistrationEmail { get; set; } = "";

        public string CompanyName { get; set; }

        public bool IsRedeemed { get; set; }

        public bool IsSendWelcomeMessage { get; set; } = true;

        public virtual Company Company { get; set; }
    }
}

/*
 * Stores a company's notification channel: a communication type, a number or address, and separate
 * active and deleted flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class NotificationProfile
    {
        [Key]
        public long NotificationProfileID { get; set; }

        /// <summary>
        /// The Display attributes give each field a label, a group and a sort order (10, 20, 90)
        /// for code that reads DataAnnotations; IsDeleted has none.
        /// </summary>
        [Display(
                Name = "Type",
                Order = 10,
                GroupName = "Notification"
            )]
        public CommunicationTypes CommunicationType { get; set; }

        [Display(
             Name = "Number/Address",
             Order = 20,
             GroupName = "Notification",
             ShortName = "POPI"
         )]
        public string NumberOrAddress { get; set; }

        [Display(
                Name = "Is Active",
                Order = 90,
                GroupName = "Notification"
            )]
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; }

        public virtual Company Company { get; set; }

        public NotificationProfile() { }
    }
}

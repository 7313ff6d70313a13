/*
 * Holds one address as a keyed entity linked to a Company, with Display metadata giving each field
 * a label, a sort order and the "Address" group. A new instance starts with empty text, Country
 * "South Africa", IsPrimary true and zero coordinates. Because of those defaults, the static
 * AddDefaultAddress only sets Description before attaching the address to an affiliate and saving
 * it through a context it opens and disposes itself.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Address
    {
        #region bunch of properties

        [Key]
        public long AddressID { get; set; }
        [Display(Name = "Description", Order = 10, GroupName = "Address")]
        public string Description { get; set; } = "";

        [Display(Name = "Address Line 1", Order = 20, GroupName = "Address")]
        public string Line1 { get; set; } = "";

        [Display(Name = "Address Line 2", Order = 30, GroupName = "Address", ShortName = "Note:DROPDOWN_BY_PARENT-StreetName_FREESTYLE")]
        public string Line2 { get; set; } = "";

        [Display(Name = "Address Line 3", Order = 40, GroupName = "Address")]
        public string Line3 { get; set; } = "";

        [Display(Name = "Address Line 4", Order = 50, GroupName = "Address")]
        public string Line4 { get; set; } = "";

        [Display(Name = "City / Town", Order = 60, GroupName = "Address")]
        public string Area { get; set; } = "";

        [Display(Name = "Area Code", Order = 70, GroupName = "Address")]
        public string AreaCode { get; set; } = "";

        [Display(Name = "Country", Order = 80, GroupName = "Address")]
        public string Country { get; set; } = "South Africa";

        /// <summary>
        /// Order 63 here and 66 on Province fall between City / Town (60) and Area Code (70), so
        /// sorting by Order lists both straight after the city.
        /// </summary>
        [Display(Name = "District", Order = 63, GroupName = "Address")]
        public string District { get; set; } = "";

        [Display(Name = "Primary Address", Order = 100, GroupName = "Address", ShortName = "Note:Used for the mailing address on statements and invoices")]
        public bool IsPrimary { get; set; } = true;



        [Display(Name = "IsDeleted", Order = 90, GroupName = "")]
        public bool IsDeleted { get; set; }

        public long LegacyID { get; set; }

        [Display(Name = "Latitude", Order = 110, GroupName = "Address")]
        public double Latitude { get; set; }

        [Display(Name = "Longitude", Order = 120, GroupName = "Address")]
        public double Longitude { get; set; }

        [Display(Name = "Province", Order = 66, GroupName = "Address")]
        public string Province { get; set; } = "";


        #endregion
        #region navigation properties

        public virtual Company Company { get; set; }

        #endregion 

        /// <summary>
        /// Gives the affiliate an empty address to fill in.
        /// </summary>
        public static async System.Threading.Tasks.Task AddDefaultAddress(long affiliateID)
        {
            using (var db = new DatabaseContext())
            {
                // If no affiliate has this ID, FindAsync yields null and the next line throws
                // NullReferenceException, so nothing is saved.
                var affiliate = await db.Affiliates.FindAsync(affiliateID);
                // Overwrites whatever address the affiliate referenced; the save then persists the
                // new row and the changed reference together.
                affiliate.Address = new Address { Description = "Address" };
                await db.SaveChangesAsync();
            }
        }
    }
}

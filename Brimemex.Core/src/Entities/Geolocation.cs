/*
 * Persists a named map point, storing numeric Latitude and Longitude alongside a DbGeography
 * Location from Entity Framework's spatial types. Nothing in the class derives one from the other,
 * so code that sets coordinates must keep them in step itself. The constructor gives empty
 * strings, makes the point public and active, and stamps CreatedAt with local time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Spatial;

namespace Brimemex.Core.Entities
{
    #region Geolocation
    public class Geolocation
    {
        [Key]
        public long GeolocationID { get; set; }
        [Display(Name = "Latitude", Order = 40, GroupName = "General")]
        public double Latitude { get; set; }
        [Display(Name = "Longitude", Order = 50, GroupName = "General")]
        public double Longitude { get; set; }
        /// <summary>
        /// Location stays null after construction, and setting Latitude or Longitude does not
        /// update it. A spatial query on Location therefore misses any point whose Location was
        /// never assigned.
        /// </summary>
        public DbGeography Location { get; set; }
        [Display(Name = "Description", Order = 20, GroupName = "General")]
        public string Description { get; set; }
        [Display(Name = "Address", Order = 90, GroupName = "General")]
        public string Address { get; set; }
        [Display(Name = "Tags", Order = 100, GroupName = "General")]
        public string Tags { get; set; }
        [Display(Name = "URL", Order = 110, GroupName = "General")]
        public string URL { get; set; }
        [Display(Name = "Is Public", Order = 120, GroupName = "General")]
        public bool IsPublic { get; set; }
        [Display(Name = "Is Active", Order = 130, GroupName = "General")]
        public bool IsActive { get; set; }
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; }
        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; }
        public virtual Company Company { get; set; }
        public virtual Client Client { get; set; }
        /// <summary>
        /// The constructor does not set LegacyID or IsDeleted, so they keep their defaults of 0 and
        /// false.
        /// </summary>
        public long LegacyID { get; set; }
        public bool IsDeleted { get; set; }

        public Geolocation()
        {
            this.Description = "";
            this.Address = "";
            this.Tags = "";
            this.URL = "";
            this.IsPublic = true;
            this.IsActive = true;
            this.CreatedAt = DateTime.Now;
            this.CreatedBy = "";
        }
    }
    #endregion
}

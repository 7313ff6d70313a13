/*
 * Defines Geofence, a DbGeography polygon from the Entity Framework spatial types, with a
 * description, tags, active and deleted flags, and links to a client and a company.
 * AffiliatedGeofence joins one affiliate to one geofence and carries its own description, company,
 * active flag and deletion flag. Both classes take CreatedAt from DateTime.Now on construction and
 * default CreatedBy to an empty string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Spatial;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Works as a link row rather than a collection: each instance names one affiliate and one
    /// geofence. Several rows can therefore attach the same geofence to different affiliates.
    /// </summary>
    public class AffiliatedGeofence
    {
        [Key, Display(Name = "System Identifier", Order = 200, GroupName = "General", ShortName = "ReadOnly")]
        public long AffiliatedGeofenceID { get; set; }

        [Display(Name = "Description", Order = 20, GroupName = "General")]
        public string Description { get; set; } = "";

        [Display(Name = "Created At", Order = 1000, GroupName = "General", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "General", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        [Display(Name = "Is Active", Order = 130, GroupName = "General")]
        public bool IsActive { get; set; } = true;

        public virtual Company Company { get; set; }

        public virtual Affiliate Affiliate { get; set; }
        public virtual Geofence Geofence { get; set; }
        public bool IsDeleted { get; set; }
    }

    public class Geofence
    {
        [Key, Display(Name = "System Identifier", Order = 200, GroupName = "General", ShortName = "ReadOnly")]
        public long GeofenceID { get; set; }

        /// <summary>
        /// The GroupName General-Audit differs from the plain General used elsewhere, and IsActive
        /// below sits in a separate Other group.
        /// </summary>
        [Display(Name = "Description", Order = 20, GroupName = "General-Audit")]
        public string Description { get; set; } = "";

        [Display(Name = "Is Active", Order = 130, GroupName = "Other")]
        public bool IsActive { get; set; } = true;

        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";

        [Display(Name = "Tags", Order = 100, GroupName = "General")]
        public string Tags { get; set; } = "";

        /// <summary>
        /// DbGeography stores geodetic shapes, so the polygon is described by latitude and
        /// longitude rather than flat coordinates. It is null until assigned.
        /// </summary>
        public DbGeography Polygon { get; set; }
        public virtual Client Client { get; set; }
        public virtual Company Company { get; set; }
        public bool IsDeleted { get; set; }
        public long LegacyID { get; set; }
    }
}

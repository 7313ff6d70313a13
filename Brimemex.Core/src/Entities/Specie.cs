/*
 * Holds one Specie row tied to a Company, with description, code, common name, a per-unit storage
 * cost, import markers and two reflex template IDs. All displayed fields share the General group,
 * and their Order values run Description, Code, IsDeleted, CommonName, StorageCost, the two
 * template IDs, then IsImported, which differs from declaration order.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Specie
    {
        [Key]
        public long SpecieID { get; set; }
        [Display(Name = "Is Deleted", Order = 30, GroupName = "General")]
        public bool IsDeleted { get; set; }

        [Display(Name = "Description", Order = 10, GroupName = "General")]
        public string Description { get; set; } = "";

        [Display(Name = "Code", Order = 20, GroupName = "General")]
        public string Code { get; set; } = "";

        public Company Company { get; set; }

        /// <summary>
        /// LegacyID and Company carry no Display attribute, so they get no label or position among
        /// the displayed fields.
        /// </summary>
        public long LegacyID { get; set; }

        [Display(Name = "Is Imported", Order = 50, GroupName = "General")]
        public bool IsImported { get; set; }

        [Display(Name = "Cryostorage Cost per Unit", Order = 41, GroupName = "General", Prompt = "R", ShortName = "Note:VAT Inclusive price per unit")]
        public decimal StorageCost { get; set; }

        [Display(Name = "Common Name", Order = 40, GroupName = "General")]
        public string CommonName { get; set; } = "";

        [Display(Name = "Collection Reflex Template ID", Order = 42, GroupName = "General")]
        public long CollectionReflexTemplateID { get; set; } = -1;

        [Display(Name = "Fertility Reflex Template ID", Order = 43, GroupName = "General")]
        public long FertilityReflexTemplateID { get; set; } = -1;
    }
}

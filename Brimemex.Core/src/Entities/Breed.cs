/*
 * Describes one breed record linked to a Specie and a Company, with display metadata for each
 * field. The class holds data only and runs no logic of its own.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
  public class Breed
  {
    public Breed()
    {



    }

    [Key]
    public long BreedID { get; set; }
    [Display(Name = "Description", GroupName = "General", Order = 1)]
    public string Description { get; set; } = "";
    [Display(Name = "Code", GroupName = "General", Order = 2)]
    public string Code { get; set; } = "";
    [Display(Name = "Is Imported", GroupName = "General", Order = 3)]
    public bool IsImported { get; set; } = false;
    [Display(Name = "Legacy ID", GroupName = "General", Order = 4)]
    public long LegacyID { get; set; } = -1;
    [Display(Name = "Specie", GroupName = "General", Order = 5, Prompt = "", ShortName = "NOTE:ENTITY~Species;SpecieID;Description;Description<>'';Specie_SpecieID;Breeds;SpecieID>-1")]
    public virtual Specie Specie { get; set; }
    /// <summary>
    /// ShortName carries note text here rather than a short label. The decimal is 0 when unset.
    /// </summary>
    [Display(Name = "Cryostorage Cost per Unit",GroupName = "General", Order = 6, Prompt = "R", ShortName = "Note:VAT Inclusive price per unit" )]
    public decimal StorageCost { get; set; }
    [Display(Name = "Is Deleted", GroupName = "General", Order = 7)]
    public bool IsDeleted { get; set; } = false;
    public virtual Company Company { get; set; }


}
}

/*
 * Keyed lookup entity holding only a Description, null until set, and a reference to the owning
 * Company.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class StrawType
    {
        #region bunch of properties

        [Key]
        public long StrawTypeID { get; set; }
        public string Description { get; set; }
        #endregion 
        #region navigation properties
        
        public virtual Company Company { get; set; }        
        #endregion 
    }
}

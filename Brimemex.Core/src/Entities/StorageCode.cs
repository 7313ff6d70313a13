/*
 * Keyed lookup entity pairing a Code with a Description under an owning Company; both strings
 * start null because they have no initializers.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class StorageCode
    {
        #region bunch of properties

        [Key]
        public long StorageCodeID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        #endregion 
        #region navigation properties
        
        public virtual Company Company { get; set; }        
        #endregion 
    }
}

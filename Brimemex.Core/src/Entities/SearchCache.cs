/*
 * Saves a search term for a user, identified by a plain UserID rather than a navigation property,
 * with a deleted flag.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class SearchCache
    {
        [Key]
        public long SearchCacheID { get; set; }
        public long UserID { get; set; }
        public string SearchTerm { get; set; }
        public bool IsDeleted { get; set; }
        public SearchCache() { }
    }
}

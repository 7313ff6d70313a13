using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
{
    public static partial class Dropdown
    {
        /// <summary>
        /// The company's undeleted entry with this key and every entry below it, found by
        /// following ParentKey down from the key. Empty when no entry has the key.
        /// </summary>
        public static async Task<List<Entities.Dropdown>> Descendants(long companyID, string key)
        {
            using (var db = new DatabaseContext())
            {
                List<Entities.Dropdown> all = await db.Dropdowns.Where(d => d.Company.CompanyID == companyID && d.IsDeleted == false).ToListAsync();
                List<Entities.Dropdown> found = all.Where(d => d.Key == key).ToList();
                // Breadth first: each entry found adds its children, so the list grows as it is walked.
                for (int i = 0; i < found.Count; i++)
                    if (!string.IsNullOrEmpty(found[i].Key))
                        found.AddRange(all.Where(d => d.ParentKey == found[i].Key && !found.Contains(d)).ToList());
                return found;
            }
        }
    }
}

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Translated description of a billable item in a given language
    /// </summary>
    public class Translation
    {   
        /// <summary>
        /// A Translation gives one language's description for a billable item; nothing here stops
        /// two rows for the same item and language.
        /// </summary>
        [Key]
        public Int64 TranslationID { get; set; } 
        #region Navigation Keys
        /// <summary>
        /// The BillableItem navigation is virtual, so Entity Framework can lazy-load the item.
        /// </summary>
        public virtual BillableItem BillableItem { get; set; }   // RN-11
        #endregion Navigation Keys
        #region Properties
        /// <summary>
        /// Language is an enum, so it is stored as its underlying integer value; renumbering the
        /// members would change the meaning of rows that are already stored.
        /// </summary>
        public Languages Language { get; set; }  // RN-12
        /// <summary>
        /// Description has no default, so it is null until it is set.
        /// </summary>
        public string Description { get; set; }  // RN-13
        /// <summary>
        /// IsActive defaults to false here, unlike most entities, so a new translation is inactive
        /// until it is turned on.
        /// </summary>
        public bool IsActive { get; set; }  // RN-14
        /// <summary>
        /// IsDeleted marks a soft delete; queries have to leave these rows out themselves.
        /// </summary>
        public bool IsDeleted { get; set; }  // RN-15
        /// <summary>
        /// Company is not virtual, so it is loaded only when included in the query.
        /// </summary>
        public Company Company { get; set; }  //RN-16 
        #endregion
    }
}

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Maps a code to a .Net Entity class, based on a SQL query
    /// </summary>
    public class SubjectDefinition
    {
        #region Primary Keys
        /// <summary>
        /// Database record ID
        /// </summary>
        [Key]
        public Int64 SubjectDefinitionID { get; set; } 
        #endregion
        #region Navigation Keys     
        /// <summary>
        /// Database foreign key reference to the companies / organisations table
        /// </summary>
        public virtual Company Company { get; set; }  // RN-15
        #endregion Navigation Keys 
        #region Properties
        /// <summary>
        /// The code with which the data will be found in a profile
        /// </summary>
        [Display(Name = "Code", Order = 10, GroupName = "General")]
        public string Code { get; set; }       //RN-09
        /// <summary>
        /// The Entity or table that will be mapped e.g. Subjects
        /// </summary>
        [Display(Name = "Mapped Database Entity Table", Order = 20, GroupName = "General", ShortName = "Note:Internal EF mapped table name. ReadOnly")]
        public string MappedEntity { get; set; }   // RN-10
        /// <summary>
        /// An aggregate function such as COUNT etc.
        /// </summary>
        [Display(Name = "Aggregate Function", Order = 30, GroupName = "General", ShortName = "Note:T-SQL: SUM, COUNT, MAX, MIN, etc.")]
        public string AggregateFunction { get; set; }  // RN-11
        /// <summary>
        /// SQL Where Clause
        /// </summary>
        [Display(Name = "SQL WHERE Clause", Order = 40, GroupName = "General", ShortName = "Note: T-SQL where query clause")]
        public string Condition { get; set; } // RN-12
        /// <summary>
        /// is Active
        /// </summary>
        [Display(Name = "Is Active", Order = 50, GroupName = "General")]
        public bool IsActive { get; set; } = true;   // RN-13
        #endregion
    }
}

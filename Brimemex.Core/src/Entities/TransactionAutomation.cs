/*
 * Holds settings for reading an imported file: a FileType, a StartRow and three column letters
 * (defaults A, B and C) labelled for sample number, test code and result. It also holds a test
 * code to match, a ResultTranslation with an input parameter and an output value, and a
 * transaction code to update. The class contains no logic; Order, IsActive and IsDeleted are plain
 * values left to whatever runs these rules.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class TransactionAutomation
    {
        #region bunch of properties

        [Key]
        public long TransactionAutomationID { get; set; }

        [Display(Name = "Description", Order = 10, GroupName = "General")]
        public string Description { get; set; }
            = "";
        [Display(Name = "File Type", Order = 20, GroupName = "General", Prompt = "", ShortName = "")]
        public FileType FileType { get; set; }
        /// <summary>
        /// Defaults to 1 and is an int with no range check, so 0 or negative values are accepted.
        /// </summary>
        [Display(Name = "Start Row", Order = 20, GroupName = "General", Prompt = "", ShortName = "Note: The first row to start analysing")]
        public int StartRow { get; set; } = 1;
        [Display(Name = "Test Code to Match", Order = 20, GroupName = "General", Prompt = "", ShortName = "")]
        public string TestCodeToMatch { get; set; }
            = "";
        /// <summary>
        /// Column references are letter strings rather than indices, and nothing here stops two of
        /// them from naming the same column.
        /// </summary>
        [Display(Name = "Sample Number Column", Order = 20, GroupName = "General", Prompt = "", ShortName = "Note: The lab number or sample number identifying the subject")]
        public string SampleNumberColumn { get; set; }
            = "A";
        [Display(Name = "Test Code Column", Order = 20, GroupName = "General", Prompt = "", ShortName = "")]
        public string TestCodeColumn { get; set; }
            = "B";
        [Display(Name = "Test Result Column", Order = 20, GroupName = "General", Prompt = "", ShortName = "")]
        public string TestResultColumn { get; set; }
            = "C";
        [Display(Name = "Result Translation", Order = 20, GroupName = "General", Prompt = "", ShortName = "")]
        public ResultTranslation ResultTranslation { get; set; }
        [Display(Name = "Translation Input Parameter", Order = 20, GroupName = "General", Prompt = "", ShortName = "")]
        public string TranslationInputParameter { get; set; }
            = "";
        [Display(Name = "Translation Output Value", Order = 20, GroupName = "General", Prompt = "", ShortName = "")]
        public string TranslationOutputValue { get; set; }
            = "";
        [Display(Name = "Transaction Code to Update", Order = 20, GroupName = "General", Prompt = "", ShortName = "Note: A laboratory or financial test code to find and update")]
        public string TransactionCodeToUpdate { get; set; }
            = "";

        /// <summary>
        /// The property Order is separate from the Display attribute's Order argument: the argument
        /// (20) is the display position, while the property is the stored execution position and
        /// defaults to 0.
        /// </summary>
        [Display(Name = "Execution Order", Order = 20, GroupName = "General", Prompt = "", ShortName = "Note: A laboratory or financial test code to find and update")]
        public int Order { get; set; }

        public bool IsDeleted { get; set; }
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// Unlike the other fields, CreatedAt is a non-nullable DateTime with no initializer, so a
        /// new rule holds DateTime.MinValue until it is set.
        /// </summary>
        [Display(Name = "Created At", Order = 60, GroupName = "General", Prompt = "", ShortName = "READONLY")]
        public DateTime CreatedAt { get; set; }

        [Display(Name = "Created By", Order = 70, GroupName = "General", ShortName = "READONLY")]
        public string CreatedBy { get; set; }
            = "";

        #endregion 
        #region navigation properties
        
        public virtual Company Company { get; set; }
        
        #endregion 

    }
}

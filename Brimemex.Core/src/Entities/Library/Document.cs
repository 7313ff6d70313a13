/*
 * Defines three related records for a document library. A Document points to a stored file and
 * belongs to a Folder and a Company. A Folder is described by string keys. A Version repeats a
 * document's file fields with a version number and links back to its Document. Display attributes
 * give the annotated properties a label, a sort order and a group. ShortName "ReadOnly" and Prompt
 * "MB" carry extra text for whatever renders them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Brimemex;
using Brimemex.Core;
using Brimemex.Core.Entities;
using Brimemex.Core.Entities.Core;
using System.IO;


namespace Brimemex.Core.Entities.Library
{
    /// <summary>
    /// Stores facts about the file, such as path, extension, size and thumbnail, next to category,
    /// notes and tags entered by the user; nothing here reads the file, so size and extension stay
    /// as assigned.
    /// </summary>
    public class Document
    {
        [Key]
        [Display(Name = "System Identifier", Order = 200, GroupName = "General", ShortName = "ReadOnly")] 
        public long DocumentID { get; set; }

        [Display(Name = "Document Path", Order = 77, GroupName = "General")] 
        public string DocumentPath { get; set; } = "";
       
        [Display(Name = "Category", Order = 20, GroupName = "General")] 
        public string Category { get; set; } = "";

        [Display(Name = "Extension", Order = 30, GroupName = "General", ShortName = "ReadOnly")] 
        public string FileExtension { get; set; } = "";

        /// <summary>
        /// Size is a decimal count of megabytes, and Prompt carries the unit text, so a 2.5 MB file
        /// is stored as 2.5 rather than as bytes.
        /// </summary>
        [Display(Name = "Size", Order = 40, GroupName = "General", Prompt = "MB", ShortName = "ReadOnly")] 
        public decimal SizeInMB { get; set; }

        [Display(Name = "Notes", Order = 90, GroupName = "General")] 
        public string Notes { get; set; } = "";

        [Display(Name = "Tags", Order = 100, GroupName = "General")] 
        public string Tags { get; set; } = "";

        /// <summary>
        /// FlagColor is comma-separated red, green and blue text that starts as white, and it
        /// shares Order 100 with Tags.
        /// </summary>
        [Display(Name = "Flag Colour", Order = 100, GroupName = "General")]
        public string FlagColor { get; set; } = "255,255,255";

        [Display(Name = "Thumbnail", Order = 77, GroupName = "General")] 
        public string ThumbnailPath { get; set; } = "";

        /// <summary>
        /// DateTime.Now runs when the object is constructed, so a new Document is stamped with
        /// local clock time until something assigns another value.
        /// </summary>
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")] 
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")] 
        public string CreatedBy { get; set; } = "";

        [Display(Name = "Display Order", Order = 120, GroupName = "Other")] 
        public int DisplayOrder { get; set; }
        /// <summary>
        /// CreatedByUserID has no Display attribute and holds -1 until a caller assigns a user ID.
        /// </summary>
        public long CreatedByUserID { get; set; } = -1;
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Folder and Company are this record's only links to other records; both are virtual and
        /// stay null until set.
        /// </summary>
        public virtual Folder Folder { get; set; }
        public virtual Company Company { get; set; }
    }
    
    /// <summary>
    /// Folder has no reference to other folders. Key, ParentKey and RootKey are plain strings that
    /// start empty, so any relation between folders through them is matched by value and is not
    /// checked here.
    /// </summary>
    public class Folder
    {
        [Key]
        [Display(Name = "System Identifier", Order = 200, GroupName = "General", ShortName = "ReadOnly")]
        public long FolderID { get; set; }
        /// <summary>
        /// The blank line does not detach this attribute: it applies to DisplayOrder below.
        /// DisplayOrder is a long here, whereas Document and Version use int fields with Order 120.
        /// </summary>
        [Display(Name = "Display Order", Order = 120, GroupName = "General")]

        public long DisplayOrder { get; set; }
        [Display(Name = "Description", Order = 10, GroupName = "General")] 
        public string Description { get; set; } = "";

        [Display(Name = "Value", Order = 20, GroupName = "General")] 
        public string Value { get; set; } = "";

        [Display(Name = "Key", Order = 100, GroupName = "General")] 
        public string Key { get; set; } = "";

        [Display(Name = "Parent Key", Order = 110, GroupName = "General")]
        public string ParentKey { get; set; } = "";

        [Display(Name = "Root Key", Order = 115, GroupName = "General")]
        public string RootKey { get; set; } = "";

        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")] 
        public DateTime? CreatedAt { get; set; } = DateTime.Now;

        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")] 
        public string CreatedBy { get; set; } = "";
        public long CreatedByUserID { get; set; } = -1;
        public bool IsDeleted { get; set; }
        /// <summary>
        /// IsActive has no initializer here, unlike Document and Version, so a new Folder starts
        /// with IsActive false.
        /// </summary>
        public bool IsActive { get; set; }
        public virtual Company Company { get; set; }  
    }

    /// <summary>
    /// Repeats Document's file fields (path, extension, size, thumbnail) under its own key,
    /// together with a version Number that starts at zero; nothing here checks that the numbers are
    /// unique or increasing for a document.
    /// </summary>
    public class Version
    {
        [Key]
        [Display(Name = "System Identifier", Order = 200, GroupName = "General", ShortName = "ReadOnly")]
        public long DocumenVersionID { get; set; }

        [Display(Name = "Document Path", Order = 77, GroupName = "General")]
        public string DocumentPath { get; set; } = "";
        [Display(Name = "Version Number", Order = 120, GroupName = "Other")]
        public int Number { get; set; }
        [Display(Name = "Extension", Order = 30, GroupName = "General", ShortName = "ReadOnly")]
        public string FileExtension { get; set; } = "";
        [Display(Name = "Size", Order = 40, GroupName = "General", Prompt = "MB", ShortName = "ReadOnly")]
        public decimal SizeInMB { get; set; }
        [Display(Name = "Thumbnail", Order = 77, GroupName = "General")]
        public string ThumbnailPath { get; set; } = "";
        [Display(Name = "Created At", Order = 1000, GroupName = "System", ShortName = "ReadOnly")]
        public DateTime? CreatedAt { get; set; } = DateTime.Now;
        [Display(Name = "Created By", Order = 1001, GroupName = "System", ShortName = "ReadOnly")]
        public string CreatedBy { get; set; } = "";
        public long CreatedByUserID { get; set; } = -1;
        public bool IsActive { get; set; } = true;
        public bool IsDeleted { get; set; }
        /// <summary>
        /// The Document reference is the only link from a Version back to its document; no separate
        /// document ID property is declared.
        /// </summary>
        public virtual Document Document { get; set; }
        public virtual Company Company { get; set; }
    }
}

/*
 * Holds a free-text note for a client within a company, with who created it and when, lock and
 * visibility flags, and the legacy id used on import.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    public class Note
    {
        [Key]
        public long NoteID { get; set; }
        public virtual Company Company { get; set; }
        public virtual Client Client { get; set; }
        public string Notes { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }

        public bool IsLocked { get; set; }
        /// <summary>
        /// No initializer, so a new note starts with IsVisible false until set.
        /// </summary>
        public bool IsVisible { get; set; }
        public bool IsImported { get; set; }
        public long LegacyID { get; set; }

        public Note()
        {
        }
    }
}

/*
 * Defines History.Entry, which pairs a Type (Session, Subject or Client) with a control parameter
 * and a display name.
 */
using System;
using System.Data.Entity;

namespace Brimemex.Core.Classes
{
    public class History
    {
        public History() { }

        /// <summary>
        /// Type is stored in a byte.
        /// </summary>
        public enum Type : byte { Session, Subject, Client };

        public class Entry
        {
            public Entry() { }

            public History.Type Type { get; set; }
            public string ControlParameter { get; set; }
            public string DisplayName { get; set; }
        }
    }
}

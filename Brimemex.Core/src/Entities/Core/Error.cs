/*
 * Holds one recorded error as an ID, a summary, detail text, and the time and author of its
 * creation; the constructor sets nothing.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Brimemex.Core.Entities.Core
{
    public class Error
    {
        public long ErrorID { get; set; }
        public string Summary { get; set; }
        public string Detail { get; set; }
        public DateTime CreatedAt { get; set; }
        public string CreatedBy { get; set; }

        public Error() { }

    }

}

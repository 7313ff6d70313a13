/*
 * Holds one geolocated point: latitude, longitude, a formatted address, GUID and entity strings,
 * and a distance value. Every string starts empty rather than null.
 */
using System.Data.Entity;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Classes

{
    public class GoogleGeolocation
    {

        public GoogleGeolocation() { }
        /// <summary>
        /// ID defaults to -1, not 0.
        /// </summary>
        public long ID { get; set; } = -1;
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string FormattedAddress { get; set; } = "";
        public string GUID { get; set; } = "";
        public string Entity { get; set; } = "";
        public double Distance { get; set; }
        
    }


}

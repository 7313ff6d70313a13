/*
 * Declares FDI, a record of weather readings and fire-danger display values, plus a static class
 * FDR whose asynchronous GetFDIs is declared to return a list of FDI records.
 */
using System;
using System.Collections.Generic;

namespace Brimemex.EMS.Classes
{
    public static class FDR
    {
        public static async System.Threading.Tasks.Task<List<FDI>> GetFDIs()
        {
            return null;
        }
    }
    
    public class FDI
    {
        /// <summary>
        /// Index defaults to -1 until it is set, as AssignedAffiliateID does. The nullable readings
        /// start null, so a missing reading can be told apart from a real zero.
        /// </summary>
        public int Index { get; set; } = -1;
        public DateTime? PredictedAt { get; set; } = null;
        public int? Rainfall24hours { get; set; } = null;
        public int? HumidityMin { get; set; } = null;
        public int? HumidityMax { get; set; } = null;
        public int? TemperatureMin { get; set; } = null;
        public int? TemperatureMax { get; set; } = null;
        /// <summary>
        /// Each wind reading has a numeric degree, a cardinal string and a speed for each of the
        /// suffixes 6, 12 and 18. All of them start null.
        /// </summary>
        public decimal? WindDirectionDegrees6 { get; set; } = null;
        public string WindDirectionCardinal6 { get; set; } = null;
        public decimal? WindSpeed6 { get; set; } = null;
        public decimal? WindDirectionDegrees12 { get; set; } = null;
        public string WindDirectionCardinal12 { get; set; } = null;
        public decimal? WindSpeed12 { get; set; } = null;
        public decimal? WindDirectionDegrees18 { get; set; } = null;
        public string WindDirectionCardinal18 { get; set; } = null;
        public decimal? WindSpeed18 { get; set; } = null;
        public int? FdiMin { get; set; } = null;
        public int? FdiMax { get; set; } = null;
        public string Range { get; set; } = "";
        /// <summary>
        /// Until set, FireDanger reads "Unavailable" and HexColor is white (#FFFFFF), so a record
        /// that was never filled in still has text and a colour to show.
        /// </summary>
        public string FireDanger { get; set; } = "Unavailable";
        public string Ratings { get; set; } = "";
        public string HexColor { get; set; } = "#FFFFFF";
        public string ColourDescription { get; set; } = "";
        public string Summary { get; set; } = "";
        public long AssignedAffiliateID { get; set; } = -1;
        public string AssignedAffiliateName { get; set; } = "";
        public string AreaDescription { get; set; } = "";
    }
}

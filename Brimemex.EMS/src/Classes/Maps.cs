/*
 * Builds JSON array text of map markers for one company's photos of one assignment type, leaving
 * out closeout proofs and deleted photos. MarkersOldSQL reads rows through a raw query via
 * Helpers.GetDataTableAsync, while Markers queries Photos through DatabaseContext and keeps at
 * most count of them. Both write each marker with square brackets standing in for braces and then
 * swap them. They join the markers with ",\r\n", strip the final separator and wrap the result in
 * brackets. Every text value passes through JsonText for escaping.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace Brimemex.EMS.Classes
{
    public class Maps
    {
        /// <summary>
        /// Also requires IsActive = 1. With no matching rows the loop adds nothing and the result
        /// is "[]".
        /// </summary>
        public static async System.Threading.Tasks.Task<String> MarkersOldSQL(long companyID, AssignmentTypes assignmentType)
        {
            DataTable photosTable = await Helpers.GetDataTableAsync("SELECT * FROM Photos WHERE Company_CompanyID = " + companyID + " AND IsDeleted = 0 AND IsActive = 1"
                                                        + " AND IsCloseoutProof = 0 and AssignmentType = " + (int)assignmentType);

            string markers = "";

            // rowCount holds the row count once, so the loop bound is read only at the start.
            for (int rowCount = photosTable.Rows.Count, rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                string locationMakrker = photosTable.Rows[rowIndex]["LocationMarker"].ToString();
                string lat = photosTable.Rows[rowIndex]["Latitude"].ToString();
                string lng = photosTable.Rows[rowIndex]["Longitude"].ToString();

                string icon = "sign/" + assignmentType + ".png";
                string address = "";
                string category = photosTable.Rows[rowIndex]["Category"].ToString();
                string description = photosTable.Rows[rowIndex]["Description"].ToString();
                string createdBy = photosTable.Rows[rowIndex]["CreatedBy"].ToString();
                string createdAt = photosTable.Rows[rowIndex]["CreatedAt"].ToString();
                string imagePath = ""; 
                // Literal braces would clash with string.Format placeholders, so the template uses
                // brackets and the next line turns them into braces; lat and long go in unquoted,
                // as numbers.
                var marker = string.Format("[\"id\":{0},\"locationMarker\":\"{1}\",\"position\":[\"lat\":{2},\"long\":{3}], \"icon\":\"{4}\", \"address\":\"{5}\", \"category\":\"{6}\", \"createdBy\":\"{7}\", \"createdAt\":\"{8}\", \"description\":\"{9}\", \"imagePath\":\"{10}\"],\r\n", rowIndex, JsonText(locationMakrker), lat, lng, JsonText(icon), JsonText(address), JsonText(category), JsonText(createdBy), JsonText(createdAt), JsonText(description), JsonText(imagePath));
                marker = marker.Replace("[", "{").Replace("]", "}");
                markers = markers + marker;
            }

            markers = markers.Trim();
            // The first Trim drops the trailing \r\n so the last comma sits at the end, e.g.
            // "{a},\r\n{b},\r\n" becomes "{a},\r\n{b}".
            markers = markers.Trim(new char[] { ',' });

            return "[" + markers + "]";
        }
        
        /// <summary>
        /// Logs and returns null on any exception instead of throwing; unlike MarkersOldSQL it has
        /// no IsActive filter.
        /// </summary>
        public static async System.Threading.Tasks.Task<String> Markers(long companyID, int count, AssignmentTypes assignmentType )
        {
            try
            {
                var data = new DatabaseContext();
                var photos = await data.Photos.Where(p => p.Company.CompanyID == companyID && p.AssignmentType == assignmentType && p.IsCloseoutProof == false && p.IsDeleted == false).Take(count).ToListAsync();

                string markers = "";
                int x = 0;

                foreach(Photo photo in photos)
                {
                    // Incremented before use, so ids start at 1 here but at 0 in MarkersOldSQL.
                    ++x;
                    string icon = "sign/" + assignmentType + ".png";
                    string address = "";
                    string imagePath = "";
                    string marker = string.Format("[\"id\":{0},\"locationMarker\":\"{1}\",\"position\":[\"lat\":{2},\"long\":{3}], \"icon\":\"{4}\", \"address\":\"{5}\", \"category\":\"{6}\", \"createdBy\":\"{7}\", \"createdAt\":\"{8}\", \"description\":\"{9}\", \"imagePath\":\"{10}\"],\r\n", x, JsonText(photo.LocationMarker), photo.Latitude, photo.Longitude, JsonText(icon), JsonText(address), JsonText(photo.Category), JsonText(photo.CreatedBy), JsonText(photo.CreatedAt), JsonText(photo.Description), JsonText(imagePath));
                    marker = marker.Replace("[", "{").Replace("]", "}");
                    markers = markers + marker;
                }

                markers = markers.Trim();
                markers = markers.Trim(new char[] { ',' });

                return "[" + markers + "]";
            }
            catch(Exception ex)
            {
                Helpers.Log("Markers Error", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Escapes a value as a JSON string, HTML-sensitive characters included, then cuts off the
        /// surrounding quotes because the templates supply their own; null becomes an empty string.
        /// </summary>
        private static string JsonText(object value)
        {
            string quoted = JsonConvert.ToString(value == null ? "" : value.ToString(), '"', StringEscapeHandling.EscapeHtml);
            return quoted.Substring(1, quoted.Length - 2);
        }
    }
}

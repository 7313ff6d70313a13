/*
 * Reads and updates photo records and builds an HTML timeline of a task's history. The lookup
 * methods and SetPhotoReport each open a fresh DatabaseContext, and LoadTasksPagingV2 fetches one
 * page of results from the web API using the session's address and credentials. CreateTimeline
 * queries the TaskTimeline rows for a photo and fills a task template per row and a snapshot
 * template per image from GetSnapshots. It then writes the assembled page to a new HTML file.
 * PhotoPage is the request body for the paging call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;

namespace Brimemex.Core.Classes
{
    public class Photos
    {
        /// <summary>
        /// Matches rows whose PhotoID equals the argument and returns the first hit, or null when
        /// there is none.
        /// </summary>
        public static async Task<Photo> GetPhotoFromLinkedID(long linkedPhotoID)
        {
            var db = new DatabaseContext();
            var photo = await db.Photos.FirstOrDefaultAsync(p => p.PhotoID == linkedPhotoID);

            return photo;
        }

        /// <summary>
        /// Returns the photo with that key, or null when none exists.
        /// </summary>
        public static async Task<Photo> GetPhotoFromID(long photoID)
        {
            var db = new DatabaseContext();
            var photo = await db.Photos.FindAsync(photoID);

            if (photo != null)
                return photo;
            else
                return null;
        }

        /// <summary>
        /// Returns false without writing anything when the photo does not exist. Otherwise it
        /// records the report URL, the local creation time and the author, sets IsReportCreated and
        /// saves.
        /// </summary>
        public static async Task<bool> SetPhotoReport(long photoID, string reportUrl, string createdBy)
        {
            var db = new DatabaseContext();
            var photo = await db.Photos.FindAsync(photoID);

            if (photo != null)
            {
                photo.ReportPath = reportUrl;
                photo.ReportCreatedAt = DateTime.Now;
                photo.ReportCreatedBy = createdBy;
                photo.IsReportCreated = true;
                await db.SaveChangesAsync();

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The parameter is sent as PhotoPage.Parameter, and snapshots are always excluded. The
        /// response Content is deserialized as PhotoResults whatever the HTTP status is.
        /// </summary>
        public static async Task<PhotoResults> LoadTasksPagingV2(string parameter, string searchTerm, int page,
            int pageSize)
        {
            var username = parameter;
            var photoPage = new PhotoPage
            {
                Parameter = username,
                SearchTerms = searchTerm,
                Page = page,
                PageSize = pageSize,
                IncludeSnapshots = false
            };

            var client = new RestClient(Session.WebAPIPath);
            var request = new RestRequest("/photo/page-desktop", Method.Post);
            request.Authenticator = new HttpBasicAuthenticator(Session.UserName, Session.Password);
            request.AddHeader("Content-Type", "application/json");
            request.AddJsonBody(photoPage);

            var tasks = await client.ExecuteAsync(request);
            var list = JsonConvert.DeserializeObject<PhotoResults>(tasks.Content);
            return list;
        }

        /// <summary>
        /// Row order matters: the earliest row by CreatedAt is shown as the creation entry, and
        /// every later row as an assignment. previousDate is set only on that first row, so each
        /// "+N days" counts from creation, not from the row before. The file name carries the
        /// current tick count, so each call writes a new file, and its path is returned.
        /// </summary>
        public static async Task<string> CreateTimeline(long originalPhotoID)
        {
            var outputPath = $@"C:\Users\operator\Downloads\timeline\timeline_{DateTime.Now.Ticks}.html";

            var template = File.ReadAllText(@"C:\Users\operator\Downloads\timeline\timeline-template.html");
            var templateTask = File.ReadAllText(@"C:\Users\operator\Downloads\timeline\task-template.html");
            var templateSnapshot = File.ReadAllText(@"C:\Users\operator\Downloads\timeline\snapshots-template.html");

            var templates = "";

            var sql = $"SELECT * FROM TaskTimeline WHERE OriginalPhotoID = {originalPhotoID} ORDER BY CreatedAt;";
            var dt = await Helpers.GetDataTableAsync(sql, 3, 1000);

            var ctr = 0;
            var previousDate = default(DateTime);

            foreach (DataRow dr in dt.Rows)
            {
                ctr++;

                var currentDate = (DateTime)dr["CreatedAt"];
                var status = FormatNull(dr["AssignmentDescription"]);
                var name = FormatNull(dr["Name"]);
                var companyName = FormatNull(dr["CompanyName"]);
                var assigned = "Assigned to";

                // The first row is shown as Pending and credited to CreatedBy with no company,
                // whatever its own assignment fields hold.
                if (ctr == 1)
                {
                    previousDate = currentDate;
                    status = "Pending";
                    assigned = "Created by";
                    name = FormatNull(dr["CreatedBy"]);
                    companyName = "";
                }
                else assigned = "Assigned to";

                // Only the whole-day part of the span is shown: ten days minus one hour displays
                // as +9 days.
                var timespan = currentDate - previousDate;
                var scheduledAt = FormatNull(dr["ScheduledAt"]);
                var photoID = FormatNull(dr["PhotoID"]);
                var location = FormatNull(dr["LocationMarker"]);
                var description = FormatNull(dr["Description"]);
                var image = FormatNull(dr["ImagePath"]);
                var uid = FormatNull(dr["UID"]);
                // Formatting to minutes and parsing back drops the seconds before the relative
                // text is computed.
                var relative = Helpers.RelativeDate(DateTime.Parse(currentDate.ToString("yyyy-MM-dd HH:mm")));

                var output_task = templateTask.Replace("*|CREATEDAT|*",
                    $"{currentDate.ToString("yyyy-MM-dd HH:mm")} (+{timespan.Days} days)");

                // The TAT label is added only when ScheduledAt has a value; otherwise the
                // placeholder is cleared.
                if (scheduledAt != "")
                    output_task = output_task.Replace("*|SCHEDULEDAT|*", "(TAT " + scheduledAt + ")");
                else
                    output_task = output_task.Replace("*|SCHEDULEDAT|*", scheduledAt);

                output_task = output_task.Replace("*|UID|*", uid);
                output_task = output_task.Replace("*|GEOLOCATION|*", location);
                output_task = output_task.Replace("*|DESCRIPTION|*", description);
                output_task = output_task.Replace("*|RELATIVE|*", "About " + relative.ToLower() + " (" + status + ")");
                output_task = output_task.Replace("*|NAME|*", assigned + " <b>" + name + "</b> / " + companyName);

                // Status is compared in upper case, so its case in the data does not matter. Any
                // status other than these three gets the default color.
                switch (status.ToUpper())
                {
                    case "PENDING":
                        output_task = output_task.Replace("*|COLOR|*", "#f25022");
                        break;
                    case "RESOLVED":
                        output_task = output_task.Replace("*|COLOR|*", "#feb903");
                        break;
                    case "CLOSED":
                        output_task = output_task.Replace("*|COLOR|*", "#7fba02");
                        break;
                    default:
                        output_task = output_task.Replace("*|COLOR|*", "#fff");
                        break;
                }

                // PhotoID must be present and numeric, because an empty value from FormatNull
                // makes long.Parse throw. The snapshot template is repeated once per image, in
                // Sequence order.
                var snapshots = GetSnapshots(long.Parse(photoID));
                var strSnap = "";

                foreach (var snapshot in snapshots)
                {
                    strSnap += templateSnapshot.Replace("*|PHOTO_URL|*", snapshot);
                }

                output_task = output_task.Replace("<!-- *|SNAPSHOTS|* -->", strSnap);
                templates += output_task + "\r\n";
            }

            template = template.Replace("<!-- *|TEMPLATES|* -->", templates);
            // The version placeholder gets the tick count, giving each generated page a distinct
            // value.
            template = template.Replace("*|VERSION|*", DateTime.Now.Ticks.ToString());

            File.WriteAllText(outputPath, template);

            return outputPath;
        }

        /// <summary>
        /// Runs synchronously, once per timeline row, and returns image paths in Sequence order
        /// with nulls as empty strings.
        /// </summary>
        private static List<string> GetSnapshots(long photoID)
        {
            var list = new List<string>();

            var dt = Helpers.GetDataTable($"SELECT * FROM Snapshots WHERE Photo_PhotoID = {photoID} ORDER BY Sequence;");

            foreach (DataRow dr in dt.Rows)
            {
                list.Add(FormatNull(dr["ImagePath"]));
            }

            return list;
        }

        /// <summary>
        /// Maps both DBNull.Value and null to an empty string, so template replacements never
        /// receive null.
        /// </summary>
        private static string FormatNull(object obj)
        {
            if (obj == DBNull.Value)
                return "";

            if (obj == null)
                return "";

            return obj.ToString();
        }
    }

    public class PhotoSearch
    {
        public string SearchTerms { get; set; }
        public AssignmentTypes AssignmentType { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public bool IsImportant { get; set; }
        public bool IsArchived { get; set; }
        public bool ShowAllMyOwn { get; set; }
        public int? ScheduledFromDays { get; set; }
        public int? ScheduledToDays { get; set; }
        public bool IsDeleted { get; set; }
        public TATTypes TATType { get; set; }
    }

    /// <summary>
    /// Serialized as the JSON body of the paging request.
    /// </summary>
    public class PhotoPage
    {
        public string Parameter { get; set; }
        public string SearchTerms { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public bool IncludeSnapshots { get; set; }
    }
}

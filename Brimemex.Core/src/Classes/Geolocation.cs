/*
 * Geographic helpers for a WinForms client that work against an Entity Framework DatabaseContext.
 * They build and sign Google Maps URLs, geocode addresses through the Google Maps library, test
 * points against polygons, and query stored Photos and Geolocations by spatial distance. They also
 * import KML and tab-separated files into Geolocation and Geofence rows, and toggle soft deletion
 * from a DataGridView selection. Each method opens its own DatabaseContext and saves its own
 * changes, so no tracked entities are shared between calls. Several imports take the company and
 * user name from Session, and call GetGeolocation to reverse-geocode each new point before saving
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Spatial;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Brimemex.Core;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// Every member is static. The only state is the Key field, which GoogleStaticMapCircle reads
    /// each time it builds a URL.
    /// </summary>
    public static class Geolocation
    {


        /// <summary>
        /// GoogleStaticMapCircle appends this value unchanged as the key query parameter of every
        /// static map URL.
        /// </summary>
        static string Key = "YOUR_STATIC_MAPS_API_KEY";

        public struct GoogleSignedUrl
        {
            /// <summary>
            /// Adds a signature to a Google Maps request URL using HMAC-SHA1. The url must be
            /// absolute, because the Uri constructor throws on a relative string. The key is
            /// expected in URL-safe Base64.
            /// </summary>
            public static string Sign(string url, string keyString)
            {
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                // Converts the URL-safe Base64 key alphabet back to standard Base64 ('-' to '+',
                // '_' to '/'), so Convert.FromBase64String can decode it.
                byte[] key = Convert.FromBase64String(keyString.Replace("-", "+").Replace("_", "/"));
                Uri uri = new Uri(url);
                // Only the path and query are hashed. The scheme and host are left out, and the
                // result is rebuilt from them afterwards.
                byte[] urlbytes = encoding.GetBytes(uri.LocalPath + uri.Query);
                HMACSHA1 hmac = new HMACSHA1(key);
                string signature = Convert.ToBase64String(hmac.ComputeHash(urlbytes));
                // Maps the signature back to the URL-safe alphabet, so it can sit in a query
                // string without escaping. Because '&signature=' is then appended, the url is
                // assumed to already carry a query.
                signature = signature.Replace("+", "-").Replace("/", "_");
                return uri.Scheme + "://" + uri.Host + uri.LocalPath + uri.Query + "&signature=" + signature;
            }
        }
     
        /// <summary>
        /// Even-odd ray casting: a horizontal ray runs from testPoint toward smaller X, and the
        /// result flips at each polygon edge it crosses. An odd number of crossings means inside.
        /// For the square (0,0),(10,0),(10,10),(0,10) and the point (5,5), only edge 3-0 crosses
        /// left of X=5 (at X=0), so the result is true. An empty list returns false, because the
        /// loop never runs.
        /// </summary>
        public static bool IsPointInPolygon(List<PointF> list, PointF testPoint)
        {
            PointF[] polygon = list.ToArray();

            bool result = false;
            // j trails i by one vertex and starts at the last one, so the first edge tested is the
            // closing edge from the last vertex back to the first.
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++)
            {
                // The edge counts only when its endpoints lie on opposite sides of testPoint.Y,
                // using a half-open test (< and >=) so a vertex exactly at that height is counted
                // once, not twice. Because the two Y values must then differ, the division in the
                // next test is never by zero.
                if (polygon[i].Y < testPoint.Y && polygon[j].Y >= testPoint.Y || polygon[j].Y < testPoint.Y && polygon[i].Y >= testPoint.Y)
                {
                    // Interpolates the X where the edge meets the horizontal line at testPoint.Y.
                    // Only crossings strictly left of the point toggle the result.
                    if (polygon[i].X + (testPoint.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < testPoint.X)
                    {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }

        /// <summary>
        /// Toggles soft deletion for every selected row. Rows are read by the "GeolocationID" or
        /// "GeofenceID" column, depending on geoEntity. A row that is already deleted is restored,
        /// and any other row is deleted. The grid colours and Tag change to match, so one call can
        /// delete some rows and restore others. Each row is saved separately, so rows handled
        /// before a failure stay saved. Any other GeoEntity value leaves the rows untouched.
        /// </summary>
        public static async Task DeleteEntity(DataGridView dgv, GeoEntity geoEntity)
        {
            DatabaseContext db = new DatabaseContext();

            DataGridViewSelectedRowCollection selection = dgv.SelectedRows;

            foreach (DataGridViewRow row in selection)
            {
                int rowIndex = row.Index;

                if (geoEntity == GeoEntity.Geolocation)
                {
                    // The cast to long requires the grid to expose this column, holding a boxed
                    // long, on every selected row.
                    long geolocationID = (long)dgv["GeolocationID", rowIndex].Value;
                    Entities.Geolocation geolocation = await db.Geolocations.FindAsync(geolocationID);
                    if (geolocation.IsDeleted)
                    {
                        //UN-Delete
                        dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.White;
                        // A restored row gets a white background and the Session highlight colour
                        // as its foreground, and its Tag is cleared. A deleted row gets grey
                        // colours and the Tag "DELETED", which marks its state inside the grid.
                        dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Session.HighlightDisabledDark;
                        dgv.Rows[rowIndex].Tag = null;
                        dgv.Rows[rowIndex].Selected = false;
                        geolocation.IsDeleted = false;
                        await db.SaveChangesAsync();
                    }
                    else
                    {
                        //DELETE
                        dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.LightGray;
                        dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Gray;
                        dgv.Rows[rowIndex].Tag = "DELETED";
                        dgv.Rows[rowIndex].Selected = false;
                        geolocation.IsDeleted = true;
                        await db.SaveChangesAsync();
                    }
                }
                else if (geoEntity == GeoEntity.Geofence)
                {
                    // The same toggle as the Geolocation branch, but keyed by the GeofenceID
                    // column and applied to the Geofences set.
                    long geofenceID = (long)dgv["GeofenceID", rowIndex].Value;
                    Geofence geofence = await db.Geofences.FindAsync(geofenceID);
                    if (geofence.IsDeleted)
                    {
                        //UN-Delete
                        dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.White;
                        dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Session.HighlightDisabledDark;
                        dgv.Rows[rowIndex].Tag = null;
                        dgv.Rows[rowIndex].Selected = false;
                        geofence.IsDeleted = false;
                        await db.SaveChangesAsync();
                    }
                    else
                    {
                        //DELETE
                        dgv.Rows[rowIndex].DefaultCellStyle.BackColor = Color.LightGray;
                        dgv.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Gray;
                        dgv.Rows[rowIndex].Tag = "DELETED";
                        dgv.Rows[rowIndex].Selected = false;
                        geofence.IsDeleted = true;
                        await db.SaveChangesAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one fixed placeholder Geolocation for the company, with set text and
        /// coordinates. Location and Tags are not assigned here. The method returns true after the
        /// save completes, and an exception propagates instead of producing false.
        /// </summary>
        public static async Task<bool> AddDefaultGeolocation(long companyID)
        {
            DatabaseContext db = new DatabaseContext();

            Company company = await db.Companies.FindAsync(companyID);
            Entities.Geolocation geolocation = new Entities.Geolocation
            {
                Company = company,
                Address = "Premium Option. Upgrade Today",
                CreatedAt = DateTime.Now,
                CreatedBy = "System",
                Description = "Markers Unavailable",
                Latitude = -25.752472,
                Longitude = 28.224689,
            };
            db.Geolocations.Add(geolocation);
            await db.SaveChangesAsync();
            return true;
        }

        /// <summary>
        /// Redeems a one-time token. The client whose GeolocationGUID equals the submitted GUID
        /// receives the coordinates through Clients.AddAddress. Its GUID is then overwritten, so a
        /// second submission with the same token finds no client and does nothing. The method
        /// returns true whether or not a client matched, and whatever the entity type is.
        /// </summary>
        public static async Task<bool> SaveGeolocation(GoogleGeolocation googleGeolocation)
        {
            DatabaseContext db = new DatabaseContext();

            string guid = googleGeolocation.GUID;
            double lat = googleGeolocation.Latitude;
            double lng = googleGeolocation.Longitude;
            // The entity name is compared case-insensitively, so "client" and "Client" both match.
            // Any other entity falls through to the return without saving.
            if (googleGeolocation.Entity.ToUpper() == "CLIENT")
            {
                Client client = await db.Clients.FirstOrDefaultAsync(c => c.GeolocationGUID == guid);
                if(client != null)
                {
                    await Clients.AddAddress(client, lat, lng);
                    // Overwriting the GUID with fixed text, and saving it together with the
                    // timestamp, is what stops the token from matching again.
                    client.GeolocationGUID = "Token Redeemed";
                    client.GeolocationAt = DateTime.Now;
                    await db.SaveChangesAsync();
                }
            }
            return true;
        }


        /// <summary>
        /// Geocodes free text and returns only the first result's formatted address and
        /// coordinates. It returns null when the status is not Ok or there are no results. Callers
        /// in this class pass a "lat,lng" string, which turns the call into a reverse lookup used
        /// to fill Geolocation.Address.
        /// </summary>
        public static async Task<GoogleGeolocation> GetGeolocation(string address)
        {
            // Signing credentials are assigned globally for every Google Maps service on each
            // call. The request must be made after this line so that it is sent with these
            // credentials.
            Google.Maps.GoogleSigned.AssignAllServices(new Google.Maps.GoogleSigned("YOUR_GEOCODING_API_KEY"));
            Google.Maps.Geocoding.GeocodingRequest request = new Google.Maps.Geocoding.GeocodingRequest()
            {
                Address = address
            };
            var response = await new Google.Maps.Geocoding.GeocodingService().GetResponseAsync(request);

            if (response.Status == Google.Maps.ServiceResponseStatus.Ok)
            {
                if (response.Results.Count() > 0)
                {
                    var result = response.Results.First();
                    return new GoogleGeolocation
                    {
                        FormattedAddress = result.FormattedAddress,
                        Latitude = result.Geometry.Location.Latitude,
                        Longitude = result.Geometry.Location.Longitude,
                    };
                }
            }
            return null;
        }

    

        /// <summary>
        /// Builds an unsigned Static Maps URL that draws a circle of radius rad around lat/lng. The
        /// circle is a filled path whose vertices are computed with the spherical destination-point
        /// formula. The radius is in metres, because it is divided by 1000 and then by 6371, the
        /// Earth radius in km. A rad of 0 or less adds no points and gives a plain centred map.
        /// Numbers use the invariant culture so decimal commas never appear in the URL.
        /// </summary>
        public static string GoogleStaticMapCircle(double lat, double lng, double rad, int width, int height, string mapType, int zoom, int detail = 8)
        {
            // method variables
            var pi = Math.PI;


            // Create the url start section
            string url = "center=" + lat.ToString(CultureInfo.InvariantCulture) + "," + lng.ToString(CultureInfo.InvariantCulture);

            // add zoom
            url = url + string.Format("&zoom={0}", zoom);

            // add key if supplyed
            url = url + "&key=" + Key;

            //add maptype
            url = url + "&maptype=" + mapType;

            // add height and width
            url = url + string.Format("&size={0}x{1}", width, height);

            // add circle color
            url = url + "&path=color:0xFB000077|fillcolor:0xFB000033|weight:1";

            // convert lat and lng to radians
            double latP = lat * pi / 180;
            // The formula works in radians. For example, rad = 1000 gives an angular distance of
            // 1/6371, about 0.000157 rad, or roughly 0.009 degrees of arc.
            double lngP = lng * pi / 180;

            // convert rad to radians
            double distDeg = ((rad / 1000.00) / 6371.00);

            // i is the bearing in degrees. Stepping from 0 through 360 inclusive with detail = 8
            // gives 46 vertices. The last one, at 360 degrees, lands on the first, which closes
            // the ring.
            int i;

            // draw circle points
            if (rad > 0)
            {
                // Smaller detail values give more vertices and a smoother circle, at the cost of a
                // longer URL.
                for (i = 0; i <= 360; i = i + detail)
                {
                    // current point in circle
                    double latPoint = i * pi / 180;

                    // calulate new point here
                    double latRad1 = Math.Asin(Math.Sin(latP) * Math.Cos(distDeg) + Math.Cos(latP) * Math.Sin(distDeg) * Math.Cos(latPoint));
                    // Longitude offset for the same bearing. It uses the new latitude, so latRad1
                    // must be computed first. The result is then converted back to degrees.
                    double lngRad1 = lngP + Math.Atan2(Math.Sin(latPoint) * Math.Sin(distDeg) * Math.Cos(latP), Math.Cos(distDeg) - Math.Sin(latP) * Math.Sin(latRad1));
                    double latF = latRad1 * 180 / pi;
                    double lngF = lngRad1 * 180 / pi;

                    // convert to string
                    string latS = latF.ToString(CultureInfo.InvariantCulture);
                    string lngS = lngF.ToString(CultureInfo.InvariantCulture);

                    // append to url string
                    url = url + "|" + latS + "," + lngS;
                }
            }

            // exit function
            return "https://maps.googleapis.com/maps/api/staticmap?" + url;

        }

        /// <summary>
        /// Returns the company's five photos nearest the given point. Ordering happens in the
        /// database through the spatial Distance function. Deleted photos are not filtered out, and
        /// fewer than five come back when the company has fewer.
        /// </summary>
        public static async Task<List<Photo>> GetClosestPhotos(decimal latitude, decimal longitude, long companyID)
        {
            DatabaseContext db = new DatabaseContext();

#pragma warning disable CA1305 // Specify IFormatProvider
#pragma warning disable CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
            // Well-known text puts longitude before latitude, hence the argument order. The
            // invariant culture keeps the decimal point that the WKT parser expects. FromText
            // without an SRID uses the default geography system (4326).
            DbGeography myLocation = DbGeography.FromText(string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", longitude, latitude));
#pragma warning restore CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
#pragma warning restore CA1305 // Specify IFormatProvider

            //Order by distance
            return await db.Photos.Where(g => g.Company.CompanyID == companyID)
                .OrderBy(g => g.Location.Distance(myLocation))
                .Take(5)
                .ToListAsync();
        }

        /// <summary>
        /// Returns up to count active, non-deleted geolocations for the company whose Tags equal
        /// the tags argument exactly, nearest first. Any exception, such as the spatial types
        /// failing to load, is logged, and the method returns null rather than an empty list, so
        /// callers must check for null.
        /// </summary>
        public static async Task<List<Entities.Geolocation>> GetClosestGeolocations(double latitude, double longitude, long companyID, int count, string tags)
        {
            try
            {
                DatabaseContext db = new DatabaseContext();

#pragma warning disable CA1305 // Specify IFormatProvider
#pragma warning disable CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
                DbGeography myLocation = DbGeography.FromText(string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", longitude, latitude));
#pragma warning restore CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
#pragma warning restore CA1305 // Specify IFormatProvider

                //Order by distance
                return await db.Geolocations.Where(g => g.Company.CompanyID == companyID && g.IsDeleted == false && g.IsActive == true && g.Tags == tags)
                    .OrderBy(g => g.Location.Distance(myLocation))
                    .Take(count)
                    .ToListAsync();
            }
            catch (Exception ex)
            {
                // This handler catches the query as well as the point parsing, so a database
                // failure is also reported under this log title.
                Helpers.Log("SqlServerTypes Error", ex.ToString());
                return null;
            }
            
        }

        /// <summary>
        /// Returns the user's non-deleted, non-closeout photos that lie within distance of the
        /// point, nearest first, with no limit on the count. For SRID 4326 geography, Distance is
        /// measured in metres, so distance is a radius in metres. Failures are logged, and the
        /// method returns null.
        /// </summary>
        public static async Task<List<Photo>> GetClosestPhotosCreatedByUser(double latitude, double longitude, long userID, double distance)
        {

            try
            {
                DatabaseContext db = new DatabaseContext();

#pragma warning disable CA1305 // Specify IFormatProvider
#pragma warning disable CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
                // The point is built in longitude-latitude order, as the WKT format requires.
                string myPoint = string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", longitude, latitude);
                DbGeography myLocation = DbGeography.FromText(myPoint);
#pragma warning restore CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
#pragma warning restore CA1305 // Specify IFormatProvider

                //Order by distance
                return await db.Photos.Where(p => p.CreatedByUserID == userID && p.IsDeleted == false && p.IsCloseoutProof == false && (p.Location.Distance(myLocation) <= distance))
                    .OrderBy(p => p.Location.Distance(myLocation))
                    .ToListAsync();
            }
            catch (Exception ex)
            {
                Helpers.Log("SqlServerTypes Error", ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds the distinct list of tags used by the company's active, non-deleted geolocations.
        /// Each Tags value is treated as a '#'-separated list. Tags keep the order in which they
        /// are first seen, and matching is case-sensitive, so "Farm" and "farm" are both kept.
        /// </summary>
        public static async Task<List<string>> ListCompanyCategories(long companyID)
        {
            List<string> Tags = new List<string>();
            // DISTINCT removes only identical Tags strings. Tags shared between different strings
            // are merged by the Contains check below.
            DataTable dt = await Helpers.GetDataTableAsync($"SELECT DISTINCT Tags FROM Geolocations WHERE Tags <> '' AND Company_CompanyID = {companyID} AND IsDeleted = 0 AND IsActive = 1");
            foreach (DataRow rw in dt.Rows)
            {
                // Collapses runs of up to four '#' and drops a space after '#', then splits on '#'
                // through a tab character. Example: "#farm## north#farm" becomes "#farm#
                // north#farm", then "#farm#north#farm". The leading separator is trimmed off, and
                // splitting gives farm, north and farm.
                foreach (string tag in rw["Tags"].ToString().Trim().Replace("####", "#").Replace("###", "#").Replace("##", "#").Replace("# ", "#").Replace("#", "\t").Trim().Split('\t'))
                {
                    string tag2 = tag.Trim() ?? "";
                    // Skips the empty pieces left by separators at the ends, and tags already
                    // added from this row or an earlier one.
                    if (tag2 != "" && !Tags.Contains(tag2))
                    {
                        Tags.Add(tag2);
                    }
                }
            }

            return Tags;
        }


        /// <summary>
        /// Parses a KML file and reads each placemark's name, description and coordinate points
        /// into local variables. Nothing is written to the database.
        /// </summary>
        public static void ImportKMLPolygons(string fileName)
        {
            XmlDocument xml_doc = new XmlDocument();
            xml_doc.Load(fileName);

            // Get the Placemarks.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml_doc.NameTable);
            nsmgr.AddNamespace("x", "http://www.opengis.net/kml/2.2");

            XmlNodeList placemarks = null;
            // Placemarks are looked for directly under Document first. Only if none are found does
            // the search look one Folder level down, so a file that has both reads only the
            // top-level ones.
            placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Placemark", nsmgr);
            if (placemarks.Count == 0)
            {
                placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Folder/x:Placemark", nsmgr);
            }

            // Process the placemarks.
            foreach (XmlNode node in placemarks)
            {
                // Get the node's InnerXml.
                List<PointF> points = new List<PointF>();
                string node_string = node.InnerXml;
                // Removes the default KML namespace declaration that InnerXml carries, so the
                // plain tag text passed to Helpers.GetString matches the serialized elements.
                node_string = node_string.Replace(" xmlns=\"http://www.opengis.net/kml/2.2\"", "");

                // Find the needed elements.
                string name = Helpers.GetString(node_string, "<name>", "</name>").Trim();
                string desc = Helpers.GetString(node_string, "<description>", "</description>").Trim();

                // Each line of the coordinates block is a "longitude,latitude[,altitude]" tuple.
                // This means the list is read one point per line.
                foreach (string coordinateString in Helpers.GetString(node_string, "<coordinates>", "</coordinates>").Trim().Split('\n'))
                {
                    string[] rawLatLong = coordinateString.Trim().Split(',');
                    string longit = rawLatLong[0];
                    string lat = rawLatLong[1];
                    // PointF stores longitude as X and latitude as Y, which matches
                    // IsPointInPolygon's convention of X before Y.
                    PointF point = new PointF(float.Parse(longit), float.Parse(lat));
                    points.Add(point);

                }
            }
        }

        /// <summary>
        /// Imports tab-separated rows of description, latitude and longitude as geolocations for
        /// the company, all with the same tags and creator. Lines with fewer than three fields are
        /// skipped. A value that does not parse becomes 0. Each row is saved as soon as it is
        /// built, and an optional label shows progress as "n/total".
        /// </summary>
        public static async Task<bool> ImportCSVGeolocations(string filename, long companyID, string userName, string tags, Label label)
        {
            DatabaseContext db = new DatabaseContext();

            Company company = await db.Companies.FindAsync(companyID);

            string text = File.ReadAllText(filename);
            //Get file lines
            string[] lines = text.Split('\r');
            // The total counts every piece produced by splitting on '\r', including blank and
            // skipped lines, so the progress count can run past the number of rows imported.
            int totalRows = lines.Length;
            int counter = 0;
            if (label != null)
            {
                // Splitting on '\r' alone leaves the '\n' of a CRLF pair at the start of the next
                // line. The Trim before splitting each line removes it.
                label.Text = string.Format("1/{0}", totalRows);
            }
            foreach (string line in lines)
            {
                counter++;
                if (label != null)
                {
                    label.Text = string.Format("{0}/{1}", counter, totalRows);
                }

                string[] items = line.Trim().Split('\t');
#pragma warning disable CA1305 // Specify IFormatProvider
#pragma warning disable CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
                // This guard skips blank lines and headers without enough tab-separated fields.
                // Extra columns beyond the third are ignored.
                if (items.Length >= 3)
                {
                    double latitude = 0;
                    double longitude = 0;
                    string description = items[0].Trim();
                    // NumberStyles.Any with the invariant culture accepts a signed decimal with a
                    // point. On failure the value stays 0, so a malformed coordinate is stored as
                    // 0 rather than rejected.
                    double.TryParse(items[1].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out latitude);
                    double.TryParse(items[2].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out longitude);

                    Entities.Geolocation geolocation = new Entities.Geolocation
                    {
                        Company = company,
                        Latitude = latitude,
                        Longitude = longitude,
                        Description = description,
                        CreatedBy = userName,
                        Tags = tags
                    };

                    string point = string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", geolocation.Longitude, geolocation.Latitude);
                    // Location is derived from the parsed numbers in longitude-latitude order with
                    // SRID 4326. The distance queries above order by this Location, so a row
                    // without it cannot be ranked.
                    geolocation.Location = DbGeography.PointFromText(point, 4326); //4326 is coordinate system

                    db.Geolocations.Add(geolocation);
                    await db.SaveChangesAsync();
                }
#pragma warning restore CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
#pragma warning restore CA1305 // Specify IFormatProvider
            }
            return true;
        }

        /// <summary>
        /// Imports every coordinate line of every placemark as a separate geolocation. Each one
        /// takes its placemark's name as its description, and the company and user come from
        /// Session. Each point is reverse-geocoded through GetGeolocation, one request per point,
        /// before it is saved. The returned message reports how many points were stored.
        /// </summary>
        public static async Task<string> ImportKMLGeolocations(string fileName, string tags)
        {
            DatabaseContext db = new DatabaseContext();

            // Session.Company and Session.User must be set before this is called, because both are
            // read here.
            Company company = await db.Companies.FindAsync(Session.Company.CompanyID);
            int count = 0;


            XmlDocument xml_doc = new XmlDocument();
            xml_doc.Load(fileName);

            // Get the Placemarks.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml_doc.NameTable);
            nsmgr.AddNamespace("x", "http://www.opengis.net/kml/2.2");

            XmlNodeList placemarks = null;
            placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Placemark", nsmgr);
            if (placemarks.Count == 0)
            {
                placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Folder/x:Placemark", nsmgr);
            }

            // Process the placemarks.
            foreach (XmlNode node in placemarks)
            {
                // Get the node's InnerXml.
                List<PointF> points = new List<PointF>();
                string node_string = node.InnerXml;
                node_string = node_string.Replace(" xmlns=\"http://www.opengis.net/kml/2.2\"", "");

                // Find the needed elements.
                string name = Helpers.GetString(node_string, "<name>", "</name>").Trim();
                string desc = Helpers.GetString(node_string, "<description>", "</description>").Trim();

                // The coordinates text is split on newlines, so each line becomes its own
                // geolocation. A placemark with several points therefore yields several rows that
                // share one description.
                string[] coordinates = Helpers.GetString(node_string, "<coordinates>", "</coordinates>").Trim().Split('\n');

                foreach (string coordinateString in coordinates)
                {
#pragma warning disable CA1305 // Specify IFormatProvider
#pragma warning disable CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
                    double latitude = 0d;
                    double longitude = 0d;

                    string[] rawLatLong = coordinateString.Trim().Split(',');
                    // KML lists longitude first, so index 0 is longitude and index 1 is latitude.
                    double.TryParse(rawLatLong[0], NumberStyles.Any, CultureInfo.InvariantCulture, out longitude);
                    double.TryParse(rawLatLong[1], NumberStyles.Any, CultureInfo.InvariantCulture, out latitude);

                    Entities.Geolocation geolocation = new Entities.Geolocation
                    {
                        Company = company,
                        Latitude = latitude,
                        Longitude = longitude,
                        Description = name,
                        CreatedBy = Session.User.UserName,
                        Tags = tags
                    };

                    string point = string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", geolocation.Longitude, geolocation.Latitude);
                    geolocation.Location = DbGeography.PointFromText(point, 4326); //4326 is coordinate system

                    // The lookup string is "lat,lng", which is the latitude-first order for a text
                    // query. If the lookup finds nothing, the geolocation is saved without an
                    // Address.
                    GoogleGeolocation address = await Geolocation.GetGeolocation(string.Format(CultureInfo.InvariantCulture, "{0},{1}", geolocation.Latitude, geolocation.Longitude));
                    if (address != null)
                    {
                        geolocation.Address = address.FormattedAddress;
                    }
                    // Each point is saved on its own, so points imported before a failure remain
                    // stored.
                    db.Geolocations.Add(geolocation);
                    await db.SaveChangesAsync();
                    count++;
#pragma warning restore CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
#pragma warning restore CA1305 // Specify IFormatProvider
                }

            }
            return $"Imported {count} geolocation(s)";
        }

        /// <summary>
        /// Imports KML polygons as geofences. The description comes from the FPA_Name SimpleData
        /// element, and a legacy id is read from the table cell that follows an ET_ID cell.
        /// Placemarks with an empty or "0" FPA name are skipped. The label shows the running
        /// "Added, Skipped" counts after each placemark.
        /// </summary>
        public static async Task<string> ImportKMLGeofencesFPA(string fileName, string tags, string prefix, Label label)
        {
            DatabaseContext db = new DatabaseContext();

            Company company = await db.Companies.FindAsync(Session.Company.CompanyID);
            int count = 0;
            int skip = 0;


            XmlDocument xml_doc = new XmlDocument();
            xml_doc.Load(fileName);

            // Get the Placemarks.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml_doc.NameTable);
            nsmgr.AddNamespace("x", "http://www.opengis.net/kml/2.2");

            XmlNodeList placemarks = null;
            placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Placemark", nsmgr);
            if (placemarks.Count == 0)
            {
                placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Folder/x:Placemark", nsmgr);
            }

            // Process the placemarks.
            foreach (XmlNode node in placemarks)
            {
                // Get the node's InnerXml.
                List<PointF> points = new List<PointF>();
                string node_string = node.InnerXml;
                node_string = node_string.Replace(" xmlns=\"http://www.opengis.net/kml/2.2\"", "");

                // Find the needed elements.
                string name = Helpers.GetString(node_string, "<name>", "</name>").Trim();
                string description = Helpers.GetString(node_string, "<SimpleData name=\"FPA_Name\">", "</SimpleData>").Trim();
                // The search marker includes two newlines between the ET_ID cell and the value
                // cell, so the description HTML must use exactly that layout for the id to be
                // found.
                string id = Helpers.GetString(node_string, "<td>ET_ID</td>\n\n<td>", "</td>").Trim();

                // Only placemarks with a usable name become geofences. The others fall through to
                // the label update without being counted.
                if (description.Trim() != "0" && description.Trim() != "")
                {
                    // Polygon coordinates are separated by spaces. Each tuple is "lon,lat[,alt]",
                    // and the altitude is dropped.
                    string[] coordinates = Helpers.GetString(node_string, "<coordinates>", "</coordinates>").Trim().Split(' ');
                    string latLonCoordinates = "";
                    foreach (string coordinateString in coordinates)
                    {
                        string[] rawLatLong = coordinateString.Split(',');
                        if (rawLatLong.Length >= 2)
                        {
                            string latitude = rawLatLong[1];
                            // Despite the variable names, this builds the WKT pair "lon lat," from
                            // the tuple. For example, "28.1,-25.6,0" becomes "28.1 -25.6,".
                            string longitude = rawLatLong[0] + " " + latitude + ",";
                            latLonCoordinates += longitude;
                        }
                    }
                    // Removes the trailing comma after the last pair. This leaves "28.1 -25.6,28.2
                    // -25.7,..." ready for the POLYGON ring.
                    latLonCoordinates = latLonCoordinates.Trim(',');
                    // PolygonFromText requires a closed ring, with the first and last pairs equal,
                    // as KML rings normally are.
                    DbGeography polygon = DbGeography.PolygonFromText("POLYGON((" + latLonCoordinates + "))", DbGeography.DefaultCoordinateSystemId);

                    long legacyID = 0;
                    // If the id is missing or not numeric, LegacyID is stored as 0.
                    long.TryParse(id, out legacyID);
                    Geofence geofence = new Geofence
                    {
                        Company = company,
                        Description = (description ?? "").Trim(' ', '-'),
                        Polygon = polygon,
                        CreatedBy = Session.User.UserName,
                        Tags = tags,
                        LegacyID = legacyID,
                    };

                    db.Geofences.Add(geofence);
                    await db.SaveChangesAsync();

                    count++;
                }
                if (label != null)
                {
                    label.Text = string.Format("{0} Added, {1} Skipped", count, skip);
                }
            }
            return string.Format("Imported {0}", count);
        }


        /// <summary>
        /// Does the same as ImportKMLGeofencesFPA, but the geofence description is the placemark's
        /// name and no legacy id is read. Placemarks named "0" or with no name are skipped.
        /// </summary>
        public static async Task<string> ImportKMLGeofences(string fileName, string tags, string prefix, Label label)
        {
            DatabaseContext db = new DatabaseContext();

            Company company = await db.Companies.FindAsync(Session.Company.CompanyID);
            int count = 0;
            int skip = 0;


            XmlDocument xml_doc = new XmlDocument();
            xml_doc.Load(fileName);

            // Get the Placemarks.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml_doc.NameTable);
            nsmgr.AddNamespace("x", "http://www.opengis.net/kml/2.2");

            XmlNodeList placemarks = null;
            placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Placemark", nsmgr);
            if (placemarks.Count == 0)
            {
                placemarks = xml_doc.SelectNodes("/x:kml/x:Document/x:Folder/x:Placemark", nsmgr);
            }

            // Process the placemarks.
            foreach (XmlNode node in placemarks)
            {
                // Get the node's InnerXml.
                List<PointF> points = new List<PointF>();
                string node_string = node.InnerXml;
                node_string = node_string.Replace(" xmlns=\"http://www.opengis.net/kml/2.2\"", "");

                // Find the needed elements.
                string name = Helpers.GetString(node_string, "<name>", "</name>").Trim();

                if (name != "0" && name != "")
                {
                    // Each space-separated "lon,lat[,alt]" tuple becomes "lon lat,". Pieces with
                    // fewer than two comma-separated values, such as stray whitespace, are
                    // ignored.
                    string[] coordinates = Helpers.GetString(node_string, "<coordinates>", "</coordinates>").Trim().Split(' ');
                    string latLonCoordinates = "";
                    foreach (string coordinateString in coordinates)
                    {
#pragma warning disable CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
                        string[] rawLatLong = coordinateString.Split(',');
                        if (rawLatLong.Length >= 2)
                        {
                            string latitude = rawLatLong[1];
                            string longitude = rawLatLong[0] + " " + latitude + ",";
                            latLonCoordinates += longitude;
                        }
#pragma warning disable CA2249 // Consider using 'string.Contains' instead of 'string.IndexOf'
                    }
                    latLonCoordinates = latLonCoordinates.Trim(',');
                    // Coordinates use the default geography SRID, which matches the point that
                    // isInside builds, so the two can be compared.
                    DbGeography polygon = DbGeography.PolygonFromText("POLYGON((" + latLonCoordinates + "))", DbGeography.DefaultCoordinateSystemId);

                    Geofence geofence = new Geofence
                    {
                        Company = company,
                        Description = name ?? "",
                        Polygon = polygon,
                        CreatedBy = Session.User.UserName,
                        Tags = tags
                    };

                    db.Geofences.Add(geofence);
                    await db.SaveChangesAsync();

                    count++;
                }
                if (label != null)
                {
                    label.Text = string.Format("{0} Added, {1} Skipped", count, skip);
                }
            }
            return string.Format("Imported {0}", count);
        }


        /// <summary>
        /// Creates a client together with one contact, one notification profile and one address,
        /// all tied to the Session company. Only the final save writes them, so all four rows are
        /// inserted in a single SaveChangesAsync. The id is used both as the client number and as
        /// LegacyID.
        /// </summary>
        public static async Task<Client> CreateClient(long id, string name, string farmName)
        {
            DatabaseContext db = new DatabaseContext();

            long legacyID = id;
            
            //Get Company
            Company company = await db.Companies.FindAsync(Session.Company.CompanyID);

            // The profile starts with an empty number. It is attached to the contact, which links
            // the two when the graph is saved.
            NotificationProfile np = new NotificationProfile
            {
                CommunicationType = CommunicationTypes.Mobile,
                NumberOrAddress = "",
                Company = company
            };
            db.NotificationProfiles.Add(np);

            Contact contact = new Contact
            {
                Company = company,
                Description = name,
                FirstName = "",
                Surname = "",
                NotificationProfiles = new List<NotificationProfile>
                {
                    np,
                }
            };
            db.Contacts.Add(contact);

            Address address = new Address
            {
                Company = company,
                Description = "Address",
                Line1 = farmName,
                District = "",
                Area = "",
                AreaCode = "",
                Province = "Eastern Cape",
                Country = "South Africa",
            };
            db.Addresses.Add(address);

            // The name and farm name are joined with " - ", and then spaces and dashes are trimmed
            // from both ends. For example, "Smith" with an empty farmName gives "Smith - ", which
            // becomes "Smith".
            Client client = new Client
            {
                CompanyName = (name  + " - " + farmName).Trim(' ', '-'),
                TradingAs = "",
                ClientNumber = id.ToString(),
                Company = company,
                LegacyID = legacyID,
                Notes = "",
                CreatedAt = DateTime.Now,
                CreatedBy = Session.User.UserName,
                Tags = "Member",
                Addresses = new List<Address>
                {
                    address,
                },
                Contacts = new List<Contact>
                {
                    contact,
                },
                Language = Languages.English,
            };
            // This assignment comes after the initializer, so the stored CreatedBy is "Imported"
            // rather than the session user name.
            client.CreatedBy = "Imported";
            db.Clients.Add(client);
            await db.SaveChangesAsync();

            return client;
        }


        /// <summary>
        /// Rebuilds a stored geolocation's Location from its Latitude and Longitude (SRID 4326,
        /// longitude first). It then reverse-geocodes the point to refresh Address. The existing
        /// Address is kept when no result is found.
        /// </summary>
        public static async Task UpdateLocationInGeolocation(long geolocationID)
        {
            DatabaseContext db = new DatabaseContext();

            Entities.Geolocation geolocation = await db.Geolocations.FindAsync(geolocationID);

#pragma warning disable CA1305 // Specify IFormatProvider
            // The invariant culture keeps a decimal point in the WKT whatever the machine culture
            // is.
            string point = string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", geolocation.Longitude, geolocation.Latitude);
#pragma warning restore CA1305 // Specify IFormatProvider
            geolocation.Location = DbGeography.PointFromText(point, 4326); //4326 is coordinate system

            GoogleGeolocation address = await Geolocation.GetGeolocation(string.Format(CultureInfo.InvariantCulture, "{0},{1}", geolocation.Latitude, geolocation.Longitude));
            if (address != null)
            {
                geolocation.Address = address.FormattedAddress;
            }

            await db.SaveChangesAsync();
        }


        /// <summary>
        /// Inserts one fixed geofence for the Session company, with a hard-coded polygon ring and
        /// the description "Ward 5". The using block disposes of the context after the save.
        /// </summary>
        public static async Task AddPolygon()
        {
            using (DatabaseContext db = new DatabaseContext())
            {
                Company company = await db.Companies.FindAsync(Session.Company.CompanyID);

                // The ring is written in WKT longitude-latitude order, and its first and last
                // pairs are equal, as PolygonFromText requires.
                DbGeography polygon = DbGeography.PolygonFromText("POLYGON((28.2540936870001 -25.66314494,28.255757261 -25.6633042629999,28.2559664950001 -25.6613199779999,28.2622089980001 -25.661888997,28.2624519240001 -25.661915692,28.262697121 -25.6599275899999,28.263746 -25.660025,28.2639400030001 -25.660043999,28.265615999 -25.660201001,28.265888998 -25.660226999,28.2659169890001 -25.660229998,28.267223003 -25.660353001,28.268492 -25.660471999,28.2697540080001 -25.6605920009999,28.2707490010001 -25.6606849999999,28.271681003 -25.6607730049999,28.2730809980001 -25.6609040029999,28.2735329760001 -25.6609417869999,28.273368928 -25.6625066149999,28.2730850670001 -25.665218221,28.272900065 -25.6670134029999,28.272845252 -25.6676574679999,28.272827165 -25.668434755,28.272864552 -25.66899008,28.272882816 -25.669282182,28.2729254120001 -25.669622961,28.272986265 -25.670042854,28.2731201440001 -25.670700084,28.273296622 -25.6713147089999,28.2725153110001 -25.671229086,28.2724841290001 -25.67149318,28.2725374130001 -25.671624266,28.2725648910001 -25.671750663,28.2725580750001 -25.6720114079999,28.2722261710001 -25.6748432549999,28.271755091 -25.67879927,28.271605197 -25.680116161,28.271316127 -25.682439459,28.2713141890001 -25.6824571729999,28.2709103340001 -25.6861461519999,28.27081997 -25.686873718,28.2705574830001 -25.689101254,28.2705112510001 -25.689563531,28.2704753990001 -25.6895599919999,28.2696199060001 -25.689475414,28.2696149990001 -25.689513001,28.2694389960001 -25.6910070019999,28.2692283060001 -25.692565932,28.269148946 -25.693597671,28.269454292 -25.693672558,28.2698720000001 -25.6937750029999,28.2697100010001 -25.6953819999999,28.2693000030001 -25.6953320009999,28.2689079990001 -25.6952839969999,28.2674889960001 -25.6951490009999,28.2661100030001 -25.695016998,28.264666999 -25.694873,28.2632509970001 -25.694731997,28.2631109980001 -25.694718,28.261891002 -25.694597001,28.260469997 -25.694455,28.2590640010001 -25.6943150009999,28.2576530040001 -25.6941739969999,28.257024003 -25.6941119969999,28.2562520020001 -25.6940350039999,28.2548190040001 -25.693891997,28.2534620020001 -25.693757008,28.252055 -25.693615996,28.250821998 -25.693493002,28.250219003 -25.6934329969999,28.248360001 -25.6932429999999,28.2465390030001 -25.693056999,28.2459919980001 -25.693003002,28.245141002 -25.692919004,28.244257003 -25.6928330019999,28.2442120000001 -25.692827999,28.243526999 -25.692761004,28.243282998 -25.6927370089999,28.2423529970001 -25.6926459959999,28.2418680010001 -25.692598,28.2410460020001 -25.692533,28.2408279970001 -25.692542997,28.2399909960001 -25.6925850019999,28.238743001 -25.692567998,28.2385940020001 -25.692566003,28.236310245 -25.6925352609999,28.236291001 -25.692535002,28.233600998 -25.6925200009999,28.2315290010001 -25.6924989999999,28.2284710120001 -25.6924869979999,28.227837998 -25.6924850039999,28.2273030110001 -25.692483997,28.22628301 -25.69248099,28.225078001 -25.6924780059999,28.2251920100001 -25.690019997,28.225226999 -25.689261002,28.2252336340001 -25.689117933,28.2251970040001 -25.6890516569999,28.2251765020001 -25.688991851,28.2251765020001 -25.688930341,28.225193593 -25.688675748,28.225239721 -25.687513849,28.225272036 -25.686650701,28.2252657110001 -25.686334519,28.225480351 -25.681875727,28.225577 -25.681887998,28.22558 -25.681807996,28.2256279960001 -25.680776002,28.2256980010001 -25.6792610009999,28.2257000020001 -25.679227997,28.225766998 -25.677792,28.2257770040001 -25.6775899999999,28.2257840030001 -25.677441001,28.2257979980001 -25.677140999,28.2258090010001 -25.676896997,28.2258210030001 -25.676653003,28.2258390040001 -25.6762660009999,28.225859998 -25.675819003,28.2258879980001 -25.675218001,28.2259130050001 -25.674676001,28.225919735 -25.6745428639999,28.226581927 -25.674126898,28.2267679990001 -25.6740049959999,28.226696555 -25.673930116,28.2263488420001 -25.673750536,28.2261730770001 -25.673653096,28.226115764 -25.673595782,28.2260890220001 -25.6735365609999,28.2260776790001 -25.673497975,28.226077424 -25.6734971079999,28.2260770180001 -25.673495728,28.2260758890001 -25.6734918889999,28.226077263 -25.673491941,28.226099656 -25.673144849,28.2261679440001 -25.671357944,28.226224852 -25.668762945,28.226258968 -25.665817621,28.226299001 -25.665822001,28.2263799410001 -25.663973262,28.226664004 -25.657485003,28.2267254970001 -25.656664033,28.226706087 -25.6563740139999,28.2327378270001 -25.6569724019999,28.2353558180001 -25.657225878,28.235343657 -25.657351148,28.235862922 -25.65738662,28.238958632 -25.657668912,28.2425539980001 -25.658031002,28.243017003 -25.658074002,28.243313997 -25.658102002,28.2434730040001 -25.658117003,28.2439489990001 -25.658162,28.244048988 -25.6581709989999,28.244376 -25.6582029969999,28.2444030030001 -25.6582079999999,28.244546003 -25.658221996,28.2457480040001 -25.6583340029999,28.247427997 -25.658490999,28.2480255790001 -25.6585470209999,28.2487720010001 -25.6586169999999,28.2504309990001 -25.658773007,28.2499418950001 -25.662759373,28.2523635210001 -25.6629770769999,28.2540936870001 -25.66314494))", DbGeography.DefaultCoordinateSystemId);

                Geofence geofence = new Geofence
                {
                    Company = company,
                    Polygon = polygon,
                    Description = "Ward 5",
                };

                db.Geofences.Add(geofence);
                await db.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Returns the descriptions of the company's active, non-deleted geofences for which
        /// isInside reports true at the given point. All of the company's geofences are loaded, and
        /// each is tested in memory rather than in the query.
        /// </summary>
        public static async Task<List<string>> GetPolygon(double lat, double lng, long companyID)
        {
            List<string> descriptions = new List<string>();

            using (DatabaseContext db = new DatabaseContext())
            {
                //Get all polygons
                List<Geofence> geofences = await db.Geofences.Where(g => g.Company.CompanyID == companyID && g.IsActive == true && g.IsDeleted == false).ToListAsync();
                // One point is tested against every loaded geofence, so the result can hold
                // several descriptions, or none.
                foreach (var polygon in geofences)
                {
                    if (isInside(polygon.Polygon, lat, lng))
                        descriptions.Add(polygon.Description);
                }
            }
            return descriptions;
        }

        /// <summary>
        /// Builds a geography point from the coordinates and tests it against the polygon with
        /// Intersects. Its return value is used by GetPolygon to choose which descriptions to
        /// return.
        /// </summary>
        public static bool isInside(DbGeography polygon, double latitude, double longitude)
        {
#pragma warning disable CA1305 // Specify IFormatProvider
            // Longitude comes first, and the default coordinate system id is used, so the point
            // shares a system with geofences imported via DefaultCoordinateSystemId. DbGeography
            // operations between instances need a matching SRID.
            DbGeography point = DbGeography.FromText(string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", longitude, latitude), DbGeography.DefaultCoordinateSystemId);
#pragma warning restore CA1305 // Specify IFormatProvider

            if (polygon.Intersects(point))
                return false;
            else
                return true;
        }






    }
}

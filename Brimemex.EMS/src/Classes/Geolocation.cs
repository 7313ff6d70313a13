/*
 * Exports photo positions as a KML file, lists stored geolocations for the current session's
 * company, and opens a geolocation's URL. CreateKML loads each photo by ID and turns its latitude
 * and longitude into a placemark in a single folder. It then serialises the document with
 * SharpKml, writes it to the temp directory and opens that directory. Each lookup creates its own
 * DatabaseContext.
 */
using SharpKml.Base;
using SharpKml.Dom;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Brimemex.Core;
using Brimemex.Core.Entities;
using System.IO;

namespace Brimemex.EMS.Classes
{
    public class Geolocation
    {
        public static async Task CreateKML(List<long> photoIDs)
        {
            DatabaseContext db = new DatabaseContext();
            Kml kml = new Kml();
            Folder folder = new Folder();

            foreach (long photoID in photoIDs)
            {
                Photo photo = await db.Photos.FindAsync(photoID);
                Point point = new Point() { Coordinate = new Vector(photo.Latitude, photo.Longitude) };
                string placemarkName = photo.Description;
                // Only an exactly empty description is replaced. A null description is passed
                // through as the name.
                if (placemarkName == "") placemarkName = "No Description";
                Placemark placemark = new Placemark { Name = placemarkName, Geometry = point };
                folder.AddFeature(placemark);
            }

            kml.Feature = folder;
            Serializer serialiser = new Serializer();
            serialiser.Serialize(kml);
            // The timestamp is precise only to the second, so two exports within the same second
            // get the same file name, and the later one overwrites the earlier.
            File.WriteAllText(Path.GetTempPath() + "Brimemex_export_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".kml", serialiser.Xml);
            // This starts the temp directory path itself, not the KML file just written.
            Process.Start(Path.GetTempPath());
        }

        public static List<Core.Entities.Geolocation> GetGeolocations(String tags)
        {
            // Keeps only non-deleted rows of the session's company whose Tags exactly equal the
            // argument, sorted by Description from Z to A.
            return new DatabaseContext().Geolocations.Where(g => g.Company.CompanyID == Session.Company.CompanyID && g.IsDeleted == false && g.Tags == tags).OrderByDescending(g => g.Description).ToList();
        }

        public static void LaunchGeolocationURL(long geolocationID)
        {
            Core.Entities.Geolocation geolocation = new DatabaseContext().Geolocations.Find(geolocationID);
            // An unknown ID does nothing. A found row's URL is handed to Process.Start.
            if (geolocation != null)
            {
                Process.Start(geolocation.URL);
            }
        }
    }
}

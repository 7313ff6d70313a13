/*
 * Checks the EMS module's KML export, which should write one placemark per photo, and its map
 * marker list filtered by assignment type. xUnit runs the constructor again for every test. Each
 * time it seeds a fresh database, sets the static Session.Company, and adds two pending photos and
 * one closed one. It keeps the pending photos' ids, in order, for the export.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Spatial;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brimemex.Core.Entities;
using Brimemex.EMS.Classes;
using Newtonsoft.Json.Linq;
using Xunit;
using Geolocation = Brimemex.EMS.Classes.Geolocation;

namespace Brimemex.Tests
{
    /// <summary>Brimemex.EMS: photos exported as KML placemarks, and the map's marker list.</summary>
    [Collection("Database")]
    public class EMSTests
    {
        /// <summary>
        /// Pretoria's id first, then the id of the photo with an empty description.
        /// </summary>
        private readonly long[] photoIDs;

        public EMSTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            using (var db = new DatabaseContext())
            {
                Company company = db.Companies.Find(1L);
                Session.Company = company;
                var pretoria = new Photo { Company = company, Description = "Pretoria", Category = "Water", Latitude = -25.7461, Longitude = 28.1881, AssignmentType = AssignmentTypes.Pending, Location = DbGeography.FromText("POINT(28.1881 -25.7461)") };
                // The empty description is what the export shows as "No Description".
                var farm = new Photo { Company = company, Description = "", Category = "Soil", Latitude = -26.2041, Longitude = 28.0473, AssignmentType = AssignmentTypes.Pending, Location = DbGeography.FromText("POINT(28.0473 -26.2041)") };
                db.Photos.Add(pretoria);
                db.Photos.Add(farm);
                // The closed photo has no latitude or longitude and must be left out of the
                // Pending markers.
                db.Photos.Add(new Photo { Company = company, Description = "Closed", AssignmentType = AssignmentTypes.Closed, Location = DbGeography.FromText("POINT(18.4241 -33.9249)") });
                db.SaveChanges();
                photoIDs = new[] { pretoria.PhotoID, farm.PhotoID };
            }
        }

        [Fact]
        public async Task CreateKML_writes_a_placemark_per_photo()
        {
            // The one-second margin allows for coarse file timestamps, so an export written in the
            // same second still counts.
            DateTime start = DateTime.Now.AddSeconds(-1);
            // The folder is then opened with the shell, which Mono 6.8 cannot do (mono/mono#17204).
            Exception ex = await Record.ExceptionAsync(() => Geolocation.CreateKML(photoIDs.ToList()));
            // Any other exception fails the test, and its text becomes the failure message.
            Assert.True(ex == null || ex is Win32Exception, ex?.ToString());

            // Of the exports written since the start, the newest is taken, so older files left in
            // the temp folder are ignored.
            string file = Directory.GetFiles(Path.GetTempPath(), "Brimemex_export_*.kml")
                .Where(f => File.GetLastWriteTime(f) >= start).OrderByDescending(File.GetLastWriteTime).First();
            XNamespace kml = "http://www.opengis.net/kml/2.2";
            var placemarks = XDocument.Load(file).Root.Element(kml + "Folder").Elements(kml + "Placemark").ToList();
            Assert.Equal(new[] { "Pretoria", "No Description" }, placemarks.Select(p => (string)p.Element(kml + "name")));
            // KML coordinates are written as longitude,latitude.
            Assert.Equal("28.1881,-25.7461", (string)placemarks[0].Element(kml + "Point").Element(kml + "coordinates"));
        }

        [Fact]
        public void Markers_lists_the_company_photos_of_an_assignment_type()
        {
            // Only the two pending photos come back, and the expected icon is named after the
            // Pending type.
            JArray markers = JArray.Parse(Maps.Markers(1, 10, AssignmentTypes.Pending).Result);
            Assert.Equal(2, markers.Count);
            Assert.Equal(1, (int)markers[0]["id"]);
            Assert.Equal(-25.7461, (double)markers[0]["position"]["lat"]);
            Assert.Equal("sign/Pending.png", (string)markers[0]["icon"]);
            Assert.Equal("Soil", (string)markers[1]["category"]);

            using (DatabaseTests.StartSqlServer())
            {
                // MarkersOldSQL reads through SqlClient, so it runs only while the TDS server is
                // up.
                JArray old = JArray.Parse(Maps.MarkersOldSQL(1, AssignmentTypes.Pending).Result);
                Assert.Equal(2, old.Count);
            }
        }
    }
}

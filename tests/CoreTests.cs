/*
 * Checks helper routines that need no database: token translation, keyword counting over a value
 * dictionary, salted hashing, text extraction from KML markup, point-in-polygon testing and
 * merging Excel workbooks. Each test builds its input inline, calls one routine and compares the
 * result. The merge test first writes two temporary workbooks through the private Workbook helper,
 * then reopens the merged file with EPPlus.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Brimemex.Core.Classes;
using OfficeOpenXml;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// Core jobs that need no database.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void Translate_replaces_known_tokens_and_keeps_unknown_ones()
        {
            var dictionary = new Dictionary<string, string> { ["Client"] = "Klient", ["Date"] = "Datum" };

            // Tokens sit between *| and |*. Client and Date are in the dictionary and get
            // replaced. *|Farm|* is not, so it stays exactly as written, delimiters included.
            Assert.Equal("Klient op Datum *|Farm|*", Helpers.Translate("*|Client|* op *|Date|* *|Farm|*", dictionary));
            // A null source gives an empty string instead of throwing.
            Assert.Equal("", Helpers.Translate(null, dictionary));
        }

        [Fact]
        public void Count_matches_a_raw_regex_keyword_as_written_whatever_its_case()
        {
            var values = new Dictionary<string, object> { ["PH"] = "7", ["EC"] = "45", ["ECOLI"] = "Not detected" };

            // The regex: prefix makes the keyword a pattern. ^\d*$ matches the all-digit values 7
            // and 45 but not Not detected, so two of the three entries count and the result comes
            // back as the string 2.
            Assert.Equal("2", new Core.Classes.Transactions(null, values).Count("*", false, "regex:^\\d*$", "VALUE"));
        }

        [Fact]
        public void CalculateMD5Hash_hashes_the_salted_text()
        {
            // The text and the salt are passed separately, and the expected digest is written as
            // uppercase hex.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Helpers.CalculateMD5Hash("a", "bc"));
        }

        [Fact]
        public void GetString_reads_kml_elements_and_answers_empty_when_missing()
        {
            var kml = "<Placemark><name>Camp 4</name><Polygon><coordinates>28.1,-25.7,0 28.2,-25.7,0</coordinates></Polygon></Placemark>";

            Assert.Equal("Camp 4", Helpers.GetString(kml, "<name>", "</name>"));
            Assert.Equal("28.1,-25.7,0 28.2,-25.7,0", Helpers.GetString(kml, "<coordinates>", "</coordinates>"));
            // An element that is absent gives an empty string, not null, so callers can test the
            // result without a null check.
            Assert.Equal("", Helpers.GetString(kml, "<description>", "</description>"));
        }

        [Fact]
        public void IsPointInPolygon_tells_inside_from_outside()
        {
            var square = new List<PointF> { new PointF(0, 0), new PointF(10, 0), new PointF(10, 10), new PointF(0, 10) };

            // The square is given as its four corners in order, without repeating the first. (5,5)
            // lies inside it; (15,5) lies past the right edge at x = 10.
            Assert.True(Geolocation.IsPointInPolygon(square, new PointF(5, 5)));
            Assert.False(Geolocation.IsPointInPolygon(square, new PointF(15, 5)));
        }

        [Fact]
        public void MergeSheets_copies_the_first_sheet_of_each_workbook_under_unique_names()
        {
            var first = Workbook("Report", "A");
            var second = Workbook("Report", "B");

            // Both inputs name their first sheet Report, so the merge must rename one. Each
            // input's Second sheet must be left out, which leaves exactly two sheets. MergeSheets
            // returns the path of the new workbook.
            using (var merged = new ExcelPackage(new FileInfo(ExcelInterop.MergeSheets(new List<string> { first, second }))))
            {
                var sheets = merged.Workbook.Worksheets;
                Assert.Equal(2, sheets.Count);
                // Sheets 1 and 2 follow the order of the input list, so A comes from the first
                // file and B from the second.
                Assert.Equal("A", sheets[1].Cells["A1"].Text);
                Assert.Equal("B", sheets[2].Cells["A1"].Text);
                Assert.NotEqual(sheets[1].Name, sheets[2].Name);
            }
        }

        /// <summary>
        /// Writes an xlsx file under a random temp name with two sheets: the given sheet holding
        /// the value in A1, and a sheet named Second that the merge must skip. Saves it and returns
        /// its path.
        /// </summary>
        private static string Workbook(string sheetName, string value)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                package.Workbook.Worksheets.Add(sheetName).Cells["A1"].Value = value;
                package.Workbook.Worksheets.Add("Second").Cells["A1"].Value = "not merged";
                package.Save();
            }
            return path;
        }
    }
}

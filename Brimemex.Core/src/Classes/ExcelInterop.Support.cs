/*
 * Helpers for building Excel reports: placing a cropped web image on an EPPlus worksheet, merging
 * workbooks into one temp file, turning tab-separated lines into a DataTable, and writing a
 * DataSet out as an .xlsx through the Open XML SDK, plus small value formatters. CreateDTFromCSV
 * stores its name argument in the table's Namespace, and ExportDocument uses that Namespace as the
 * sheet name. Tables built by the first therefore become named sheets in the second. Pixel, point
 * and width conversions turn Excel units into the pixel and EMU sizes that drawings need.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;

namespace Brimemex.Core.Classes
    {
    public static partial class ExcelInterop
        {
        /// <summary>
        /// Absolute report folders for the live and dev sites; substitute holds their shared
        /// web-root prefix.
        /// </summary>
        private static string baseFolder = @"C:\inetpub\wwwroot\portal.example\portals\0\reports";
        private static string baseFolderDev = @"C:\inetpub\wwwroot\dev.portal.example\portals\0\reports";
        private static string substitute = @"C:\inetpub\wwwroot\";

        /// <summary>
        /// Downloads the image, crops it to the requested size and anchors it at the given cell. If
        /// the download yields null, the sheet is left unchanged. rowIndex is treated as 1-based
        /// and lowered by one for the 0-based drawing anchor, while colIndex is used as given.
        /// </summary>
        private static async Task AddImage(ExcelWorksheet oSheet, int rowIndex, int colIndex, string imageURL, int imageHeight, int imageWidth)
            {
            var bitmap = await Helpers.URLToBitmap(imageURL);


            if (bitmap != null)
                {
                bitmap = Helpers.CropImage(bitmap, imageWidth, imageHeight);


                // Copies the cropped image into a fresh Bitmap before it is encoded as JPEG into
                // the memory stream.
                bitmap = new System.Drawing.Bitmap(bitmap);


                System.IO.MemoryStream tmpStream = new System.IO.MemoryStream();


                bitmap.Save(tmpStream, System.Drawing.Imaging.ImageFormat.Jpeg);

                if (bitmap != null)
                    {
                    var name = System.DateTime.Now.Ticks.ToString();

                    var picture = oSheet.Drawings.AddPicture(name, System.Drawing.Image.FromStream(tmpStream));
                    // EditAs ends as Absolute, so the picture keeps its size and position when
                    // rows or columns are resized; the TwoCell assignment is overwritten straight
                    // away.
                    picture.EditAs = eEditAs.TwoCell;
                    picture.EditAs = eEditAs.Absolute;

                    picture.From.Column = colIndex;
                    picture.From.Row = rowIndex - 1;
                    // SetSize takes pixels, here the same width and height the bitmap was cropped
                    // to.
                    picture.SetSize(imageWidth, imageHeight);
                    // Anpassen, das Bild muss gegenüber der Zelle mittig sein
                    picture.From.ColumnOff = Pixel2MTU(1);
                    picture.From.RowOff = Pixel2MTU(2);
                    }
                }
            }

        /// <summary>
        /// Converts screen pixels to English Metric Units: 914,400 per inch at 96 pixels per inch
        /// gives 9525 per pixel, so 2 px becomes 19,050. The int product wraps for inputs above
        /// about 225,000 pixels.
        /// </summary>
        public static int Pixel2MTU(int pixels)
            {
            int mtus = pixels * 9525;
            return mtus;
            }

        /// <summary>
        /// A row height in points as pixels at 96 DPI: 15 pt gives 20 px.
        /// </summary>
        private static int ExcelHeightPointsToPixels(double points) => (int)(points * 96 / 72);

        /// <summary>
        /// A column width in characters (Excel's unit) as pixels for the default 7-pixel font,
        /// with Excel's 5 pixels of padding: 8.43 gives 64 px.
        /// </summary>
        private static int ExcelWidthInchesToPixels(double width) => (int)Math.Truncate(((256 * width + Math.Truncate(128.0 / 7)) / 256) * 7);

        /// <summary>
        /// Cell pixel sizes come from OpenXMLExcel; these two wrappers only forward to it.
        /// </summary>
        private static int GetHeightInPixels(ExcelRange cell) => OpenXMLExcel.GetHeightInPixels(cell);

        private static int GetWidthInPixels(ExcelRange cell) => OpenXMLExcel.GetWidthInPixels(cell);


        /// <summary>
        /// A group/key/value triple; all three start as empty strings, so a new token holds no
        /// nulls until a caller sets them.
        /// </summary>
        public class Token
            {
            public string Group { get; set; } = "";
            public string Key { get; set; } = "";
            public object Value { get; set; } = "";

            public Token()
                {
                }
            }

        /// <summary>
        /// Copies worksheets from each file, in list order, into a new workbook in the temp folder
        /// and returns its path. The break after the first copy means each source file contributes
        /// only its first worksheet.
        /// </summary>
        public static string MergeSheets(List<string> files)
            {

            string tempPath = System.IO.Path.GetTempPath();
            // The tick count keeps the file name distinct between calls, e.g.
            // MergedReport-<ticks>.xlsx in the temp folder.
            string mergedReport = string.Format("{0}MergedReport-{1}.xlsx", tempPath, DateTime.Now.Ticks);


            var targetPack = new OfficeOpenXml.ExcelPackage(new FileInfo(mergedReport));
            // Worksheets are indexed from 1 in both the target and each source package.
            targetPack.Compatibility.IsWorksheets1Based = true;

            foreach (string file in files)
                {

                using (ExcelPackage workPack = new ExcelPackage(new FileInfo(file)))
                    {
                    workPack.Compatibility.IsWorksheets1Based = true;


                    foreach (ExcelWorksheet sheet in workPack.Workbook.Worksheets)
                        {

                        // handle duplicated worksheet names [as Worksheets.Add() will fail]
                        var theName = sheet.Name;
                        foreach (var existingSheet in targetPack.Workbook.Worksheets)
                            {
                            if (sheet.Name == existingSheet.Name)
                                {
                                // A name clash appends an underscore and a new GUID, e.g. Sheet1
                                // becomes Sheet1_<guid>; the check compares the source name, not
                                // the renamed one.
                                theName = string.Format("{0}_{1}", theName, System.Guid.NewGuid());
                                }
                            }

                        // copy worksheet into target (now theName is unique)
                        targetPack.Workbook.Worksheets.Add(theName, sheet);
                        break;
                        }
                    }

                }

            // Writes the merged workbook to the same temp path the package was created with.
            targetPack.SaveAs(new FileInfo(mergedReport));
            return mergedReport;
            }

        /// <summary>
        /// Builds a string-column DataTable from tab-separated lines: the first line gives the
        /// column names, each later line one row. An empty list gives a table with no columns, and
        /// duplicate header names make Columns.Add throw.
        /// </summary>
        public static DataTable CreateDTFromCSV(List<string> rows, string name)
            {
            DataTable tbl = new DataTable();
            tbl.Clear();
            // Namespace carries the name; ExportDocument reads it back as the sheet name.
            tbl.Namespace = name;

            int rowCount = 0;
            foreach (string row in rows)
                {
                if (rowCount == 0)
                    {
                    // header info
                    var headers = rows[0].Split('\t');
                    foreach (string header in headers)
                        {
                        tbl.Columns.Add(header);
                        }
                    }
                else
                    {
                    // row
                    var data = row.Split('\t');
                    var newRow = tbl.NewRow();
                    int i = 0;
                    // Fields fill columns left to right. A line with fewer fields leaves the
                    // remaining columns DBNull, and one with more throws once i passes the last
                    // column.
                    foreach (var value in data)
                        {
                        newRow[i] = value;
                        i++;
                        }
                    tbl.Rows.Add(newRow);
                    }
                rowCount++;
                }
            return tbl;
            }

        /// <summary>
        /// Writes each DataTable in the set as its own worksheet of a new .xlsx at FilePath: a
        /// header row first, then one row per DataRow. The document is saved when the using block
        /// disposes it. Cells carry no cell references, so they are placed in order along each row.
        /// </summary>
        public static void ExportDocument(string FilePath, DataSet tableSet)
            {
            WorkbookPart workbookPart = null;
            using (SpreadsheetDocument spreadsheet = SpreadsheetDocument.Create(FilePath, SpreadsheetDocumentType.Workbook))
                {
                // Add a WorkbookPart to the document.
                workbookPart = spreadsheet.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();

                // SheetId must be unique within the workbook; it counts up from 1 with each table.
                uint sheetIndex = 1;

                //Create Sheets for each Datatable in the dataset

                // Add Sheets to the Workbook.
                spreadsheet.WorkbookPart.Workbook.Sheets = new Sheets();

                Sheets sheets = spreadsheet.WorkbookPart.Workbook.GetFirstChild<Sheets>();
                foreach (DataTable table in tableSet.Tables)
                    {
                    // Add a WorksheetPart to the WorkbookPart.
                    WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    // The sheet name is the table's Namespace, as set by CreateDTFromCSV.
                    Sheet sheet = new Sheet() { Id = spreadsheet.WorkbookPart.GetIdOfPart(worksheetPart), SheetId = sheetIndex, Name = table.Namespace };
                    sheets.Append(sheet);

                    SheetData sheetData = new SheetData();
                    worksheetPart.Worksheet = new Worksheet(sheetData);

                    Row headerRow = new Row();

                    // Column names are kept so that each data row is read in header order.
                    List<String> columns = new List<string>();
                    foreach (System.Data.DataColumn column in table.Columns)
                        {
                        columns.Add(column.ColumnName);

                        Cell cell = new Cell();
                        cell.DataType = CellValues.String;
                        cell.CellValue = new CellValue(column.ColumnName);
                        headerRow.AppendChild(cell);
                        }


                    sheetData.AppendChild(headerRow);


                    foreach (DataRow dsrow in table.Rows)
                        {
                        Row newRow = new Row();
                        foreach (String col in columns)
                            {

                            Decimal outval;
                            // TryParse uses the current culture, so under en-US "1,234" parses as
                            // 1234 and is written as a number cell.
                            bool isDec = Decimal.TryParse(dsrow[col].ToString(), out outval);

                            Cell cell = new Cell();

                            // numbers are automatically put to the right
                            if (isDec)
                                {
                                cell.DataType = CellValues.Number;
                                }
                            else
                                {
                                cell.DataType = CellValues.String;
                                }

                            // Numbers are written in the invariant culture, so a parsed 1234.5 is
                            // stored as "1234.5" whatever the machine's locale. Other values go in
                            // as their text, and DBNull as an empty string.
                            cell.CellValue = new CellValue(isDec ? outval.ToString(System.Globalization.CultureInfo.InvariantCulture) : (dsrow[col].ToString() ?? string.Empty));
                            newRow.AppendChild(cell);
                            }

                        sheetData.AppendChild(newRow);
                        }


                    sheetIndex++;

                    }
                }

            }

        /// <summary>
        /// Extracts one part of an "X-A B C" code chosen by format, with tildes dropped and case
        /// ignored. For example, "A7-12 34.5 N" gives ROUTE "A7", SECTION "12", KM "34.5" and
        /// DIRECTION "N". Input of any other shape, or an unknown format, falls through to an empty
        /// string.
        /// </summary>
        static string FormatString(string input, string format)
            {
            format = format.Replace("~", "").ToUpper();
            if (format == "ROUTE")
                {
                string[] parts = input.Split('-');
                // Exactly one hyphen is required; "A-7-12 34.5 N" splits into three parts and
                // falls through to the empty result.
                if (parts.Length == 2)
                    {
                    return parts[0];
                    }
                }
            else if (format == "SECTION")
                {
                string[] parts = input.Split('-');
                if (parts.Length == 2)
                    {
                    string[] parts2 = parts[1].Split(' ');
                    if (parts2.Length == 3)
                        {
                        return parts2[0];
                        }
                    }
                }
            else if (format == "KM")
                {
                string[] parts = input.Split('-');
                if (parts.Length == 2)
                    {
                    string[] parts2 = parts[1].Split(' ');
                    if (parts2.Length == 3)
                        {
                        return parts2[1];
                        }
                    }
                }
            else if (format == "RANGE")
                {
                string[] parts = input.Split('-');
                if (parts.Length == 2)
                    {
                    string[] parts2 = parts[1].Split(' ');
                    if (parts2.Length == 3)
                        {
                        // The kilometre is floored to a one-km band, so 34.5 gives "km 34 to 35".
                        // double.Parse uses the current culture and throws if this part is not a
                        // number.
                        int start = (int)Math.Floor(double.Parse(parts2[1]));
                        int end = start + 1;

                        return string.Format("km {0} to {1}", start, end);
                        }
                    }
                }
            else if (format == "DIRECTION")
                {
                string[] parts = input.Split('-');
                if (parts.Length == 2)
                    {
                    string[] parts2 = parts[1].Split(' ');
                    if (parts2.Length == 3)
                        {
                        return parts2[2];
                        }
                    }
                }
            else if (format == "NUMBERPLATE")
                {
                // Upper-cases, trims and strips every non-alphanumeric character, so "ab-12 cd"
                // becomes "AB12CD".
                return Regex.Replace(input.ToUpper().Trim(), "[^a-zA-Z0-9]", "");
                }

            return "";
            }

        /// <summary>
        /// Turns database nulls and C# nulls alike into an empty string, and any other value into
        /// its ToString text.
        /// </summary>
        static string FormatNull(object obj)
            {
            if (obj == DBNull.Value)
                {
                return "";
                }


            if (obj == null)
                {
                return "";
                }

            return obj.ToString();
            }

        }
    }

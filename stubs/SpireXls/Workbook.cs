// Replacement for the part of Spire.Xls (Spire.Xls.Workbook) that the program calls: load an
// .xlsx and save it as a PDF. Reading hands on to EPPlus, writing to PDFsharp; each worksheet's
// used range is drawn as a plain grid of its cell texts, one or more pages per sheet.
using System;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Spire.Xls
{
    public enum FileFormat { PDF }

    public class ConverterSetting
    {
        /// <summary>
        /// This is never read here, so each sheet is drawn as a plain grid over as many pages as
        /// its rows need. Spire.Xls fits each sheet onto one page when this is set.
        /// </summary>
        public bool SheetFitToPage { get; set; }
        public bool IsReCalculateOnConvert { get; set; }
    }

    public class Workbook : IDisposable
    {
        private ExcelPackage _package;
        public ConverterSetting ConverterSetting { get; } = new ConverterSetting();

        public void LoadFromFile(string fileName)
        {
            _package?.Dispose();
            _package = new ExcelPackage(new FileInfo(fileName));
        }

        /// <summary>
        /// The format argument is ignored, so the output is always a PDF.
        /// </summary>
        public void SaveToFile(string fileName, FileFormat format)
        {
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new PlainFontResolver();
            if (ConverterSetting.IsReCalculateOnConvert) _package.Workbook.Calculate();
            var font = new XFont("Plain", 8);
            using (var pdf = new PdfDocument())
            {
                foreach (var ws in _package.Workbook.Worksheets)
                {
                    var page = pdf.AddPage();
                    var gfx = XGraphics.FromPdfPage(page);
                    gfx.DrawString(ws.Name, new XFont("Plain", 11), XBrushes.Black, 30, 30);
                    double y = 50;
                    if (ws.Dimension != null)
                    {
                        int cols = ws.Dimension.End.Column;
                        double colWidth = Math.Max(30, (page.Width.Point - 60) / Math.Max(1, cols));
                        for (int r = 1; r <= ws.Dimension.End.Row; r++)
                        {
                            if (y > page.Height.Point - 30)
                            {
                                gfx.Dispose();
                                page = pdf.AddPage();
                                gfx = XGraphics.FromPdfPage(page);
                                y = 30;
                            }
                            for (int c = 1; c <= cols; c++)
                            {
                                // Only the cell texts are drawn, with no borders, fonts, fills or
                                // column widths. Spire.Xls renders the sheet's formatting.
                                var text = ws.Cells[r, c].Text ?? "";
                                if (text.Length == 0) continue;
                                gfx.DrawString(text, font, XBrushes.Black,
                                    new XRect(30 + (c - 1) * colWidth, y, colWidth - 2, 12), XStringFormats.TopLeft);
                            }
                            y += 12;
                        }
                    }
                    gfx.Dispose();
                }
                if (pdf.PageCount == 0) pdf.AddPage();
                pdf.Save(fileName);
            }
        }

        public void Dispose() => _package?.Dispose();

        // One TrueType face for every family name: the first one found on this machine (the API replacement's statements use it too).
        public class PlainFontResolver : IFontResolver
        {
            private static readonly string FontFile = new[]
            {
                "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf")
            }.Concat(Directory.Exists("/usr/share/fonts") ? Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories) : new string[0])
             .First(File.Exists);

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo("Plain");
            public byte[] GetFont(string faceName) => File.ReadAllBytes(FontFile);
        }
    }
}

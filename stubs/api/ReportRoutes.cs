// Stands in for the web API's report routes (Brimemex.Core.API.PDF and Brimemex.Core.Classes.WordInterop):
// report/merge-save/{ids}/{clientID} merges the PDFs of the company's reports and report/merge-save-photo/{ids}
// those of its photos' reports, through Core's own PDF class (iText, here PDFsharp); report/word fills the
// {{TOKEN}} placeholders of a header, a repeated segment and a footer Word document with DocumentFormat.OpenXml.
// The results are stored in blob storage through Core's own uploader and answered as their addresses.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace Brimemex.Stubs.Api
{
    public static class ReportRoutes
    {
        public static void Register(ApiServer server)
        {
            server.Map("GET", "report/merge-save/{ids}/{clientID}", MergeSave);
            server.Map("GET", "report/merge-save-photo/{ids}", MergeSavePhoto);
            server.Map("POST", "report/word", Word);
        }

        /// <summary>The numbers of a comma-separated list; null when one is not a number.</summary>
        private static List<long> Ids(string ids)
        {
            var list = new List<long>();
            foreach (string id in (ids ?? "").Split(','))
            {
                if (!long.TryParse(id.Trim(), out long value)) return null;
                list.Add(value);
            }
            return list;
        }

        /// <summary>Stores the merged PDF as attachment/{folder}/attachment-{guid}.pdf with Core's uploader and answers its address.</summary>
        private static async Task<ApiResult> Save(MemoryStream merged, string folder)
        {
            if (merged == null) return ApiResult.Error(HttpStatusCode.InternalServerError, "Unable to merge the PDF documents.");
            string path = Path.Combine(Path.GetTempPath(), "attachment-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(path, merged.ToArray());
            return Stored(await ServiceRoutes.Store("attachment", folder, path));
        }

        /// <summary>The uploader's answer: its address, or its "Error: …" text as an error.</summary>
        private static ApiResult Stored(string url) =>
            url.StartsWith("Error: ") ? ApiResult.Error(HttpStatusCode.InternalServerError, url) : ApiResult.Ok(url);

        /// <summary>Merges the PDFs of the reports (ids "1,2,3", in that order; Core's PDF.MergeFromIDs) and saves them in the client's folder.</summary>
        private static async Task<ApiResult> MergeSave(ApiRequest request)
        {
            List<long> ids = Ids(request.Segment(2));
            if (ids == null || !long.TryParse(request.Segment(3), out long clientID))
                return ApiResult.Error(HttpStatusCode.BadRequest, "Expected report/merge-save/{reportID,reportID…}/{clientID}.");
            long companyID = request.Account.CompanyID;
            using (DatabaseContext db = ServerDatabase.Open())
            {
                if (!db.Clients.Any(c => c.ClientID == clientID && c.Company.CompanyID == companyID))
                    return ApiResult.Error(HttpStatusCode.NotFound, "No client " + clientID + ".");
                List<long> own = db.Reports.Where(r => ids.Contains(r.ReportID) && r.Company.CompanyID == companyID).Select(r => r.ReportID).ToList();
                long missing = ids.FirstOrDefault(id => !own.Contains(id));
                if (missing != 0) return ApiResult.Error(HttpStatusCode.NotFound, "No report " + missing + ".");
            }
            MemoryStream merged = await PDF.MergeFromIDs(string.Join(",", ids));
            return await Save(merged, await Clients.CreateBLOBFolderNameFromClient(clientID));
        }

        /// <summary>Merges the report PDFs of the company's photos (ids in that order, as Core's PDF.MergeSaveFromPhotoIDs) and saves them in the company's folder.</summary>
        private static async Task<ApiResult> MergeSavePhoto(ApiRequest request)
        {
            List<long> ids = Ids(request.Segment(2));
            if (ids == null) return ApiResult.Error(HttpStatusCode.BadRequest, "Expected report/merge-save-photo/{photoID,photoID…}.");
            long companyID = request.Account.CompanyID;
            var urls = new List<string>();
            using (DatabaseContext db = ServerDatabase.Open())
            {
                foreach (long id in ids)
                {
                    Photo photo = db.Photos.FirstOrDefault(p => p.PhotoID == id && p.Company.CompanyID == companyID);
                    if (photo == null) return ApiResult.Error(HttpStatusCode.NotFound, "No photo " + id + ".");
                    if (photo.ReportPath != null && photo.ReportPath.Contains(".pdf")) urls.Add(photo.ReportPath);
                }
            }
            return await Save(PDF.MergeFromURLs(urls), await Clients.CreateBLOBFolderNameFromCompany(companyID));
        }

        /// <summary>
        /// Builds one Word document: the header document (global tokens filled), the segment document once
        /// per replacement set in Order (its tokens, then the global ones; image tokens become the picture
        /// at that address), then the footer document. Stores it and answers its address as a JSON string.
        /// </summary>
        private static async Task<ApiResult> Word(ApiRequest request)
        {
            WordInterop.ProcessingParameters parameters = request.BodyAs<WordInterop.ProcessingParameters>();
            if (parameters == null || string.IsNullOrEmpty(parameters.SecondDocUrl))
                return ApiResult.Error(HttpStatusCode.BadRequest, "A segment document is required.");
            var global = parameters.GlobalReplacements ?? new Dictionary<string, string>();
            bool hasHeader = !string.IsNullOrEmpty(parameters.FirstDocUrl);
            List<OpenXmlElement> segment = BodyOf(Fetch(parameters.SecondDocUrl));
            List<OpenXmlElement> footer = string.IsNullOrEmpty(parameters.ThirdDocUrl) ? new List<OpenXmlElement>() : BodyOf(Fetch(parameters.ThirdDocUrl));

            var output = new MemoryStream();
            byte[] first = Fetch(hasHeader ? parameters.FirstDocUrl : parameters.SecondDocUrl);
            output.Write(first, 0, first.Length);
            using (WordprocessingDocument document = WordprocessingDocument.Open(output, true))
            {
                MainDocumentPart main = document.MainDocumentPart;
                Body body = main.Document.Body;
                SectionProperties section = body.Elements<SectionProperties>().LastOrDefault();
                if (hasHeader) Replace(body, global);
                else foreach (OpenXmlElement element in body.ChildElements.Where(e => !(e is SectionProperties)).ToList()) element.Remove();

                Action<List<OpenXmlElement>, Action<OpenXmlElement>> append = (elements, fill) =>
                {
                    foreach (OpenXmlElement element in elements)
                    {
                        OpenXmlElement copy = element.CloneNode(true);
                        if (section != null) body.InsertBefore(copy, section); else body.AppendChild(copy);
                        fill(copy);
                    }
                };
                foreach (WordInterop.ReplacementSet set in (parameters.ReplacementSets ?? new List<WordInterop.ReplacementSet>()).OrderBy(s => s.Order))
                {
                    append(segment, copy =>
                    {
                        foreach (var image in set.ImageReplacements ?? new Dictionary<string, string>()) ReplaceImage(main, copy, image.Key, image.Value);
                        Replace(copy, set.Replacements ?? new Dictionary<string, string>());
                        Replace(copy, global);
                    });
                }
                append(footer, copy => Replace(copy, global));
                main.Document.Save();
            }

            string path = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".docx");
            File.WriteAllBytes(path, output.ToArray());
            return Stored(await ServiceRoutes.Store("report", "word", path));
        }

        /// <summary>
        /// The file at the address. A file:// address is read directly: under Mono, FileWebRequest throws a
        /// missing file a second time on a pool thread, which ends the process.
        /// </summary>
        private static byte[] Fetch(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            using (var client = new WebClient()) return client.DownloadData(uri);
        }

        /// <summary>The body's elements of a Word document, without its section properties.</summary>
        private static List<OpenXmlElement> BodyOf(byte[] docx)
        {
            using (WordprocessingDocument document = WordprocessingDocument.Open(new MemoryStream(docx), false))
            {
                return document.MainDocumentPart.Document.Body.ChildElements.Where(e => !(e is SectionProperties)).Select(e => e.CloneNode(true)).ToList();
            }
        }

        private static IEnumerable<Paragraph> Paragraphs(OpenXmlElement root) =>
            root is Paragraph paragraph ? new[] { paragraph } : root.Descendants<Paragraph>().ToList();

        /// <summary>Replaces the tokens in each paragraph's text (a token may span runs: the paragraph's text then stands in its first run).</summary>
        private static void Replace(OpenXmlElement root, IDictionary<string, string> values)
        {
            foreach (Paragraph paragraph in Paragraphs(root))
            {
                List<Text> texts = paragraph.Descendants<Text>().ToList();
                string joined = string.Concat(texts.Select(t => t.Text));
                if (!joined.Contains("{{")) continue;
                string replaced = values.Aggregate(joined, (text, pair) => text.Replace(pair.Key, pair.Value ?? ""));
                if (replaced == joined) continue;
                texts[0].Text = replaced;
                texts[0].Space = SpaceProcessingModeValues.Preserve;
                foreach (Text text in texts.Skip(1)) text.Text = "";
            }
        }

        /// <summary>Removes the image token from each paragraph holding it and, when an address is given, puts the picture there (at most 15 cm wide).</summary>
        private static void ReplaceImage(MainDocumentPart main, OpenXmlElement root, string token, string url)
        {
            foreach (Paragraph paragraph in Paragraphs(root))
            {
                List<Text> texts = paragraph.Descendants<Text>().ToList();
                string joined = string.Concat(texts.Select(t => t.Text));
                if (!joined.Contains(token)) continue;
                texts[0].Text = joined.Replace(token, "");
                texts[0].Space = SpaceProcessingModeValues.Preserve;
                foreach (Text text in texts.Skip(1)) text.Text = "";
                if (string.IsNullOrEmpty(url)) continue;

                byte[] bytes = Fetch(url);
                bool png = bytes.Length > 4 && bytes[0] == 0x89 && bytes[1] == 0x50;
                ImagePart part = main.AddImagePart(png ? ImagePartType.Png : ImagePartType.Jpeg);
                using (var stream = new MemoryStream(bytes)) part.FeedData(stream);
                int pixelWidth, pixelHeight;
                using (var image = PdfSharp.Drawing.XImage.FromStream(new MemoryStream(bytes)))
                {
                    pixelWidth = image.PixelWidth;
                    pixelHeight = image.PixelHeight;
                }
                long cx = Math.Min(5400000L, pixelWidth * 9525L);
                long cy = cx * pixelHeight / Math.Max(1, pixelWidth);
                uint id = (uint)(main.ImageParts.Count() + 1000);
                paragraph.AppendChild(new Run(Picture(main.GetIdOfPart(part), id, cx, cy)));
            }
        }

        /// <summary>An inline picture of the image part, cx by cy EMU.</summary>
        private static Drawing Picture(string relationshipID, uint id, long cx, long cy)
        {
            string name = "Picture " + id;
            return new Drawing(new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                new DW.DocProperties { Id = id, Name = name },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = name }, new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = relationshipID }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U });
        }
    }
}

// Replacement for the parts of iText 7 (iText.Kernel.Pdf, iText.Kernel.Utils) that the program calls,
// handing the work on to PDFsharp: open a PDF for reading, write a new one, count and copy its pages
// (and to PdfPig for the text of a page: Canvas.cs).
using System;
using System.IO;
using PdfSharp.Pdf.IO;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace iText.Kernel.Pdf
{
    public class PdfReader : IDisposable
    {
        internal readonly Stream Stream;
        public PdfReader(Stream stream) { Stream = stream; }
        public PdfReader(string path) { Stream = File.OpenRead(path); }
        public void Dispose() => Stream.Dispose();
    }

    public class PdfWriter : IDisposable
    {
        internal readonly Stream Stream;
        public PdfWriter(Stream stream) { Stream = stream; }
        public PdfWriter(string path) { Stream = File.Create(path); }
        public void Dispose() { }
    }

    public class PdfPage
    {
        internal readonly PdfSharp.Pdf.PdfPage Page;
        internal readonly PdfDocument Owner;
        internal readonly int Number;
        internal PdfPage(PdfSharp.Pdf.PdfPage page, PdfDocument owner, int number) { Page = page; Owner = owner; Number = number; }
    }

    public class PdfDocument : IDisposable
    {
        internal readonly SharpDocument Document;
        private readonly PdfWriter writer;
        // The bytes read, for reading words through PdfPig (Canvas.cs).
        internal readonly byte[] Bytes;
        internal UglyToad.PdfPig.PdfDocument Words;
        private bool closed;

        public PdfDocument(PdfReader reader)
        {
            var buffer = new MemoryStream();
            reader.Stream.CopyTo(buffer);
            buffer.Position = 0;
            Bytes = buffer.ToArray();
            Document = PdfSharp.Pdf.IO.PdfReader.Open(buffer, PdfDocumentOpenMode.Import);
        }

        public PdfDocument(PdfWriter writer)
        {
            this.writer = writer;
            Document = new SharpDocument();
        }

        public int GetNumberOfPages() => Document.PageCount;

        /// <summary>Pages are numbered from 1, as in iText.</summary>
        public PdfPage GetPage(int pageNumber) => new PdfPage(Document.Pages[pageNumber - 1], this, pageNumber);

        public void Close()
        {
            if (closed) return;
            closed = true;
            Words?.Dispose();
            if (writer != null)
            {
                Document.Save(writer.Stream, false);
                writer.Stream.Flush();
            }
        }

        public void Dispose() => Close();
    }
}

namespace iText.Kernel.Utils
{
    using iText.Kernel.Pdf;

    public class PdfMerger
    {
        private readonly PdfDocument destination;
        public PdfMerger(PdfDocument destination) { this.destination = destination; }

        /// <summary>Copies pages fromPage to toPage (1-based, inclusive) of source onto the end of the destination.</summary>
        public PdfMerger Merge(PdfDocument source, int fromPage, int toPage)
        {
            for (var i = fromPage; i <= toPage; i++)
                destination.Document.AddPage(source.Document.Pages[i - 1]);
            return this;
        }
    }
}

// Replacement for the text extraction of iText 7 (iText.Kernel.Pdf.Canvas.Parser: PdfCanvasProcessor with an
// IEventListener receiving TextRenderInfo; iText.Kernel.Geom: LineSegment, Vector) that the program calls,
// handing the work on to PdfPig: each word PdfPig reads from the page is one RENDER_TEXT event.
using System.Collections.Generic;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas.Parser.Data;
using iText.Kernel.Pdf.Canvas.Parser.Listener;

namespace iText.Kernel.Geom
{
    public class Vector
    {
        public const int I1 = 0, I2 = 1, I3 = 2;
        private readonly float[] values;
        public Vector(float x, float y, float z) { values = new[] { x, y, z }; }
        public float Get(int index) => values[index];
    }

    public class LineSegment
    {
        private readonly Vector start, end;
        public LineSegment(Vector start, Vector end) { this.start = start; this.end = end; }
        public Vector GetStartPoint() => start;
        public Vector GetEndPoint() => end;
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser
{
    public enum EventType { BEGIN_TEXT, RENDER_TEXT, END_TEXT, RENDER_IMAGE, RENDER_PATH, CLIP_PATH_CHANGED }

    public class PdfCanvasProcessor
    {
        private readonly IEventListener listener;
        public PdfCanvasProcessor(IEventListener listener) { this.listener = listener; }

        /// <summary>
        /// iText raises BEGIN_TEXT and END_TEXT around each text object, sends RENDER_TEXT once per
        /// text-showing operation, and filters events through the listener's GetSupportedEvents;
        /// this stub sends only RENDER_TEXT, once per word PdfPig reads, and never calls
        /// GetSupportedEvents.
        /// </summary>
        public void ProcessPageContent(PdfPage page)
        {
            var owner = page.Owner;
            if (owner.Words == null)
                owner.Words = UglyToad.PdfPig.PdfDocument.Open(owner.Bytes);
            foreach (var word in owner.Words.GetPage(page.Number).GetWords())
            {
                var box = word.BoundingBox;
                listener.EventOccurred(new TextRenderInfo(word.Text, (float)box.Left, (float)box.Right,
                    (float)box.Bottom, (float)box.Top), EventType.RENDER_TEXT);
            }
        }
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser.Listener
{
    public interface IEventListener
    {
        void EventOccurred(IEventData data, EventType type);
        ICollection<EventType> GetSupportedEvents();
    }
}

namespace iText.Kernel.Pdf.Canvas.Parser.Data
{
    public interface IEventData { }

    public class TextRenderInfo : IEventData
    {
        private readonly string text;
        private readonly float left, right, bottom, top;

        internal TextRenderInfo(string text, float left, float right, float bottom, float top)
        {
            this.text = text; this.left = left; this.right = right; this.bottom = bottom; this.top = top;
        }

        public string GetText() => text;
        public LineSegment GetBaseline() => new LineSegment(new Vector(left, bottom, 1), new Vector(right, bottom, 1));
        public LineSegment GetAscentLine() => new LineSegment(new Vector(left, top, 1), new Vector(right, top, 1));
        /// <summary>
        /// This returns the same segment as GetBaseline. iText derives the descent line from the
        /// font's descent, so it normally lies below the baseline.
        /// </summary>
        public LineSegment GetDescentLine() => new LineSegment(new Vector(left, bottom, 1), new Vector(right, bottom, 1));
    }
}

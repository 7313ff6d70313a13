/*
 * Runs iText's content processor over one page and turns each rendered text chunk into a PdfWord,
 * which the listener collects in drawing order.
 */
using System.Collections.Generic;
using iText.Kernel.Pdf;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas.Parser;
using iText.Kernel.Pdf.Canvas.Parser.Data;
using iText.Kernel.Pdf.Canvas.Parser.Listener;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// The words of a PDF page with their left and right edge and vertical centre, as iText renders
    /// the page's text.
    /// </summary>
    internal static class PdfWordExtractor
    {
        public static IReadOnlyList<PdfWord> Extract(PdfPage page)
        {
            var listener = new WordListener();
            new PdfCanvasProcessor(listener).ProcessPageContent(page);
            return listener.Words;
        }

        private sealed class WordListener : IEventListener
        {
            public readonly List<PdfWord> Words = new List<PdfWord>();

            public void EventOccurred(IEventData data, EventType type)
            {
                var info = data as TextRenderInfo;
                // GetSupportedEvents already limits delivery to text rendering; this guard also
                // drops events without text info.
                if (type != EventType.RENDER_TEXT || info == null)
                    return;

                string text = (info.GetText() ?? "").Trim();
                if (text.Length == 0)
                    return;

                LineSegment baseline = info.GetBaseline();
                // The mean of the ascent and descent y values, in PDF user space where y grows
                // upwards; an ascent of 712 and a descent of 700 give 706.
                double centerY = (info.GetAscentLine().GetStartPoint().Get(Vector.I2)
                                  + info.GetDescentLine().GetStartPoint().Get(Vector.I2)) / 2;
                // Vector.I1 is x, so the baseline's start and end points give the left and right
                // edges.
                Words.Add(new PdfWord(text, baseline.GetStartPoint().Get(Vector.I1),
                    baseline.GetEndPoint().Get(Vector.I1), centerY));
            }

            public ICollection<EventType> GetSupportedEvents() => new[] { EventType.RENDER_TEXT };
        }
    }
}

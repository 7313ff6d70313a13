/*
 * Immutable holder for a PDF word's text and position: X and Right bound it horizontally and
 * CenterY places it on a line, exactly as given to the constructor.
 */
namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// One word of a PDF page with its left and right edge and its vertical centre.
    /// </summary>
    internal sealed class PdfWord
    {
        public PdfWord(string text, double x, double right, double centerY)
        {
            Text = text;
            X = x;
            Right = right;
            CenterY = centerY;
        }

        public string Text { get; }
        public double X { get; }
        public double Right { get; }
        public double CenterY { get; }
    }
}

// Replacement for the FontAwesomeIcons icon button (a PictureBox that draws a Font Awesome glyph).
// The icon font is not here: the button draws a plain placeholder glyph, the icon name's first
// letter, in the inactive colour, or the active colour while the mouse is over it.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FontAwesomeIcons
{
    /// <summary>The icons the program names, in the casing it uses.</summary>
    public enum IconType
    {
        AngleDown, AngleRight, ArrowCircleLeft, ArrowCircleRight, Eye, Fingerprint, HourglassEnd, Infinity, Lock, @lock, Recycle,
        Sync, Times, Trash, Wrench, Filter, Unlock, calendar, sync, unlock, search, infoCircle
    }

    public enum IconWeight { Default, Regular, Solid }

    public class IconButton : PictureBox
    {
        private readonly ToolTip toolTip = new ToolTip();
        private IconType iconType;
        private string toolTipText;
        private bool hovering;

        public IconType IconType { get => iconType; set { iconType = value; Invalidate(); } }
        public IconWeight IconWeight { get; set; }
        public Color ActiveColor { get; set; } = Color.Black;
        public Color InActiveColor { get; set; } = Color.DimGray;
        public Color HighlightColor { get; set; } = Color.Black;

        [DefaultValue(null)]
        public string ToolTipText { get => toolTipText; set { toolTipText = value; toolTip.SetToolTip(this, value); } }

        /// <summary>The placeholder glyph drawn for an icon.</summary>
        public static string GetGlyph(IconType iconType) => iconType.ToString().Substring(0, 1).ToUpper();

        public static Font GetGlyphFont(float size, IconWeight weight)
            => new Font(FontFamily.GenericSansSerif, size, weight == IconWeight.Solid ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);

        protected override void OnMouseEnter(System.EventArgs e) { hovering = true; Invalidate(); base.OnMouseEnter(e); }

        protected override void OnMouseLeave(System.EventArgs e) { hovering = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            using (var font = GetGlyphFont(System.Math.Max(6f, Height * 0.45f), IconWeight))
                TextRenderer.DrawText(pe.Graphics, GetGlyph(IconType), font, ClientRectangle, hovering ? ActiveColor : InActiveColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}

/*
 * Shows a fixed-size, centred window holding only a title label and a Close button, with no data
 * read or written.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Andrology.Forms
{
    /// <summary>
    /// The fieldwork application, opened from the sign-in form's menu before anyone signs in.
    /// </summary>
    public class FieldWork : Form
    {
        public FieldWork()
        {
            Text = "Fieldwork Application";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(480, 160);
            var label = new Label
            {
                Text = "Fieldwork Application",
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter
            };
            var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // The Fill label is added before the bottom-docked button because docking lays out the
            // last-added control first, so the button takes the bottom strip and the label fills
            // the rest.
            Controls.Add(label);
            Controls.Add(close);
            AcceptButton = close;
        }
    }
}

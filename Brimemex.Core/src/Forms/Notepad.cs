using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Core.Forms
{
    /// <summary>A plain window that shows a text the user can read, select and copy.</summary>
    public class Notepad : Form
    {
        private readonly TextBox tbNotes = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new Font("Consolas", 10F) };

        public Notepad()
        {
            Text = "Notes";
            Size = new Size(600, 400);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(tbNotes);
        }

        public void SetNotes(string notes)
        {
            tbNotes.Text = notes ?? "";
            tbNotes.SelectionLength = 0;
        }
    }
}

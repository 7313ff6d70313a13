/*
 * A modal day picker: the caller sets SelectedDate, shows the form, then reads Cancelled and
 * SelectedDate. On load the calendar jumps to SelectedDate; on closing, the result is fixed from
 * DialogResult, which only the OK button sets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brimemex.Transactions.Forms
{
    /// <summary>A modal calendar: SelectedDate is the chosen day, Cancelled is true unless OK was pressed.</summary>
    public class DatePicker : Form
    {
        private readonly MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1, Location = new Point(10, 10) };
        private readonly Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(10, 180), Width = 80 };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(100, 180), Width = 80 };

        public DateTime SelectedDate { get; set; } = DateTime.Today;
        public bool Cancelled { get; private set; } = true;

        public DatePicker()
        {
            Text = "Select a Date";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(250, 215);
            Controls.AddRange(new Control[] { calendar, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // Runs on Load rather than in the constructor, so a SelectedDate assigned after
            // construction but before showing is the one displayed.
            Load += (s, e) => calendar.SetDate(SelectedDate);
            // SelectedDate follows clicks even if the dialog is later cancelled, so read it only
            // when Cancelled is false.
            calendar.DateSelected += (s, e) => SelectedDate = e.Start;
            FormClosing += (s, e) =>
            {
                Cancelled = DialogResult != DialogResult.OK;
                if (!Cancelled) SelectedDate = calendar.SelectionStart;
            };
        }
    }
}

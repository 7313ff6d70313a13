/*
 * A dialog for editing a semicolon-joined formula as separate lines. SplitCalculation loads it
 * into the text box, the caller shows the form, and on closing with Save the non-blank trimmed
 * lines are joined back into Calculation. TransactionID and HasGroupTabs only shape the hint text,
 * so set them before showing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Transactions.Classes;

namespace Brimemex.Transactions.Forms
{
    /// <summary>
    /// Edits a line's formula one sub-calculation per line (Value->, QC->, GValue->, GQC->);
    /// Calculation gives them back joined by ';'. IsCancelled unless Save was pressed.
    /// </summary>
    public class EditCalculation : Form
    {
        private readonly TextBox tbCalculation = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font("Consolas", 10F) };
        private readonly Label lblHint = new Label { Dock = DockStyle.Top, Height = 36 };
        private readonly Panel panButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
        private readonly Button btnSave = new Button { Text = "Save", DialogResult = DialogResult.OK, Left = 8, Top = 6 };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 90, Top = 6 };

        public long TransactionID { get; set; }
        public bool HasGroupTabs { get; set; }
        public bool IsCancelled { get; private set; } = true;
        public string Calculation { get; private set; } = "";

        public EditCalculation()
        {
            Text = "Edit Calculation";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(700, 400);
            panButtons.Controls.AddRange(new Control[] { btnSave, btnCancel });
            Controls.Add(tbCalculation);
            Controls.Add(lblHint);
            Controls.Add(panButtons);
            // There is no accept button, so pressing Enter in the multiline editor does not close
            // the dialog with Save.
            AcceptButton = null;
            CancelButton = btnCancel;
            Load += (s, e) => lblHint.Text = "Transaction " + TransactionID + ": one sub-calculation per line (Value->, QC->" + (HasGroupTabs ? ", GValue->, GQC-> for the sample group" : "") + ").";
            FormClosing += (s, e) =>
            {
                IsCancelled = DialogResult != DialogResult.OK;
                // Blank lines are dropped and each kept line is trimmed: " Value->a ", "", "QC->b"
                // give "Value->a;QC->b". On cancel, Calculation keeps the value SplitCalculation
                // stored.
                if (!IsCancelled)
                    Calculation = string.Join(";", tbCalculation.Lines.Select(l => l.Trim()).Where(l => l != ""));
            };
        }

        public void SplitCalculation(string calculation)
        {
            // Stores the incoming text as Calculation, with null turned into empty, so a cancelled
            // edit still reports it.
            Calculation = calculation ?? "";
            tbCalculation.Lines = CalculationPrefix.Split(calculation).Select(l => l.Trim()).ToArray();
        }
    }
}

/*
 * A grid that turns the Enter key in its Description column into a line break typed at the caret,
 * instead of the grid's own Enter handling. Other keys, other columns, and moments with no current
 * row or cell fall through to the base grid.
 */
using System;
using System.Windows.Forms;

namespace Brimemex.Transactions.Controls
{
    class customDataGridView : DataGridView
    {
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (this.CurrentRow == null || this.CurrentCell == null)
            {
                return base.ProcessDataGridViewKey(e);
            }

            int caretLoc = 0;
            int rowIndex = this.CurrentRow.Index;

            // The cell is looked up by column name, so the grid needs a column named Description.
            if (this["Description", rowIndex].ColumnIndex == this.CurrentCell.ColumnIndex)
            {
                if (e.KeyCode == Keys.Return)
                {
                    if (null != this.EditingControl)
                    {
                        // Each Enter adds 16 pixels of height so the added line stays visible.
                        this.CurrentRow.Height = this.CurrentRow.Height + 16;
                        caretLoc = ((System.Windows.Forms.TextBox)(this.EditingControl)).SelectionStart;
                        int txtLength = ((System.Windows.Forms.TextBox)(this.EditingControl)).Text.Length;

                        if (caretLoc <= ((System.Windows.Forms.TextBox)(this.EditingControl)).Text.Length)
                        {
                            // For example, text "abcd" with the caret at 2 becomes "ab\r\ncd".
                            string firstText = ((System.Windows.Forms.TextBox)(this.EditingControl)).Text.Substring(0, caretLoc);
                            string lastText = ((System.Windows.Forms.TextBox)(this.EditingControl)).Text.Substring(caretLoc, txtLength - caretLoc);

                            this["Description", rowIndex].Value = firstText + "\r\n" + lastText;
                        }
                    }

                    // Moves the caret past the two inserted characters, so a caret at 2 ends at 4.
                    if (null != this.EditingControl)
                    {
                        ((System.Windows.Forms.TextBox)(this.EditingControl)).SelectionStart = caretLoc + 2;
                        ((System.Windows.Forms.TextBox)(this.EditingControl)).SelectionLength = 0;
                    }
                }
                else
                {
                    return base.ProcessDataGridViewKey(e);
                }
            }
            else
            {
                return base.ProcessDataGridViewKey(e);
            }
            // Returning true marks Enter as handled, so the grid does not run its default Enter
            // action.
            return true;
        }

    }
}

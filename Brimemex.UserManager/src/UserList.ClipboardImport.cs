/*
 * Imports users from clipboard text after the user confirms. Each non-blank line is split on
 * commas or tabs. Lines with a valid email and a non-empty mobile are passed in order to
 * RegisterUser, together with the email and SMS checkbox choices. A numbered result line is
 * appended to tbLog for each registration, while an activity indicator stays shown until the loop
 * ends.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Brimemex.UserManager.Controls
{
    public partial class UserList : UserControl
    {
        private async void btnImport_Click(object sender, EventArgs e)
        {

            // The checkbox states are read once, so changing them during the import does not
            // affect rows that are still pending.
            bool sendEmail = cbSendEmail.Checked;
            bool sendSms = cbSendSms.Checked;
            string copyColumns = "Email, Mobile, First Name, Surname";
            if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                if (MessageBox.Show(
                    "You are about to import the clipboard. Create your CSV data in the following format: " +
                    copyColumns + "\r\n\r\nAre you sure you want to continue?", "Import Clipboard",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) ==
                DialogResult.Yes)
                {
                    ActivityIndicator activity = new ActivityIndicator();
                    activity.SetText("Importing users...");
                    activity.Show();
                    try
                    {


                        // Every line-ending style is accepted, and with StringSplitOptions.None
                        // blank lines remain in the array; the check below skips them.
                        string[] data = Clipboard.GetText(TextDataFormat.Text).Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                        int importCount = 0;
                        foreach (string row in data)
                        {
                            if (row.Trim() != "")
                            {
                                // Commas and tabs both act as separators, so CSV text and cells
                                // copied from Excel both work; a comma inside a value splits it
                                // into two values.
                                string[] values = row.Split(new char[] { ',', '\t' });

                                // Rows with fewer than two values are skipped without any message,
                                // and values after the fourth are ignored.
                                if (values.Length >= 2)
                                {
                                    string email = values[0].Trim();
                                    string mobile = values[1].Trim();
                                    string id = "";
                                    string surname = "";
                                    if (values.Length >= 3)
                                    {
                                        id = values[2].Trim();
                                    }
                                    if (values.Length >= 4)
                                    {
                                        surname = values[3].Trim();
                                    }

                                    // Rows that fail this check are neither counted nor logged.
                                    if (RegexUtilities.IsValidEmail(email) && mobile != "")
                                    {
                                        // Each registration is awaited before the next row starts,
                                        // so users are registered one at a time in clipboard
                                        // order.
                                        string log = await RegisterUser(mobile, email, id, surname, sendEmail, sendSms);

                                        // The count includes only registered rows, so the log
                                        // numbers run 1, 2, 3 with no gaps for skipped rows.
                                        importCount++;
                                        tbLog.Text += string.Format("{0}# {1}\r\n", importCount, log);

                                    }


                                }
                            }
                        }
                    }
                    finally
                    {
                        // The indicator closes even when RegisterUser throws part-way through the
                        // rows.
                        activity.Close();
                    }
                }
            }
            else
            {
                MessageBox.Show(
                    "Nothing found to import. Create your CSV data in the following format: "+copyColumns+"\r\n\r\n" +
                    "Copying rows and columns from Excel will automatically seperate your values with a [TAB]\r\n\r\n" +
                    "Using only 2 columns: Code, ExcelCell will allow you to update the ExcelCell value for each item");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}

/*
 * Defines the user record with its defaults, a pair of role names and the worksheet access toggle.
 * Picking a context menu item flips one boolean column in every selected grid row. It deselects
 * each row as it goes, repaints the grid and then saves all changes in one awaited call.
 */
namespace Brimemex.UserManager.Controls
{
    using System;
    using System.Windows.Forms;

    public partial class UserList : UserControl
    {
        private static readonly string[] HiddenRoles =
        {
            "Administrators",
            "Platform Operators"
        };

        public class AppUser
        {
            public string RegistrationEmail { get; set; } = "";
            public string DisplayName { get; set; } = "";
            public string FirstName { get; set; } = "";
            public string LastName { get; set; } = "";
            public string Password { get; set; } = "";
            public string MobileNumber { get; set; } = "";
            public string Note { get; set; } = "";

            public string LicenseKey { get; set; } = "";
            public string CompanyName { get; set; } = "";
            public string InvitationCode { get; set; } = "";
            public long LinkedClientID { get; set; } = -1;
            public string InvitedByEmail { get; set; } = "";

            public bool SendSms { get; set; } = true;
            public bool SendEmail { get; set; } = true;
        }

        private async void ToggleWorksheetAccessMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem == null)
                return;

            // The menu item's Tag names the grid column to toggle, so a missing Tag or a non-grid
            // column makes the click do nothing.
            string columnName = menuItem.Tag?.ToString();
            if (string.IsNullOrEmpty(columnName))
                return;

            if (!dgvWorksheetAccess.Columns.Contains(columnName))
                return;

            foreach (DataGridViewRow row in dgvWorksheetAccess.SelectedRows)
            {
                // A cell holding null or any non-bool value counts as not granted, so toggling it
                // stores true.
                bool isGranted = row.Cells[columnName].Value is bool granted && granted;
                row.Cells[columnName].Value = !isGranted;
                row.Selected = false;
                // Lets the form process pending messages between rows, so each change can show
                // while the loop runs.
                Application.DoEvents();
            }

            dgvWorksheetAccess.Invalidate();

            // Runs once, after the loop, so it saves every toggled row together rather than one
            // row at a time.
            await SaveWorksheetAccessAsync();
        }
    }
}

/// <summary>
/// Stored as a byte, with Add as 0 and Invite as 1.
/// </summary>
public enum UserCreation : byte
{
    Add,
    Invite
}

/*
 * Provides session-bound setup helpers: it makes sure the current company has a settings row,
 * checks license keys and opens the settings form.
 */
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Core.Classes
{
    public static class Setup
    {
        /// <summary>
        /// Returns a message only when it creates settings and null otherwise. SingleOrDefaultAsync
        /// throws if the company has more than one settings row, and Session.Setting is assigned
        /// only when a row is created.
        /// </summary>
        public static async Task<string> CheckSystemRequirements()
        {
            if (Session.Company != null)
            {
                var db = new DatabaseContext();

                var settings = await db.Settings.SingleOrDefaultAsync(s => s.Company.CompanyID == Session.Company.CompanyID);

                if (settings == null)
                {
                    //create default settings
                    var newSettings = new Setting();
                    newSettings.Company = await db.Companies.FindAsync(Session.Company.CompanyID);
                    db.Settings.Add(newSettings);
                    await db.SaveChangesAsync();
                    Session.Setting = newSettings;

                    return "Default Settings were created for Company '" + Session.Company.DisplayName + "'";
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the enabled license whose key matches exactly, or null.
        /// </summary>
        public static async Task<License> ValidateLicenseKey(string key)
        {
            var db = new DatabaseContext();

            var license = await db.Licenses.FirstOrDefaultAsync(l => l.Key == key && l.IsEnabled == true);

            return license;
        }

        public static string GetConn()
        {
            return "";
        }

        /// <summary>
        /// Opens a new SystemSettings control inside a ControlContainer titled "Create Settings".
        /// </summary>
        public static void ShowSettingsForm()
        {
            var settings = new SystemSettings();
            var ctl = new ControlContainer();
            var title = "Create Settings";
            ctl.SetControl(settings, title);
            ctl.Show();
        }
    }
}

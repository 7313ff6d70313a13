/*
 * Loads every snapshot whose CreatedBy equals the given email and walks through them, reading each
 * one's compass direction through FormatNull, its photo, and the direction split on spaces;
 * GetSnapshotsAsync returns "done" whatever it finds.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Brimemex.EMS.Classes
{
    class Snapshots
    {
        public static async Task<string> GetSnapshotsAsync(string email)
        {
            var data = new DatabaseContext();
            var snapshots = await data.Snapshots.Where(s => s.CreatedBy == email).ToListAsync();

            if(snapshots.Any())
            {
                foreach(Snapshot snapshot in snapshots)
                {
                    string CompassDirection = FormatNull(snapshot.CompassDirection);
                    var photoHolder = snapshot.Photo;
                    var holder = CompassDirection.Split(' ');
                }
            }

            return "done";
        }

        /// <summary>
        /// Maps null and DBNull.Value to an empty string, so callers such as the Split in
        /// GetSnapshotsAsync never get null.
        /// </summary>
        public static string FormatNull(object obj)
        {
            if (obj == DBNull.Value)
                return "";

            if (obj == null)
                return "";

            return obj.ToString();
        }
    }
}

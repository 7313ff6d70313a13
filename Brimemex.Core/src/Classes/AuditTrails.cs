/*
 * Writes one audit record per call and commits it immediately. AddAsync fills an AuditTrail with
 * the caller's category, text and optional change details, stamps it with the current local time
 * and the signed-in session user, adds it to the given context and saves. Optional details not
 * supplied are stored as empty strings rather than null.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using Brimemex.Core;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
{
    public static class AuditTrails
    {
        public static async Task AddAsync(DatabaseContext db, Company company, AuditCategories category, AuditSubCategories subCategory, string description, string detail = "", string oldValue = "", string newValue = "", string row = "", string entityName = "", string fieldType = "", string fieldName = "", bool isPOPIField = false)
        {
            var at = new AuditTrail
            {
                AuditCategory = category,
                AuditSubCategory = subCategory,
                Company = company,
                CreatedAt = DateTime.Now,
                CreatedBy = Session.User.DisplayName,
                CreatedByID = Session.User.UserID,
                Description = description,
                Detail = detail,
                OldValue = oldValue,
                NewValue = newValue,
                Row = row,
                EntityName = entityName,
                FieldType = fieldType,
                FieldName = fieldName,
                IsPOPIField = isPOPIField
            };

            db.AuditTrails.Add(at);

            // SaveChangesAsync commits every pending change tracked by this context, not only the
            // new audit row, so any unsaved edits the caller made on the same context are
            // persisted together with it.
            await db.SaveChangesAsync();
        }
    }
}

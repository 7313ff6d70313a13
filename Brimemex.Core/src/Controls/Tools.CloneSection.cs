/*
 * Maps legacy subject IDs to the subjects cloned into the target company, caching each lookup, and
 * runs clone sections either directly or inside their own database transaction. In per-section
 * mode, an abort rolls back the section and stops the clone. Any other failure rolls back and
 * records the error, then returns the caller's fallback so later sections can still run.
 */
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;
using DataGridView = System.Windows.Forms.DataGridView;
using Encoding = System.Text.Encoding;
using FileMode = System.IO.FileMode;
using Path = System.IO.Path;
using Point = System.Drawing.Point;
using ToolTip = System.Windows.Forms.ToolTip;
using Clipboard = System.Windows.Forms.Clipboard;
using QRCoder;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        private sealed partial class CloneContext
        {
        /// <summary>
        /// Resolves (and caches) the newly-cloned <see cref="Subject"/>
        /// corresponding to a legacy subject ID.
        /// </summary>
        public async Task<Subject> GetTargetSubjectAsync(long legacySubjectID)
        {
            // The cache key is only the legacy ID, so it relies on options.toCompanyID staying the
            // same for the life of this context.
            if (subjectCache.TryGetValue(legacySubjectID, out var cached)) return cached;
            var result = await db.Subjects.FirstOrDefaultAsync(x => x.Company.CompanyID == options.toCompanyID && x.LegacyID == legacySubjectID);
            // A null result is cached too, so a legacy ID with no cloned subject is queried once
            // and returns null from the cache afterwards.
            subjectCache[legacySubjectID] = result;
            return result;
        }
        }

        /// <summary>
        /// Runs one clone section.  When sections commit on their own, the section
        /// runs inside its own transaction; a failure rolls it back, is recorded and
        /// yields the fallback, while an abort is passed on.
        /// </summary>
        private async Task<T> RunCloneSectionAsync<T>(DatabaseContext db, bool perSectionCommit, Func<Task<T>> body, T fallback)
        {
            // Without per-section commit no transaction is opened here, exceptions reach the
            // caller and fallback is never used.
            if (!perSectionCommit) return await body();
            using (var transaction = db.Database.BeginTransaction())
            {
                try
                {
                    var result = await body();
                    // A Commit failure is caught by the general handler below, so it also rolls
                    // back and yields the fallback.
                    transaction.Commit();
                    return result;
                }
                catch (CloneAbortedException)
                {
                    SafeRollback(transaction);
                    DetachPending(db);
                    // The abort is rethrown after cleanup, so it ends the whole clone instead of
                    // being recorded as a section error.
                    throw;
                }
                catch (Exception ex)
                {
                    SafeRollback(transaction);
                    DetachPending(db);
                    // The label is read when the error is caught, so it shows whatever
                    // _cloneSectionLabel holds at that moment.
                    RecordCloneError("Section " + _cloneSectionLabel, ex);
                    return fallback;
                }
            }
        }
    }
}

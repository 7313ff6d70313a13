/*
 * Copies one company's rows into another company through Entity Framework, reporting progress in
 * the Tools control. Each Clone* method reads the source rows without tracking, deep-copies each
 * one inside TryCloneRow, points the copy at the target company and saves it. It returns a map
 * from source ID to the new entity, so later steps can relink references: CloneBreeds uses the map
 * from CloneSpecies. All of them share the _cloneDoneRows, _cloneTotalRows and _cloneCancelled
 * fields with the progress helpers. CountCloneTotals applies the same filters as the row queries,
 * so its sum matches the rows the steps read.
 */
using Brimemex.Core.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Shows the running percentage beside the latest message, so the label keeps moving
        /// between SetClonePercent calls.
        /// </summary>
        private void CloneLog(string message)
        {
            tbOutputGeneral.AppendText(message + "\r\n");
            lblCloneProgress.Text = string.Format("{0}%  {1}", ClonedPercent(), message);
            // Pumps the Windows message queue so the new text and label repaint while the clone
            // keeps the UI thread busy.
            Application.DoEvents();
        }
        /// <summary>Rows cloned so far as a percentage.</summary>
        private int ClonedPercent()
        {
            // A zero or negative total would divide by zero, so this reports 0% instead.
            if (_cloneTotalRows <= 0) { return 0; }
            // Converting to double first avoids integer division: 250 done of 1000 gives 0.25 *
            // 100 = 25, where long division would give 0.
            long p = (long)((double)_cloneDoneRows / _cloneTotalRows * 100.0);
            // Clamps the result to 0..100, so 1005 done of 1000 still shows 100%.
            return (int)(p < 0 ? 0 : (p > 100 ? 100 : p));
        }

        /// <summary>Updates the progress bar with the cumulative done row count.</summary>
        private void SetClonePercent(long done)
        {
            // Takes an absolute count, not an increment, so callers pass _cloneDoneRows plus the
            // rows they just handled.
            _cloneDoneRows = done;
            int percent = ClonedPercent();
            // A Marquee-style bar ignores Value, so only a Blocks bar is updated. Math.Min keeps
            // Value within Maximum, because a larger value throws.
            if (progressBarCloneCompany.Style == ProgressBarStyle.Blocks)
            {
                progressBarCloneCompany.Value = Math.Min(percent, progressBarCloneCompany.Maximum);
            }

            string eta = CloneEta();
            lblCloneProgress.Text = string.Format(
                "{0}% — table {1}/{2} {3} — ETA {4}",
                percent, _cloneSectionIndex, _cloneSectionTotal, _cloneSectionLabel, eta);

            // Throttles notifications to at most one every five minutes. The timestamp is reset
            // before sending, so a slow push cannot trigger a second one.
            if (_cloneNotify && (DateTime.Now - _cloneLastPush).TotalMinutes >= 5)
            {
                _cloneLastPush = DateTime.Now;
                // Not awaited, so a slow or failing notification does not hold up the clone loop.
                PushCloneFireForget("Company Clone progress",
                    string.Format("Table {0}/{1}: {2}\r\n", _cloneSectionIndex, _cloneSectionTotal, _cloneSectionLabel)
                    + string.Format("{0}% complete ({1:N0}/{2:N0} rows)\r\n", percent, _cloneDoneRows, _cloneTotalRows)
                    + "Est. time left: " + eta);
            }
            Application.DoEvents();
        }

        /// <summary>Writes the accumulated log box to a file.</summary>
        private string SaveCloneLog(long fromCompanyID, long toCompanyID, bool isError, Exception ex)
        {
            // Any I/O failure returns null instead of a path, so callers must handle null.
            try
            {
                string dir = CloneLogDir;
                if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }
                // Second-resolution timestamp. Two saves for the same companies and outcome within
                // one second write to the same name, and the second overwrites the first because
                // append is false.
                string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string tag = isError ? "ERROR" : "ok";
                string file = Path.Combine(dir,
                    string.Format("CompanyClone_{0}_to_{1}_{2}_{3}.log", fromCompanyID, toCompanyID, stamp, tag));
                using (StreamWriter sw = new StreamWriter(file, false, Encoding.UTF8))
                {
                    sw.WriteLine("=== COMPANY CLONE LOG ===");
                    sw.WriteLine(string.Format("Date: {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
                    sw.WriteLine(string.Format("From CompanyID: {0}  To CompanyID: {1}", fromCompanyID, toCompanyID));
                    // The exception section depends only on ex being non-null. isError affects
                    // only the ERROR/ok tag in the file name.
                    if (ex != null)
                    {
                        sw.WriteLine();
                        sw.WriteLine("=== EXCEPTION ===");
                        sw.WriteLine(ex.ToString());
                    }
                    sw.WriteLine();
                    sw.WriteLine("=== OUTPUT ===");
                    // Dumps the whole output box, so the file holds every line CloneLog appended
                    // during the run.
                    sw.WriteLine(tbOutputGeneral.Text);
                }
                return file;
            }
            catch { return null; }
        }

        /// <summary>Detects pending changes and commits them.</summary>
        private static async Task SaveCloneAsync(DatabaseContext db)
        {
            // Explicit detection makes the save include changes made after Add, whatever the
            // context's automatic change detection setting is.
            db.ChangeTracker.DetectChanges();
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Count of persisted rows to copy for a clone (drives the progress bar). Never less than 1.
        /// </summary>
        private async Task<long> CountCloneTotals(DatabaseContext db, long fromCompanyID, List<long> affFilter)
        {
            // A null or empty filter means every affiliate of the source company is included.
            bool hasFilter = affFilter != null && affFilter.Count > 0;
            long total = 0;

            // Each query repeats the filter of the matching clone step, e.g. English-only
            // localizations and no IsDeleted check for species and breeds, so the total matches
            // the rows later read.
            var affs = db.Affiliates.Where(a => a.Company.CompanyID == fromCompanyID && !a.IsDeleted);
            if (hasFilter) { affs = affs.Where(a => affFilter.Contains(a.AffiliateID)); }
            total += await affs.CountAsync();

            total += await db.Localizations.CountAsync(l => l.Company.CompanyID == fromCompanyID && !l.IsDeleted && l.Language == Languages.English);
            total += await db.Species.CountAsync(s => s.Company.CompanyID == fromCompanyID);
            total += await db.Breeds.CountAsync(b => b.Company.CompanyID == fromCompanyID);
            total += await db.Groups.CountAsync(g => g.Company.CompanyID == fromCompanyID && !g.IsDeleted);
            total += await db.Genders.CountAsync(g => g.Company.CompanyID == fromCompanyID && !g.IsDeleted);
            total += await db.Clients.CountAsync(c => c.Company.CompanyID == fromCompanyID && !c.IsDeleted);
            total += await db.Subjects.CountAsync(s => s.Company.CompanyID == fromCompanyID && !s.IsDeleted);
            total += await db.SemenCollections.CountAsync(s => s.Company.CompanyID == fromCompanyID && !s.IsDeleted);

            var straws = db.Straws.Where(s => s.Company.CompanyID == fromCompanyID && !s.IsDeleted);
            // With a filter, straws that have no affiliate are excluded, and so are movements,
            // batches, cover letters and invoices without one.
            if (hasFilter) { straws = straws.Where(s => s.Affiliate != null && affFilter.Contains(s.Affiliate.AffiliateID)); }
            total += await straws.CountAsync();

            var moves = db.StrawMovements.Where(m => m.Company.CompanyID == fromCompanyID);
            if (hasFilter) { moves = moves.Where(m => m.Straw != null && m.Straw.Affiliate != null && affFilter.Contains(m.Straw.Affiliate.AffiliateID)); }
            total += await moves.CountAsync();

            total += await db.BillableItems.CountAsync(b => b.Company.CompanyID == fromCompanyID && !b.IsDeleted);

            var batches = db.Batches.Where(b => b.Company.CompanyID == fromCompanyID);
            if (hasFilter) { batches = batches.Where(b => b.Affiliate != null && affFilter.Contains(b.Affiliate.AffiliateID)); }
            total += await batches.CountAsync();

            var covers = db.CoverLetters.Where(c => c.Company.CompanyID == fromCompanyID);
            if (hasFilter) { covers = covers.Where(c => c.Affiliate != null && affFilter.Contains(c.Affiliate.AffiliateID)); }
            total += await covers.CountAsync();

            var invoices = db.Invoices.Where(i => i.Company.CompanyID == fromCompanyID);
            if (hasFilter) { invoices = invoices.Where(i => i.Affiliate != null && affFilter.Contains(i.Affiliate.AffiliateID)); }
            total += await invoices.CountAsync();

            total += await db.ReportTemplates.CountAsync(r => r.Company.CompanyID == fromCompanyID && r.IsActive);
            total += await db.Reports.CountAsync(r => r.Company.CompanyID == fromCompanyID && !r.IsDeleted);

            // An empty company yields 1, not 0, so the percentage has a positive denominator.
            return total <= 0 ? 1 : total;
        }

        /// <summary>
        /// Rollback errors are swallowed, e.g. when the transaction has already completed or its
        /// connection is gone. A null transaction does nothing.
        /// </summary>
        private static void SafeRollback(System.Data.Entity.DbContextTransaction tx)
        {
            if (tx == null) { return; }
            try { tx.Rollback(); } catch { }
        }

        /// <summary>Detaches any leftover added/modified entities so no row is persisted twice.</summary>
        private static void DetachPending(DatabaseContext db)
        {
            // ToList takes a snapshot first, because changing entry states while enumerating the
            // change tracker would alter the sequence being read. Deleted and Unchanged entries
            // are left as they are.
            IEnumerable<System.Data.Entity.Infrastructure.DbEntityEntry> pending = db.ChangeTracker.Entries()
                .Where(e => e.State == System.Data.Entity.EntityState.Added
                         || e.State == System.Data.Entity.EntityState.Modified)
                .ToList();
            foreach (System.Data.Entity.Infrastructure.DbEntityEntry e in pending)
            {
                e.State = System.Data.Entity.EntityState.Detached;
            }
        }

        /// <summary>
        /// Forms shown with ShowDialog are not disposed on close, so the using block disposes the
        /// dialog and its grid once it returns.
        /// </summary>
        private void ShowGridDialog(string title, object dataSource)
        {
            using (Form dlg = new Form())
            {
                dlg.Text = title;
                dlg.Width = 950;
                dlg.Height = 520;
                dlg.StartPosition = FormStartPosition.CenterParent;
                DataGridView grid = new DataGridView
                {
                    Dock = DockStyle.Fill,
                    ReadOnly = true,
                    AllowUserToAddRows = false,
                    AllowUserToDeleteRows = false,
                    AllowUserToOrderColumns = true,
                    AutoGenerateColumns = true,
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                    SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                    RowHeadersVisible = false,
                    DataSource = dataSource
                };
                dlg.Controls.Add(grid);
                dlg.ShowDialog(this);
            }
        }
        /// <summary>
        /// Moves a contact and each of its notification profiles to the target company. A null
        /// contact or profile collection is skipped.
        /// </summary>
        private static void ReassignContactCompany(Contact contact, Company toCompany)
        {
            if (contact == null) { return; }
            contact.Company = toCompany;
            if (contact.NotificationProfiles != null)
            {
                foreach (NotificationProfile np in contact.NotificationProfiles) { np.Company = toCompany; }
            }
        }
        /// <summary>
        /// Unlike the other steps, this one saves and advances progress after every affiliate and
        /// logs each one by name. It returns source AffiliateID mapped to the saved copy.
        /// </summary>
        private async Task<Dictionary<long, Affiliate>> CloneAffiliates(
            DatabaseContext db,
            long fromCompanyID,
            Company toCompany,
            List<long> affFilter)
        {
            bool hasFilter = affFilter != null && affFilter.Count > 0;
            Dictionary<long, Affiliate> map = new Dictionary<long, Affiliate>();
            // AsNoTracking keeps the source graph out of the context, so the added copies do not
            // collide with tracked originals. The Includes load the nested contacts, profiles,
            // address and bank detail before DeepCopy runs.
            var query = db.Affiliates.AsNoTracking()
                .Include(a => a.Contact)
                .Include(a => a.Contacts)
                .Include("Contacts.NotificationProfiles")
                .Include(a => a.Address)
                .Include(a => a.BankDetail)
                .Where(a => a.Company.CompanyID == fromCompanyID && !a.IsDeleted);
            if (hasFilter) { query = query.Where(a => affFilter.Contains(a.AffiliateID)); }
            List<Affiliate> sources = await query.ToListAsync();
            int counter = 0;
            foreach (Affiliate src in sources)
            {
                // Cancelling stops before the next row. Affiliates already saved stay in the
                // target company.
                if (_cloneCancelled) { break; }
                counter++;
                CloneLog(string.Format("Affiliate {0}/{1}: {2}", counter, sources.Count, src.Name));
                // The save and the progress step run only when TryCloneRow returns true. Otherwise
                // the row is neither saved here nor counted.
                if (TryCloneRow(string.Format("Affiliate {0}", src.AffiliateID), () =>
                {
                    Affiliate cloned = src.DeepCopy();
                    cloned.Company = toCompany;
                    // Geofence and Client are cleared, so the copy starts with neither link to the
                    // source company's data.
                    cloned.Geofence = null;
                    cloned.Client = null;
                    // Keeps the source ID on the copy, and the map below pairs the two for later
                    // steps.
                    cloned.LegacyID = src.AffiliateID;
                    ReassignContactCompany(cloned.Contact, toCompany);
                    if (cloned.Contacts != null) { foreach (Contact c in cloned.Contacts) { ReassignContactCompany(c, toCompany); } }
                    if (cloned.Address != null) { cloned.Address.Company = toCompany; }
                    if (cloned.BankDetail != null) { cloned.BankDetail.Company = toCompany; }
                    db.Affiliates.Add(cloned);
                    map[src.AffiliateID] = cloned;
                }))
                {
                    await SaveCloneAsync(db);
                    SetClonePercent(_cloneDoneRows + 1);
                }
            }
            return map;
        }

        /// <summary>
        /// Copies only non-deleted English localizations, matching the filter used in
        /// CountCloneTotals. No map is returned.
        /// </summary>
        private async Task CloneLocalizations(
            DatabaseContext db,
            long fromCompanyID,
            Company toCompany)
        {
            List<Localization> sources = await db.Localizations.AsNoTracking()
                .Where(l => l.Company.CompanyID == fromCompanyID && !l.IsDeleted && l.Language == Languages.English)
                .ToListAsync();
            foreach (Localization src in sources)
            {
                if (_cloneCancelled) { break; }
                // The result is ignored. A failed row is not added, but it is still counted in the
                // progress step below.
                TryCloneRow(string.Format("Localization {0}", src.LocalizationID), () =>
                {
                    Localization cloned = src.DeepCopy();
                    cloned.Company = toCompany;
                    db.Localizations.Add(cloned);
                });
            }
            // One save commits every localization added in the loop.
            await SaveCloneAsync(db);
            // Advances by the number of rows read, not added. A cancelled or partly failed run
            // still moves progress by the full count.
            SetClonePercent(_cloneDoneRows + sources.Count);
            CloneLog(string.Format("Localizations: {0}", sources.Count));
        }

        /// <summary>
        /// Reads species without an IsDeleted filter, as the total does, and returns source
        /// SpecieID mapped to the new Specie for CloneBreeds.
        /// </summary>
        private async Task<Dictionary<long, Specie>> CloneSpecies(
            DatabaseContext db,
            long fromCompanyID,
            Company toCompany)
        {
            Dictionary<long, Specie> map = new Dictionary<long, Specie>();
            List<Specie> sources = await db.Species.AsNoTracking()
                .Where(s => s.Company.CompanyID == fromCompanyID)
                .ToListAsync();
            foreach (Specie src in sources)
            {
                if (_cloneCancelled) { break; }
                TryCloneRow(string.Format("Specie {0}", src.SpecieID), () =>
                {
                    Specie cloned = src.DeepCopy();
                    cloned.Company = toCompany;
                    cloned.LegacyID = src.SpecieID;
                    cloned.IsImported = true;
                    // Both reflex template IDs are set to -1 rather than copied from the source.
                    cloned.CollectionReflexTemplateID = -1;
                    cloned.FertilityReflexTemplateID = -1;
                    db.Species.Add(cloned);
                    map[src.SpecieID] = cloned;
                });
            }
            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + sources.Count);
            CloneLog(string.Format("Species: {0}", sources.Count));
            return map;
        }

        /// <summary>
        /// Must run after CloneSpecies, since each breed's species is resolved through specieMap.
        /// </summary>
        private async Task<Dictionary<long, Breed>> CloneBreeds(
            DatabaseContext db,
            long fromCompanyID,
            Company toCompany,
            Dictionary<long, Specie> specieMap)
        {
            Dictionary<long, Breed> map = new Dictionary<long, Breed>();
            // Include(Specie) loads the source species so its ID can be looked up in specieMap.
            List<Breed> sources = await db.Breeds.AsNoTracking()
                .Include(b => b.Specie)
                .Where(b => b.Company.CompanyID == fromCompanyID)
                .ToListAsync();
            foreach (Breed src in sources)
            {
                if (_cloneCancelled) { break; }
                TryCloneRow(string.Format("Breed {0}", src.BreedID), () =>
                {
                    Breed cloned = src.DeepCopy();
                    cloned.Company = toCompany;
                    cloned.LegacyID = src.BreedID;
                    cloned.IsImported = true;
                    Specie mappedSpecie;
                    // A source breed with SpecieID 7 gets specieMap[7]. If species 7 was not
                    // cloned, because it failed or the run was cancelled, the copy gets a null
                    // Specie instead of pointing at the source company's species.
                    cloned.Specie = (src.Specie != null && specieMap.TryGetValue(src.Specie.SpecieID, out mappedSpecie))
                        ? mappedSpecie : null;
                    db.Breeds.Add(cloned);
                    map[src.BreedID] = cloned;
                });
            }
            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + sources.Count);
            CloneLog(string.Format("Breeds: {0}", sources.Count));
            return map;
        }

        /// <summary>
        /// Copies non-deleted groups with only the company reassigned, then saves once and returns
        /// source GroupID mapped to the new Group.
        /// </summary>
        private async Task<Dictionary<long, Group>> CloneGroups(
            DatabaseContext db,
            long fromCompanyID,
            Company toCompany)
        {
            Dictionary<long, Group> map = new Dictionary<long, Group>();
            List<Group> sources = await db.Groups.AsNoTracking()
                .Where(g => g.Company.CompanyID == fromCompanyID && !g.IsDeleted)
                .ToListAsync();
            foreach (Group src in sources)
            {
                // Rows before the cancel point are still saved by the SaveCloneAsync call after
                // the loop.
                if (_cloneCancelled) { break; }
                TryCloneRow(string.Format("Group {0}", src.GroupID), () =>
                {
                    Group cloned = src.DeepCopy();
                    cloned.Company = toCompany;
                    db.Groups.Add(cloned);
                    map[src.GroupID] = cloned;
                });
            }
            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + sources.Count);
            CloneLog(string.Format("Groups: {0}", sources.Count));
            return map;
        }

    }
}

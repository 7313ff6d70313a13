/*
 * Copies one company's batches, cover letters, invoices with their transactions, report templates
 * and reports into another company, using a single DatabaseContext. Batch cloning returns a map
 * from source ID to copy, and invoice cloning returns a map from source ID to new ID. Invoice
 * cloning consumes the batch map along with affiliate, client, subject and straw maps, and report
 * cloning consumes the client and invoice ID maps, so batches must be cloned before invoices and
 * invoices before reports. Each cloning step reads its source rows untracked, stops looping once
 * _cloneCancelled is set, saves through SaveCloneAsync, and reports progress through
 * SetClonePercent and CloneLog.
 */
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        #region Company cloning support

        /// <summary>
        /// Copies the source company's batches to toCompany and returns them keyed by source
        /// BatchID, so invoice cloning can point each copied invoice at its copied batch. Rows are
        /// added one at a time and saved together once the loop ends.
        /// </summary>
        private async Task<Dictionary<long, Batch>> CloneBatches(DatabaseContext db,
            long fromCompanyID, Company toCompany, Dictionary<long, Affiliate> affiliateMap, List<long> affFilter)
        {
            bool r = affFilter != null && affFilter.Count > 0;
            var map = new Dictionary<long, Batch>();
            var q = db.Batches.AsNoTracking()
                .Include(b => b.Affiliate)
                .Where(b => b.Company.CompanyID == fromCompanyID);
            // With an affiliate filter, batches that have no affiliate are dropped as well as
            // those whose affiliate is not listed.
            if (r) q = q.Where(b => b.Affiliate != null && affFilter.Contains(b.Affiliate.AffiliateID));
            var sources = await q.ToListAsync();
            foreach (var src in sources)
            {
                // Cancelling only ends the loop, so rows already added are still saved below.
                if (_cloneCancelled) break;
                TryCloneRow($"Batch {src.BatchID}", () =>
                {
                    var copy = src.DeepCopy();
                    copy.Company = toCompany;
                    // An affiliate missing from affiliateMap leaves the copy with no affiliate
                    // instead of failing the row.
                    copy.Affiliate = src.Affiliate != null && affiliateMap.TryGetValue(src.Affiliate.AffiliateID, out var a) ? a : null;
                    db.Batches.Add(copy);
                    // The map entry is written only after the row is built and added, so a failed
                    // row simply has no entry and its invoices end up with no batch.
                    map[src.BatchID] = copy;
                });
            }
            await SaveCloneAsync(db);
            // Progress counts every source row, including rows that failed or were skipped by
            // cancellation.
            SetClonePercent(_cloneDoneRows + sources.Count);
            CloneLog($"Batches: {sources.Count}");
            return map;
        }

        /// <summary>
        /// Copies cover letters using the same filter, affiliate remapping and single save as batch
        /// cloning, but returns nothing because no later step refers to them.
        /// </summary>
        private async Task CloneCoverLettersAsync(DatabaseContext db,
            long fromCompanyID, Company toCompany, Dictionary<long, Affiliate> affiliateMap, List<long> affFilter)
        {
            bool r = affFilter != null && affFilter.Count > 0;
            var q = db.CoverLetters.AsNoTracking()
                .Include(c => c.Affiliate)
                .Where(c => c.Company.CompanyID == fromCompanyID);
            if (r) q = q.Where(c => c.Affiliate != null && affFilter.Contains(c.Affiliate.AffiliateID));
            var sources = await q.ToListAsync();
            foreach (var src in sources)
            {
                if (_cloneCancelled) break;
                TryCloneRow($"CoverLetter {src.CoverLetterID}", () =>
                {
                    var copy = src.DeepCopy();
                    copy.Company = toCompany;
                    copy.Affiliate = src.Affiliate != null && affiliateMap.TryGetValue(src.Affiliate.AffiliateID, out var a) ? a : null;
                    db.CoverLetters.Add(copy);
                });
            }
            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + sources.Count);
            CloneLog($"Cover Letters: {sources.Count}");
        }

        /// <summary>
        /// Copies invoices and their non-deleted transactions in chunks of 200 source IDs,
        /// remapping every reference through the given maps, and returns a map from old InvoiceID
        /// to new InvoiceID. Each chunk is saved, and its entities are then detached from the
        /// context. That is why reports later find invoices by ID instead of holding entity
        /// references.
        /// </summary>
        private async Task<Dictionary<long, long>> CloneInvoicesWithTransactionsAsync(DatabaseContext db,
            long fromCompanyID, Company toCompany,
            Dictionary<long, Affiliate> affiliateMap, Dictionary<long, Client> clientMap,
            Dictionary<long, Batch> batchMap, Dictionary<long, Subject> subjectMap, Dictionary<long, Straw> strawMap,
            List<long> affFilter)
        {
            bool hasAffiliateFilter = affFilter != null && affFilter.Count > 0;
            var invoiceIdMap = new Dictionary<long, long>();
            // Fallback author for copied rows whose source CreatedBy or UpdatedBy is empty.
            string createdBy = Session.User != null && !string.IsNullOrEmpty(Session.User.Email)
                ? Session.User.Email : "CompanyClone";

            var idQuery = db.Invoices.AsNoTracking().Where(i => i.Company.CompanyID == fromCompanyID);
            // Template invoices pass the affiliate filter whatever their affiliate is.
            if (hasAffiliateFilter) idQuery = idQuery.Where(i => i.IsTemplate || (i.Affiliate != null && affFilter.Contains(i.Affiliate.AffiliateID)));
            // Only IDs are loaded up front, ordered so that chunks are taken deterministically;
            // the full rows are fetched one chunk at a time.
            var invoiceIds = await idQuery.OrderBy(i => i.InvoiceID).Select(i => i.InvoiceID).ToListAsync();

            // Transactions link to the target company's billable items by code, not by ID. Deleted
            // items and items with a blank code are excluded.
            var billableItems = await db.BillableItems
                .Where(b => b.Company.CompanyID == toCompany.CompanyID && !b.IsDeleted && b.Code != null && b.Code != "")
                .ToListAsync();
            // When several items share a code, the first one in the group wins.
            var billableByCode = billableItems.GroupBy(b => b.Code).ToDictionary(g => g.Key, g => g.First());
            // Transaction types are not scoped to a company, so copies reuse the same type rows,
            // looked up by ID.
            var txTypeById = await db.TransactionTypes.ToDictionaryAsync(t => t.TransactionTypeID);

            int total = invoiceIds.Count, processed = 0;
            // The progress baseline is taken once so that per-invoice progress can be added to it.
            long baseRows = _cloneDoneRows;

            int offset = 0;
            while (offset < invoiceIds.Count)
            {
                if (_cloneCancelled) break;
                // Example: 450 IDs give chunks at offsets 0, 200 and 400; the last chunk holds 50
                // IDs.
                var chunkIds = invoiceIds.Skip(offset).Take(200).ToList();
                var sourceInvoices = await db.Invoices.AsNoTracking()
                    .Include(i => i.Affiliate).Include(i => i.Client).Include(i => i.TransactionType)
                    .Include(i => i.Batch).Include(i => i.Subject).Include(i => i.Straw)
                    .Where(i => chunkIds.Contains(i.InvoiceID))
                    .ToListAsync();
                var txForChunk = await db.Transactions.AsNoTracking()
                    .Include(t => t.Invoice).Include(t => t.Client).Include(t => t.TransactionType)
                    .Where(t => chunkIds.Contains(t.Invoice.InvoiceID) && !t.IsDeleted)
                    .ToListAsync();
                // Groups the chunk's transactions by their source invoice, so each invoice takes
                // only its own transactions.
                var txByInvoice = txForChunk.GroupBy(t => t.Invoice.InvoiceID)
                    .ToDictionary(g => g.Key, g => g.ToList());

                // Pairs a source ID with its new invoice; the new ID is read only after the chunk
                // has been saved.
                var chunkPairs = new List<KeyValuePair<long, Invoice>>();
                // Every entity added in this chunk, kept so all of them can be detached after the
                // save.
                var chunkEntities = new List<object>();

                foreach (var srcInv in sourceInvoices)
                {
                    if (_cloneCancelled) break;
                    processed++;
                    TryCloneRow($"Invoice {srcInv.InvoiceID}", () =>
                    {
                        var inv = CloneInvoiceScalars(srcInv);
                        inv.Company = toCompany;
                        inv.Affiliate = srcInv.Affiliate != null && affiliateMap.TryGetValue(srcInv.Affiliate.AffiliateID, out var aff) ? aff : null;
                        inv.Batch = srcInv.Batch != null && batchMap.TryGetValue(srcInv.Batch.BatchID, out var bat) ? bat : null;
                        inv.TransactionType = srcInv.TransactionType != null && txTypeById.TryGetValue(srcInv.TransactionType.TransactionTypeID, out var mappedType) ? mappedType : null;
                        inv.Client = srcInv.Client != null && clientMap.TryGetValue(srcInv.Client.ClientID, out var mappedClient) ? mappedClient : null;
                        inv.Subject = srcInv.Subject != null && subjectMap.TryGetValue(srcInv.Subject.SubjectID, out var sub) ? sub : null;
                        inv.Straw = srcInv.Straw != null && strawMap.TryGetValue(srcInv.Straw.StrawID, out var st) ? st : null;
                        // Contact, notification profile and photo are not carried over; each
                        // reference that is cloned goes through a map and becomes null when no
                        // entry exists.
                        inv.Contact = null;
                        inv.NotificationProfile = null;
                        inv.Photo = null;
                        // The source InvoiceID is kept in LegacyID on the copy.
                        inv.LegacyID = srcInv.InvoiceID;
                        inv.CreatedAt = srcInv.CreatedAt ?? DateTime.Now;
                        inv.CreatedBy = !string.IsNullOrEmpty(srcInv.CreatedBy) ? srcInv.CreatedBy : createdBy;

                        var invTx = new List<Transaction>();
                        if (txByInvoice.TryGetValue(srcInv.InvoiceID, out var srcTxs))
                        {
                            foreach (var srcTx in srcTxs)
                            {
                                var t = CloneTransactionScalars(srcTx);
                                t.Company = toCompany;
                                // Affiliate and batch are taken from the already remapped invoice,
                                // so each transaction matches its invoice.
                                t.Affiliate = inv.Affiliate;
                                t.Invoice = inv;
                                t.Batch = inv.Batch;
                                // Payments are not cloned, so every copied transaction has no
                                // payment.
                                t.Payment = null;
                                t.CreatedAt = srcTx.CreatedAt;
                                t.UpdatedAt = srcTx.UpdatedAt;
                                t.CreatedBy = !string.IsNullOrEmpty(srcTx.CreatedBy) ? srcTx.CreatedBy : createdBy;
                                t.UpdatedBy = !string.IsNullOrEmpty(srcTx.UpdatedBy) ? srcTx.UpdatedBy : createdBy;
                                t.TransactionType = srcTx.TransactionType != null && txTypeById.TryGetValue(srcTx.TransactionType.TransactionTypeID, out var mappedTxType) ? mappedTxType : null;
                                t.Client = srcTx.Client != null && clientMap.TryGetValue(srcTx.Client.ClientID, out var mappedTxClient) ? mappedTxClient : null;
                                // The item is found by the source transaction's BillableItemCode
                                // in the target company's items; no match leaves it null.
                                t.BillableItem = !string.IsNullOrEmpty(srcTx.BillableItemCode) && billableByCode.TryGetValue(srcTx.BillableItemCode, out var byItem) ? byItem : null;
                                invTx.Add(t);
                            }
                        }

                        // The invoice and its transactions are added to the context only after all
                        // of them have been built, so an exception while building leaves nothing
                        // from this invoice in the context.
                        db.Invoices.Add(inv);
                        chunkPairs.Add(new KeyValuePair<long, Invoice>(srcInv.InvoiceID, inv));
                        chunkEntities.Add(inv);
                        foreach (var t in invTx)
                        {
                            db.Transactions.Add(t);
                            chunkEntities.Add(t);
                        }
                    });
                    // Progress is logged every 25 invoices and at the last one. For example, with
                    // 60 invoices it is logged at 25, 50 and 60.
                    if (processed % 25 == 0 || processed == total)
                    {
                        SetClonePercent(baseRows + processed);
                        CloneLog($"Invoices {processed}/{total}");
                    }
                }
                await SaveCloneAsync(db);
                // After the save, each copied invoice holds the key assigned to it, which is
                // recorded against the source ID.
                foreach (var p in chunkPairs) invoiceIdMap[p.Key] = p.Value.InvoiceID;
                // Detaching stops the change tracker from growing across chunks and keeps later
                // saves from revisiting these rows.
                foreach (var e in chunkEntities) db.Entry(e).State = EntityState.Detached;
                offset += 200;
            }
            SetClonePercent(baseRows + total);
            CloneLog($"Invoices: {processed}/{total}");
            return invoiceIdMap;
        }

        /// <summary>
        /// Copies only the active report templates, giving each copy a fresh identity and
        /// authorship and saving after every row that succeeds. No affiliate filter applies here.
        /// </summary>
        private async Task CloneReportTemplatesAsync(DatabaseContext db, long fromCompanyID, Company toCompany)
        {
            var sources = await db.ReportTemplates.AsNoTracking()
                .Include(r => r.Company)
                .Where(r => r.Company.CompanyID == fromCompanyID && r.IsActive)
                .ToListAsync();
            int counter = 0;
            foreach (var src in sources)
            {
                if (_cloneCancelled) break;
                counter++;
                // TryCloneRow returns whether the row was built; only in that case is the save
                // attempted.
                if (TryCloneRow($"ReportTemplate {src.ReportTemplateID}", () =>
                {
                    var copy = CloneReportTemplateScalars(src);
                    // The new GUID is formatted as 32 uppercase hex digits with no dashes.
                    copy.GUID = Guid.NewGuid().ToString("N").ToUpper();
                    copy.CreatedBy = Session.User.UserName;
                    copy.CreatedAt = DateTime.Now;
                    // The copy begins as version 1 with no update history, rather than inheriting
                    // the source's edits.
                    copy.Version = 1;
                    copy.UpdatedBy = "";
                    copy.UpdatedAt = null;
                    copy.Company = toCompany;
                    db.ReportTemplates.Add(copy);
                }))
                {
                    await SaveCloneAsync(db);
                }
            }
            SetClonePercent(_cloneDoneRows + counter);
            CloneLog($"Report Templates: {counter}");
        }

        /// <summary>
        /// Copies the content and layout settings of a template, replacing null strings with "" and
        /// a null TabPrefix with "Batch". Company, GUID, version and audit fields are left for the
        /// caller to set.
        /// </summary>
        private static ReportTemplate CloneReportTemplateScalars(ReportTemplate src)
        {
            return new ReportTemplate
            {
                Description = src.Description ?? "",
                Order = src.Order,
                Extension = src.Extension,
                Language = src.Language,
                BLOB = src.BLOB,
                Path = src.Path ?? "",
                SizeInBytes = src.SizeInBytes,
                SignatureUserRoles = src.SignatureUserRoles ?? "",
                FormName = src.FormName ?? "",
                IsActive = src.IsActive,
                Developer = src.Developer ?? "",
                IsRowRepeater = src.IsRowRepeater,
                TokenRow = src.TokenRow,
                DataRow = src.DataRow,
                IsAddSignature = src.IsAddSignature,
                SignatureRow = src.SignatureRow,
                SignatureColumn = src.SignatureColumn,
                SignatureSize = src.SignatureSize,
                CredentialsRow = src.CredentialsRow,
                CredentialsColumn = src.CredentialsColumn,
                IsExcelTokensUsed = src.IsExcelTokensUsed,
                ConditionalRowLogic = src.ConditionalRowLogic ?? "",
                Entity = src.Entity,
                Filter = src.Filter ?? "",
                SortOrder = src.SortOrder ?? "",
                SortDirection = src.SortDirection,
                DeleteRowsCheckCells = src.DeleteRowsCheckCells ?? "",
                CoverPages = src.CoverPages,
                WordLayout = src.WordLayout,
                WordSegment = src.WordSegment,
                HeaderSegment = src.HeaderSegment,
                FooterSegment = src.FooterSegment,
                FormFilter = src.FormFilter,
                IsProximityMapEnabled = src.IsProximityMapEnabled,
                ProximityMapFormTokenTrigger = src.ProximityMapFormTokenTrigger ?? "",
                ProximityMapTriggerPhrase = src.ProximityMapTriggerPhrase ?? "",
                ProximityMapDefaultMarkerColor = src.ProximityMapDefaultMarkerColor ?? "",
                ProximityMapTriggerMarkerColor = src.ProximityMapTriggerMarkerColor ?? "",
                SystemCode = src.SystemCode ?? "",
                SampleNumberCode = src.SampleNumberCode ?? "",
                IsIndividualReports = src.IsIndividualReports,
                IsMultipleSamplesPerPage = src.IsMultipleSamplesPerPage,
                MaxColumnsPerPage = src.MaxColumnsPerPage,
                SampleNumberColumn = src.SampleNumberColumn ?? "",
                RowLayout = src.RowLayout ?? "",
                TabPrefix = src.TabPrefix ?? "Batch",
                IsRemoveTemplate = src.IsRemoveTemplate,
            };
        }

        /// <summary>
        /// Copies reports that are not deleted, with clients remapped and invoices resolved through
        /// invoiceIdMap. It saves every 50 reports and once more at the end.
        /// </summary>
        private async Task CloneReportsAsync(DatabaseContext db,
            long fromCompanyID, Company toCompany,
            Dictionary<long, Client> clientMap, Dictionary<long, long> invoiceIdMap)
        {
            var sources = await db.Reports.AsNoTracking()
                .Include(r => r.Client).Include(r => r.Invoice)
                .Where(r => r.Company.CompanyID == fromCompanyID && !r.IsDeleted)
                .ToListAsync();
            int counter = 0;
            foreach (var src in sources)
            {
                if (_cloneCancelled) break;
                counter++;
                // Each row gets its own error handling: CloneAbortedException always propagates,
                // and any other exception propagates unless _cloneContinueOnError is set, in which
                // case it is recorded and the row is skipped.
                try
                {
                    var copy = new Report
                    {
                        Description = src.Description,
                        ReportType = src.ReportType,
                        Extension = src.Extension,
                        Language = src.Language,
                        Path = src.Path ?? "",
                        ReportStatus = src.ReportStatus,
                        SignedBy = src.SignedBy ?? "",
                        SignedAt = src.SignedAt,
                        ConversionCost = src.ConversionCost,
                        CreatedBy = src.CreatedBy ?? "",
                        CreatedAt = src.CreatedAt,
                        IsDeleted = false,
                        Company = toCompany,
                        Photo = null,
                    };
                    copy.Client = src.Client != null && clientMap.TryGetValue(src.Client.ClientID, out var cl) ? cl : null;
                    if (src.Invoice != null && invoiceIdMap.TryGetValue(src.Invoice.InvoiceID, out var newInvoiceId))
                        copy.Invoice = await db.Invoices.FindAsync(newInvoiceId);
                    else
                        copy.Invoice = null;
                    db.Reports.Add(copy);
                }
                catch (CloneAbortedException) { throw; }
                catch (Exception ex)
                {
                    if (!_cloneContinueOnError) throw;
                    RecordCloneError($"Report {src.ReportID}", ex);
                    continue;
                }
                // The counter includes skipped rows. For example, 120 reports are saved at 50 and
                // 100, and the remaining 20 by the final save.
                if (counter % 50 == 0)
                {
                    await SaveCloneAsync(db);
                    CloneLog($"Reports {counter}/{sources.Count}");
                }
            }
            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + sources.Count);
            CloneLog($"Reports: {sources.Count}");
        }

        /// <summary>
        /// Builds a key from the subject's LegacyID, the code and the creation time in ticks,
        /// joined by pipes. For example, (12, "A", t) gives "12|A|" followed by t.Ticks, so two
        /// times match only when they are equal to the 100-nanosecond tick.
        /// </summary>
        private static string SemenKey(long subjectLegacyID, string code, DateTime createdAt)
        {
            return $"{subjectLegacyID}|{code}|{createdAt.Ticks}";
        }

        #endregion
    }
}

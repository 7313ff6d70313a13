/*
 * Compares a source client with its already cloned counterpart in a target company and counts, for
 * each kind of record, how many source rows already have a copy (Old) and how many do not (New).
 * It first finds the target client whose LegacyID equals the source ClientID. From that client's
 * rows it builds lookup sets keyed by LegacyID or by composite keys, and keeps them on the plan.
 * It then reads the source client's rows, counts each one found in the matching set as old and the
 * rest as new. Contacts, addresses, semen collections, withdrawals, transactions, groups, blobs,
 * reports and billables are matched by field values rather than IDs, and the method only reads
 * through the given context.
 */
using Brimemex.Core.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// clientID is the source ClientID and is matched against target LegacyIDs. Target
        /// subjects, straws and semen collections are loaded as tracked entities, so the plan holds
        /// objects attached to db. Every other target and source query reads plain values.
        /// </summary>
        private async Task<ClientClonePlan> BuildClientClonePlan(DatabaseContext db, long toCompanyID, long clientID)
        {
            var plan = new ClientClonePlan();
            // Ordering by ClientID before FirstOrDefaultAsync picks the lowest ClientID when
            // several undeleted clients in the company share the same LegacyID. The string Include
            // loads each contact's NotificationProfiles, which the contact matching below needs in
            // memory.
            plan.TargetClient = await db.Clients
                .Include(c => c.Contacts)
                .Include("Contacts.NotificationProfiles")
                .Include(c => c.Addresses)
                .Where(c => c.Company.CompanyID == toCompanyID
                            && c.LegacyID == clientID
                            && !c.IsDeleted)
                .OrderBy(c => c.ClientID)
                .FirstOrDefaultAsync();
            // Holds the target client's own ClientID, not a legacy value. The -1 fallback never
            // reaches a query, because every use of it sits inside the null check that follows.
            var targetClientLegacyId = plan.TargetClient != null ? plan.TargetClient.ClientID : -1L;
            // Without a target client none of the lookup sets below is filled here, so the Old
            // counts further down depend only on what the plan already holds.
            if (plan.TargetClient != null)
            {
                // Only positive LegacyIDs are collected, so target rows with zero or negative
                // LegacyID can never match a source ID.
                plan.NoteLegacy = new HashSet<long>(await db.Notes
                    .Where(n => n.Client.ClientID == targetClientLegacyId && n.LegacyID > 0)
                    .Select(n => n.LegacyID)
                    .ToListAsync());
                var oldSubjects = await db.Subjects
                    .Where(s => s.Client.ClientID == targetClientLegacyId
                                && !s.IsDeleted
                                && s.LegacyID > 0)
                    .ToListAsync();
                foreach (var s in oldSubjects)
                {
                    // For a duplicated LegacyID the first row returned wins, and the query has no
                    // ordering, so the database decides which entity is kept.
                    if (!plan.SubjectsByLegacy.ContainsKey(s.LegacyID))
                    {
                        plan.SubjectsByLegacy[s.LegacyID] = s;
                    }
                }
                // A movement counts for the target if it points at the client directly or through
                // one of its subjects.
                plan.SubjectMovementLegacy = new HashSet<long>(await db.SubjectMovements
                    .Where(m => (m.Client.ClientID == targetClientLegacyId
                                 || m.Subject.Client.ClientID == targetClientLegacyId)
                                && m.LegacyID > 0)
                    .Select(m => m.LegacyID)
                    .ToListAsync());
                // Subject is included because the key below reads sc.Subject.LegacyID. Unlike most
                // target queries here there is no LegacyID filter, because these rows are matched
                // by content.
                var oldSemenCollections = await db.SemenCollections
                    .Include(sc => sc.Subject)
                    .Where(sc => sc.Subject.Client.ClientID == targetClientLegacyId
                                 && !sc.IsDeleted)
                    .ToListAsync();
                foreach (var sc in oldSemenCollections)
                {
                    // The key uses the target subject's LegacyID, which lines up with the source
                    // SubjectID used at the source-side comparison. Example: source subject 42
                    // with code "A7" created at time T and a target subject with LegacyID 42, code
                    // "A7" and time T give the same key. A missing subject becomes 0.
                    var key = SemenKey(
                        sc.Subject != null ? sc.Subject.LegacyID : 0,
                        sc.Code ?? "",
                        sc.CreatedAt);
                    if (!plan.SemenByKey.ContainsKey(key))
                    {
                        plan.SemenByKey[key] = sc;
                    }
                }
                // Straws owned directly by the client or through one of its subjects are both
                // included. Duplicate LegacyIDs keep the first row, as with subjects.
                var oldStraws = await db.Straws
                    .Where(s => (s.Client.ClientID == targetClientLegacyId
                                 || s.Subject.Client.ClientID == targetClientLegacyId)
                                && !s.IsDeleted
                                && s.LegacyID > 0)
                    .ToListAsync();
                foreach (var s in oldStraws)
                {
                    if (!plan.StrawsByLegacy.ContainsKey(s.LegacyID))
                    {
                        plan.StrawsByLegacy[s.LegacyID] = s;
                    }
                }
                plan.StrawMovementLegacy = new HashSet<long>(await db.StrawMovements
                    .Where(m =>
                        m.Straw.Client.ClientID == targetClientLegacyId
                        || m.Straw.Subject.Client.ClientID == targetClientLegacyId)
                    .Where(m => m.LegacyID > 0)
                    .Select(m => m.LegacyID)
                    .ToListAsync());
                plan.StrawNoteLegacy = new HashSet<long>(await db.StrawNotes
                    .Where(n =>
                        n.Straw.Client.ClientID == targetClientLegacyId
                        || n.Straw.Subject.Client.ClientID == targetClientLegacyId)
                    .Where(n => n.LegacyID > 0)
                    .Select(n => n.LegacyID)
                    .ToListAsync());
                // This only composes the query. It runs at the ToListAsync below, where it is
                // projected to the three key fields.
                var tgtWithdrawals = db.StrawWithdrawals
                    .AsNoTracking()
                    .Where(w => !w.IsDeleted
                        && (w.Straw.Client.ClientID == targetClientLegacyId
                            || w.Straw.Subject.Client.ClientID == targetClientLegacyId));
                var tgtWithdrawalList =
                    await tgtWithdrawals.Select(w => new
                    {
                        StrawLegacy = w.Straw.LegacyID,
                        w.CreatedAt,
                        w.CreatedBy
                    }).ToListAsync();
                foreach (var t in tgtWithdrawalList)
                {
                    // Withdrawals have no legacy link of their own, so they are identified by the
                    // straw's LegacyID, creation time and creator. A null creator is treated as an
                    // empty string on both sides.
                    plan.WithdrawalKeys.Add(WithdrawalKey(
                        t.StrawLegacy,
                        t.CreatedAt,
                        t.CreatedBy ?? ""));
                }
                // Maps each cloned invoice's LegacyID to its target InvoiceID. Source transactions
                // are only compared by signature when their invoice appears in this map.
                var tgtIds =
                    await db.Invoices
                        .AsNoTracking()
                        .Where(i => i.Client.ClientID == targetClientLegacyId
                                    && i.LegacyID > 0)
                        .Select(i => new { i.LegacyID, i.InvoiceID })
                        .ToListAsync();
                foreach (var r in tgtIds)
                {
                    if (!plan.InvoiceIdByLegacy.ContainsKey(r.LegacyID))
                    {
                        plan.InvoiceIdByLegacy[r.LegacyID] = r.InvoiceID;
                    }
                }
                // Only transactions on cloned invoices are loaded. Their signatures are keyed by
                // the invoice LegacyID so they line up with source InvoiceIDs.
                var tgtTxs =
                    await db.Transactions
                        .AsNoTracking()
                        .Where(t => t.Invoice.Client.ClientID == targetClientLegacyId
                                    && !t.IsDeleted
                                    && t.Invoice.LegacyID > 0)
                        .Select(t => new
                        {
                            InvoiceLegacy = t.Invoice.LegacyID,
                            t.BillableItemCode,
                            t.TotalIncTax
                        }).ToListAsync();
                foreach (var tx in tgtTxs)
                {
                    var sig = TxSignature(tx.InvoiceLegacy, tx.BillableItemCode ?? "", tx.TotalIncTax);
                    int cnt;
                    // Builds a multiset of signatures. Example: two target rows on legacy invoice
                    // 9 with code "X" and total 50 give that signature a count of 2, so at most
                    // two identical source transactions can be matched against it.
                    plan.TxSignatureCounts[sig] = plan.TxSignatureCounts.TryGetValue(sig, out cnt)
                        ? cnt + 1
                        : 1;
                }
                // Both ends of the link must belong to the target client and carry a legacy ID.
                var tgtCollections =
                    await db.InvoiceCollections
                        .AsNoTracking()
                        .Where(ic => ic.ParentInvoice.Client.ClientID == targetClientLegacyId
                                     && ic.ChildInvoice.Client.ClientID == targetClientLegacyId
                                     && ic.ParentInvoice.LegacyID > 0
                                     && ic.ChildInvoice.LegacyID > 0)
                        .Select(ic => new { P = ic.ParentInvoice.LegacyID, C = ic.ChildInvoice.LegacyID })
                        .ToListAsync();
                foreach (var ic in tgtCollections)
                {
                    // The key joins parent and child legacy IDs, for example "17|23". It must be
                    // formatted exactly like the source key built from InvoiceIDs further down.
                    plan.InvoiceCollectionKeys.Add($"{ic.P}|{ic.C}");
                }
                // The cast to long? lets groups without an invoice project null instead of
                // failing.
                var tgtGroups =
                    await db.TransactionGroups
                        .AsNoTracking()
                        .Where(g => !g.IsDeleted
                                    && (g.Client.ClientID == targetClientLegacyId
                                        || g.Invoice.Client.ClientID == targetClientLegacyId))
                        .Select(g => new
                        {
                            InvoiceLegacy = (long?)g.Invoice.LegacyID,
                            g.Description,
                            g.CreatedAt
                        }).ToListAsync();
                foreach (var tg in tgtGroups)
                {
                    // A null invoice becomes 0, so invoice-less groups are keyed the same way on
                    // both sides.
                    plan.TxGroupKeys.Add(TxGroupKey(tg.InvoiceLegacy ?? 0, tg.Description ?? "", tg.CreatedAt));
                }
                // Blobs are included whether they belong to the client directly or through one of
                // its invoices.
                var tgtBlobs =
                    await db.Blobs
                        .AsNoTracking()
                        .Where(b => !b.IsDeleted
                                    && (b.Client.ClientID == targetClientLegacyId
                                        || (b.Invoice.Client.ClientID == targetClientLegacyId)))
                        .Select(b => new { b.Path, b.Container })
                        .ToListAsync();
                foreach (var bb in tgtBlobs)
                {
                    // Only path and container form the key, so two blobs with the same path and
                    // container are indistinguishable here.
                    plan.BlobKeys.Add(BlobKey(bb.Path ?? "", bb.Container ?? ""));
                }
                var tgtReports =
                    await db.Reports
                        .AsNoTracking()
                        .Where(r => !r.IsDeleted
                                    && (r.Client.ClientID == targetClientLegacyId
                                        || r.Invoice.Client.ClientID == targetClientLegacyId))
                        .Select(r => new { r.Path, r.CreatedAt })
                        .ToListAsync();
                foreach (var rr in tgtReports)
                {
                    // Reports are keyed by path and creation time. A report stored again at the
                    // same path with a new time counts as a different key.
                    plan.ReportKeys.Add(ReportKey(rr.Path ?? "", rr.CreatedAt));
                }
            }

            // The notification profile count is computed by the query, so profiles are not loaded
            // for source contacts.
            var srcContacts =
                await db.Clients
                    .AsNoTracking()
                    .Where(c => c.ClientID == clientID)
                    .SelectMany(c => c.Contacts)
                    .Select(sc => new
                    {
                        sc.ContactID,
                        sc.Description,
                        sc.FirstName,
                        sc.Surname,
                        NPs = sc.NotificationProfiles.Count()
                    }).ToListAsync();

            // The target contacts come from the eager load of the client, so this needs no extra
            // query.
            var existingContacts =
                plan.TargetClient != null && plan.TargetClient.Contacts != null
                ? plan.TargetClient.Contacts
                : new List<Contact>();
            foreach (var sc in srcContacts)
            {
                // A contact matches when Description, FirstName and Surname are all equal after
                // Normalize, ignoring case. Each source contact scans the whole target list.
                if (existingContacts.Any(ec =>
                        string.Equals(Normalize(ec.Description), Normalize(sc.Description), StringComparison.OrdinalIgnoreCase)
                        && string.Equals(Normalize(ec.FirstName), Normalize(sc.FirstName), StringComparison.OrdinalIgnoreCase)
                        && string.Equals(Normalize(ec.Surname), Normalize(sc.Surname), StringComparison.OrdinalIgnoreCase)))
                {
                    // Only matched contacts record their source ContactID in ContactLegacy.
                    plan.ContactLegacy.Add(sc.ContactID);
                    plan.OldContacts++;
                    // All profiles of a matched source contact count as old, whatever number of
                    // profiles the target contact actually has.
                    plan.OldNotifs += sc.NPs;
                }
                else
                {
                    plan.NewContacts++;
                    plan.NewNotifs += sc.NPs;
                }
            }

            // ADDRESSES
            var srcAddresses =
                await db.Clients
                    .AsNoTracking()
                    .Where(c => c.ClientID == clientID)
                    .SelectMany(c => c.Addresses)
                    .Select(a => new { a.AddressID, a.Description })
                    .ToListAsync();

            var existingAddresses =
                plan.TargetClient != null && plan.TargetClient.Addresses != null
                ? plan.TargetClient.Addresses
                : new List<Address>();
            foreach (var sa in srcAddresses)
            {
                // Addresses match on exact, case-sensitive Description with no normalization. Two
                // null descriptions compare equal.
                if (existingAddresses.Any(ea => ea.Description == sa.Description))
                {
                    // Only matched addresses record their source AddressID in AddressLegacy.
                    plan.AddressLegacy.Add(sa.AddressID);
                    plan.OldAddresses++;
                }
                else
                {
                    plan.NewAddresses++;
                }
            }

            var srcNoteIds =
                await db.Notes
                    .AsNoTracking()
                    .Where(n => n.Client.ClientID == clientID)
                    .Select(n => n.NoteID)
                    .ToListAsync();
            // Source NoteIDs are compared directly with target LegacyIDs. New is the remainder, so
            // OldNotes plus NewNotes always equals the number of source notes.
            plan.OldNotes = srcNoteIds.Count(id => plan.NoteLegacy.Contains(id));
            plan.NewNotes = srcNoteIds.Count - plan.OldNotes;

            var srcSubjectIds =
                await db.Subjects
                    .AsNoTracking()
                    .Where(s => s.Client.ClientID == clientID && !s.IsDeleted)
                    .Select(s => s.SubjectID)
                    .ToListAsync();
            // Undeleted source subjects count as old when their SubjectID is a key of
            // SubjectsByLegacy.
            plan.OldSubjects = srcSubjectIds.Count(id => plan.SubjectsByLegacy.ContainsKey(id));
            plan.NewSubjects = srcSubjectIds.Count - plan.OldSubjects;

            // Source movements include those linked through a subject and exclude deleted rows,
            // while the target set above did not filter on IsDeleted.
            var srcMovements =
                await db.SubjectMovements
                    .AsNoTracking()
                    .Where(m =>
                        m.Client.ClientID == clientID
                        || (m.Subject.Client.ClientID == clientID))
                    .Where(m => !m.IsDeleted)
                    .Select(m => m.SubjectMovementID)
                    .ToListAsync();
            plan.OldSubjectMovements =
                srcMovements.Count(id => plan.SubjectMovementLegacy.Contains(id));
            plan.NewSubjectMovements = srcMovements.Count - plan.OldSubjectMovements;

            var srcSemen =
                await db.SemenCollections
                    .AsNoTracking()
                    .Where(sc => sc.Subject.Client.ClientID == clientID && !sc.IsDeleted)
                    .Select(sc => new
                    {
                        sc.Subject.SubjectID,
                        sc.Code,
                        sc.CreatedAt
                    }).ToListAsync();
            // The key uses the source SubjectID, so it matches the target key built from the
            // subject LegacyID.
            plan.OldSemen = srcSemen.Count(sc =>
            {
                var key = SemenKey(sc.SubjectID, sc.Code ?? "", sc.CreatedAt);
                return plan.SemenByKey.ContainsKey(key);
            });
            plan.NewSemen = srcSemen.Count - plan.OldSemen;

            var srcStraws =
                await db.Straws
                    .AsNoTracking()
                    .Where(s => s.Client.ClientID == clientID || (s.Subject.Client.ClientID == clientID))
                    .Where(s => !s.IsDeleted)
                    .Select(s => s.StrawID)
                    .ToListAsync();
            // Straws match when their StrawID equals a target straw LegacyID.
            plan.OldStraws = srcStraws.Count(id => plan.StrawsByLegacy.ContainsKey(id));
            plan.NewStraws = srcStraws.Count - plan.OldStraws;

            var srcStrawMoves =
                await db.StrawMovements
                    .AsNoTracking()
                    .Where(m =>
                        m.Straw.Client.ClientID == clientID
                        || (m.Straw.Subject.Client.ClientID == clientID))
                    .Select(m => m.StrawMovementID)
                    .ToListAsync();
            // The target set for straw movements was built without an IsDeleted filter, and so is
            // this source list.
            plan.OldStrawMovements =
                srcStrawMoves.Count(id => plan.StrawMovementLegacy.Contains(id));
            plan.NewStrawMovements = srcStrawMoves.Count - plan.OldStrawMovements;

            var srcStrawNotes =
                await db.StrawNotes
                    .AsNoTracking()
                    .Where(n =>
                        n.Straw.Client.ClientID == clientID
                        || (n.Straw.Subject.Client.ClientID == clientID))
                    .Select(n => n.StrawNoteID)
                    .ToListAsync();
            // Straw notes are matched ID to LegacyID like the other ID-based categories.
            plan.OldStrawNotes =
                srcStrawNotes.Count(id => plan.StrawNoteLegacy.Contains(id));
            plan.NewStrawNotes = srcStrawNotes.Count - plan.OldStrawNotes;

            var srcWithdrawals =
                db.StrawWithdrawals
                    .AsNoTracking()
                    .Where(w =>
                        !w.IsDeleted
                        && (w.Straw.Client.ClientID == clientID
                            || (w.Straw.Subject.Client.ClientID == clientID)));
            var srcWithdrawalList =
                await srcWithdrawals.Select(w => new
                {
                    w.Straw.StrawID,
                    w.CreatedAt,
                    w.CreatedBy
                }).ToListAsync();
            // Keyed on the source StrawID, which corresponds to the target straw LegacyID used in
            // WithdrawalKeys.
            plan.OldWithdrawals = srcWithdrawalList.Count(w =>
                plan.WithdrawalKeys.Contains(
                    WithdrawalKey(
                        w.StrawID,
                        w.CreatedAt,
                        w.CreatedBy ?? "")));
            plan.NewWithdrawals = srcWithdrawalList.Count - plan.OldWithdrawals;

            // This first query loads the source client's billable codes, which may include null or
            // empty ones.
            var srcServices = await db.BillableItems
                .AsNoTracking()
                .Where(b => b.Client.ClientID == clientID && !b.IsDeleted)
                .Select(b => b.Code)
                .ToListAsync();
            // srcProducts keeps the source codes, and srcServices is then reused for the target
            // company's codes.
            var srcProducts = srcServices;
            // Target codes cover the whole company, not one client, and exclude null and empty
            // codes.
            srcServices = await db.BillableItems
                .AsNoTracking()
                .Where(b => b.Company.CompanyID == toCompanyID
                            && !b.IsDeleted
                            && b.Code != null
                            && b.Code != "")
                .Select(b => b.Code)
                .ToListAsync();
            var tgtBillableCodes = new HashSet<string>(srcServices);
            // Billables match by code text. Example: source codes "A", "B" and null against a
            // target set containing "A" give 1 old and 2 new, because null and empty codes can
            // never match.
            plan.OldBillables = srcProducts.Count(c => tgtBillableCodes.Contains(c));
            plan.NewBillables = srcProducts.Count - plan.OldBillables;

            var srcInvoices =
                await db.Invoices
                    .AsNoTracking()
                    .Where(i => i.Client.ClientID == clientID)
                    .Select(i => i.InvoiceID)
                    .ToListAsync();
            plan.OldInvoices =
                srcInvoices.Count(id => plan.InvoiceIdByLegacy.ContainsKey(id));
            plan.NewInvoices = srcInvoices.Count - plan.OldInvoices;

            var srcTxs =
                await db.Transactions
                    .AsNoTracking()
                    .Where(t => t.Invoice.Client.ClientID == clientID && !t.IsDeleted)
                    .Select(t => new
                    {
                        t.Invoice.InvoiceID,
                        t.BillableItemCode,
                        t.TotalIncTax
                    }).ToListAsync();
            // Copies the counts so matching can use them up without changing
            // plan.TxSignatureCounts.
            var tgtSigCounts = new Dictionary<string, int>(plan.TxSignatureCounts);
            foreach (var tx in srcTxs)
            {
                // A transaction whose invoice has no cloned copy is new without any signature
                // check.
                if (!plan.InvoiceIdByLegacy.ContainsKey(tx.InvoiceID))
                {
                    plan.NewTransactions++;
                    continue;
                }
                var sig = TxSignature(tx.InvoiceID, tx.BillableItemCode ?? "", tx.TotalIncTax);
                int cnt;
                // Decrementing the count makes each target transaction absorb at most one source
                // transaction. Example: with a count of 2 and three identical source rows, two
                // become old and the third becomes new.
                if (tgtSigCounts.TryGetValue(sig, out cnt) && cnt > 0)
                {
                    tgtSigCounts[sig] = cnt - 1;
                    plan.OldTransactions++;
                }
                else
                {
                    plan.NewTransactions++;
                }
            }

            var srcInvColls =
                await db.InvoiceCollections
                    .AsNoTracking()
                    .Where(ic => ic.ParentInvoice.Client.ClientID == clientID
                                 && ic.ChildInvoice.Client.ClientID == clientID)
                    .Select(ic => new { P = ic.ParentInvoice.InvoiceID, C = ic.ChildInvoice.InvoiceID })
                    .ToListAsync();
            // The source key uses InvoiceIDs in the same "P|C" format as the target legacy keys.
            plan.OldInvCollections = srcInvColls.Count(ic =>
                plan.InvoiceCollectionKeys.Contains($"{ic.P}|{ic.C}"));
            plan.NewInvCollections = srcInvColls.Count - plan.OldInvCollections;

            var srcTxGroups =
                await db.TransactionGroups
                    .AsNoTracking()
                    .Where(g => !g.IsDeleted
                                && (g.Client.ClientID == clientID
                                    || g.Invoice.Client.ClientID == clientID))
                    .Select(g => new
                    {
                        InvoiceID = (long?)g.Invoice.InvoiceID,
                        g.Description,
                        g.CreatedAt
                    }).ToListAsync();
            // A null invoice maps to 0 here as on the target side, so invoice-less groups match by
            // description and time alone.
            plan.OldTxGroups = srcTxGroups.Count(g =>
                plan.TxGroupKeys.Contains(TxGroupKey(g.InvoiceID ?? 0, g.Description ?? "", g.CreatedAt)));
            plan.NewTxGroups = srcTxGroups.Count - plan.OldTxGroups;

            var srcBlobs =
                await db.Blobs
                    .AsNoTracking()
                    .Where(b => !b.IsDeleted
                                && (b.Client.ClientID == clientID
                                    || b.Invoice.Client.ClientID == clientID))
                    .Select(b => new { b.Path, b.Container })
                    .ToListAsync();
            // Blobs match on path and container only.
            plan.OldBlobs = srcBlobs.Count(b =>
                plan.BlobKeys.Contains(BlobKey(b.Path ?? "", b.Container ?? "")));
            plan.NewBlobs = srcBlobs.Count - plan.OldBlobs;

            var srcReports =
                await db.Reports
                    .AsNoTracking()
                    .Where(r => !r.IsDeleted
                                && (r.Client.ClientID == clientID
                                    || r.Invoice.Client.ClientID == clientID))
                    .Select(r => new { r.Path, r.CreatedAt })
                    .ToListAsync();
            // Reports match on path and exact creation time.
            plan.OldReports = srcReports.Count(r =>
                plan.ReportKeys.Contains(ReportKey(r.Path ?? "", r.CreatedAt)));
            plan.NewReports = srcReports.Count - plan.OldReports;

            // Every Old/New pair has been set at this point, along with the lookup sets filled
            // from the target.
            return plan;
        }
    }
}

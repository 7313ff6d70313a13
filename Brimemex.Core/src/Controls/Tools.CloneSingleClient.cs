/*
 * Copies one client of a source company, with the records hanging off it, into a target company,
 * one section at a time in dependency order. The order runs: client with contacts and addresses,
 * notes, subjects and their movements, semen collections, straws with their movements, notes and
 * withdrawals, billable items, invoices with transactions, invoice collections, transaction
 * groups, blobs, and reports. The ClientClonePlan describes what an earlier run already put in the
 * target (legacy-ID sets, content keys, ID maps and counts), so a rerun skips those rows and adds
 * only what is missing. Maps filled in earlier sections, keyed by source ID for subjects, semen
 * collections, straws, invoices and transactions, resolve the references of later sections, so the
 * sections must keep this order. Each section runs BeginCloneSection, adds rows, then
 * SaveCloneAsync, SetClonePercent and CloneLog, and the method ends with a text summary of the new
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.Entity;
using Brimemex.Core.Entities;
using System.Threading.Tasks;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// fromCompanyID restricts only the invoice query; every other section finds its source
        /// rows through clientID alone. Source rows are read with AsNoTracking, so the change
        /// tracker holds only the target-side entities this method adds or finds.
        /// </summary>
        private async Task<string> CloneSingleClient(DatabaseContext db, long fromCompanyID, Company toCompany, long clientID, ClientClonePlan plan)
        {
            long toCompanyID = toCompany.CompanyID;

            // Name written into CreatedBy and UpdatedBy of invoices and transactions whose source
            // value is empty: the signed-in user's email, or else the literal ClientClone.
            string userWhoPerformsTheRestore = Session.User != null &&
                !string.IsNullOrEmpty(Session.User.Email)  ? Session.User.Email : "ClientClone";

            // Target-company lookup rows are loaded once, up front. The map functions below match
            // source references to them by Description (Name for affiliates) and not by ID,
            // because each company has its own rows. Deleted groups, genders, affiliates and
            // billable items are left out, so they can never be chosen.
            List<Specie> targetSpecies = await db.Species.Where(s => s.Company.CompanyID == toCompanyID).ToListAsync();
            List<Breed> targetBreeds = await db.Breeds.Where(b => b.Company.CompanyID == toCompanyID).ToListAsync();
            List<Group> targetGroups = await db.Groups.Where(g => g.Company.CompanyID == toCompanyID && !g.IsDeleted).ToListAsync();
            List<Gender> targetGenders = await db.Genders.Where(g => g.Company.CompanyID == toCompanyID && !g.IsDeleted).ToListAsync();
            List<Affiliate> targetAffiliates = await db.Affiliates.Where(a => a.Company.CompanyID == toCompanyID && !a.IsDeleted).ToListAsync();
            List<BillableItem> targetBillableItems = await db.BillableItems.Where(b => b.Company.CompanyID == toCompanyID && !b.IsDeleted && b.Code != null && b.Code != "").ToListAsync();
            // GroupBy before ToDictionary keeps the first item per code, so duplicate codes in the
            // target do not throw. For example, two target items coded A1 leave only the first
            // reachable. The dictionary also grows in the BillableItems section as new items are
            // created there.
            Dictionary<string, BillableItem> targetBillableItemByCode = targetBillableItems.GroupBy(b => b.Code).ToDictionary(g => g.Key, g => g.First());

            // Transaction types are loaded with no company filter and are matched later by the
            // same TransactionTypeID on both sides.
            Dictionary<long, TransactionType> targetTransactionTypes = await db.TransactionTypes.ToDictionaryAsync(t => t.TransactionTypeID);

            BeginCloneSection("Client");

            // The source client is read with its contacts, their notification profiles and its
            // addresses, so the copy below can carry them. FirstAsync throws when no client has
            // this clientID, before anything is written.
            Client inboundClient = await db.Clients.AsNoTracking().Include(c => c.Contacts).Include("Contacts.NotificationProfiles")
                .Include(c => c.Addresses)
                .FirstAsync(c => c.ClientID == clientID);

            Client newClient;
            // A TargetClient in the plan means the client already exists in the target. In that
            // case, only contacts and addresses whose source IDs are absent from ContactLegacy and
            // AddressLegacy are copied onto it, and the client row itself is left as it is.
            if (plan.TargetClient != null)
            {
                newClient = plan.TargetClient;
                int contactsAdded = 0;
                int addressesAdded = 0;
                if (inboundClient.Contacts != null)
                {
                    foreach (Contact ct in inboundClient.Contacts)
                    {
                        if (plan.ContactLegacy.Contains(ct.ContactID))
                            continue;
                        Contact newContact = ct.DeepCopy();
                        // LegacyID keeps the source ContactID, the same value ContactLegacy was
                        // checked against above; addresses do the same with AddressID.
                        newContact.LegacyID = ct.ContactID;
                        ReassignContactCompany(newContact, toCompany);
                        // The target client's list is created on first use, so a client saved
                        // without contacts or addresses can still receive them.
                        if (newClient.Contacts == null)
                            newClient.Contacts = new List<Contact>();
                        newClient.Contacts.Add(newContact);
                        contactsAdded++;
                    }
                }
                if (inboundClient.Addresses != null)
                {
                    foreach (Address a in inboundClient.Addresses)
                    {
                        if (plan.AddressLegacy.Contains(a.AddressID))
                            continue;
                        Address newAddress = a.DeepCopy();
                        newAddress.LegacyID = a.AddressID;
                        newAddress.Company = toCompany;
                        if (newClient.Addresses == null)
                            newClient.Addresses = new List<Address>();
                        newClient.Addresses.Add(newAddress);
                        addressesAdded++;
                    }
                }

                await SaveCloneAsync(db);
                // Progress moves by the rows actually added. For example, 2 contacts and 1 address
                // move it 3 past _cloneDoneRows.
                SetClonePercent(_cloneDoneRows + contactsAdded + addressesAdded);
                CloneLog(string.Format("Client exists in target as ClientID {0} — syncing missing data ({1} contact(s), {2} address(es) added).", newClient.ClientID, contactsAdded, addressesAdded));
            }
            else
            {
                // did not exist in target company so we can directly clone
                newClient = inboundClient.DeepCopy();
                newClient.Company = toCompany;
                newClient.LegacyID = inboundClient.ClientID;
                // References into the source company (linked client, laboratory) are dropped
                // rather than carried across.
                newClient.LinkedClient = null;
                newClient.Laboratory = null;

                if (newClient.Contacts != null && inboundClient.Contacts != null)
                {
                    // LegacyIDs are paired by list position, the i-th copy taking the i-th source
                    // ID. Bounding by both counts stops the loop at the shorter list.
                    for (int i = 0; i < newClient.Contacts.Count && i < inboundClient.Contacts.Count; i++)
                    {
                        newClient.Contacts[i].LegacyID = inboundClient.Contacts[i].ContactID;
                    }
                }
                if (newClient.Addresses != null && inboundClient.Addresses != null)
                {
                    for (int i = 0; i < newClient.Addresses.Count && i < inboundClient.Addresses.Count; i++)
                    {
                        newClient.Addresses[i].LegacyID = inboundClient.Addresses[i].AddressID;
                    }
                }

                // Every copied contact and address is re-pointed at toCompany: contacts through
                // ReassignContactCompany, addresses directly.
                if (newClient.Contacts != null)
                {
                    foreach (Contact ct in newClient.Contacts)
                    {
                        ReassignContactCompany(ct, toCompany);
                    }
                }

                if (newClient.Addresses != null)
                {
                    foreach (Address a in newClient.Addresses)
                    {
                        a.Company = toCompany;
                    }
                }

                // Only the client is added here; its copied contacts and addresses hang off it and
                // go in with the same save, so progress counts just 1.
                db.Clients.Add(newClient);

                await SaveCloneAsync(db);
                SetClonePercent(_cloneDoneRows  + 1);
                CloneLog(string.Format("Client {0} cloned as ClientID {1}", inboundClient.CompanyName, newClient.ClientID));
            }
            BeginCloneSection("Notes");

            int notesAdded = 0;
            // Notes are found by source clientID and rebuilt field by field rather than
            // deep-copied. Each keeps its text, authorship, lock and visibility, is marked
            // IsImported, and takes the source NoteID as LegacyID, the value NoteLegacy is checked
            // against.
            List<Note> fromClientNotes = await db.Notes.AsNoTracking().Where(n =>n.Client.ClientID == clientID).ToListAsync();
            foreach (Note note in fromClientNotes)
            {
                // A cancel between rows returns before this section's save, so rows already added
                // in the section are not saved by this method.
                if (_cloneCancelled) return "Cancelled";
                if (plan.NoteLegacy.Contains(note.NoteID))
                    continue;
                notesAdded++;
                db.Notes.Add(new Note
                {
                    Company = toCompany,
                    Client = newClient,
                    Notes = note.Notes,
                    CreatedAt = note.CreatedAt,
                    CreatedBy = note.CreatedBy,
                    IsLocked = note.IsLocked,
                    IsVisible = note.IsVisible,
                    IsImported = true,
                    LegacyID = note.NoteID
                });
            }
            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + notesAdded);
            // The already-in-target figure is the source count minus the new rows. For example, 10
            // source notes with 7 added report 3.
            CloneLog(string.Format("Notes: {0} new ({1} already in target)", notesAdded, fromClientNotes.Count - notesAdded));
            BeginCloneSection("Subjects");

            // Resolution maps filled in while copying - following entities in other tables
            // (invoices, semen collections) look their copies up here by their legacy IDs.
            Dictionary<long, Subject> subjectsByLegacyID = new Dictionary<long, Subject>(plan.SubjectsByLegacy);
            // Source subjects come with group, specie, breed and gender loaded so the map
            // functions can read their Description. Deleted subjects are excluded, so later
            // references to them find no entry in subjectsByLegacyID and become null.
            List<Subject> subjectsList = await db.Subjects.AsNoTracking()
                .Include(s => s.Group).Include(s => s.Specie).Include(s => s.Breed).Include(s => s.Gender)
                .Where(s => s.Client.ClientID == clientID && !s.IsDeleted)
                .ToListAsync();
            // Each map returns null for a null source or when the target has no row with the same
            // Description (Name for affiliates). When several match, FirstOrDefault takes the
            // first.
            Func<Specie, Specie> mapSpecie = src => src == null ? null : targetSpecies.FirstOrDefault(s => s.Description == src.Description);
            Func<Breed, Breed> mapBreed = src => src == null ? null : targetBreeds.FirstOrDefault(b => b.Description == src.Description);
            Func<Group, Group> mapGroup = src => src == null ? null : targetGroups.FirstOrDefault(g => g.Description == src.Description);
            Func<Gender, Gender> mapGender = src => src == null ? null : targetGenders.FirstOrDefault(g => g.Description == src.Description);
            Func<Affiliate, Affiliate> mapAffiliate = src => src == null ? null : targetAffiliates.FirstOrDefault(a => a.Name == src.Name);
            int subjectsCloned = 0, subjectsProcessed = 0, scalarRefsUnmapped = 0;
            // The starting row count is captured once, so each batch report adds the running
            // subjectsCloned to the same base.
            long subjectsDoneRows = _cloneDoneRows;
            int subjectTotal = subjectsList.Count;
            for (int i = 0; i < subjectTotal; i++)
            {
                if (_cloneCancelled) return "Cancelled";
                Subject srcSubject = subjectsList[i];
                subjectsProcessed++;
                if (subjectsByLegacyID.ContainsKey(srcSubject.SubjectID)) continue; // copied on an earlier run
                // The deep copy still carries the source company's lookup references, so each is
                // replaced below by its target match. The copy is entered in subjectsByLegacyID at
                // once, so later sections find it even before it is saved.
                Subject newSubject = srcSubject.DeepCopy();
                newSubject.Company = toCompany;
                newSubject.LegacyID = srcSubject.SubjectID;
                newSubject.IsImported = true;
                newSubject.Client = newClient;
                newSubject.Specie = mapSpecie(srcSubject.Specie);
                newSubject.Breed = mapBreed(srcSubject.Breed);
                newSubject.Group = mapGroup(srcSubject.Group);
                newSubject.Gender = mapGender(srcSubject.Gender);
                // Only an unmatched specie or breed is counted for the log; an unmatched group or
                // gender is left null without being counted.
                if (srcSubject.Specie != null && newSubject.Specie == null) scalarRefsUnmapped++;
                if (srcSubject.Breed != null && newSubject.Breed == null) scalarRefsUnmapped++;
                db.Subjects.Add(newSubject);
                subjectsByLegacyID[srcSubject.SubjectID] = newSubject;
                subjectsCloned++;
                // New subjects are saved in batches of 200. For example, 450 new subjects are
                // saved at 200 and 400, and the save after the loop writes the last 50. Progress
                // and the log advance at each batch.
                if (subjectsCloned % 200 == 0)
                {
                    await SaveCloneAsync(db);
                    SetClonePercent(subjectsDoneRows + subjectsCloned);
                    CloneLog(string.Format("Subjects {0}/{1}", subjectsProcessed, subjectTotal));
                }
            }
            await SaveCloneAsync(db);
            SetClonePercent(subjectsDoneRows + subjectsCloned);
            CloneLog(string.Format("Subjects: {0} new ({1} already in target)", subjectsCloned, subjectTotal - subjectsCloned)
                + (scalarRefsUnmapped > 0 ? string.Format(" ({0} specie/breed reference(s) not matched in target)", scalarRefsUnmapped) : ""));
            BeginCloneSection("SubjectMovements");

            // A movement is taken when either its receiving client or its moved subject belongs to
            // this client. The copy's Client is therefore newClient only when the source
            // movement's client is this one, and null otherwise.
            List<SubjectMovement> listSubjMo = await db.SubjectMovements.AsNoTracking()
                .Include(m => m.Subject).Include(m => m.Client)
                .Where(m => (m.Client.ClientID == clientID || m.Subject.Client.ClientID == clientID) && !m.IsDeleted)
                .ToListAsync();
            int subjectMovementsAdded = 0;
            foreach ( SubjectMovement sm in listSubjMo)
            {
                if (_cloneCancelled) return "Cancelled";
                Subject newOrPreviouslySubject;
                if (plan.SubjectMovementLegacy.Contains(sm.SubjectMovementID))
                    continue;
                subjectMovementsAdded++;
                Client receiverClient = null;
                if (sm.Client != null && sm.Client.ClientID== clientID)
                {
                    receiverClient = newClient;
                }
                // The Subject resolves through subjectsByLegacyID, which holds both new and
                // earlier-run copies. A movement whose subject was not cloned gets a null Subject.
                // The copy is rebuilt as not deleted, imported, and carrying the source ID as
                // LegacyID.
                db.SubjectMovements.Add(new SubjectMovement
                {
                    Company = toCompany,
                    Subject = sm.Subject != null && subjectsByLegacyID.TryGetValue(sm.Subject.SubjectID, out newOrPreviouslySubject) ? newOrPreviouslySubject : null,
                    Client = receiverClient,
                    IsActive = sm.IsActive,
                    CreatedAt = sm.CreatedAt,
                    CreatedBy = sm.CreatedBy,
                    IsDeleted = false,
                    LegacyID = sm.SubjectMovementID,
                    IsImported = true
                });
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + subjectMovementsAdded);
            CloneLog(string.Format("Subject Movements: {0} new ({1} already in target)", subjectMovementsAdded, listSubjMo.Count - subjectMovementsAdded));
            BeginCloneSection("SemenCollections");

            // Unlike the other maps, this one starts empty and is filled for every source
            // collection, whether already present or new, so straws can link to either.
            Dictionary<long, SemenCollection> semenByLegacyID = new Dictionary<long, SemenCollection>();
            List<SemenCollection> semenCollectionsList = await db.SemenCollections.AsNoTracking().Include(s => s.Subject)
                .Where(s => s.Subject.Client.ClientID == clientID && !s.IsDeleted).ToListAsync();
            int semenCollectionsAdded = 0;
            foreach( SemenCollection sm in semenCollectionsList)
            {
                if (_cloneCancelled) return "Cancelled";
                // Semen collections are matched to earlier copies by a content key, not by legacy
                // ID. The key is made of the subject ID (0 when none), the code (empty when null)
                // and CreatedAt. A match is recorded in semenByLegacyID and not copied again.
                string semenKey = SemenKey(sm.Subject != null ? sm.Subject.SubjectID : 0, sm.Code ?? "", sm.CreatedAt);
                if (plan.SemenByKey.TryGetValue(semenKey, out SemenCollection existingSemenCollection))
                {
                    semenByLegacyID[sm.SemenCollectionID] = existingSemenCollection;
                    continue;
                }
                SemenCollection newSemenCollection = sm.DeepCopy(); 
                newSemenCollection.Company = toCompany;
                // The copy's Subject is the target subject for the source SubjectID, or null when
                // that subject was not cloned.
                newSemenCollection.Subject = sm.Subject != null && subjectsByLegacyID.TryGetValue(sm.Subject.SubjectID, out Subject newOrPreviouslySubject) ? newOrPreviouslySubject : null;
                db.SemenCollections.Add(newSemenCollection);
                semenByLegacyID[sm.SemenCollectionID] = newSemenCollection;
                semenCollectionsAdded++;
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + semenCollectionsAdded);
            CloneLog(string.Format("Semen Collections: {0} new ({1} already in target)", semenCollectionsAdded, semenCollectionsList.Count - semenCollectionsAdded));
            BeginCloneSection("Straws");

            // Seeded from plan.StrawsByLegacy, so straw movements, notes, withdrawals and invoices
            // can reach straws copied on an earlier run as well as those copied now.
            Dictionary<long, Straw> strawsByLegacyID = new Dictionary<long, Straw>(plan.StrawsByLegacy);
            // Straws are taken when they belong to the client directly or through one of its
            // subjects. They are loaded with the semen collection, subject, client and affiliate
            // that must be remapped.
            List<Straw> strawsList = await db.Straws.AsNoTracking()
                .Include(s => s.SemenCollection).Include(s => s.Subject).Include(s => s.Client).Include(s => s.Affiliate)
                .Where(s => (s.Client.ClientID == clientID || s.Subject.Client.ClientID == clientID)
                    && !s.IsDeleted).ToListAsync();
            int strawsCloned = 0;
            int strawsProcessed = 0;
            long strawsDoneRows = _cloneDoneRows;
            int strawTotal = strawsList.Count;
            foreach (Straw sw in strawsList)
            {
                if (_cloneCancelled) return "Cancelled";
                strawsProcessed++;
                if (strawsByLegacyID.ContainsKey(sw.StrawID)) continue; // copied on an earlier run
                Straw newStraw = sw.DeepCopy();
                newStraw.Company = toCompany;
                newStraw.LegacyID = sw.StrawID;
                newStraw.IsImported = true;
                // The affiliate is matched by Name in the target. The semen collection resolves
                // through semenByLegacyID, reaching either an existing target collection or one
                // copied above. Any reference without a target entry becomes null.
                newStraw.Affiliate = mapAffiliate(sw.Affiliate);
                newStraw.Subject = sw.Subject != null && subjectsByLegacyID.TryGetValue(sw.Subject.SubjectID, out Subject newOrPreviouslySubject) ? newOrPreviouslySubject : null;
                newStraw.Client = sw.Client != null && sw.Client.ClientID == clientID ? newClient : null;
                newStraw.SemenCollection = sw.SemenCollection != null && semenByLegacyID.TryGetValue(sw.SemenCollection.SemenCollectionID, out SemenCollection newSW) ? newSW : null;
                db.Straws.Add(newStraw);
                strawsByLegacyID[sw.StrawID] = newStraw;
                strawsCloned++;
                // Same batching as subjects: a save, progress update and log line every 200 new
                // straws, with the remainder written after the loop.
                if (strawsCloned % 200 == 0)
                {
                    await SaveCloneAsync(db);
                    SetClonePercent(strawsDoneRows + strawsCloned);
                    CloneLog(string.Format("Straws {0}/{1}", strawsProcessed, strawTotal));
                }
            }
            await SaveCloneAsync(db);
            SetClonePercent(strawsDoneRows + strawsCloned);
            CloneLog(string.Format("Straws: {0} new ({1} already in target)", strawsCloned, strawTotal - strawsCloned));
            BeginCloneSection("StrawMovements");

            // Movements are selected through their straw's client or the client of the straw's
            // subject. Each is deep-copied, then its Straw and Client are swapped for target rows;
            // a straw missing from strawsByLegacyID leaves Straw null.
            List<StrawMovement> strawMovementsList = await db.StrawMovements.AsNoTracking()
                .Include(m => m.Straw).Include(m => m.Client)
                .Where(m => m.Straw.Client.ClientID == clientID || m.Straw.Subject.Client.ClientID == clientID).ToListAsync();
            int strawMovementsAdded = 0;
            foreach (StrawMovement sm in strawMovementsList)
            {
                if (_cloneCancelled) return "Cancelled";
                if (plan.StrawMovementLegacy.Contains(sm.StrawMovementID))
                    continue;
                strawMovementsAdded++;
                StrawMovement newSM = sm.DeepCopy();
                newSM.Company = toCompany;
                newSM.LegacyID = sm.StrawMovementID;
                newSM.IsImported = true;
                newSM.Straw = sm.Straw != null && strawsByLegacyID.TryGetValue(sm.Straw.StrawID, out Straw newOrPreviouslySW) ? newOrPreviouslySW : null;
                newSM.Client = sm.Client != null && sm.Client.ClientID == clientID ? newClient : null;
                db.StrawMovements.Add(newSM);
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + strawMovementsAdded);
            CloneLog(string.Format("Straw Movements: {0} new ({1} already in target)", strawMovementsAdded, strawMovementsList.Count - strawMovementsAdded));
            BeginCloneSection("StrawNotes");

            List<StrawNote> strawsNoteList = await db.StrawNotes.AsNoTracking()
                .Include(n => n.Straw).Include(n => n.Client)
                .Where(n => n.Straw.Client.ClientID == clientID || n.Straw.Subject.Client.ClientID == clientID).ToListAsync();
            int strawNotesAdded = 0;
            foreach (StrawNote sn in strawsNoteList)
            {
                if (_cloneCancelled) return "Cancelled";
                if (plan.StrawNoteLegacy.Contains(sn.StrawNoteID))
                    continue;
                strawNotesAdded++;
                // Straw notes are rebuilt rather than copied, with null text or author becoming
                // empty strings. StrawNoteLegacy decides which were already copied.
                db.StrawNotes.Add(new StrawNote
                {
                    Company = toCompany,
                    Straw = sn.Straw != null && strawsByLegacyID.TryGetValue(sn.Straw.StrawID, out Straw newOrPreviouslySW) ? newOrPreviouslySW : null,
                    Client = sn.Client != null && sn.Client.ClientID == clientID ? newClient : null,
                    Notes = sn.Notes ?? "",
                    CreatedAt = sn.CreatedAt,
                    CreatedBy = sn.CreatedBy ?? "",
                    IsVisible = sn.IsVisible,
                    LegacyID = sn.StrawNoteID,
                    IsImported = true
                });
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + strawNotesAdded);
            CloneLog(string.Format("Straw Notes: {0} new ({1} already in target)", strawNotesAdded, strawsNoteList.Count - strawNotesAdded));
            BeginCloneSection("StrawWithdrawals");

            List<StrawWithdrawal> strawsWithdrawalsList = await db.StrawWithdrawals.AsNoTracking()
                .Include(w => w.Straw).Include(w => w.Client).Include(w => w.Affiliate)
                .Where(w => !w.IsDeleted && (w.Straw.Client.ClientID == clientID || w.Straw.Subject.Client.ClientID == clientID)).ToListAsync();
            int strawWithdrawalsAdded = 0;
            foreach (StrawWithdrawal sw in strawsWithdrawalsList)
            {
                if (_cloneCancelled) return "Cancelled";
                // Withdrawals are matched by a content key of straw ID (0 when none), CreatedAt
                // and CreatedBy, because the copies written below carry no LegacyID.
                if (plan.WithdrawalKeys.Contains(WithdrawalKey(sw.Straw != null ? sw.Straw.StrawID : 0, sw.CreatedAt, sw.CreatedBy ?? "")))
                    continue;
                strawWithdrawalsAdded++;
                db.StrawWithdrawals.Add(new StrawWithdrawal
                {
                    Company = toCompany,
                    Straw = sw.Straw != null && strawsByLegacyID.TryGetValue(sw.Straw.StrawID, out Straw newOrPreviouslySW) ? newOrPreviouslySW : null,
                    Client = sw.Client != null && sw.Client.ClientID == clientID ? newClient : null,
                    Affiliate = mapAffiliate(sw.Affiliate),
                    CreatedAt = sw.CreatedAt,
                    CreatedBy = sw.CreatedBy ?? "",
                    IsVisible = sw.IsVisible,
                    IsDeleted = false
                });
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + strawWithdrawalsAdded);
            CloneLog(string.Format("Straw Withdrawals: {0} new ({1} already in target)", strawWithdrawalsAdded, strawsWithdrawalsList.Count - strawWithdrawalsAdded));
            BeginCloneSection("BillableItems");

            int billableItemsAdded = 0;
            int billableItemsMatched = 0;
            // Only billable items tied to this client are read; company-wide items already in the
            // target are reached through targetBillableItemByCode.
            List<BillableItem> inboundBillableItems = await db.BillableItems.AsNoTracking()
                .Where(b => b.Client.ClientID == clientID && !b.IsDeleted).ToListAsync();
            foreach (BillableItem bi in inboundBillableItems)
            {
                if (_cloneCancelled) return "Cancelled";
                // An item with no code, or whose code already exists in the target, is counted as
                // matched and not copied. A code created here is added to
                // targetBillableItemByCode, so two source items coded A1 yield one new row and one
                // match, and transactions find it by code.
                if (string.IsNullOrEmpty(bi.Code) || targetBillableItemByCode.ContainsKey(bi.Code)) { billableItemsMatched++; continue; }
                BillableItem newBillableItem = CloneBillableItemScalars(bi);
                newBillableItem.Company = toCompany;
                newBillableItem.IsDeleted = false;
                newBillableItem.Translations = null;
                newBillableItem.Client = newClient;
                db.BillableItems.Add(newBillableItem);
                targetBillableItemByCode[bi.Code] = newBillableItem;
                billableItemsAdded++;
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + billableItemsAdded);
            CloneLog(string.Format("Billable Items: {0} created, {1} already in target/no code", billableItemsAdded, billableItemsMatched));
            BeginCloneSection("Invoices & Transactions");

            // Starting as a copy of plan.InvoiceIdByLegacy lets earlier-run invoices resolve for
            // collections, groups, blobs and reports. The maps hold target IDs rather than
            // entities because each chunk's entities are detached after saving. transactionMap
            // starts empty and holds only transactions written in this run.
            Dictionary<long, long> invoiceMap = new Dictionary<long, long>(plan.InvoiceIdByLegacy);
            Dictionary<long, long> transactionMap = new Dictionary<long, long>();
            // Working copy of the plan's per-signature counts of transactions already in the
            // target. It is decremented below while the plan's own counts stay as they were.
            Dictionary<string, int> txSignatureCounts = new Dictionary<string, int>(plan.TxSignatureCounts);

            long copiedInvoices = 0;
            long keptInvoices = 0;
            long copiedTransactions = 0;
            long appendedTransactions = 0;
            long batchLinksCleared = 0;

            // Only invoice IDs are loaded first, ordered and restricted to the source company. The
            // rows are then fetched 200 at a time; for example, 450 IDs give chunks 0 to 199, 200
            // to 399 and 400 to 449.
            List<long> invoiceIds = await db.Invoices.AsNoTracking().Where(i => i.Company.CompanyID == fromCompanyID && i.Client.ClientID == clientID).OrderBy(i => i.InvoiceID)
                .Select(i => i.InvoiceID).ToListAsync();
            long invoiceDoneRows = _cloneDoneRows;
            for (int chunkStart = 0; chunkStart < invoiceIds.Count; chunkStart += 200)
            {
                if (_cloneCancelled) return "Cancelled";
                List<long> chunkIds = invoiceIds.Skip(chunkStart).Take(200).ToList();
                // Each chunk's invoices are loaded with the references that must be remapped.
                // Their non-deleted transactions are loaded too and grouped by source invoice ID.
                List<Invoice> chunk = await db.Invoices.AsNoTracking().Include(i => i.Affiliate).Include(i => i.Client).Include(i => i.TransactionType).Include(i => i.Batch)
                    .Include(i => i.Subject).Include(i => i.Straw).Where(i => chunkIds.Contains(i.InvoiceID)).ToListAsync();
                List<Transaction> txChunk = await db.Transactions.AsNoTracking().Include(t => t.Invoice).Include(t => t.Client).Include(t => t.TransactionType)
                    .Where(t => chunkIds.Contains(t.Invoice.InvoiceID) && !t.IsDeleted).ToListAsync();
                Dictionary<long, List<Transaction>> txByInvoice = txChunk.GroupBy(t => t.Invoice.InvoiceID)
                    .ToDictionary(g => g.Key, g => g.ToList());

                var newInvoiceEntries = new List<KeyValuePair<long, Invoice>>();
                var newTransactionEntries = new List<KeyValuePair<long, Transaction>>();
                // Collects every entity added in the chunk so all of them can be detached once
                // saved.
                var chunkNewEntities = new List<object>();

                foreach (Invoice originalInvoice in chunk)
                {
                    if (_cloneCancelled) return "Cancelled";
                    // An invoice from a previous run is still walked - new transactions on
                    // it are appended below, reusing any transaction a previous run wrote.
                    if (plan.InvoiceIdByLegacy.TryGetValue(originalInvoice.InvoiceID, out long preExistingInvoiceID))
                    {
                        keptInvoices++;
                        if (txByInvoice.TryGetValue(originalInvoice.InvoiceID, out List<Transaction> existingTxs))
                        {
                            Invoice hostInvoice = null;
                            foreach (Transaction tx in existingTxs)
                            {
                                // Transactions are matched to earlier copies by signature: source
                                // invoice ID, billable item code and total including tax. If the
                                // plan counted 2 rows with a signature and the source invoice has
                                // 3 such transactions, the first two only decrement the count and
                                // the third is appended.
                                string txSignature = TxSignature(originalInvoice.InvoiceID,
                                    tx.BillableItemCode ?? "", tx.TotalIncTax);
                                if (txSignatureCounts.TryGetValue(txSignature, out int seen) && seen > 0)
                                {
                                    txSignatureCounts[txSignature] = seen - 1; // this row is of a previous run
                                    continue;
                                }
                                // The host invoice is loaded only when the first transaction
                                // really needs appending, then reused for the rest of that
                                // invoice.
                                if (hostInvoice == null)
                                    hostInvoice = await db.Invoices.FindAsync(preExistingInvoiceID);
                                Transaction newTx = CloneTransactionScalars(tx);
                                newTx.Company = toCompany;
                                // Appended transactions take the affiliate mapped from the source
                                // invoice and follow the same rules as those of a new invoice.
                                // Batch and payment are cleared, the type is matched by ID, the
                                // client becomes newClient only if it was this client, and the
                                // billable item is matched by code.
                                newTx.Affiliate = mapAffiliate(originalInvoice.Affiliate);
                                newTx.Invoice = hostInvoice;
                                newTx.Batch = null;
                                newTx.Payment = null;
                                newTx.CreatedAt = tx.CreatedAt;
                                newTx.UpdatedAt = tx.UpdatedAt;
                                newTx.CreatedBy = string.IsNullOrEmpty(tx.CreatedBy) ? userWhoPerformsTheRestore : tx.CreatedBy;
                                newTx.UpdatedBy = string.IsNullOrEmpty(tx.UpdatedBy) ? userWhoPerformsTheRestore : tx.UpdatedBy;
                                newTx.TransactionType = tx.TransactionType != null && targetTransactionTypes.TryGetValue(tx.TransactionType.TransactionTypeID, out TransactionType preExistingTxType) ? preExistingTxType : null;
                                newTx.Client = tx.Client != null && tx.Client.ClientID == clientID ? newClient : null;
                                newTx.BillableItem = !string.IsNullOrEmpty(tx.BillableItemCode) && targetBillableItemByCode.TryGetValue(tx.BillableItemCode, out BillableItem bitem) ? bitem : null;
                                db.Transactions.Add(newTx);
                                newTransactionEntries.Add(new KeyValuePair<long, Transaction>(tx.TransactionID, newTx));
                                chunkNewEntities.Add(newTx);
                                copiedTransactions++;
                                appendedTransactions++;
                            }
                        }
                        continue;
                    }

                    // A new invoice takes its values from CloneInvoiceScalars and has every
                    // reference re-pointed. Batch, contact, notification profile and photo are
                    // cleared; the type is matched by ID and the affiliate by name; subject and
                    // straw go through the legacy maps; the client becomes newClient.
                    Invoice clonedInvoice = CloneInvoiceScalars(originalInvoice);
                    clonedInvoice.Company = toCompany;
                    clonedInvoice.Affiliate = mapAffiliate(originalInvoice.Affiliate);
                    clonedInvoice.Batch = null;
                    if (originalInvoice.Batch != null) batchLinksCleared++;
                    clonedInvoice.TransactionType = originalInvoice.TransactionType != null && targetTransactionTypes.TryGetValue(originalInvoice.TransactionType.TransactionTypeID, out TransactionType preExistingInvoiceType) ? preExistingInvoiceType : null;
                    clonedInvoice.Client = newClient;
                    clonedInvoice.Subject = originalInvoice.Subject != null && subjectsByLegacyID.TryGetValue(originalInvoice.Subject.SubjectID, out Subject newOrPreviouslySubject) ? newOrPreviouslySubject : null;
                    clonedInvoice.Straw = originalInvoice.Straw != null && strawsByLegacyID.TryGetValue(originalInvoice.Straw.StrawID, out Straw newOrPreviouslySW) ? newOrPreviouslySW : null;
                    clonedInvoice.Contact = null;
                    clonedInvoice.NotificationProfile = null;
                    clonedInvoice.Photo = null;
                    clonedInvoice.LegacyID = originalInvoice.InvoiceID;
                    // A missing CreatedAt becomes the time of the clone, and an empty author
                    // becomes userWhoPerformsTheRestore.
                    clonedInvoice.CreatedAt = originalInvoice.CreatedAt ?? DateTime.Now;
                    clonedInvoice.CreatedBy = string.IsNullOrEmpty(originalInvoice.CreatedBy) ? userWhoPerformsTheRestore : originalInvoice.CreatedBy;
                    db.Invoices.Add(clonedInvoice);
                    newInvoiceEntries.Add(new KeyValuePair<long, Invoice>(originalInvoice.InvoiceID, clonedInvoice));
                    chunkNewEntities.Add(clonedInvoice);
                    copiedInvoices++;
                    // Every non-deleted transaction of a new invoice is copied onto it and shares
                    // the invoice's mapped affiliate. No signature check is made, because the
                    // invoice itself is new.
                    if (txByInvoice.TryGetValue(originalInvoice.InvoiceID, out List<Transaction> txs))
                        foreach (Transaction tx in txs)
                        {
                            Transaction newTransaction = CloneTransactionScalars(tx);
                            newTransaction.Company = toCompany;
                            newTransaction.Affiliate = clonedInvoice.Affiliate;
                            newTransaction.Invoice = clonedInvoice;
                            newTransaction.Batch = null;
                            newTransaction.Payment = null;
                            newTransaction.CreatedAt = tx.CreatedAt;
                            newTransaction.UpdatedAt = tx.UpdatedAt;
                            newTransaction.CreatedBy = string.IsNullOrEmpty(tx.CreatedBy) ? userWhoPerformsTheRestore : tx.CreatedBy;
                            newTransaction.UpdatedBy = string.IsNullOrEmpty(tx.UpdatedBy) ? userWhoPerformsTheRestore : tx.UpdatedBy;
                            newTransaction.TransactionType = tx.TransactionType != null && targetTransactionTypes.TryGetValue(tx.TransactionType.TransactionTypeID, out TransactionType preExistingTxType) ? preExistingTxType : null;
                            newTransaction.Client = tx.Client != null && tx.Client.ClientID == clientID ? newClient : null;
                            newTransaction.BillableItem = !string.IsNullOrEmpty(tx.BillableItemCode) && targetBillableItemByCode.TryGetValue(tx.BillableItemCode, out BillableItem billableItem) ? billableItem : null;
                            db.Transactions.Add(newTransaction);
                            newTransactionEntries.Add(new KeyValuePair<long, Transaction>(tx.TransactionID, newTransaction));
                            chunkNewEntities.Add(newTransaction);
                            copiedTransactions++;
                        }
                }

                // The maps are filled only after the save, once the new invoices and transactions
                // have their generated IDs. The chunk's new entities are then detached so the
                // tracker does not grow chunk after chunk; later sections reload invoices by ID
                // with FindAsync.
                await SaveCloneAsync(db);
                foreach (KeyValuePair<long, Invoice> kv in newInvoiceEntries)
                    invoiceMap[kv.Key] = kv.Value.InvoiceID;
                foreach (KeyValuePair<long, Transaction> kv in newTransactionEntries)
                    transactionMap[kv.Key] = kv.Value.TransactionID;
                foreach (object entity in chunkNewEntities)
                    db.Entry(entity).State = EntityState.Detached;
                // Progress counts new invoices plus new transactions, both appended and those on
                // new invoices, from the base captured before the first chunk.
                SetClonePercent(invoiceDoneRows + copiedInvoices + copiedTransactions);
                CloneLog(string.Format("Invoices {0}/{1}", copiedInvoices, invoiceIds.Count));
            }

            // After the last chunk, progress is set again and the totals are logged. The appended
            // count and cleared batch links are added only when they are non-zero.
            SetClonePercent(invoiceDoneRows + copiedInvoices + copiedTransactions);
            CloneLog(string.Format("Invoices: {0} new ({1} already in target), Transactions: {2} new", copiedInvoices, keptInvoices, copiedTransactions)
                + (appendedTransactions > 0 ? string.Format(" ({0} added to existing invoices)", appendedTransactions) : "")
                + (batchLinksCleared > 0 ? string.Format(" ({0} batch link(s) cleared)", batchLinksCleared) : ""));
            BeginCloneSection("InvoiceCollections");

            // parent/child links only between the incoming client's own invoices
            int invoiceCollectionsAdded = 0;
            List<InvoiceCollection> invoiceCollectionsList = await db.InvoiceCollections.AsNoTracking()
                .Include(ic => ic.ParentInvoice).Include(ic => ic.ChildInvoice)
                .Where(ic => ic.ParentInvoice.Client.ClientID == clientID && ic.ChildInvoice.Client.ClientID == clientID).ToListAsync();
            foreach (InvoiceCollection ic in invoiceCollectionsList)
            {
                if (_cloneCancelled) return "Cancelled";
                if (ic.ParentInvoice == null || ic.ChildInvoice == null) continue;
                // Pairs are keyed by source IDs as parent|child; for example, parent 15 and child
                // 27 give 15|27. Keys found in plan.InvoiceCollectionKeys are skipped.
                string invoiceCollectionKey = string.Format("{0}|{1}", ic.ParentInvoice.InvoiceID, ic.ChildInvoice.InvoiceID);
                if (plan.InvoiceCollectionKeys.Contains(invoiceCollectionKey))
                    continue; // pair from an earlier run
                // Both invoices must be in invoiceMap, or the pair is skipped. The target invoices
                // are then reloaded with FindAsync because the ones added earlier were detached.
                if (!invoiceMap.TryGetValue(ic.ParentInvoice.InvoiceID, out long newParentInvoiceID) ||
                    !invoiceMap.TryGetValue(ic.ChildInvoice.InvoiceID, out long newChildInvoiceID))
                    continue; // can't link - one of the pair is missing
                db.InvoiceCollections.Add(new InvoiceCollection
                {
                    Description = ic.Description,
                    ParentInvoice = await db.Invoices.FindAsync(newParentInvoiceID),
                    ChildInvoice = await db.Invoices.FindAsync(newChildInvoiceID),
                    Photo = null,
                    Company = toCompany,
                    CreatedBy = ic.CreatedBy, CreatedAt = ic.CreatedAt, IsActive = ic.IsActive
                });
                invoiceCollectionsAdded++;
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + invoiceCollectionsAdded);
            CloneLog(string.Format("Invoice Collections: {0} new ({1} skipped/existing)", invoiceCollectionsAdded, invoiceCollectionsList.Count - invoiceCollectionsAdded));
            BeginCloneSection("TransactionGroups");

            // Transaction/Invoice ids are remapped via the legacy-ID maps built above - a
            // group pointing outside the cloned client has no target row here.
            int transactionGroupsAdded = 0;
            // A group is taken when its client or its invoice belongs to this client. Copies from
            // an earlier run are recognised by invoice ID (0 when none), description and
            // CreatedAt.
            List<TransactionGroup> transactionGroupsList = await db.TransactionGroups.AsNoTracking()
                .Include(g => g.Transaction).Include(g => g.Invoice).Include(g => g.Client)
                .Where(g => !g.IsDeleted && (g.Client.ClientID == clientID || g.Invoice.Client.ClientID == clientID)).ToListAsync();
            foreach (TransactionGroup tg in transactionGroupsList)
            {
                if (_cloneCancelled) return "Cancelled";
                if (plan.TxGroupKeys.Contains(TxGroupKey(tg.Invoice != null ? tg.Invoice.InvoiceID : 0,
                    tg.Description ?? "", tg.CreatedAt))) continue; // same group from an earlier run
                transactionGroupsAdded++;
                Invoice newInvoice = null;
                // Invoice and transaction are reloaded by their mapped target ID. Either stays
                // null when its source ID has no entry in the map.
                if (tg.Invoice != null && invoiceMap.TryGetValue(tg.Invoice.InvoiceID, out long newInvoiceID))
                    newInvoice = await db.Invoices.FindAsync(newInvoiceID);
                Transaction newTx = null;
                if (tg.Transaction != null && transactionMap.TryGetValue(tg.Transaction.TransactionID, out long newTxID))
                    newTx = await db.Transactions.FindAsync(newTxID);
                db.TransactionGroups.Add(new TransactionGroup
                {
                    Description = tg.Description ?? "",
                    Status = tg.Status ?? "",
                    Transaction = newTx,
                    Invoice = newInvoice,
                    Client = tg.Client != null && tg.Client.ClientID == clientID ? newClient : null,
                    Company = toCompany,
                    CreatedAt = tg.CreatedAt,
                    CreatedBy = tg.CreatedBy ?? "",
                    LastUpdatedAt = tg.LastUpdatedAt,
                    LastUpdatedBy = tg.LastUpdatedBy ?? "",
                    IsDeleted = false,
                    IsActive = tg.IsActive
                });
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + transactionGroupsAdded);
            CloneLog(string.Format("Transaction Groups: {0} new ({1} already in target)", transactionGroupsAdded, transactionGroupsList.Count - transactionGroupsAdded));

            BeginCloneSection("Blobs");

            int blobsAdded = 0;
            // Blob rows are selected through the client or one of its invoices and matched to
            // earlier copies by path and container. The new row keeps the same Path and Container;
            // only its client, invoice and company change.
            List<Blob> blobsList = await db.Blobs.AsNoTracking()
                .Include(b => b.Client).Include(b => b.Invoice)
                .Where(b => !b.IsDeleted && (b.Client.ClientID == clientID || (b.Invoice.Client.ClientID == clientID))).ToListAsync();
            foreach (Blob b in blobsList)
            {
                if (_cloneCancelled) return "Cancelled";
                if (plan.BlobKeys.Contains(BlobKey(b.Path ?? "", b.Container ?? ""))) continue; // copy from an earlier run
                blobsAdded++;
                Invoice newInvoice = null;
                if (b.Invoice != null && invoiceMap.TryGetValue(b.Invoice.InvoiceID, out long newInvoiceID))
                    newInvoice = await db.Invoices.FindAsync(newInvoiceID);
                Blob newBlob = new Blob
                {
                    Description = b.Description,
                    Extension = b.Extension,
                    Path = b.Path ?? "",
                    Container = b.Container ?? "",
                    Client = b.Client != null && b.Client.ClientID == clientID ? newClient : null,
                    Invoice = newInvoice,
                    Company = toCompany,
                    CreatedBy = b.CreatedBy ?? "",
                    CreatedAt = b.CreatedAt,
                    CheckeddBy = b.CheckeddBy ?? "",
                    CheckeddAt = b.CheckeddAt,
                    IsDeleted = false
                };
                db.Blobs.Add(newBlob);
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + blobsAdded);
            CloneLog(string.Format("Blobs: {0} new ({1} already in target)", blobsAdded, blobsList.Count - blobsAdded));
            BeginCloneSection("Reports");

            int reportsAdded = 0;
            // Reports are selected like blobs but matched to earlier copies by path and CreatedAt.
            // The photo is dropped, and the client becomes newClient only when the source report's
            // client is this one.
            List<Report> reportsList = await db.Reports.AsNoTracking()
                .Include(r => r.Client).Include(r => r.Invoice)
                .Where(r => !r.IsDeleted && (r.Client.ClientID == clientID || (r.Invoice.Client.ClientID == clientID))).ToListAsync();
            foreach (Report r in reportsList)
            {
                if (_cloneCancelled) return "Cancelled";
                if (plan.ReportKeys.Contains(ReportKey(r.Path ?? "", r.CreatedAt))) continue; // copy from an earlier run
                Report newReport = new Report
                {
                    Description = r.Description,
                    ReportType = r.ReportType,
                    Extension = r.Extension,
                    Language = r.Language,
                    Path = r.Path ?? "",
                    ReportStatus = r.ReportStatus,
                    SignedBy = r.SignedBy ?? "",
                    SignedAt = r.SignedAt,
                    ConversionCost = r.ConversionCost,
                    CreatedBy = r.CreatedBy ?? "",
                    CreatedAt = r.CreatedAt,
                    IsDeleted = false,
                    Company = toCompany,
                    Photo = null,
                    Client = r.Client != null && r.Client.ClientID == clientID ? newClient : null
                };
                if (r.Invoice != null && invoiceMap.TryGetValue(r.Invoice.InvoiceID, out long newInvoiceID))
                    newReport.Invoice = await db.Invoices.FindAsync(newInvoiceID);
                else
                    newReport.Invoice = null; // no matching host invoice
                db.Reports.Add(newReport);
                reportsAdded++;
                // Reports are saved every 100 additions with a log line; progress is set only once
                // the section ends.
                if (reportsAdded % 100 == 0)
                {
                    await SaveCloneAsync(db);
                    CloneLog(string.Format("Reports {0}/{1}", reportsAdded, reportsList.Count));
                }
            }

            await SaveCloneAsync(db);
            SetClonePercent(_cloneDoneRows + reportsAdded);
            CloneLog(string.Format("Reports: {0} new ({1} already in target)", reportsAdded, reportsList.Count - reportsAdded));

            // The summary says whether the client was synced into an existing target client or
            // created as new, then lists the new rows per section. The "existed" figures come from
            // the skip counters above.
            return "Client: " + inboundClient.CompanyName + " -> "
                + (plan.TargetClient != null ? string.Format("synced into existing ClientID {0}", newClient.ClientID) : string.Format("new ClientID {0}", newClient.ClientID))
                + "\r\nNew rows imported:\r\n"
                + string.Format("Notes: {0}, Subjects: {1}, Subject Movements: {2}\r\n", notesAdded, subjectsCloned, subjectMovementsAdded)
                + string.Format("Semen Collections: {0}, Straws: {1}, Straw Movements: {2}\r\n", semenCollectionsAdded, strawsCloned, strawMovementsAdded)
                + string.Format("Straw Notes: {0}, Straw Withdrawals: {1}\r\n", strawNotesAdded, strawWithdrawalsAdded)
                + string.Format("Billable Items: {0} created ({1} existed/no code)\r\n", billableItemsAdded, billableItemsMatched)
                + string.Format("Invoices: {0} ({1} existed), Transactions: {2}", copiedInvoices, keptInvoices, copiedTransactions)
                + (appendedTransactions > 0 ? string.Format(" ({0} added to existing invoices)", appendedTransactions) : "") + "\r\n"
                + string.Format("Invoice Collections: {0}, Transaction Groups: {1}\r\n", invoiceCollectionsAdded, transactionGroupsAdded)
                + string.Format("Blobs: {0}, Reports: {1}", blobsAdded, reportsAdded);
        }
    }
}

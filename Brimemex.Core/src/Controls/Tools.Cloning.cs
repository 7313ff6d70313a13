/*
 * Copies every non-deleted client of one company into another company, along with its addresses,
 * contacts, the contacts' notification profiles and its laboratory link. The first pass builds a
 * fresh entity graph for each source client inside TryCloneRow, adds it to the context and maps
 * the source ClientID to the copy. After a save, a second pass reads the source LinkedClient pairs
 * and points the copies at each other through that map. Progress is reported from the shared
 * _cloneDoneRows baseline. The shared _cloneCancelled flag can end the first pass early.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Controls
{
    public partial class Tools
    {
        // Maps source client id -> target copy (filled by CloneClientsAsync)
        async Task<Dictionary<long, Client>> CloneClientsAsync(long fromCompanyID, Company toCompany, DatabaseContext db)
        {
            var map = new Dictionary<long, Client>();

            // AsNoTracking with the includes loads the whole source graph once, read-only, so the
            // context tracks only the new copies added below.
            var srcClients = await db.Clients.AsNoTracking()
                .Include(c => c.Contacts)
                .Include("Contacts.NotificationProfiles")
                .Include(c => c.Addresses)
                .Include(c => c.Laboratory)
                .Where(c => c.Company.CompanyID == fromCompanyID && !c.IsDeleted)
                .ToListAsync();

            var total = srcClients.Count;
            var done = 0;
            // The baseline is read once and never updated here, so reported percents add this
            // step's count on top of earlier steps.
            var baseline = _cloneDoneRows;
            foreach (var src in srcClients)
            {
                // Cancelling ends only this loop; the clients added so far are still saved and
                // linked below.
                if (_cloneCancelled) break;
                done++;
                // Progress is reported every 50 rows and on the last row, so 120 clients report at
                // 50, 100 and 120, each added to the baseline.
                if (done % 50 == 0 || done == total)
                {
                    SetClonePercent(baseline + done);
                    CloneLog($"Clients {done}/{total}");
                }

                // A row that throws before it reaches the map gets no entry, so pass 2 cannot link
                // it or link anything to it.
                TryCloneRow($"Client {src.ClientID}", () =>
                {
                    var addresses = new List<Address>();
                    // Null source collections become empty lists, so a copy never carries null
                    // collections.
                    if (src.Addresses != null)
                        foreach (var a in src.Addresses)
                            addresses.Add(new Address
                            {
                                AddressLine1 = a.AddressLine1, AddressLine2 = a.AddressLine2,
                                AddressLine3 = a.AddressLine3, City = a.City, State = a.State, Zip = a.Zip,
                                CountryCode = a.CountryCode
                            });

                    var contacts = new List<Contact>();
                    if (src.Contacts != null)
                        foreach (var ct in src.Contacts)
                        {
                            var profiles = new List<NotificationProfile>();
                            if (ct.NotificationProfiles != null)
                                foreach (var p in ct.NotificationProfiles)
                                    profiles.Add(new NotificationProfile
                                    {
                                        NotificationProfileID = (int)p.NotificationProfileID,
                                        NotificationMethod = p.NotificationMethod,
                                        NotificationTarget = p.NotificationTarget
                                    });

                            contacts.Add(new Contact
                            {
                                FirstName = ct.FirstName, MiddleName = ct.MiddleName, LastName = ct.LastName,
                                Title = ct.Title, Name = ct.Name, Email = ct.Email, WorkPhone = ct.WorkPhone,
                                CellPhone = ct.CellPhone, HomePhone = ct.HomePhone, IsPrimary = ct.IsPrimary,
                                CanInvoke = ct.CanInvoke, ContactType = ct.ContactType,
                                NotificationProfiles = profiles
                            });
                        }

                    // A client without a laboratory passes 0. The copy gets a laboratory only when
                    // the returned id is positive and present in _labMap; otherwise it gets null.
                    var labID = CloneLabFor(src.Laboratory != null ? src.Laboratory.LaboratoryID : 0, toCompany.CompanyID, _labMap, db);

                    var dst = new Client
                    {
                        ClientName = src.ClientName, ClientGroup = src.ClientGroup, ClientPrefix = src.ClientPrefix,
                        NotificationProfile = (int)src.NotificationProfile, Notes = src.Notes,
                        AlternateID = src.AlternateID, MdaEnabled = src.MdaEnabled,
                        OverrideProductCode = src.OverrideProductCode,
                        ShipFromAddressLine1 = src.ShipFromAddressLine1,
                        ShipFromAddressLine2 = src.ShipFromAddressLine2,
                        ShipFromAddressLine3 = src.ShipFromAddressLine3,
                        ShipFromCity = src.ShipFromCity, ShipFromState = src.ShipFromState,
                        ShipFromZip = src.ShipFromZip, ShipFromCountryCode = src.ShipFromCountryCode,
                        ValdariaTenantID = src.ValdariaTenantID,
                        Laboratory = labID > 0 && _labMap.ContainsKey(labID) ? _labMap[labID] : null,
                        Addresses = addresses, Contacts = contacts,
                        Company = toCompany, IsDeleted = false
                    };
                    db.Clients.Add(dst);
                    // The unsaved copy is kept by source ClientID so pass 2 and the caller can
                    // reach it.
                    map[src.ClientID] = dst;
                });
            }

            // All copies are saved before any LinkedClient is set, so the second save only writes
            // the links.
            await SaveCloneAsync(db);

            // Pass 2: LinkedClient lookup
            var linkedMap = await db.Clients.AsNoTracking()
                .Where(c => c.Company.CompanyID == fromCompanyID && !c.IsDeleted
                            && c.LinkedClient != null)
                .Select(c => new { ClientID = c.ClientID, LinkedID = c.LinkedClient.ClientID })
                .ToListAsync();
            // A link is set only when both ends were copied in this run. A client whose linked
            // client was deleted, belongs to another company or failed to copy keeps LinkedClient
            // null.
            foreach (var pair in linkedMap)
                if (map.TryGetValue(pair.ClientID, out var dst) &&
                    map.TryGetValue(pair.LinkedID, out var linked))
                    dst.LinkedClient = linked;
            await SaveCloneAsync(db);

            // The final percent adds the full source count even when the loop was cancelled or
            // rows failed.
            SetClonePercent(baseline + srcClients.Count);
            CloneLog($"Clients: {srcClients.Count}");
            return map;
        }
    }
}

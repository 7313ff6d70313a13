/*
 * Turns pasted text rows into checked client rows for a source company, and repoints the reflex
 * template IDs of already-cloned species to their new templates. The cloning step needs target
 * species whose LegacyID holds the source SpecieID, plus a filled map from old template IDs to new
 * ones. It stops early when the shared _cloneCancelled flag is set, then saves through
 * SaveCloneAsync and reports counts through CloneLog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Brimemex.Core.Entities;
using Brimemex.Core.Forms;

namespace Brimemex.Core.Controls
{
  public partial class Tools : UserControl
  {
    // Resolve pasted client rows (client IDs or client numbers) against
    // the From company. Every non-empty row is returned; rows that could
    // not be resolved carry the reason in Problem.
    private async Task<List<ClientBatchRow>> ResolveClientRows(
      DatabaseContext db,
      long fromCompanyID,
      IEnumerable<string> rawRows,
      ClientRowKind kind)
    {
      var rows = new List<ClientBatchRow>();
      // Holds resolved ClientIDs so that the first row naming a client wins and later repeats are
      // flagged.
      var seen = new HashSet<long>();

      foreach (var raw in rawRows)
      {
        // A null row counts as blank, and blank rows are dropped rather than returned.
        string text = (raw ?? "").Trim();
        if (text.Length == 0) continue;

        var row = new ClientBatchRow { Raw = text };

        if (kind == ClientRowKind.ClientId)
        {
          long id;
          if (!long.TryParse(text, out id))
            row.Problem = "not a number";
          else
          {
            // The lookup is by ID across all companies and is checked afterwards, so the problem
            // text can name the company that owns the client.
            Client c = await db.Clients
              .AsNoTracking()
              .Include(x => x.Company)
              .FirstOrDefaultAsync(x => x.ClientID == id);

            if (c == null) row.Problem = "ClientID not found";
            else if (c.IsDeleted) row.Problem = "client is deleted";
            else if (c.Company == null || c.Company.CompanyID != fromCompanyID)
              row.Problem = string.Format(
                "belongs to company {0}, not {1}",
                c.Company == null ? "none" : c.Company.CompanyID.ToString(),
                fromCompanyID);
            else
            {
              row.ClientID = c.ClientID;
              row.ClientNumber = c.ClientNumber ?? "";
              row.Name = c.CompanyName ?? "";
            }
          }
        }
        else
        {
          // Company and deletion are filtered in the query, so a number that only matches in
          // another company reports "no client".
          var hits = await db.Clients
            .AsNoTracking()
            .Where(x => x.Company.CompanyID == fromCompanyID
              && x.ClientNumber == text
              && !x.IsDeleted)
            .Select(x => new { x.ClientID, x.ClientNumber, x.CompanyName })
            .ToListAsync();

          // For example, two live clients numbered "A12" give "ambiguous — 2 clients share this
          // number".
          if (hits.Count == 0)
            row.Problem = "no client with that number in the From company";
          else if (hits.Count > 1)
            row.Problem = string.Format(
              "ambiguous — {0} clients share this number", hits.Count);
          else
          {
            row.ClientID = hits[0].ClientID;
            row.ClientNumber = hits[0].ClientNumber ?? "";
            row.Name = hits[0].CompanyName ?? "";
          }
        }

        // Only rows with no problem so far are checked, so rows "5" and "5" mark the second as a
        // duplicate.
        if (row.Problem.Length == 0 && !seen.Add(row.ClientID))
          row.Problem = "duplicate — already listed above";

        rows.Add(row);
      }

      return rows;
    }

    private async Task CloneReflexTemplatesAsync(
      long fromCompanyID,
      Company toCompany,
      DatabaseContext db,
      Dictionary<long, long> invoiceIdMap)
    {
      var speciesMapped = await db.Species.AsNoTracking()
        .Where(s => s.Company.CompanyID == fromCompanyID)
        .Select(s => new
        {
          s.SpecieID,
          s.CollectionReflexTemplateID,
          s.FertilityReflexTemplateID
        })
        .ToListAsync();

      if (speciesMapped.Count == 0) return;

      // Loaded with tracking so the template ID changes below are written by SaveCloneAsync.
      var newSpecies = await db.Species
        .Where(s => s.Company.CompanyID == toCompany.CompanyID).ToListAsync();

      // If several target species share a LegacyID, the first one is kept.
      var byLegacy = newSpecies
        .GroupBy(s => s.LegacyID)
        .ToDictionary(g => g.Key, g => g.First());

      int remapped = 0, remappedFertility = 0, unresolved = 0;

      foreach (var m in speciesMapped)
      {
        // Breaking here still lets the save below write the species already changed.
        if (_cloneCancelled) break;
        Specie s;
        // Source species with no matching clone are skipped and are not counted as unresolved.
        if (!byLegacy.TryGetValue(m.SpecieID, out s)) continue;

        // An ID of zero or less means no template is set.
        if (m.CollectionReflexTemplateID > 0)
        {
          long newTplID;
          if (invoiceIdMap.TryGetValue(m.CollectionReflexTemplateID, out newTplID))
          {
            s.CollectionReflexTemplateID = newTplID;
            remapped++;
          }
          else unresolved++;
        }

        // Failures of both template kinds go into the same unresolved count, so a species with a
        // mapped collection template and an unmapped fertility template gives 1 remapped and 1
        // unresolved.
        if (m.FertilityReflexTemplateID > 0)
        {
          long newTplID;
          if (invoiceIdMap.TryGetValue(m.FertilityReflexTemplateID, out newTplID))
          {
            s.FertilityReflexTemplateID = newTplID;
            remappedFertility++;
          }
          else unresolved++;
        }
      }

      await SaveCloneAsync(db);

      CloneLog(string.Format(
        "Reflex templates remapped: {0} collection, {1} fertility",
        remapped, remappedFertility)
        + (unresolved > 0
          ? string.Format(", {0} unresolved (template not cloned)", unresolved)
          : ""));
    }
  }
}

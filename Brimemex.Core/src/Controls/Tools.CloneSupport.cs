using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>What the rows pasted for Clone Clients are: client numbers or database ClientIDs.</summary>
        private enum ClientRowKind
        {
            ClientNumber,
            ClientID,
            ClientId = ClientID
        }

        /// <summary>Trimmed text with runs of white space made single; null becomes "".</summary>
        private static string Normalize(string text)
        {
            return string.Join(" ", (text ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        }

        private sealed partial class CloneContext
        {
            /// <summary>A source invoice is missing when no target invoice carries its ID as LegacyID.</summary>
            public bool IsMissing(Invoice invoice)
            {
                return !existingLegacy.Contains(invoice.InvoiceID);
            }

            /// <summary>True when the invoice's affiliate has no target affiliate with its ID as LegacyID.</summary>
            public bool HasNoTargetAffiliate(Invoice invoice)
            {
                return invoice.Affiliate == null || !targetAffByLegacy.ContainsKey(invoice.Affiliate.AffiliateID);
            }

            /// <summary>Resolves (and caches) the target client cloned from a source ClientID.</summary>
            public async Task<Client> GetTargetClientAsync(long legacyClientID)
            {
                if (clientCache.TryGetValue(legacyClientID, out var cached)) return cached;
                var result = await db.Clients.FirstOrDefaultAsync(x => x.Company.CompanyID == options.toCompanyID && x.LegacyID == legacyClientID);
                clientCache[legacyClientID] = result;
                return result;
            }

            /// <summary>Resolves (and caches) the target straw cloned from a source StrawID.</summary>
            public async Task<Straw> GetTargetStrawAsync(long legacyStrawID)
            {
                if (strawCache.TryGetValue(legacyStrawID, out var cached)) return cached;
                var result = await db.Straws.FirstOrDefaultAsync(x => x.Company.CompanyID == options.toCompanyID && x.LegacyID == legacyStrawID);
                strawCache[legacyStrawID] = result;
                return result;
            }
        }
    }
}

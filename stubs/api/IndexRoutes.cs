// Stands in for the web API's client search index (Brimemex.Core.Classes.Indexer and
// Brimemex.Core.API.Client): index/clients (POST rebuilds the signed-in company's index, GET counts it),
// index/client/{id} and index/clients/{dbName}. The index is the SearchIndexes table: one row per live
// client (TableName "Clients", TableID the ClientID), which Brimemex.Andrology's Clients.SelectClient lists and searches.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brimemex.Core.Entities;

namespace Brimemex.Stubs.Api
{
    public static class IndexRoutes
    {
        private const string ClientsTable = "Clients";

        public static void Register(ApiServer server)
        {
            server.Map("POST", "index/clients", IndexClients);
            server.Map("GET", "index/clients", CountIndexedClients);
            server.Map("POST", "index/client/{id}", IndexClient);
            server.Map("POST", "index/clients/{dbName}", IndexClientsOfDatabase);
        }

        /// <summary>Rebuilds the company's client rows of the index; answers how many clients it holds.</summary>
        private static Task<ApiResult> IndexClients(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                long companyID = request.Account.CompanyID;
                ServerDatabase.Execute(db, "DELETE FROM SearchIndexes WHERE TableName = @p0 AND Company_CompanyID = @p1", ClientsTable, companyID);
                List<Client> clients = db.Clients.Include(c => c.Contacts)
                    .Where(c => c.Company.CompanyID == companyID && !c.IsDeleted && c.IsActive).ToList();
                Company company = db.Companies.Find(companyID);
                foreach (Client client in clients) db.SearchIndexes.Add(Row(client, company));
                db.SaveChanges();
                return Task.FromResult(ApiResult.Ok(clients.Count));
            }
        }

        /// <summary>The number of the company's clients in the index, as a string.</summary>
        private static Task<ApiResult> CountIndexedClients(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                long companyID = request.Account.CompanyID;
                int count = db.SearchIndexes.Count(s => s.TableName == ClientsTable && s.Company.CompanyID == companyID && !s.IsDeleted);
                return Task.FromResult(ApiResult.Ok(count.ToString()));
            }
        }

        /// <summary>
        /// Replaces the client's rows of the index; answers true when it is indexed, false when it is
        /// no live client of the company (its old rows are dropped).
        /// </summary>
        private static Task<ApiResult> IndexClient(ApiRequest request)
        {
            if (!long.TryParse(request.Segment(2), out long clientID))
            {
                return Task.FromResult(ApiResult.Error(HttpStatusCode.BadRequest, "The client must be a number."));
            }
            using (DatabaseContext db = ServerDatabase.Open())
            {
                long companyID = request.Account.CompanyID;
                Client client = db.Clients.Include(c => c.Contacts).FirstOrDefault(c => c.ClientID == clientID && c.Company.CompanyID == companyID);
                if (client == null) return Task.FromResult(ApiResult.Ok(false));
                ServerDatabase.Execute(db, "DELETE FROM SearchIndexes WHERE TableName = @p0 AND TableID = @p1 AND Company_CompanyID = @p2", ClientsTable, clientID, companyID);
                if (client.IsDeleted || !client.IsActive) return Task.FromResult(ApiResult.Ok(false));
                db.SearchIndexes.Add(Row(client, db.Companies.Find(companyID)));
                db.SaveChanges();
                return Task.FromResult(ApiResult.Ok(true));
            }
        }

        /// <summary>As index/clients, in the named database: this server holds one (the SQLite file's name).</summary>
        private static Task<ApiResult> IndexClientsOfDatabase(ApiRequest request)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                // The SQLite connection names its file (without folder and extension) once it is open.
                db.Database.Connection.Open();
                if (!string.Equals(request.Segment(2), db.Database.Connection.DataSource, StringComparison.OrdinalIgnoreCase))
                {
                    return Task.FromResult(ApiResult.Error(HttpStatusCode.NotFound, "No database " + request.Segment(2) + "."));
                }
            }
            return IndexClients(request);
        }

        /// <summary>The client's index row: its numbers, names and contacts to search, its name (and number) to show.</summary>
        private static SearchIndex Row(Client client, Company company)
        {
            var words = new List<string> { client.ClientNumber, client.CompanyName, client.TradingAs, client.RegistrationNumber, client.TaxNumber };
            words.AddRange((client.Contacts ?? new List<Contact>()).Where(c => c.IsActive && !c.IsDeleted).Select(c => c.FirstName + " " + c.Surname));
            string searchText = string.Join(" ", words.Where(w => !string.IsNullOrWhiteSpace(w)).Select(w => w.Trim()));
            string displayText = string.IsNullOrWhiteSpace(client.ClientNumber) ? client.CompanyName ?? "" : $"{client.CompanyName} ({client.ClientNumber})";
            return new SearchIndex
            {
                TableName = ClientsTable,
                TableID = client.ClientID,
                SearchText = searchText.Length > 1000 ? searchText.Substring(0, 1000) : searchText,
                DisplayText = displayText.Length > 255 ? displayText.Substring(0, 255) : displayText,
                CreatedAt = DateTime.Now,
                Company = company,
                IsActive = true,
            };
        }
    }
}

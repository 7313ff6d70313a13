using System;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// Client helpers: picking a client into the session, finding and adding clients, and the
    /// file prefixes and BLOB folders that a client's documents are stored under.
    /// </summary>
    public static class Clients
    {
        /// <summary>
        /// Letters and digits only, so the text is safe in file and folder names.
        /// </summary>
        private static string Clean(string text) => Regex.Replace(text ?? "", "[^A-Za-z0-9]+", "");

        /// <summary>
        /// "ClientName-InvoiceNumber", cleaned for use at the front of a file name.
        /// </summary>
        public static async Task<string> CreateFriendlyFilePrefixAsync(long invoiceID)
        {
            using (var db = new DatabaseContext())
            {
                var invoice = await db.Invoices.Include(i => i.Client).FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);
                if (invoice == null) return "";
                return Clean(invoice.Client?.CompanyName) + "-" + Clean(invoice.InvoiceNumber);
            }
        }

        /// <summary>
        /// The BLOB folder of the invoice's client (the company's folder when it has none).
        /// </summary>
        public static async Task<string> CreateBLOBFolderName(long invoiceID)
        {
            using (var db = new DatabaseContext())
            {
                var invoice = await db.Invoices.Include(i => i.Client).Include(i => i.Company).FirstOrDefaultAsync(i => i.InvoiceID == invoiceID);
                if (invoice?.Client != null) return FolderName(invoice.Client);
                return await CreateBLOBFolderNameFromCompany(invoice?.Company?.CompanyID ?? 0);
            }
        }

        public static async Task<string> CreateBLOBFolderNameFromClient(long clientID)
        {
            using (var db = new DatabaseContext())
            {
                var client = await db.Clients.Include(c => c.Company).FirstOrDefaultAsync(c => c.ClientID == clientID);
                return client == null ? await CreateBLOBFolderNameFromCompany(0) : FolderName(client);
            }
        }

        public static Task<string> CreateBLOBFolderNameFromCompany(long companyID)
        {
            return Task.FromResult("company-" + companyID);
        }

        private static string FolderName(Client client)
        {
            return "company-" + (client.Company?.CompanyID ?? 0) + "/client-" + client.ClientID;
        }

        /// <summary>
        /// Adds a primary address at the coordinates to the client.
        /// </summary>
        public static async Task AddAddress(Client client, double latitude, double longitude)
        {
            using (var db = new DatabaseContext())
            {
                var stored = await db.Clients.Include(c => c.Company).Include(c => c.Addresses).FirstAsync(c => c.ClientID == client.ClientID);
                stored.Addresses.Add(new Address
                {
                    Description = "Geolocation",
                    Latitude = latitude,
                    Longitude = longitude,
                    Company = stored.Company
                });
                await db.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Shows the client search dialog (limited to clients tagged with filter when one is given)
        /// and stores the chosen client in the session. False when nothing is chosen.
        /// </summary>
        public static async Task<bool> SelectClient(string filter)
        {
            var context = new DatabaseContext();
            Forms.Search search = new Forms.Search();
            search.Heading = "Select a Client";
            search.DB = context;
            search.SearchText = "CompanyName";
            search.DisplayText = "CompanyName";
            search.PrimaryKey = "ClientID";
            search.TableName = "Clients";
            search.OrderColumn = "CompanyName";
            search.WhereClause = "IsDeleted = 0 AND IsActive = 1"
                + (string.IsNullOrEmpty(filter) ? "" : " AND Tags LIKE '%" + filter.Replace("'", "''") + "%'");
            search.LoadDefaultData();
            search.ShowDialog();
            if (search.Cancelled || string.IsNullOrEmpty(search.SearchValue))
                return false;
            long clientID = long.Parse(search.SearchValue);
            Session.Client = await context.Clients.FindAsync(clientID);
            return Session.Client != null;
        }

        public static async Task<Client> GetClientByName(string companyName)
        {
            using (var db = new DatabaseContext())
            {
                long companyID = Session.Company.CompanyID;
                return await db.Clients.FirstOrDefaultAsync(c => c.CompanyName == companyName && c.Company.CompanyID == companyID && !c.IsDeleted);
            }
        }

        /// <summary>
        /// Adds a client with the given tag and name to the signed-in company and makes it the
        /// session's client.
        /// </summary>
        public static async Task<Client> AddClient(string tags, string companyName, bool isTaxApplicable, bool isDeleted)
        {
            using (var db = new DatabaseContext())
            {
                var company = await db.Companies.FindAsync(Session.Company.CompanyID);
                var client = new Client
                {
                    Tags = tags,
                    CompanyName = companyName,
                    DisplayName = companyName,
                    IsTaxApplicable = isTaxApplicable,
                    IsDeleted = isDeleted,
                    CreatedAt = DateTime.Now,
                    CreatedBy = Session.User?.UserName,
                    Company = company
                };
                db.Clients.Add(client);
                await db.SaveChangesAsync();
                Session.Client = client;
                return client;
            }
        }
    }
}

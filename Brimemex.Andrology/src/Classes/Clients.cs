/*
 * Opens a search dialog over the SearchIndexes table and treats the picked key as a client ID. It
 * loads the matching client from the same context into Session.Client, or shows an error dialog if
 * no such client exists. Nothing is returned, so callers read Session.Client afterwards.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Brimemex.Andrology.Classes
{
    public static class Clients
    {
        public static async Task SelectClient()
        {
            DatabaseContext db = new DatabaseContext();
            var srch = new Search();
            srch.Heading = "Select a Client";
            srch.DB = db;
            srch.SearchText = "SearchText";
            srch.DisplayText = "DisplayText";
            srch.PrimaryKey = "TableID";
            srch.TableName = "SearchIndexes";
            srch.OrderColumn = "DisplayText";
            srch.LoadDefaultData();
            srch.ShowDialog();
            if (srch.Cancelled == false && srch.SearchValue != null && srch.SearchValue != "")
            {
                // int.Parse throws FormatException or OverflowException if the selected key is not
                // a whole number in int range.
                int searchID = int.Parse(srch.SearchValue);
                var query = db.Clients.Where(client => client.ClientID == searchID);
                // Any and FirstAsync each query the database, and a missing row leaves
                // Session.Client unchanged.
                if (query.Any() == true)
                {
                    //Get the Client
                    Session.Client = await query.FirstAsync();
                }
                else
                {
                    Exception ex = new Exception("The search cache is outdated and is pointing to a client that " +
                        "has been removed from the database. Re-index the search cache and try again.");
                    string extraNote = "Unable to load this Client.";
                    var msg = new ErrorMessage(string.Format("{0}\r\n\r\n", extraNote) + ex.Message, ex);
                    msg.ShowDialog();
                }
            }
        }
    }
}

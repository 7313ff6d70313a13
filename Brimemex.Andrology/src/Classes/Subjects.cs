/*
 * Runs two read-only SQL queries for the current company, using the connection string of a new
 * DatabaseContext, and returns the rows as DataTables. One returns visible, active, undeleted
 * subjects for one client number, and the other returns the distinct breed descriptions. Each
 * method opens its own connection and fills the table on a thread-pool thread. The connection is
 * disposed before the caller uses the table.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Brimemex.Andrology.Classes
{
    public static class Subjects
    {
        public static async Task<DataTable> GetDataAsync(string searchTerm)
        {
            //Fills the datatable and returns it to the caller.
            DatabaseContext db = new DatabaseContext();
            string cmdString = "";
            string connectionString = db.Database.Connection.ConnectionString;
            using (SqlConnection con = Db.NewConnection(connectionString))
            {
                cmdString = "SELECT " +
                    "s.SubjectID, s.Breed, s.IDNumber, s.InternalNotes, s.Name " +
                    "FROM SubjectsGrid s " +
                    "WHERE s.IsVisible = 1 " +
                    "AND s.IsActive = 1 " +
                    "AND s.IsDeleted = 0 " +
                    "AND s.Company_CompanyID = @CompanyID " +
                    "AND s.ClientNumber = @ClientNumber " +
                    "ORDER BY s.IDNumber";
                SqlCommand cmd = new SqlCommand(cmdString, con);
                // Session.Company must be set before calling, or this line throws. The search term
                // is matched exactly against ClientNumber as a parameter, not by pattern.
                cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                cmd.Parameters.AddWithValue("@ClientNumber", searchTerm);
                cmd.Connection = con;
                cmd.CommandText = cmdString;
                cmd.CommandType = CommandType.Text;

                // The connection is opened here so Fill uses it as already open, and the using
                // block closes it afterwards.
                await con.OpenAsync();
                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                DataTable datatable = new DataTable();
                // Fill is synchronous, so it runs through Task.Run to keep the awaiting caller's
                // thread free.
                await Task.Run(() =>
                {
                    adapter.Fill(datatable);
                });
                
                return datatable;
            }
        }

        public static async Task<DataTable> GetBreedsAsync()
        {
            DatabaseContext context = new DatabaseContext();
            string cmdString = "";
            string connectionString = context.Database.Connection.ConnectionString;
            using (SqlConnection con = Db.NewConnection(connectionString))
            {
                // DISTINCT collapses breeds sharing a description within the company into one row,
                // sorted alphabetically.
                cmdString = "SELECT DISTINCT Description FROM Breeds WHERE IsDeleted = 0 AND Company_CompanyID = @CompanyID" +
                    " ORDER BY Description";
                SqlCommand cmd = new SqlCommand(cmdString, con);
                cmd.Parameters.AddWithValue("@CompanyID", Session.Company.CompanyID);
                cmd.Connection = con;
                cmd.CommandText = cmdString;
                cmd.CommandType = CommandType.Text;

                await con.OpenAsync();
                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                DataTable datatable = new DataTable();
                await Task.Run(() =>
                {
                    adapter.Fill(datatable);
                });
                
                return datatable;
            }
        }
    }
}

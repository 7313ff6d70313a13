using System.Data.SqlClient;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// Creates the SQL Server connections of the code that runs its own SqlClient commands,
    /// tracing which source file and member asked for each.
    /// </summary>
    public static class Db
    {
        public static SqlConnection NewConnection(string connectionString, [CallerFilePath] string file = "", [CallerMemberName] string member = "")
        {
            Trace.WriteLine("SqlConnection for " + file + " " + member);
            return new SqlConnection(connectionString);
        }
    }
}

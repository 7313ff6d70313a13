// Stand-in for SqlServerTypes.Utilities from the Microsoft.SqlServer.Types package, which loads SQL Server's
// native spatial libraries. They do not exist here: geography goes through stubs/SQLiteEF6 instead.
namespace SqlServerTypes
{
    public static class Utilities
    {
        public static void LoadNativeAssemblies(string rootApplicationPath) { }
    }
}

// Stands in for SQL Server functions that SQLite lacks, as the program's SQL reaches them: the geography methods
// of a LINQ query (Location.Distance(point) arrives as Distance(column, @p) over WKT text, answered through
// NetTopologySuite), and CONCAT, which the contact pickers' SQL uses.
using System;
using System.Data.SQLite;

namespace Brimemex.Stubs.SQLiteEF6
{
    [SQLiteFunction(Name = "Distance", Arguments = 2, FuncType = FunctionType.Scalar)]
    public sealed class DistanceFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (!(args[0] is string a) || !(args[1] is string b)) return DBNull.Value;
            return NtsSpatialServices.GeodesicDistance(NtsSpatialServices.Read(a), NtsSpatialServices.Read(b));
        }
    }

    [SQLiteFunction(Name = "Intersects", Arguments = 2, FuncType = FunctionType.Scalar)]
    public sealed class IntersectsFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (!(args[0] is string a) || !(args[1] is string b)) return DBNull.Value;
            return NtsSpatialServices.GeographyIntersects(NtsSpatialServices.Read(a), NtsSpatialServices.Read(b));
        }
    }

    [SQLiteFunction(Name = "CONCAT", Arguments = -1, FuncType = FunctionType.Scalar)]
    public sealed class ConcatFunction : SQLiteFunction
    {
        /// <summary>As SQL Server's CONCAT, a NULL argument adds nothing.</summary>
        public override object Invoke(object[] args)
        {
            return string.Concat(Array.ConvertAll(args, a => a == null || a is DBNull ? "" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}

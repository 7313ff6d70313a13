// Stands in for SQL Server's geography support in EF6 (SqlProviderServices with Microsoft.SqlServer.Types):
// wraps System.Data.SQLite.EF6's provider services so that DbGeography columns are stored as WKT text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Spatial;
using System.Data.SQLite.EF6;
using System.Linq;

namespace Brimemex.Stubs.SQLiteEF6
{
    public sealed class GeographyProviderServices : DbProviderServices
    {
        /// <summary>Read by EF6 when App.config names this type under entityFramework/providers.</summary>
        public static readonly GeographyProviderServices Instance = new GeographyProviderServices();

        private readonly DbProviderServices inner =
            (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        private readonly ConcurrentDictionary<string, DbProviderManifest> manifests = new ConcurrentDictionary<string, DbProviderManifest>();

        private GeographyProviderServices() { }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return inner.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return manifests.GetOrAdd(manifestToken ?? "", t => new GeographyProviderManifest(inner.GetProviderManifest(manifestToken)));
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbProviderManifest sqliteManifest = (providerManifest as GeographyProviderManifest)?.Inner ?? providerManifest;
            return inner.CreateCommandDefinition(sqliteManifest, GeographyAsText(commandTree));
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            string wkt = (value as DbGeography)?.AsText() ?? (value as DbGeometry)?.AsText();
            if (wkt == null)
            {
                inner.SetParameterValue(parameter, parameterType, value);
                return;
            }
            parameter.DbType = DbType.String;
            parameter.Value = wkt;
        }

        protected override DbSpatialDataReader GetDbSpatialDataReader(DbDataReader fromReader, string manifestToken)
        {
            return new WktDataReader(fromReader);
        }

        [Obsolete("Overrides EF6's obsolete hook, which EF6 still calls for spatial values.")]
        protected override DbSpatialServices DbGetSpatialServices(string manifestToken)
        {
            return NtsSpatialServices.Instance;
        }

        /// <summary>
        /// SQLite's SQL generator cannot bind a geography constant, so inserts and updates get its WKT instead.
        /// </summary>
        private static DbCommandTree GeographyAsText(DbCommandTree tree)
        {
            if (tree is DbInsertCommandTree insert && HasSpatialConstant(insert.SetClauses))
                return new DbInsertCommandTree(insert.MetadataWorkspace, insert.DataSpace, insert.Target, AsText(insert.SetClauses), insert.Returning);
            if (tree is DbUpdateCommandTree update && HasSpatialConstant(update.SetClauses))
                return new DbUpdateCommandTree(update.MetadataWorkspace, update.DataSpace, update.Target, update.Predicate, AsText(update.SetClauses), update.Returning);
            return tree;
        }

        private static bool HasSpatialConstant(IEnumerable<DbModificationClause> clauses)
        {
            return clauses.OfType<DbSetClause>().Any(c => SpatialText(c.Value) != null);
        }

        private static ReadOnlyCollection<DbModificationClause> AsText(IEnumerable<DbModificationClause> clauses)
        {
            var result = new List<DbModificationClause>();
            foreach (DbModificationClause clause in clauses)
            {
                string wkt = clause is DbSetClause set ? SpatialText(set.Value) : null;
                result.Add(wkt == null ? clause : DbExpressionBuilder.SetClause(((DbSetClause)clause).Property, DbExpression.FromString(wkt)));
            }
            return result.AsReadOnly();
        }

        private static string SpatialText(DbExpression value)
        {
            object constant = (value as DbConstantExpression)?.Value;
            return (constant as DbGeography)?.AsText() ?? (constant as DbGeometry)?.AsText();
        }

        /// <summary>Reads a WKT text column back as geography or geometry.</summary>
        private sealed class WktDataReader : DbSpatialDataReader
        {
            private readonly DbDataReader reader;

            public WktDataReader(DbDataReader reader) { this.reader = reader; }

            public override DbGeography GetGeography(int ordinal)
            {
                return NtsSpatialServices.Instance.GeographyFromText(reader.GetString(ordinal));
            }

            public override DbGeometry GetGeometry(int ordinal)
            {
                return NtsSpatialServices.Instance.GeometryFromText(reader.GetString(ordinal));
            }

            public override bool IsGeographyColumn(int ordinal) { return true; }

            public override bool IsGeometryColumn(int ordinal) { return false; }
        }
    }
}

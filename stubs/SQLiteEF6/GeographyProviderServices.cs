// Stands in for SQL Server's geography support in EF6 (SqlProviderServices with Microsoft.SqlServer.Types):
// wraps System.Data.SQLite.EF6's provider services so that DbGeography columns are stored as WKT text, and
// decimals are written rounded to their column's scale, as SQL Server stores them (SQLite keeps every digit).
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
            return inner.CreateCommandDefinition(sqliteManifest, AsStoreValues(commandTree));
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            string wkt = (value as DbGeography)?.AsText() ?? (value as DbGeometry)?.AsText();
            if (wkt == null)
            {
                inner.SetParameterValue(parameter, parameterType, value);
                return;
            }
            // Spatial parameters are bound as plain WKT strings, where SQL Server's provider binds
            // a geography or geometry UDT value; every other value is left to SQLite's provider.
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
        /// Inserts and updates: SQLite's SQL generator cannot bind a geography constant, so it gets the WKT instead;
        /// a decimal is rounded to the scale of its column.
        /// </summary>
        private static DbCommandTree AsStoreValues(DbCommandTree tree)
        {
            if (tree is DbInsertCommandTree insert && insert.SetClauses.Any(c => StoreValue((DbSetClause)c) != null))
                return new DbInsertCommandTree(insert.MetadataWorkspace, insert.DataSpace, insert.Target, AsStoreValues(insert.SetClauses), insert.Returning);
            if (tree is DbUpdateCommandTree update && update.SetClauses.Any(c => StoreValue((DbSetClause)c) != null))
                return new DbUpdateCommandTree(update.MetadataWorkspace, update.DataSpace, update.Target, update.Predicate, AsStoreValues(update.SetClauses), update.Returning);
            return tree;
        }

        private static ReadOnlyCollection<DbModificationClause> AsStoreValues(IEnumerable<DbModificationClause> clauses)
        {
            var result = new List<DbModificationClause>();
            foreach (DbSetClause clause in clauses)
            {
                DbExpression value = StoreValue(clause);
                result.Add(value == null ? clause : DbExpressionBuilder.SetClause(clause.Property, value));
            }
            return result.AsReadOnly();
        }

        /// <summary>The value to write instead of the clause's constant, or null to keep it.</summary>
        private static DbExpression StoreValue(DbSetClause clause)
        {
            object constant = (clause.Value as DbConstantExpression)?.Value;
            string wkt = (constant as DbGeography)?.AsText() ?? (constant as DbGeometry)?.AsText();
            if (wkt != null) return DbExpression.FromString(wkt);
            if (constant is decimal number && clause.Property.ResultType.Facets.TryGetValue("Scale", false, out Facet scale) && scale.Value is byte digits)
            {
                decimal rounded = Math.Round(number, digits, MidpointRounding.AwayFromZero);
                if (rounded != number) return DbExpression.FromDecimal(rounded);
            }
            return null;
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

            /// <summary>
            /// These answers are fixed for every column: each spatial column is read as geography,
            /// where SQL Server's reader decides from the column's store type name.
            /// </summary>
            public override bool IsGeographyColumn(int ordinal) { return true; }

            public override bool IsGeometryColumn(int ordinal) { return false; }
        }
    }
}

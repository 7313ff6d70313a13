// Stands in for SQL Server as the host of DatabaseContext: EF6 configuration for a SQLite file through
// System.Data.SQLite.EF6. App.config names this class in <entityFramework codeConfigurationType="…">.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.Linq;

namespace Brimemex.Stubs.SQLiteEF6
{
    public class SQLiteConfiguration : DbConfiguration
    {
        static SQLiteConfiguration()
        {
            // Spatial calls inside LINQ reach SQLite as SQL functions of the same name; CONCAT as SQL Server has it.
            SQLiteFunction.RegisterFunction(typeof(DistanceFunction));
            SQLiteFunction.RegisterFunction(typeof(IntersectsFunction));
            SQLiteFunction.RegisterFunction(typeof(ConcatFunction));
        }

        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", GeographyProviderServices.Instance);
            SetProviderServices("System.Data.SQLite.EF6", GeographyProviderServices.Instance);
            // The netstandard build of SQLiteConnection names no provider factory; EF6 would fail with
            // "A null was returned after calling the 'get_ProviderFactory' method".
            SetProviderFactoryResolver(new FactoryResolver());
            SetDefaultSpatialServices(NtsSpatialServices.Instance);
            // The schema comes from Database/schema.sql; EF never creates or checks the database.
            AddDependencyResolver(new NoDatabaseInitializer());
        }

        private sealed class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is SQLiteConnection) return SQLiteProviderFactory.Instance;
                if (connection is EntityConnection) return EntityProviderFactory.Instance;
                return DbProviderFactories.GetFactory(connection);
            }
        }

        private sealed class NoDatabaseInitializer : IDbDependencyResolver
        {
            public object GetService(Type type, object key)
            {
                if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(IDatabaseInitializer<>)) return null;
                return Activator.CreateInstance(typeof(NullDatabaseInitializer<>).MakeGenericType(type.GetGenericArguments()));
            }

            public IEnumerable<object> GetServices(Type type, object key)
            {
                object service = GetService(type, key);
                return service == null ? Enumerable.Empty<object>() : new[] { service };
            }
        }
    }
}

// Stands in for SQL Server's provider manifest where it maps DbGeography: System.Data.SQLite.EF6's own manifest
// plus one store type, geography, kept in a TEXT column as WKT. Every other type is answered by SQLite's manifest.
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite.EF6;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Brimemex.Stubs.SQLiteEF6
{
    internal sealed class GeographyProviderManifest : DbXmlEnabledProviderManifest
    {
        private const string GeographyType = "geography";

        public GeographyProviderManifest(DbProviderManifest inner) : base(ManifestWithGeography())
        {
            Inner = inner;
        }

        public DbProviderManifest Inner { get; }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            if (storeType.EdmType.Name == GeographyType)
                return TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Geography));
            PrimitiveType sqliteType = Inner.GetStoreTypes().First(t => t.Name == storeType.EdmType.Name);
            return Inner.GetEdmType(TypeUsage.Create(sqliteType, storeType.Facets));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            if ((edmType.EdmType as PrimitiveType)?.PrimitiveTypeKind == PrimitiveTypeKind.Geography)
                return TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().First(t => t.Name == GeographyType));
            TypeUsage sqliteType = Inner.GetStoreType(edmType);
            return TypeUsage.Create(GetStoreTypes().First(t => t.Name == sqliteType.EdmType.Name), sqliteType.Facets);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            return Inner.GetInformation(informationType);
        }

        private static XmlReader ManifestWithGeography()
        {
            XDocument manifest;
            using (var stream = typeof(SQLiteProviderFactory).Assembly.GetManifestResourceStream("System.Data.SQLite.SQLiteProviderServices.ProviderManifest.xml"))
                manifest = XDocument.Load(stream);
            XNamespace ns = manifest.Root.Name.Namespace;
            // Only geography is added here. SQL Server's manifest also maps DbGeometry to a
            // geometry store type, which this manifest lacks, so geometry properties go to
            // SQLite's own store types through Inner.
            manifest.Root.Element(ns + "Types").Add(
                new XElement(ns + "Type", new XAttribute("Name", GeographyType), new XAttribute("PrimitiveTypeKind", "Geography"),
                    new XElement(ns + "FacetDescriptions",
                        new XElement(ns + "SRID", new XAttribute("DefaultValue", "4326"), new XAttribute("Constant", "true")),
                        new XElement(ns + "IsStrict", new XAttribute("DefaultValue", "false"), new XAttribute("Constant", "true")))));
            return manifest.CreateReader();
        }
    }
}

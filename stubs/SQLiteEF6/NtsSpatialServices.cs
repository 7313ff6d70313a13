// Stands in for SQL Server's spatial types (Microsoft.SqlServer.Types behind EF6's SqlSpatialServices):
// DbGeography and DbGeometry values hold a NetTopologySuite geometry, read from and written as WKT.
// Geography distance is the great-circle distance in metres, as SQL Server's. As in SQL Server, a geography
// polygon whose outer ring runs clockwise covers the rest of the globe: Intersects and Distance take that into
// account. The other operations are NetTopologySuite's planar ones on longitude/latitude. Geodesic length, area
// and buffer, and GML, are not given.
using System;
using System.Data.Entity.Spatial;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Operation.Distance;

namespace Brimemex.Stubs.SQLiteEF6
{
    public sealed class NtsSpatialServices : DbSpatialServices
    {
        public static readonly NtsSpatialServices Instance = new NtsSpatialServices();

        private NtsSpatialServices() { }

        /// <summary>Parses WKT; the SRID defaults to 4326 as SQL Server's geography does.</summary>
        public static Geometry Read(string wellKnownText, int coordinateSystemId = 4326)
        {
            // SQL Server rejects geography text whose latitude lies outside -90 to 90, but here
            // the WKT is taken as read, so out-of-range coordinates parse and flow on into the
            // operations below.
            Geometry geometry = new WKTReader().Read(wellKnownText);
            geometry.SRID = coordinateSystemId;
            return geometry;
        }

        /// <summary>
        /// Great-circle distance in metres between the nearest points of two longitude/latitude geometries;
        /// 0 where one lies in the other's globe-covering (clockwise) polygon.
        /// </summary>
        public static double GeodesicDistance(Geometry a, Geometry b)
        {
            if (CoversRestOfGlobe(a) && CoversRestOfGlobe(b)) return 0;
            if (CoversRestOfGlobe(b)) { Geometry swap = a; a = b; b = swap; }
            if (CoversRestOfGlobe(a))
            {
                if (!ContainsProperly(a, b)) return 0;
                a = a.Boundary;
            }
            // Nearest points are picked on the flat longitude/latitude plane and only then
            // measured on the sphere, so the result is never smaller, and can be larger, than the
            // distance between the geodesically nearest pair that SQL Server measures.
            Coordinate[] nearest = DistanceOp.NearestPoints(a, b);
            double lat1 = nearest[0].Y * Math.PI / 180, lat2 = nearest[1].Y * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (nearest[1].X - nearest[0].X) * Math.PI / 180;
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
            // This is the haversine formula on a sphere of radius 6371008.8 m, where SQL Server
            // measures on the ellipsoid of the SRID. For example, two points one degree of
            // longitude apart on the equator give dLat 0, dLon about 0.0174533, and h about
            // 7.6152e-5; the result is about 111195 m, while SQL Server's WGS 84 ellipsoid gives
            // about 111319 m.
            return 2 * 6371008.8 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>Geography intersection, reading a clockwise polygon as the rest of the globe.</summary>
        public static bool GeographyIntersects(Geometry a, Geometry b)
        {
            if (CoversRestOfGlobe(a) && CoversRestOfGlobe(b)) return true;
            if (CoversRestOfGlobe(a)) return !ContainsProperly(a, b);
            if (CoversRestOfGlobe(b)) return !ContainsProperly(b, a);
            return a.Intersects(b);
        }

        /// <summary>b lies wholly in the interior of a.</summary>
        private static bool ContainsProperly(Geometry a, Geometry b)
        {
            return a.Relate(b, "T**FF*FF*");
        }

        /// <summary>SQL Server's geography keeps a polygon's inside on the left of its outer ring.</summary>
        private static bool CoversRestOfGlobe(Geometry geometry)
        {
            // Only a lone Polygon is read by its orientation, and that orientation is judged on
            // the flat longitude/latitude plane. A MultiPolygon or collection holding a clockwise
            // ring is taken as the area inside its rings, whereas SQL Server applies its left-hand
            // rule to every polygon.
            return geometry is Polygon polygon && !polygon.IsEmpty && !Orientation.IsCCW(polygon.ExteriorRing.CoordinateSequence);
        }

        private static Geometry ReadBinary(byte[] wellKnownBinary, int coordinateSystemId)
        {
            Geometry geometry = new WKBReader().Read(wellKnownBinary);
            geometry.SRID = coordinateSystemId;
            return geometry;
        }

        private static Geometry G(DbGeography value) { return ToGeometry(value.ProviderValue); }
        private static Geometry G(DbGeometry value) { return ToGeometry(value.ProviderValue); }
        private static Geometry ToGeometry(object providerValue) { return providerValue as Geometry ?? Read((string)providerValue); }
        private DbGeography Geo(Geometry geometry) { return geometry == null ? null : CreateGeography(this, geometry); }
        private DbGeometry Geom(Geometry geometry) { return geometry == null ? null : CreateGeometry(this, geometry); }
        private static double? NaNToNull(double value) { return double.IsNaN(value) ? (double?)null : value; }
        private static NotSupportedException NotGiven(string what) { return new NotSupportedException(what + " is not available on the SQLite replacement."); }

        // Provider values and well-known forms.
        public override DbGeography GeographyFromProviderValue(object providerValue) { return Geo(ToGeometry(providerValue)); }
        public override DbGeometry GeometryFromProviderValue(object providerValue) { return Geom(ToGeometry(providerValue)); }
        public override object CreateProviderValue(DbGeographyWellKnownValue wellKnownValue) { return wellKnownValue.WellKnownText != null ? Read(wellKnownValue.WellKnownText, wellKnownValue.CoordinateSystemId) : ReadBinary(wellKnownValue.WellKnownBinary, wellKnownValue.CoordinateSystemId); }
        public override object CreateProviderValue(DbGeometryWellKnownValue wellKnownValue) { return wellKnownValue.WellKnownText != null ? Read(wellKnownValue.WellKnownText, wellKnownValue.CoordinateSystemId) : ReadBinary(wellKnownValue.WellKnownBinary, wellKnownValue.CoordinateSystemId); }
        public override DbGeographyWellKnownValue CreateWellKnownValue(DbGeography geographyValue) { Geometry g = G(geographyValue); return new DbGeographyWellKnownValue { CoordinateSystemId = g.SRID, WellKnownText = g.AsText(), WellKnownBinary = g.AsBinary() }; }
        public override DbGeometryWellKnownValue CreateWellKnownValue(DbGeometry geometryValue) { Geometry g = G(geometryValue); return new DbGeometryWellKnownValue { CoordinateSystemId = g.SRID, WellKnownText = g.AsText(), WellKnownBinary = g.AsBinary() }; }
        public override string AsText(DbGeography geographyValue) { return G(geographyValue).AsText(); }
        public override string AsText(DbGeometry geometryValue) { return G(geometryValue).AsText(); }
        public override byte[] AsBinary(DbGeography geographyValue) { return G(geographyValue).AsBinary(); }
        public override byte[] AsBinary(DbGeometry geometryValue) { return G(geometryValue).AsBinary(); }
        public override string AsGml(DbGeography geographyValue) { throw NotGiven("GML"); }
        public override string AsGml(DbGeometry geometryValue) { throw NotGiven("GML"); }

        // Geography from text or binary.
        public override DbGeography GeographyFromText(string wellKnownText) { return Geo(Read(wellKnownText)); }
        public override DbGeography GeographyFromText(string wellKnownText, int coordinateSystemId) { return Geo(Read(wellKnownText, coordinateSystemId)); }
        public override DbGeography GeographyPointFromText(string pointWellKnownText, int coordinateSystemId) { return Geo(Read(pointWellKnownText, coordinateSystemId)); }
        public override DbGeography GeographyLineFromText(string lineWellKnownText, int coordinateSystemId) { return Geo(Read(lineWellKnownText, coordinateSystemId)); }
        public override DbGeography GeographyPolygonFromText(string polygonWellKnownText, int coordinateSystemId) { return Geo(Read(polygonWellKnownText, coordinateSystemId)); }
        public override DbGeography GeographyMultiPointFromText(string multiPointWellKnownText, int coordinateSystemId) { return Geo(Read(multiPointWellKnownText, coordinateSystemId)); }
        public override DbGeography GeographyMultiLineFromText(string multiLineWellKnownText, int coordinateSystemId) { return Geo(Read(multiLineWellKnownText, coordinateSystemId)); }
        public override DbGeography GeographyMultiPolygonFromText(string multiPolygonKnownText, int coordinateSystemId) { return Geo(Read(multiPolygonKnownText, coordinateSystemId)); }
        public override DbGeography GeographyCollectionFromText(string geographyCollectionWellKnownText, int coordinateSystemId) { return Geo(Read(geographyCollectionWellKnownText, coordinateSystemId)); }
        public override DbGeography GeographyFromBinary(byte[] wellKnownBinary) { return Geo(ReadBinary(wellKnownBinary, DbGeography.DefaultCoordinateSystemId)); }
        public override DbGeography GeographyFromBinary(byte[] wellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(wellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyPointFromBinary(byte[] pointWellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(pointWellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyLineFromBinary(byte[] lineWellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(lineWellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyPolygonFromBinary(byte[] polygonWellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(polygonWellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyMultiPointFromBinary(byte[] multiPointWellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(multiPointWellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyMultiLineFromBinary(byte[] multiLineWellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(multiLineWellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyMultiPolygonFromBinary(byte[] multiPolygonWellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(multiPolygonWellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyCollectionFromBinary(byte[] geographyCollectionWellKnownBinary, int coordinateSystemId) { return Geo(ReadBinary(geographyCollectionWellKnownBinary, coordinateSystemId)); }
        public override DbGeography GeographyFromGml(string geographyMarkup) { throw NotGiven("GML"); }
        public override DbGeography GeographyFromGml(string geographyMarkup, int coordinateSystemId) { throw NotGiven("GML"); }

        // Geometry from text or binary.
        public override DbGeometry GeometryFromText(string wellKnownText) { return Geom(Read(wellKnownText, DbGeometry.DefaultCoordinateSystemId)); }
        public override DbGeometry GeometryFromText(string wellKnownText, int coordinateSystemId) { return Geom(Read(wellKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryPointFromText(string pointWellKnownText, int coordinateSystemId) { return Geom(Read(pointWellKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryLineFromText(string lineWellKnownText, int coordinateSystemId) { return Geom(Read(lineWellKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryPolygonFromText(string polygonWellKnownText, int coordinateSystemId) { return Geom(Read(polygonWellKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryMultiPointFromText(string multiPointWellKnownText, int coordinateSystemId) { return Geom(Read(multiPointWellKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryMultiLineFromText(string multiLineWellKnownText, int coordinateSystemId) { return Geom(Read(multiLineWellKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryMultiPolygonFromText(string multiPolygonKnownText, int coordinateSystemId) { return Geom(Read(multiPolygonKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryCollectionFromText(string geometryCollectionWellKnownText, int coordinateSystemId) { return Geom(Read(geometryCollectionWellKnownText, coordinateSystemId)); }
        public override DbGeometry GeometryFromBinary(byte[] wellKnownBinary) { return Geom(ReadBinary(wellKnownBinary, DbGeometry.DefaultCoordinateSystemId)); }
        public override DbGeometry GeometryFromBinary(byte[] wellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(wellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryPointFromBinary(byte[] pointWellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(pointWellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryLineFromBinary(byte[] lineWellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(lineWellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryPolygonFromBinary(byte[] polygonWellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(polygonWellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryMultiPointFromBinary(byte[] multiPointWellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(multiPointWellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryMultiLineFromBinary(byte[] multiLineWellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(multiLineWellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryMultiPolygonFromBinary(byte[] multiPolygonWellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(multiPolygonWellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryCollectionFromBinary(byte[] geometryCollectionWellKnownBinary, int coordinateSystemId) { return Geom(ReadBinary(geometryCollectionWellKnownBinary, coordinateSystemId)); }
        public override DbGeometry GeometryFromGml(string geometryMarkup) { throw NotGiven("GML"); }
        public override DbGeometry GeometryFromGml(string geometryMarkup, int coordinateSystemId) { throw NotGiven("GML"); }

        // Geography properties and operations.
        public override int GetCoordinateSystemId(DbGeography geographyValue) { return G(geographyValue).SRID; }
        public override string GetSpatialTypeName(DbGeography geographyValue) { return G(geographyValue).GeometryType; }
        public override int GetDimension(DbGeography geographyValue) { return (int)G(geographyValue).Dimension; }
        public override bool GetIsEmpty(DbGeography geographyValue) { return G(geographyValue).IsEmpty; }
        public override double? GetLatitude(DbGeography geographyValue) { return (G(geographyValue) as Point)?.Y; }
        public override double? GetLongitude(DbGeography geographyValue) { return (G(geographyValue) as Point)?.X; }
        public override double? GetElevation(DbGeography geographyValue) { Point p = G(geographyValue) as Point; return p == null ? null : NaNToNull(p.Z); }
        public override double? GetMeasure(DbGeography geographyValue) { Point p = G(geographyValue) as Point; return p == null ? null : NaNToNull(p.M); }
        public override double? GetLength(DbGeography geographyValue) { throw NotGiven("Geodesic length"); }
        public override double? GetArea(DbGeography geographyValue) { throw NotGiven("Geodesic area"); }
        public override bool? GetIsClosed(DbGeography geographyValue) { return (G(geographyValue) as LineString)?.IsClosed; }
        public override int? GetElementCount(DbGeography geographyValue) { return G(geographyValue).NumGeometries; }
        public override DbGeography ElementAt(DbGeography geographyValue, int index) { return Geo(G(geographyValue).GetGeometryN(index - 1)); }
        public override int? GetPointCount(DbGeography geographyValue) { return G(geographyValue).NumPoints; }
        public override DbGeography PointAt(DbGeography geographyValue, int index) { return Geo((G(geographyValue) as LineString)?.GetPointN(index - 1)); }
        public override DbGeography GetStartPoint(DbGeography geographyValue) { return Geo((G(geographyValue) as LineString)?.StartPoint); }
        public override DbGeography GetEndPoint(DbGeography geographyValue) { return Geo((G(geographyValue) as LineString)?.EndPoint); }
        public override double Distance(DbGeography geographyValue, DbGeography otherGeography) { return GeodesicDistance(G(geographyValue), G(otherGeography)); }
        public override bool Intersects(DbGeography geographyValue, DbGeography otherGeography) { return GeographyIntersects(G(geographyValue), G(otherGeography)); }
        public override bool Disjoint(DbGeography geographyValue, DbGeography otherGeography) { return !GeographyIntersects(G(geographyValue), G(otherGeography)); }
        /// <summary>
        /// EqualsTopologically compares planar point sets and ignores ring orientation, so a ring
        /// and the same ring reversed compare equal here, while SQL Server sees them as
        /// complementary regions.
        /// </summary>
        public override bool SpatialEquals(DbGeography geographyValue, DbGeography otherGeography) { return G(geographyValue).EqualsTopologically(G(otherGeography)); }
        public override DbGeography Buffer(DbGeography geographyValue, double distance) { throw NotGiven("Geodesic buffer"); }
        /// <summary>
        /// Intersection, Union, Difference and SymmetricDifference are NetTopologySuite's planar
        /// overlays, which ignore ring orientation. A clockwise polygon therefore counts here as
        /// the small area inside its ring, even though Intersects and Distance above treat it as
        /// the rest of the globe; SQL Server applies its left-hand rule to all of them.
        /// </summary>
        public override DbGeography Intersection(DbGeography geographyValue, DbGeography otherGeography) { return Geo(G(geographyValue).Intersection(G(otherGeography))); }
        public override DbGeography Union(DbGeography geographyValue, DbGeography otherGeography) { return Geo(G(geographyValue).Union(G(otherGeography))); }
        public override DbGeography Difference(DbGeography geographyValue, DbGeography otherGeography) { return Geo(G(geographyValue).Difference(G(otherGeography))); }
        public override DbGeography SymmetricDifference(DbGeography geographyValue, DbGeography otherGeography) { return Geo(G(geographyValue).SymmetricDifference(G(otherGeography))); }

        // Geometry properties and operations (planar).
        public override int GetCoordinateSystemId(DbGeometry geometryValue) { return G(geometryValue).SRID; }
        public override string GetSpatialTypeName(DbGeometry geometryValue) { return G(geometryValue).GeometryType; }
        public override int GetDimension(DbGeometry geometryValue) { return (int)G(geometryValue).Dimension; }
        public override bool GetIsEmpty(DbGeometry geometryValue) { return G(geometryValue).IsEmpty; }
        public override bool GetIsSimple(DbGeometry geometryValue) { return G(geometryValue).IsSimple; }
        public override bool GetIsValid(DbGeometry geometryValue) { return G(geometryValue).IsValid; }
        public override double? GetXCoordinate(DbGeometry geometryValue) { return (G(geometryValue) as Point)?.X; }
        public override double? GetYCoordinate(DbGeometry geometryValue) { return (G(geometryValue) as Point)?.Y; }
        public override double? GetElevation(DbGeometry geometryValue) { Point p = G(geometryValue) as Point; return p == null ? null : NaNToNull(p.Z); }
        public override double? GetMeasure(DbGeometry geometryValue) { Point p = G(geometryValue) as Point; return p == null ? null : NaNToNull(p.M); }
        public override double? GetLength(DbGeometry geometryValue) { return G(geometryValue).Length; }
        public override double? GetArea(DbGeometry geometryValue) { return G(geometryValue).Area; }
        public override bool? GetIsClosed(DbGeometry geometryValue) { return (G(geometryValue) as LineString)?.IsClosed; }
        public override bool? GetIsRing(DbGeometry geometryValue) { return (G(geometryValue) as LineString)?.IsRing; }
        public override int? GetElementCount(DbGeometry geometryValue) { return G(geometryValue).NumGeometries; }
        public override DbGeometry ElementAt(DbGeometry geometryValue, int index) { return Geom(G(geometryValue).GetGeometryN(index - 1)); }
        public override int? GetPointCount(DbGeometry geometryValue) { return G(geometryValue).NumPoints; }
        public override DbGeometry PointAt(DbGeometry geometryValue, int index) { return Geom((G(geometryValue) as LineString)?.GetPointN(index - 1)); }
        public override DbGeometry GetStartPoint(DbGeometry geometryValue) { return Geom((G(geometryValue) as LineString)?.StartPoint); }
        public override DbGeometry GetEndPoint(DbGeometry geometryValue) { return Geom((G(geometryValue) as LineString)?.EndPoint); }
        public override DbGeometry GetBoundary(DbGeometry geometryValue) { return Geom(G(geometryValue).Boundary); }
        public override DbGeometry GetCentroid(DbGeometry geometryValue) { return Geom(G(geometryValue).Centroid); }
        public override DbGeometry GetConvexHull(DbGeometry geometryValue) { return Geom(G(geometryValue).ConvexHull()); }
        public override DbGeometry GetEnvelope(DbGeometry geometryValue) { return Geom(G(geometryValue).Envelope); }
        public override DbGeometry GetPointOnSurface(DbGeometry geometryValue) { return Geom(G(geometryValue).PointOnSurface); }
        public override DbGeometry GetExteriorRing(DbGeometry geometryValue) { return Geom((G(geometryValue) as Polygon)?.ExteriorRing); }
        public override int? GetInteriorRingCount(DbGeometry geometryValue) { return (G(geometryValue) as Polygon)?.NumInteriorRings; }
        public override DbGeometry InteriorRingAt(DbGeometry geometryValue, int index) { return Geom((G(geometryValue) as Polygon)?.GetInteriorRingN(index - 1)); }
        public override double Distance(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Distance(G(otherGeometry)); }
        public override bool Intersects(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Intersects(G(otherGeometry)); }
        public override bool Disjoint(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Disjoint(G(otherGeometry)); }
        public override bool SpatialEquals(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).EqualsTopologically(G(otherGeometry)); }
        public override bool Touches(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Touches(G(otherGeometry)); }
        public override bool Crosses(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Crosses(G(otherGeometry)); }
        public override bool Within(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Within(G(otherGeometry)); }
        public override bool Contains(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Contains(G(otherGeometry)); }
        public override bool Overlaps(DbGeometry geometryValue, DbGeometry otherGeometry) { return G(geometryValue).Overlaps(G(otherGeometry)); }
        public override bool Relate(DbGeometry geometryValue, DbGeometry otherGeometry, string matrix) { return G(geometryValue).Relate(G(otherGeometry), matrix); }
        public override DbGeometry Buffer(DbGeometry geometryValue, double distance) { return Geom(G(geometryValue).Buffer(distance)); }
        public override DbGeometry Intersection(DbGeometry geometryValue, DbGeometry otherGeometry) { return Geom(G(geometryValue).Intersection(G(otherGeometry))); }
        public override DbGeometry Union(DbGeometry geometryValue, DbGeometry otherGeometry) { return Geom(G(geometryValue).Union(G(otherGeometry))); }
        public override DbGeometry Difference(DbGeometry geometryValue, DbGeometry otherGeometry) { return Geom(G(geometryValue).Difference(G(otherGeometry))); }
        public override DbGeometry SymmetricDifference(DbGeometry geometryValue, DbGeometry otherGeometry) { return Geom(G(geometryValue).SymmetricDifference(G(otherGeometry))); }
    }
}

// Replacement for the part of SharpKml (SharpKml.Dom and SharpKml.Base) that the program calls:
// a Kml document holding a Folder of Placemarks, each with a Point, serialised to KML 2.2 text
// with System.Xml.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace SharpKml.Base
{
    /// <summary>A geographic position; KML writes it as "longitude,latitude".</summary>
    public class Vector
    {
        public Vector(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>Writes an element and its children as KML; the text is in Xml afterwards.</summary>
    public class Serializer
    {
        public const string KmlNamespace = "http://www.opengis.net/kml/2.2";

        public string Xml { get; private set; }

        public void Serialize(Dom.Element root)
        {
            var text = new Utf8StringWriter();
            var settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartDocument();
                root.Write(writer);
                writer.WriteEndDocument();
            }
            Xml = text.ToString();
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}

namespace SharpKml.Dom
{
    using System.Globalization;
    using SharpKml.Base;

    public abstract class Element
    {
        internal abstract void Write(XmlWriter writer);
    }

    public abstract class Feature : Element
    {
        public string Name { get; set; }

        internal void WriteName(XmlWriter writer)
        {
            if (Name != null)
                writer.WriteElementString("name", Serializer.KmlNamespace, Name);
        }
    }

    public abstract class Geometry : Element
    {
    }

    public class Kml : Element
    {
        public Feature Feature { get; set; }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("kml", Serializer.KmlNamespace);
            Feature?.Write(writer);
            writer.WriteEndElement();
        }
    }

    public class Folder : Feature
    {
        private readonly List<Feature> features = new List<Feature>();

        public void AddFeature(Feature feature)
        {
            features.Add(feature);
        }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("Folder", Serializer.KmlNamespace);
            WriteName(writer);
            foreach (Feature feature in features)
                feature.Write(writer);
            writer.WriteEndElement();
        }
    }

    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("Placemark", Serializer.KmlNamespace);
            WriteName(writer);
            Geometry?.Write(writer);
            writer.WriteEndElement();
        }
    }

    public class Point : Geometry
    {
        public Vector Coordinate { get; set; }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("Point", Serializer.KmlNamespace);
            if (Coordinate != null)
            {
                // Only longitude and latitude are written, because this stub's Vector has no
                // altitude. SharpKml's Vector does have one and writes it as a third value when it
                // is set.
                writer.WriteElementString("coordinates", Serializer.KmlNamespace,
                    Coordinate.Longitude.ToString("R", CultureInfo.InvariantCulture) + "," +
                    Coordinate.Latitude.ToString("R", CultureInfo.InvariantCulture));
            }
            writer.WriteEndElement();
        }
    }
}

// Stand-in for the GeoScene globe SDK, a proprietary 3D engine that no registry serves: only the
// members that this project calls. Feature datasets are held in memory and nothing is rendered.
namespace GeoScene.Data
{
    using GeoScene.Engine;
    using System.Collections.Generic;

    public class GSODataSource
    {
        private Dictionary<string, GSOFeatureDataset> datasets = new Dictionary<string, GSOFeatureDataset>();

        public GSOFeatureDataset GetDatasetByName(string name)
        {
            GSOFeatureDataset dataset;
            datasets.TryGetValue(name, out dataset);
            return dataset;
        }

        public GSOFeatureDataset CreateFeatureDataset(string name)
        {
            return datasets[name] = new GSOFeatureDataset();
        }
    }

    public class GSOFeatureDataset
    {
        internal GSOFeatures features = new GSOFeatures();

        public List<string> FieldNames { get; } = new List<string>();

        public GSOFeature CreateFeature()
        {
            return new GSOFeature(FieldNames);
        }

        public void AddFeature(GSOFeature feature)
        {
            feature.ID = features.Count;
            features.Add(feature);
        }

        public GSOFeatures GetFeatureByName(string name, bool exact)
        {
            GSOFeatures found = new GSOFeatures();
            found.AddRange(features.FindAll(f => f.Name == name));
            return found;
        }

        // Held in memory: there is nothing to open, write or close.
        public void Open()
        {
        }

        public void Save()
        {
        }

        public void Close()
        {
        }
    }
}

namespace GeoScene.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class GSOFeature
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();

        internal GSOFeature(List<string> fieldNames)
        {
            fieldNames.ForEach(name => values[name] = null);
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public GSOGeometry Geometry { get; set; }
        public IEnumerable<string> FieldNames
        {
            get { return values.Keys; }
        }

        public object GetValue(string name)
        {
            object value;
            values.TryGetValue(name, out value);
            return value;
        }

        public string GetFieldAsString(string name)
        {
            return Convert.ToString(GetValue(name));
        }

        // A feature holds the fields of its dataset only: a value of another field is not set.
        public bool SetValue(string name, object value)
        {
            if (!values.ContainsKey(name))
            {
                return false;
            }
            values[name] = value;
            return true;
        }
    }

    public class GSOFeatures : List<GSOFeature>
    {
        public int Length
        {
            get { return Count; }
        }
    }

    public enum EnumAltitudeMode
    {
        ClampToGround,
        Absolute
    }

    public abstract class GSOGeometry
    {
        public EnumAltitudeMode AltitudeMode { get; set; }
        public GSOLineStyle3D Style { get; set; }

        public abstract GSOGeometry Clone();
    }

    public struct GSOPoint3d
    {
        public double X;
        public double Y;
        public double Z;
    }

    public class GSOPoint3ds : List<GSOPoint3d>
    {
    }

    public class GSOGeoPolyline3D : GSOGeometry
    {
        private List<GSOPoint3ds> parts = new List<GSOPoint3ds>();

        public GSOPoint3ds this[int index]
        {
            get { return parts[index]; }
            set { parts[index] = value; }
        }

        public void AddPart(GSOPoint3ds part)
        {
            parts.Add(part);
        }

        public override GSOGeometry Clone()
        {
            GSOGeoPolyline3D copy = (GSOGeoPolyline3D)MemberwiseClone();
            copy.parts = parts.ConvertAll(part => { GSOPoint3ds points = new GSOPoint3ds(); points.AddRange(part); return points; });
            return copy;
        }

        // The length along great circles of a sphere of the given radius, X and Y in degrees;
        // unless Z is ignored, each segment's height difference is added as on a plane.
        public double GetSpaceLength(bool ignoreZ, double radius)
        {
            double length = 0;
            foreach (GSOPoint3ds part in parts)
            {
                for (int i = 1; i < part.Count; i++)
                {
                    GSOPoint3d a = part[i - 1], b = part[i];
                    double lat1 = a.Y * Math.PI / 180, lat2 = b.Y * Math.PI / 180;
                    double h = Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin((b.X - a.X) * Math.PI / 360), 2);
                    double d = 2 * radius * Math.Asin(Math.Sqrt(h));
                    length += ignoreZ ? d : Math.Sqrt(d * d + (b.Z - a.Z) * (b.Z - a.Z));
                }
            }
            return length;
        }
    }

    public class GSOLineStyle3D
    {
        public Color LineColor { get; set; }
    }

    public class GSOPipeLineStyle3D : GSOLineStyle3D
    {
        public int Slice { get; set; }
        public double CornerSliceAngle { get; set; }
        public double Radius { get; set; }
    }
}

namespace GeoScene.Globe
{
    using GeoScene.Data;
    using GeoScene.Engine;

    /// <summary>
    /// A layer of the globe, showing a feature dataset.
    /// </summary>
    public class GSOLayer
    {
        public GSOLayer(GSOFeatureDataset dataset)
        {
            Dataset = dataset;
        }

        public GSOFeatureDataset Dataset { get; private set; }

        public GSOFeatures GetAllFeatures(bool all)
        {
            GSOFeatures features = new GSOFeatures();
            features.AddRange(Dataset.features);
            return features;
        }
    }
}

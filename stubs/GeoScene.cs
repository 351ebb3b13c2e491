// Stand-in for the GeoScene globe SDK, which no registry serves: only the members that this project
// calls. Feature datasets are held in memory; nothing is rendered.
namespace GeoScene.Data
{
    using GeoScene.Engine;
    using System.Collections.Generic;

    public class GSODataSource
    {
        private Dictionary<string, GSOFeatureDataset> datasets = new Dictionary<string, GSOFeatureDataset>();

        public GSOFeatureDataset GetDatasetByName(string name)
        {
            datasets.TryGetValue(name, out GSOFeatureDataset dataset);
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
        public List<string> FieldNames = new List<string>();

        public GSOFeature CreateFeature()
        {
            return new GSOFeature(this);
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
    using GeoScene.Data;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class GSOFeature
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();
        public List<string> FieldNames;
        public int ID;
        public string Name;
        public GSOGeometry Geometry;

        internal GSOFeature(GSOFeatureDataset dataset)
        {
            FieldNames = dataset.FieldNames;
        }

        public object GetValue(string name)
        {
            values.TryGetValue(name, out object value);
            return value;
        }

        public string GetFieldAsString(string name)
        {
            return Convert.ToString(GetValue(name));
        }

        public void SetValue(string name, object value)
        {
            if (FieldNames.Contains(name))
            {
                values[name] = value;
            }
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
        public EnumAltitudeMode AltitudeMode;
        public GSOLineStyle3D Style;

        public abstract GSOGeometry Clone();
    }

    public struct GSOPoint3d
    {
        public double X, Y, Z;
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

        // The length on a sphere of the given radius, X and Y in degrees; Z is ignored.
        public double GetSpaceLength(bool ignoreZ, double radius)
        {
            double length = 0;
            foreach (GSOPoint3ds part in parts)
            {
                for (int i = 1; i < part.Count; i++)
                {
                    double lat1 = part[i - 1].Y * Math.PI / 180, lat2 = part[i].Y * Math.PI / 180;
                    double h = Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin((part[i].X - part[i - 1].X) * Math.PI / 360), 2);
                    length += 2 * radius * Math.Asin(Math.Sqrt(h));
                }
            }
            return length;
        }
    }

    public class GSOLineStyle3D
    {
        public Color LineColor;
    }

    public class GSOPipeLineStyle3D : GSOLineStyle3D
    {
        public int Slice;
        public double CornerSliceAngle;
        public double Radius;
    }
}

namespace GeoScene.Globe
{
    using GeoScene.Data;
    using GeoScene.Engine;

    public class GSOLayer
    {
        public GSOFeatureDataset Dataset;

        public GSOLayer(GSOFeatureDataset dataset)
        {
            Dataset = dataset;
        }

        public GSOFeatures GetAllFeatures(bool all)
        {
            return Dataset.features;
        }
    }
}

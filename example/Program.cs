/*
 * Builds each GeoJSON file named on the command line into one shared data source, then prints the
 * result. ReadLayer turns a file's text into a layer. Main hands that layer to a new GXBuilder on
 * the same data source, so every file lands in the dataset named by param.layerName, which is read
 * back at the end.
 */
namespace EvveLix
{
    using GeoScene.Data;
    using GeoScene.Engine;
    using GeoScene.Globe;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Text.Json.Nodes;

    // A host: builds each GeoJSON file of cables that it is given into one data source.
    public class Program
    {
        public static void Main(string[] args)
        {
            GSODataSource ds = new GSODataSource();
            LineParam param = new LineParam { layerName = "GX", uniqueIdFieldName = "DEVICEID", lineColor = Color.Orange, transparency = 200, sliceNum = 16, cornerSliceAngle = 10 };
            foreach (string file in args)
            {
                new GXBuilder(ds).build(ReadLayer(File.ReadAllText(file)), EnumUpdateMode.Update, EnumBuildMode.Alititude, param);
            }
            foreach (GSOFeature feature in new GSOLayer(ds.GetDatasetByName(param.layerName)).GetAllFeatures(true))
            {
                // Prints the name, the line length rounded by F0 to whole metres, and the ROAD
                // value.
                Console.WriteLine("{0} {1:F0} m {2}", feature.Name, ((GSOGeoPolyline3D)feature.Geometry).GetSpaceLength(true, 6378137.0), feature.GetValue("ROAD"));
            }
        }

        public static GSOLayer ReadLayer(string geoJson)
        {
            GSOFeatureDataset dataset = new GSOFeatureDataset();
            foreach (JsonNode f in JsonNode.Parse(geoJson)["features"].AsArray())
            {
                GSOFeature feature = dataset.CreateFeature();
                foreach (var p in f["properties"].AsObject())
                {
                    // Each property name is added once, in first-seen order, so the field list
                    // covers keys from every feature.
                    if (!dataset.FieldNames.Contains(p.Key))
                    {
                        dataset.FieldNames.Add(p.Key);
                    }
                    feature.SetValue(p.Key, p.Value.ToString());
                }
                // A feature whose geometry is JSON null keeps its fields but gets no geometry.
                if (f["geometry"] != null)
                {
                    GSOPoint3ds points = new GSOPoint3ds();
                    foreach (JsonNode c in f["geometry"]["coordinates"].AsArray())
                    {
                        // A position without a third value gets Z 0, so [120.01, 30] becomes
                        // (120.01, 30, 0).
                        points.Add(new GSOPoint3d { X = (double)c[0], Y = (double)c[1], Z = c.AsArray().Count > 2 ? (double)c[2] : 0 });
                    }
                    GSOGeoPolyline3D line = new GSOGeoPolyline3D();
                    line.AddPart(points);
                    feature.Geometry = line;
                }
                dataset.AddFeature(feature);
            }
            return new GSOLayer(dataset);
        }
    }
}

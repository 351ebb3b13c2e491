/*
 * Exercises GXBuilder end to end. Build turns short cable strings into GeoJSON, reads it through
 * Program.ReadLayer, builds it into ds and returns the GX dataset's features. Row fetches the
 * matching alarm_device row from the database that OracleUtils.ConnectionString names. xUnit makes
 * a new instance per test, so ds starts empty each time, while the database is shared and each
 * test uses its own device ids.
 */
namespace EvveLix
{
    using GeoScene.Data;
    using GeoScene.Engine;
    using GeoScene.Globe;
    using MySqlConnector;
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text.Json;
    using Xunit;

    public class GXBuilderTests
    {
        /// <summary>
        /// Repeated Build calls within one test reuse this data source, and the rebuild test
        /// depends on that.
        /// </summary>
        private GSODataSource ds = new GSODataSource();

        // A cable is "DEVICEID,DEVICETYPE,ATTACHID,ROAD,x": a line from (120, 30, 5) to (x, 30), or none.
        private GSOFeatures Build(EnumBuildMode buildMode, params string[] cables)
        {
            var features = Array.ConvertAll(cables, cable =>
            {
                string[] v = cable.Split(',');
                // An empty fifth field serializes as "geometry": null, which ReadLayer skips.
                // "120.01" gives a line from (120, 30, 5) to (120.01, 30, 0).
                return new { properties = new { DEVICEID = v[0], DEVICETYPE = v[1], ATTACHID = v[2], ROAD = v[3] }, geometry = v[4] == "" ? null : new { coordinates = new[] { new[] { 120, 30, 5.0 }, new[] { double.Parse(v[4]), 30 } } } };
            });
            GSOLayer layer = Program.ReadLayer(JsonSerializer.Serialize(new { features }));
            LineParam param = new LineParam { layerName = "GX", uniqueIdFieldName = "DEVICEID", lineColor = Color.Red, transparency = 9, sliceNum = 12, cornerSliceAngle = 15 };
            Assert.True(new GXBuilder(ds).build(layer, EnumUpdateMode.Update, buildMode, param));
            return new GSOLayer(ds.GetDatasetByName("GX")).GetAllFeatures(true);
        }

        private static object Row(string devCode)
        {
            using (MySqlConnection connection = new MySqlConnection(OracleUtils.ConnectionString))
            {
                connection.Open();
                // concat_ws skips NULL columns, and Row returns null when no row matches.
                MySqlCommand command = new MySqlCommand("select concat_ws(',', devname, factory, devicetype_id, acceptperson_id, date(installdate)) from alarm_device where devcode = @code", connection);
                command.Parameters.AddWithValue("@code", devCode);
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void NewCablesBecomePipesWithARow()
        {
            // Lets double.Parse read "120.01" with a dot as the decimal separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            GSOFeature feature = Assert.Single(Build(EnumBuildMode.Alititude, "N1,GX,张三,R1,120.01"));
            GSOGeoPolyline3D line = (GSOGeoPolyline3D)feature.Geometry;
            GSOPipeLineStyle3D style = (GSOPipeLineStyle3D)line.Style;
            // Z is expected to be 0 although the source point had 5, and the colour takes its
            // alpha from transparency 9.
            Assert.Equal(("N1", "R1", EnumAltitudeMode.Absolute, 0.0, Color.FromArgb(9, Color.Red), 0.1, 12, 15.0),
                (feature.Name, feature.GetValue("ROAD"), line.AltitudeMode, line[0][0].Z, style.LineColor, style.Radius, style.Slice, style.CornerSliceAngle));
            Assert.Equal("GXN1,示例厂商,1,1," + DateTime.Today.ToString("yyyy-MM-dd"), Row("N1"));
        }

        [Fact]
        public void RebuildUpdatesTheFeatureAndItsRow()
        {
            Build(EnumBuildMode.Alititude, "U1,GX,张三,R1,120.01");
            // One feature after two builds of U1 means the rebuild replaced it; Ground mode gives
            // ClampToGround.
            GSOFeature feature = Assert.Single(Build(EnumBuildMode.Ground, "U1,GL,李四,R2,120.02"));
            Assert.Equal(("R2", EnumAltitudeMode.ClampToGround, 120.02), (feature.GetValue("ROAD"), feature.Geometry.AltitudeMode, ((GSOGeoPolyline3D)feature.Geometry)[0][1].X));
            Assert.StartsWith("GLU1,R2,2,2,", (string)Row("U1"));
        }

        [Fact]
        public void WhatCannotBeStoredIsLoggedAndSkipped()
        {
            StringWriter log = new StringWriter();
            Console.SetError(log);
            // S1 has no geometry, S2 ends where it starts at x 120, S3 has type XX and S4 an empty
            // ATTACHID.
            GSOFeatures features = Build(EnumBuildMode.Alititude, "S1,GX,张三,R1,", "S2,GX,张三,R1,120", "S3,XX,张三,R1,120.01", "S4,GX,,R1,120.01", "S5,GX,王五,R1,120.01");
            Build(EnumBuildMode.Alititude, "S5,GX,张三,R1,120.01");
            Assert.Equal(new[] { "S3", "S4", "S5" }, features.ConvertAll(f => f.Name));
            Assert.All(features, f => Assert.Null(Row(f.Name)));
            // Counts the newline-terminated lines written to the captured error stream over both
            // builds.
            Assert.Equal(6, log.ToString().Split('\n').Length - 1);
        }
    }
}

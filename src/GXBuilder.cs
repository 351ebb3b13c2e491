/*
 * Turns each 3D polyline feature of a source layer into a pipe feature in a named dataset, and
 * mirrors each one as a device row in Oracle tables. doBuild drives everything: it flattens the
 * geometry, applies a pipe style and the source fields, then either updates the same-named feature
 * already in the dataset or adds a new one. UpdateGXDevice or AddGXDevice then writes the matching
 * alarm_device row. The dataset is saved and closed only after the whole loop finishes.
 */
namespace EvveLix
{
    using GeoScene.Data;
    using GeoScene.Engine;
    using GeoScene.Globe;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Globalization;

    public class GXBuilder : ModelBuilder
    {
        /// <summary>
        /// Shared by every build; doBuild passes it to both the geometry step and the style step,
        /// and the style uses it as the pipe radius.
        /// </summary>
        private static double radius = 0.1;

        public GXBuilder(GSODataSource ds) : base(ds)
        {
        }

        /// <summary>
        /// param must be a LineParam; any other type gives null and the first read of layerName
        /// throws. Features that fail to load or sync are only logged, so the result is true
        /// whenever the loop completes.
        /// </summary>
        public override bool doBuild(EnumUpdateMode updateMode, EnumBuildMode buildMode, BaseParam param)
        {
            LineParam lineParam = param as LineParam;
            GSOFeatureDataset dataset = ds.GetDatasetByName(lineParam.layerName) as GSOFeatureDataset;

            if (dataset == null)
            {
                dataset = this.CreateDBFeatureDataset(layer, lineParam.layerName);
            }
            dataset.Open();
            GSOFeatures allFeatures = layer.GetAllFeatures(true);
            for (int i = 0; i < allFeatures.Length; i++)
            {
                GSOFeature feature = allFeatures[i];
                GSOGeoPolyline3D geometry = feature.Geometry as GSOGeoPolyline3D;
                // Length is measured on a sphere of radius 6378137 m, the WGS84 equatorial radius;
                // features that are not polylines or that have zero length are logged and skipped.
                if ((geometry == null) || (geometry.GetSpaceLength(true, 6378137.0) == 0.0))
                {
                    LogHelper.Error("出现数据无法入库:" + feature.ID);
                }
                else
                {
                    GSOFeature feature2 = dataset.CreateFeature();
                    // Geometry is set before the style because the style is attached to the
                    // returned geometry. updateGemotry changes the source feature's own geometry
                    // and returns that same object.
                    feature2.Geometry = this.updateGemotry(feature, lineParam, radius, buildMode);
                    feature2.Geometry.Style = this.getPipeLineStyle(lineParam, feature, radius);
                    // This name is the match key for the lookup below, so source rows with an
                    // empty unique-id field all share one key.
                    feature2.Name = feature.GetFieldAsString(lineParam.uniqueIdFieldName);
                    setFeatureValueByShapeFeature(feature, feature2);
                    // Only the first feature with a matching name gets the new values.
                    if (dataset.GetFeatureByName(feature2.Name, true).Length > 0)
                    {
                        if (!UpdateGXDevice(dataset.GetFeatureByName(feature2.Name, true)[0], feature2))
                        {
                            LogHelper.Error("光纤设备更新失败:" + feature2.Name + "\r\n");
                        }
                    }
                    else
                    {
                        dataset.AddFeature(feature2);
                        if (!AddGXDevice(feature2))
                        {
                            LogHelper.Error("光纤数据保存Alarm_Device失败:" + feature2.Name + "\r\n");
                        }
                    }
                    
                }
            }
            dataset.Save();
            dataset.Close();
            return true;
        }

        /// <summary>
        /// Returns false when DEVICETYPE or ATTACHID is empty, or when either lookup finds no row;
        /// DEVICEID may be empty. Database exceptions are rethrown and leave doBuild before Save.
        /// </summary>
        private bool AddGXDevice(GSOFeature feature)
        {
            try
            {
                string typeName = feature.GetValue("DEVICETYPE") == null ? "" : feature.GetValue("DEVICETYPE").ToString();
                string devCode = feature.GetValue("DEVICEID") == null ? "" : feature.GetValue("DEVICEID").ToString();
                string attachID = feature.GetValue("ATTACHID") == null ? "" : feature.GetValue("ATTACHID").ToString();
                if (typeName == "" || attachID == "")
                {
                    return false;
                }
                // Each single quote is doubled so the value can sit inside a SQL string literal.
                string sql = "select dbid from alarm_device_type where typename = '" + typeName.Replace("'", "''") + "'";
                object typeID = OracleUtils.ExecuteScalar(OracleUtils.ConnectionString, CommandType.Text, sql);
                if (typeID == null)
                {
                    return false;
                }
                // Throws FormatException if the dbid is not an integer.
                int typeid = int.Parse(typeID.ToString());
                string personsql = "select dbid from alarm_accept_person where personname= '" + attachID.Replace("'", "''") + "'";
                object personID = OracleUtils.ExecuteScalar(OracleUtils.ConnectionString, CommandType.Text, personsql);
                if (personID == null)
                {
                    return false;
                }
                int personid = int.Parse(personID.ToString());
                // DBID comes from SEQ_DEVICE_ID. DEVNAME joins type and code, for example "Cam"
                // and "07" give "Cam07". The height and coordinate columns are all 0.
                string insertsql = "Insert into alarm_device (DBID,ACTIVE,DEVCODE,DEVNAME,FACTORY,INSTALLDATE,GAOCHENG,HEIGHT,LATITUDE,LONGTITUDE,DEVICETYPE_ID,ACCEPTPERSON_ID) values (SEQ_DEVICE_ID.NEXTVAL, 1, '"
                    + devCode.Replace("'", "''") + "', '" + (typeName + devCode).Replace("'", "''") + "', '示例厂商', to_date('" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "','yyyy/MM/dd hh24:mi::ss'), 0, 0, 0, 0, "
                    + typeid + ", " + personid + ")";
                OracleUtils.ExecuteNonQuery(OracleUtils.ConnectionString, CommandType.Text, insertsql);
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// The geometry clone and field values are copied onto the stored feature before any
        /// lookup, so the dataset feature changes even when this returns false. There is no
        /// empty-value check here, unlike AddGXDevice.
        /// </summary>
        private bool UpdateGXDevice(GSOFeature feature, GSOFeature newFeature)
        {
            string typeName = newFeature.GetValue("DEVICETYPE") == null ? "" : newFeature.GetValue("DEVICETYPE").ToString();
            string devCode = newFeature.GetValue("DEVICEID") == null ? "" : newFeature.GetValue("DEVICEID").ToString();
            // The ROAD value is written to the FACTORY column in the update below.
            string tunnel = newFeature.GetValue("ROAD") == null ? "" : newFeature.GetValue("ROAD").ToString();
            string attachID = newFeature.GetValue("ATTACHID") == null ? "" : newFeature.GetValue("ATTACHID").ToString();

            feature.Geometry = newFeature.Geometry.Clone();
            setFeatureValueByShapeFeature(newFeature, feature);
            string sql = "select dbid from alarm_device_type where typename = '" + typeName.Replace("'", "''") + "'";
            object typeID = OracleUtils.ExecuteScalar(OracleUtils.ConnectionString, CommandType.Text, sql);
            if (typeID == null)
            {
                return false;
            }
            int typeid = int.Parse(typeID.ToString());
            string personsql = "select dbid from alarm_accept_person where personname= '" + attachID.Replace("'", "''") + "'";
            object personID = OracleUtils.ExecuteScalar(OracleUtils.ConnectionString, CommandType.Text, personsql);
            if (personID == null)
            {
                return false;
            }
            int personid = int.Parse(personID.ToString());
            // The update is keyed on devcode alone. If no row matches, nothing changes and the
            // method returns false.
            string updatesql = "update alarm_device set FACTORY='" + tunnel.Replace("'", "''") + "', DEVICETYPE_ID='" + typeid + "', DEVNAME='" + (typeName + devCode).Replace("'", "''") + "' , ACCEPTPERSON_ID='" + personid
                + "' where devcode='" + devCode.Replace("'", "''") + "'";
            return OracleUtils.ExecuteNonQuery(OracleUtils.ConnectionString, CommandType.Text, updatesql) > 0;
        }

        private GSOLineStyle3D getPipeLineStyle(LineParam lineParam, GSOFeature f, double radius)
        {
            GSOPipeLineStyle3D style = new GSOPipeLineStyle3D();
            // The transparency is truncated to an int alpha, so 127.9 becomes 127; Color.FromArgb
            // throws ArgumentException for values outside 0–255.
            style.LineColor = Color.FromArgb((int)lineParam.transparency, lineParam.lineColor);
            style.Slice = lineParam.sliceNum;
            style.CornerSliceAngle = lineParam.cornerSliceAngle;
            style.Radius = radius;
            return style;
        }

        private GSOGeometry updateGemotry(GSOFeature f, LineParam lineParam, double radius, EnumBuildMode buildMode)
        {
            // Absolute altitude is used only for EnumBuildMode.Alititude; every other mode clamps
            // to ground. This line runs before the cast check, so a null geometry throws here.
            f.Geometry.AltitudeMode = buildMode.Equals(EnumBuildMode.Alititude) ? EnumAltitudeMode.Absolute : EnumAltitudeMode.ClampToGround;
            GSOGeoPolyline3D geometry = f.Geometry as GSOGeoPolyline3D;
            if (geometry == null)
            {
                return null;
            }
            GSOPoint3ds points = new GSOPoint3ds();
            // Only part 0 is rebuilt; each point's Z is set to 0, so (x, y, 12.5) becomes (x, y,
            // 0), and any other parts keep their heights.
            for (int i = 0; i < geometry[0].Count; i++)
            {
                GSOPoint3d point = geometry[0][i];
                point.Z = 0;
                points.Add(point);
            }
            geometry[0] = points;
            return geometry;
        }

        /// <summary>
        /// Accepts every layer without checking it.
        /// </summary>
        public override bool validate(GSOLayer layer)
        {
            return true;
        }
    }
}

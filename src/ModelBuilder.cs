/*
 * Base for builders that write a source layer into a dataset of the data source given at
 * construction. build stores the layer in a field, then calls validate and, only when that returns
 * true, doBuild. If either returns false, build returns false. Subclasses get two helpers: one
 * creates a named dataset carrying the layer's field names, the other copies a feature's values
 * field by field.
 */
namespace EvveLix
{
    using GeoScene.Data;
    using GeoScene.Engine;
    using GeoScene.Globe;

    // A host creates a builder on its target data source and calls build with a source layer.
    public abstract class ModelBuilder
    {
        protected GSODataSource ds;
        protected GSOLayer layer;

        public ModelBuilder(GSODataSource ds)
        {
            this.ds = ds;
        }

        public bool build(GSOLayer layer, EnumUpdateMode updateMode, EnumBuildMode buildMode, BaseParam param)
        {
            this.layer = layer;
            return validate(layer) && doBuild(updateMode, buildMode, param);
        }

        public abstract bool doBuild(EnumUpdateMode updateMode, EnumBuildMode buildMode, BaseParam param);

        public abstract bool validate(GSOLayer layer);

        protected GSOFeatureDataset CreateDBFeatureDataset(GSOLayer layer, string name)
        {
            GSOFeatureDataset dataset = ds.CreateFeatureDataset(name);
            dataset.FieldNames.AddRange(layer.Dataset.FieldNames);
            return dataset;
        }

        protected void setFeatureValueByShapeFeature(GSOFeature from, GSOFeature to)
        {
            foreach (string name in from.FieldNames)
            {
                to.SetValue(name, from.GetValue(name));
            }
        }
    }
}

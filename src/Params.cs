/*
 * Builder settings: layerName names the dataset that is built into, which callers read back by
 * that name; LineParam adds line styling values.
 */
namespace EvveLix
{
    using System.Drawing;

    public enum EnumUpdateMode
    {
        Update
    }

    public enum EnumBuildMode
    {
        Alititude,
        Ground
    }

    public class BaseParam
    {
        public string layerName;
        public string uniqueIdFieldName;
    }

    public class LineParam : BaseParam
    {
        public Color lineColor;
        public double transparency;
        public int sliceNum;
        public double cornerSliceAngle;
    }
}

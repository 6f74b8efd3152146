/*
 * Holds one row of a flat tree of map content: LayerParentName holds another row's LayerID, and
 * LayerType marks the row as Group, Layer, Shape, Table or Datasource.
 */
namespace CalsaVex.SubmitterUtils
{
    public class LayerCollection
    {
        public LayerCollection()
        {

        }

        public string LayerID { get; set; } = null;

        public string LayerName { get; set; } = null;

        public string LayerParentName { get; set; } = null;

        public string LayerType { get; set; } = null;

        public string LayerDataSource { get; set; } = null;

        public string DisplayLayerName { get; set; } = null;

        public string FeatureClassName { get; set; } = null;
    }
}

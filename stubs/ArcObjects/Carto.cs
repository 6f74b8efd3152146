// Stand-in for ArcMap's ArcObjects libraries (ESRI.ArcGIS.Carto): the map, its layers and its
// standalone tables. ArcMap is a host program that is not rebuilt here: this file holds only
// what CalsaVex calls, and the loading of a map document, which here is a JSON file.
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using Newtonsoft.Json.Linq;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; }
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureClass FeatureClass { get; }
    }

    /// <summary>
    /// The sublayers of a group layer, read both as get_Layer(i) and as Layer[i].
    /// </summary>
    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int index);
        LayerList Layer { get; }
    }

    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int index);
    }

    public interface ITableCollection
    {
        int TableCount { get; }
        ITable get_Table(int index);
    }

    public sealed class LayerList
    {
        private readonly List<ILayer> layers;

        internal LayerList(List<ILayer> layers)
        {
            this.layers = layers;
        }

        public ILayer this[int index]
        {
            get { return layers[index]; }
        }
    }

    /// <summary>
    /// A layer that is not a feature layer, such as an image.
    /// </summary>
    public class MapLayer : ILayer
    {
        public string Name { get; set; }
    }

    public class FeatureLayer : MapLayer, IFeatureLayer
    {
        public IFeatureClass FeatureClass { get; set; }
    }

    public class GroupLayer : MapLayer, ICompositeLayer
    {
        private readonly List<ILayer> layers = new List<ILayer>();

        public int Count
        {
            get { return layers.Count; }
        }

        public LayerList Layer
        {
            get { return new LayerList(layers); }
        }

        public ILayer get_Layer(int index)
        {
            return layers[index];
        }

        public void Add(ILayer layer)
        {
            layers.Add(layer);
        }
    }

    /// <summary>
    /// A map: its layers and its standalone tables.
    /// </summary>
    public class Map : IMap, ITableCollection
    {
        private readonly List<ILayer> layers = new List<ILayer>();
        private readonly List<ITable> tables = new List<ITable>();

        public int LayerCount
        {
            get { return layers.Count; }
        }

        public int TableCount
        {
            get { return tables.Count; }
        }

        public ILayer get_Layer(int index)
        {
            return layers[index];
        }

        public ITable get_Table(int index)
        {
            return tables[index];
        }

        public void AddLayer(ILayer layer)
        {
            layers.Add(layer);
        }

        public void AddTable(ITable table)
        {
            tables.Add(table);
        }

        /// <summary>
        /// Reads a map document: "Layers" holds layers, where one with "Layers" is a group layer,
        /// one with "Dataset" a feature layer and any other a layer that is not a feature layer;
        /// "Tables" holds standalone tables (see ObjectClass.FromJson).
        /// </summary>
        public static Map Load(string path)
        {
            JObject document = JObject.Parse(File.ReadAllText(path));
            Map map = new Map();
            foreach (JObject layer in document["Layers"] ?? new JArray())
            {
                map.AddLayer(ReadLayer(layer));
            }
            foreach (JObject table in document["Tables"] ?? new JArray())
            {
                map.AddTable(ObjectClass.FromJson(table));
            }
            return map;
        }

        private static ILayer ReadLayer(JObject json)
        {
            string name = (string)json["Name"];
            if (json["Layers"] != null)
            {
                GroupLayer group = new GroupLayer { Name = name };
                foreach (JObject layer in json["Layers"])
                {
                    group.Add(ReadLayer(layer));
                }
                return group;
            }
            if (json["Dataset"] != null)
            {
                return new FeatureLayer { Name = name, FeatureClass = ObjectClass.FromJson((JObject)json["Dataset"]) };
            }
            return new MapLayer { Name = name };
        }
    }
}

// Stand-in for ArcMap's ArcObjects libraries (ESRI.ArcGIS.Geodatabase): datasets, workspaces
// and live fields. ArcMap is a host program that is not rebuilt here: this file holds only what
// CalsaVex calls.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using Newtonsoft.Json.Linq;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriFieldType
    {
        esriFieldTypeString = 4,
        esriFieldTypeGUID = 10,
        esriFieldTypeGlobalID = 11
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
    }

    public interface IFieldEdit
    {
        string Name_2 { set; }
        esriFieldType Type_2 { set; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        int FindField(string name);
        IField get_Field(int index);
    }

    public interface IClass
    {
        IFields Fields { get; }
        void AddField(IField field);
        void DeleteField(IField field);
    }

    public interface ITable : IClass
    {
    }

    public interface IFeatureClass : IClass
    {
        int FeatureClassID { get; }
    }

    public interface IClassEx
    {
        bool HasGlobalID { get; }
        string GlobalIDFieldName { get; }
    }

    public interface IClassSchemaEditEx
    {
        void RegisterGlobalIDColumn(string name);
        void UnregisterGlobalIDColumn(string name);
    }

    public interface IVersionedObject3
    {
        void GetVersionRegistrationInfo(out bool isRegistered, out bool isMovingEditsToBase);
    }

    public interface IWorkspace
    {
        string PathName { get; }
        IPropertySet ConnectionProperties { get; }
    }

    public interface IWorkspaceName
    {
        string PathName { get; }
    }

    public interface IName
    {
    }

    public interface IDatasetName : IName
    {
        string Name { get; }
        IWorkspaceName WorkspaceName { get; }
    }

    public interface IDataset
    {
        string Name { get; }
        string Category { get; }
        IWorkspace Workspace { get; }
        IName FullName { get; }
    }

    public class FieldClass : IField, IFieldEdit
    {
        public string Name { get; set; }

        public esriFieldType Type { get; set; } = esriFieldType.esriFieldTypeString;

        public string Name_2
        {
            set { Name = value; }
        }

        public esriFieldType Type_2
        {
            set { Type = value; }
        }
    }

    /// <summary>
    /// A class's fields. The class hands out this same object before and after AddField and
    /// DeleteField, so a reference taken earlier sees the change.
    /// </summary>
    public class Fields : IFields
    {
        internal readonly List<IField> List = new List<IField>();

        public int FieldCount
        {
            get { return List.Count; }
        }

        /// <summary>
        /// The index of the field of that name, ignoring case, or -1.
        /// </summary>
        public int FindField(string name)
        {
            return List.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public IField get_Field(int index)
        {
            return List[index];
        }
    }

    /// <summary>
    /// A workspace: a file folder, file geodatabase or SDE connection, with its connection
    /// properties in their order. A file workspace's path is its first property.
    /// </summary>
    public class Workspace : IWorkspace, IWorkspaceName
    {
        private readonly PropertySet properties = new PropertySet();

        public Workspace(JObject connectionProperties)
        {
            foreach (JProperty property in connectionProperties.Properties())
            {
                properties.SetProperty(property.Name, property.Value.ToObject<object>());
                if (PathName == null)
                {
                    PathName = Convert.ToString(property.Value);
                }
            }
        }

        public string PathName { get; private set; }

        public IPropertySet ConnectionProperties
        {
            get { return properties; }
        }
    }

    /// <summary>
    /// The name object of a dataset; the geoprocessing tools read the dataset through it.
    /// </summary>
    public class DatasetName : IDatasetName
    {
        internal DatasetName(ObjectClass dataset)
        {
            Dataset = dataset;
        }

        public ObjectClass Dataset { get; private set; }

        public string Name
        {
            get { return Dataset.Name; }
        }

        public IWorkspaceName WorkspaceName
        {
            get { return (IWorkspaceName)Dataset.Workspace; }
        }
    }

    /// <summary>
    /// A feature class or table of a workspace, with its category, feature class ID, fields,
    /// Global ID field and version registration.
    /// </summary>
    public class ObjectClass : IFeatureClass, ITable, IDataset, IClassEx, IClassSchemaEditEx, IVersionedObject3
    {
        private readonly Fields fields = new Fields();

        public string Name { get; set; }

        public string Category { get; set; }

        public int FeatureClassID { get; set; } = -1;

        public bool Versioned { get; set; }

        public IWorkspace Workspace { get; set; }

        public IFields Fields
        {
            get { return fields; }
        }

        public IName FullName
        {
            get { return new DatasetName(this); }
        }

        public bool HasGlobalID
        {
            get { return GlobalIDField != null; }
        }

        public string GlobalIDFieldName
        {
            get { return GlobalIDField?.Name ?? string.Empty; }
        }

        private FieldClass GlobalIDField
        {
            get { return (FieldClass)fields.List.Find(f => f.Type == esriFieldType.esriFieldTypeGlobalID); }
        }

        public void AddField(IField field)
        {
            if (fields.FindField(field.Name) >= 0)
            {
                throw new ArgumentException("Field " + field.Name + " already exists.");
            }
            fields.List.Add(field);
        }

        public void DeleteField(IField field)
        {
            if (!fields.List.Remove(field))
            {
                throw new ArgumentException("Field " + field.Name + " is not in " + Name + ".");
            }
        }

        /// <summary>
        /// Makes the GUID field of that name the Global ID field again.
        /// </summary>
        public void RegisterGlobalIDColumn(string name)
        {
            FieldClass field = (FieldClass)fields.get_Field(fields.FindField(name));
            if (field.Type != esriFieldType.esriFieldTypeGUID || HasGlobalID)
            {
                throw new InvalidOperationException("Field " + name + " cannot be registered as Global ID.");
            }
            field.Type = esriFieldType.esriFieldTypeGlobalID;
        }

        /// <summary>
        /// Makes the Global ID field of that name a plain GUID field.
        /// </summary>
        public void UnregisterGlobalIDColumn(string name)
        {
            FieldClass field = GlobalIDField;
            if (field == null || !string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Field " + name + " is not the Global ID field.");
            }
            field.Type = esriFieldType.esriFieldTypeGUID;
        }

        public void GetVersionRegistrationInfo(out bool isRegistered, out bool isMovingEditsToBase)
        {
            isRegistered = Versioned;
            isMovingEditsToBase = false;
        }

        /// <summary>
        /// Reads a dataset of the map document: "Name", "Category", "FeatureClassID",
        /// "Workspace" (connection properties in order), "Fields" (names), "GlobalID" (the Global
        /// ID field's name, optional) and "Versioned".
        /// </summary>
        public static ObjectClass FromJson(JObject json)
        {
            ObjectClass dataset = new ObjectClass
            {
                Name = (string)json["Name"],
                Category = (string)json["Category"],
                FeatureClassID = (int?)json["FeatureClassID"] ?? -1,
                Versioned = (bool?)json["Versioned"] ?? false,
                Workspace = new Workspace((JObject)json["Workspace"] ?? new JObject())
            };
            foreach (JToken name in json["Fields"] ?? new JArray())
            {
                dataset.AddField(new FieldClass { Name = (string)name });
            }
            string globalID = (string)json["GlobalID"];
            if (!string.IsNullOrEmpty(globalID))
            {
                dataset.AddField(new FieldClass { Name = globalID, Type = esriFieldType.esriFieldTypeGlobalID });
            }
            return dataset;
        }
    }
}

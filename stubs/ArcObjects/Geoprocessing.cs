// Stand-in for ArcMap's ArcObjects libraries (ESRI.ArcGIS.Geoprocessing, .Geoprocessor,
// .DataManagementTools, .ConversionTools). ArcMap is a host program that is not rebuilt here:
// this file holds only the tools that CalsaVex runs. A file geodatabase is a folder
// <name>.gdb, and each dataset exported into it is a text file named after the part of its
// name after the last dot, holding one field name a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPProcess
    {
        string ToolName { get; }
    }

    public interface IGeoProcessorResult
    {
        bool Cancelled { get; }
        void Cancel();
    }

    public class GeoProcessorResult : IGeoProcessorResult
    {
        public bool Cancelled { get; private set; }

        public void Cancel()
        {
            Cancelled = true;
        }
    }

    /// <summary>
    /// Base of the stand-in tools: Run does the tool's work and throws on failure.
    /// </summary>
    public abstract class GPTool : IGPProcess
    {
        public string ToolName
        {
            get { return GetType().Name; }
        }

        internal abstract void Run();

        /// <summary>
        /// The dataset behind a tool's input: a dataset, or its name object.
        /// </summary>
        internal static ObjectClass Dataset(object input)
        {
            DatasetName name = input as DatasetName;
            return name != null ? name.Dataset : (ObjectClass)input;
        }

        /// <summary>
        /// Writes the dataset's fields into the geodatabase folder.
        /// </summary>
        internal static void Export(object input, object geodatabase)
        {
            ObjectClass dataset = Dataset(input);
            string folder = Convert.ToString(geodatabase);
            if (!Directory.Exists(folder))
            {
                throw new DirectoryNotFoundException("Output geodatabase " + folder + " does not exist.");
            }
            string name = dataset.Name.Substring(dataset.Name.LastIndexOf('.') + 1);
            File.WriteAllLines(Path.Combine(folder, name), ((Fields)dataset.Fields).List.Select(f => f.Name));
        }
    }
}

namespace ESRI.ArcGIS.Geoprocessor
{
    using ESRI.ArcGIS.Geoprocessing;

    /// <summary>
    /// Runs the tools. On failure it keeps the message for GetMessages (severity 2) and throws.
    /// </summary>
    public class Geoprocessor
    {
        private string errorMessages = string.Empty;

        public bool AddOutputsToMap { get; set; }

        public object Execute(IGPProcess process, ITrackCancel trackCancel)
        {
            errorMessages = string.Empty;
            try
            {
                ((GPTool)process).Run();
            }
            catch (Exception ex)
            {
                errorMessages = "ERROR: " + process.ToolName + ": " + ex.Message;
                throw new COMException(errorMessages);
            }
            return new GeoProcessorResult();
        }

        /// <summary>
        /// The messages of the last run; severity 2 gives its errors.
        /// </summary>
        public string GetMessages(ref object severity)
        {
            return Convert.ToInt32(severity) == 2 ? errorMessages : string.Empty;
        }
    }
}

namespace ESRI.ArcGIS.DataManagementTools
{
    using ESRI.ArcGIS.Geoprocessing;

    /// <summary>
    /// Creates the folder out_folder_path/out_name.gdb.
    /// </summary>
    public class CreateFileGDB : GPTool
    {
        public object out_folder_path { get; set; }

        public object out_name { get; set; }

        internal override void Run()
        {
            string gdb = Path.Combine(Convert.ToString(out_folder_path), out_name + ".gdb");
            if (Directory.Exists(gdb))
            {
                throw new IOException(gdb + " already exists.");
            }
            Directory.CreateDirectory(gdb);
        }
    }

    /// <summary>
    /// Checks that the field and the expression's [field] are in in_table. The stand-in's
    /// datasets hold no rows, so there are no values to copy.
    /// </summary>
    public class CalculateField : GPTool
    {
        public object in_table { get; set; }

        public object field { get; set; }

        public object expression { get; set; }

        public object expression_type { get; set; }

        internal override void Run()
        {
            IFields fields = Dataset(in_table).Fields;
            string fieldName = field is IField ? ((IField)field).Name : Convert.ToString(field);
            List<string> names = new List<string> { fieldName };
            names.AddRange(Regex.Matches(Convert.ToString(expression), @"\[([^\]]+)\]").Cast<Match>().Select(m => m.Groups[1].Value));
            foreach (string name in names)
            {
                if (fields.FindField(name) < 0)
                {
                    throw new ArgumentException("Field " + name + " does not exist.");
                }
            }
        }
    }

    /// <summary>
    /// Renames a field of an exported dataset.
    /// </summary>
    public class AlterField : GPTool
    {
        public object in_table { get; set; }

        public object field { get; set; }

        public object new_field_name { get; set; }

        internal override void Run()
        {
            string table = Convert.ToString(in_table);
            if (!File.Exists(table))
            {
                throw new FileNotFoundException("Table " + table + " does not exist.");
            }
            List<string> names = File.ReadAllLines(table).ToList();
            int index = names.FindIndex(n => string.Equals(n, Convert.ToString(field), StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new ArgumentException("Field " + field + " does not exist.");
            }
            names[index] = Convert.ToString(new_field_name);
            File.WriteAllLines(table, names);
        }
    }
}

namespace ESRI.ArcGIS.ConversionTools
{
    using ESRI.ArcGIS.Geoprocessing;

    public class FeatureClassToGeodatabase : GPTool
    {
        public object Input_Features { get; set; }

        public object Output_Geodatabase { get; set; }

        internal override void Run()
        {
            Export(Input_Features, Output_Geodatabase);
        }
    }

    public class TableToGeodatabase : GPTool
    {
        public object Input_Table { get; set; }

        public object Output_Geodatabase { get; set; }

        internal override void Run()
        {
            Export(Input_Table, Output_Geodatabase);
        }
    }
}

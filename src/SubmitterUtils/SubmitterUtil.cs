/*
 * Scans an ArcMap focus map's layers and standalone tables into the shared static LayerItems list
 * as rows linked by parent name, and follows each data row with a Datasource row describing its
 * workspace connection. GetLayerByFeatureClass walks the top-level layers and hands each one to
 * the recursive LayerByFeatureClass. That method uses the instance fields layerParentFlag and
 * grpId to write one Group row per top-level group and to keep group IDs unique. GetTableFromTOC
 * adds tables the same way, and both paths build connection text with GetDatabaseConnectionString.
 * The remaining static helpers validate URLs, handle files and folders, zip, read Settings.json
 * and set up log4net, with their paths fixed beside the executing assembly.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Reflection;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using log4net.Config;
using ESRI.ArcGIS.esriSystem;
using System.IO.Compression;
using System.Linq;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.ConversionTools;

namespace CalsaVex.SubmitterUtils
{
    public class SubmitterUtil
    {
        //Public members.
        public string LayerName { get; set; } = null;
        /// <summary>
        /// Shared by every instance and every scan; the methods here only add to it, so a second
        /// scan without clearing it first appends a second full set of rows.
        /// </summary>
        public static List<LayerCollection> LayerItems = new List<LayerCollection>();

        // Setting the log4net log path.
        public static string logPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Logs");

        //Setting the package folder path to where GDH package will be created.
        public static string packagepath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Packages");

        //Get the setting file path. Settings.json file should be present on the root folder of addin.
        public static string settingFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Settings.json");


        //Pirvate members.
        int layerParentFlag = 0;
        /// <summary>
        /// Increments before each Group row and is never reset, so group IDs built as name plus
        /// counter stay unique across the instance's scans; layerParentFlag above is 0 until the
        /// current top-level group has been recorded or skipped.
        /// </summary>
        int grpId = 0;
        /// <summary>
        /// Static, so the application stored by GetArcMapApplication is seen by every instance.
        /// </summary>
        public static ESRI.ArcGIS.Framework.IApplication mappingApplication;
        public static string TemporaryPackageFolderName = "SubmitPackages";

        #region Public Methods
        /// <summary>
        /// This method will validate the entered URL is valid or not.
        /// </summary>
        /// <param name="URL">URL to be validated.</param>
        /// <returns></returns>
        public bool ValidateURL(string URL)
        {
            Regex urlValidationregex = new Regex(@"^(ht)tp(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])?(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&%\$#_()@:✪=☺]*)?$");

            // Regex.IsMatch throws ArgumentNullException for a null URL rather than returning
            // false.
            return urlValidationregex.IsMatch(URL);
        }

        public IApplication GetArcMapApplication(IApplication iapp)
        {
            mappingApplication = iapp;
            return mappingApplication;
        }

        /// <summary>
        /// This method will get children layers by feature class.
        /// </summary>
        /// <param name="map">Map Point reference to get the layers.</param>
        /// <returns></returns>
        public ILayer GetLayerByFeatureClass(object map)
        {
            IApplication pApp;
            IMxDocument pMxDoc;
            IMap pMap = null;

            // An application or a document is resolved to its focus map, and an IMap is used
            // directly; any other type leaves pMap null.
            if (map is IMxApplication)
            {
                pApp = map as IApplication;
                pMxDoc = (IMxDocument)pApp.Document;
                pMap = pMxDoc.FocusMap;
            }
            else if (map is IMxDocument)
            {
                pMxDoc = map as IMxDocument;
                pMap = pMxDoc.FocusMap;
            }
            else if (map is IMap)
            {
                pMap = map as IMap;
            }

            ILayer layerflag = null;
            // Each top-level layer adds its rows to LayerItems, but layerflag is overwritten on
            // every pass, so the returned layer comes from the last top-level layer only.
            for (int i = 0; i <= pMap.LayerCount - 1; i++)
            {
                layerflag = LayerByFeatureClass(pMap.get_Layer(i), null);
                // Resetting after each top-level layer lets the next top-level group write its own
                // Group row.
                layerParentFlag = 0;
            }
            return layerflag;
        }
        #endregion Public Methods

        #region Private Methods

        private ILayer LayerByFeatureClass(ILayer layer, string parentlayerName = null)
        {
            IDataset ifDataset;
            ILayer _lay = null;
            IFeatureLayer ifLay;
            ICompositeLayer icomSubLayer;
            string layerName = string.Empty;
            string layerID = string.Empty;
            string dataSource = string.Empty;
            string featureName = string.Empty;


            // A plain layer is recorded directly, while a group layer is expanded child by child
            // below.
            if (!(layer is ICompositeLayer))
            {

                _lay = layer;
                layerName = layer.Name;
                ifLay = null;
                try
                {
                    // A layer that isn't a feature layer fails this cast and gets no rows.
                    ifLay = (IFeatureLayer)layer;
                }
                catch (Exception)
                {
                    return null;
                }

                ifDataset = (IDataset)ifLay.FeatureClass;
                // Only feature classes from personal, file or SDE geodatabases and shapefiles are
                // recorded at top level; a null dataset or any other category is dropped.
                if (ifDataset == null || (ifDataset.Category != "Personal Geodatabase Feature Class" && ifDataset.Category != "Shapefile Feature Class" && ifDataset.Category != "File Geodatabase Feature Class" && ifDataset.Category != "SDE Feature Class"))
                {
                    return null;
                }
                layerID = Convert.ToString(ifLay.FeatureClass.FeatureClassID);
                dataSource = GetDatabaseConnectionString(ifDataset.Workspace);
                featureName = ifDataset.Name;

                // An ID of -1 can't tell classes apart, so such a layer is keyed by its name and
                // typed Shape; otherwise the numeric ID is the key.
                if (layerID == "-1")
                {
                    LayerItems.Add(new LayerCollection { LayerID = layerName, LayerName = layerName, LayerParentName = null, LayerType = "Shape", LayerDataSource = dataSource, DisplayLayerName = layerName, FeatureClassName= featureName });
                    // The Datasource row's parent is the key of the row just added, and its own
                    // key is the connection text, so layers sharing one workspace give rows with
                    // the same LayerID but different parents.
                    LayerItems.Add(new LayerCollection { LayerID = dataSource, LayerName = dataSource, LayerParentName = layerName, LayerType = "Datasource", LayerDataSource = null, DisplayLayerName = dataSource, FeatureClassName= null });
                }
                else
                {
                    LayerItems.Add(new LayerCollection { LayerID = layerID, LayerName = layerName, LayerParentName = null, LayerType = "Layer", LayerDataSource = dataSource, DisplayLayerName = layerName, FeatureClassName= featureName });
                    LayerItems.Add(new LayerCollection { LayerID = dataSource, LayerName = dataSource, LayerParentName = layerID, LayerType = "Datasource", LayerDataSource = null, DisplayLayerName = dataSource, FeatureClassName = null });
                }
            }
            else
            {
                layerName = layer.Name;
                icomSubLayer = (ICompositeLayer)layer;

                // The flag is 0 only for the top-level group itself; nested groups reached by
                // recursion see 1 and skip this probe.
                if (layerParentFlag == 0)
                {

                    // Only the first child is probed: if it has a null dataset or a CAD category,
                    // the whole group is skipped with no rows.
                    if (icomSubLayer.Count > 0)
                    {
                        // A first child that isn't a feature layer throws here; the empty catch
                        // ignores it and the group is still recorded.
                        try
                        {
                            ifLay = (IFeatureLayer)icomSubLayer.get_Layer(0);
                            ifDataset = (IDataset)ifLay.FeatureClass;

                            if (ifDataset == null || ifDataset.Category.StartsWith("CAD "))
                            {
                                layerParentFlag = 1;
                                return null;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // For example, a group "Roads" with grpId at 0 gets ID and LayerName "Roads1",
                    // while DisplayLayerName stays "Roads".
                    grpId++;
                    LayerItems.Add(new LayerCollection { LayerID = layerName + grpId, LayerName = layerName + grpId, LayerParentName = null, LayerType = "Group", LayerDataSource = null, DisplayLayerName = layerName, FeatureClassName = null });
                    layerParentFlag = 1;
                }

                // Set on the first child and kept for the rest of the loop, so every child of this
                // group shares one parent ID.
                string _parentlayerName = "";
                for (int i = 0; i <= icomSubLayer.Count - 1; i++)
                {
                    layerName = icomSubLayer.get_Layer(i).Name;
                    if (!(icomSubLayer.get_Layer(i) is ICompositeLayer))
                    {
                        // At top level no parent name is passed, so the parent is rebuilt as group
                        // name plus the current grpId; since no nested group has bumped grpId yet,
                        // it matches the Group row written above, such as "Roads1".
                        if (string.IsNullOrEmpty(parentlayerName) && string.IsNullOrEmpty(_parentlayerName))
                        {
                            _parentlayerName = layer.Name + grpId;
                        }
                        else if (string.IsNullOrEmpty(_parentlayerName))
                        {
                            // In a recursive call, the parent is the nested group's ID that the
                            // caller passed in.
                            _parentlayerName = parentlayerName;
                        }
                        try
                        {
                            ifLay = (IFeatureLayer)icomSubLayer.get_Layer(i);
                        }
                        catch (Exception)
                        {
                            // Non-feature children are skipped silently and their siblings are
                            // still processed.
                            continue;
                        }

                        ifDataset = (IDataset)ifLay.FeatureClass;

                        // Inside groups only CAD classes are excluded, without the four-category
                        // check applied to top-level layers.
                        if (ifDataset == null || ifDataset.Category.StartsWith("CAD "))
                        {
                            continue;
                        }

                        layerID = Convert.ToString(ifLay.FeatureClass.FeatureClassID);
                        featureName = ifDataset.Name;
                        dataSource = GetDatabaseConnectionString(ifDataset.Workspace);

                        // The same Shape or Layer choice as the top-level branch, but parented to
                        // the group.
                        if (layerID == "-1")
                        {
                            LayerItems.Add(new LayerCollection { LayerID = layerName, LayerName = layerName, LayerParentName = _parentlayerName, LayerType = "Shape", LayerDataSource = dataSource, DisplayLayerName = layerName, FeatureClassName= featureName });
                            LayerItems.Add(new LayerCollection { LayerID = dataSource, LayerName = dataSource, LayerParentName = layerName, LayerType = "Datasource", LayerDataSource = null, DisplayLayerName = dataSource, FeatureClassName= null });
                        }
                        else
                        {
                            LayerItems.Add(new LayerCollection { LayerID = layerID, LayerName = layerName, LayerParentName = _parentlayerName, LayerType = "Layer", LayerDataSource = dataSource, DisplayLayerName = layerName, FeatureClassName = featureName });
                            LayerItems.Add(new LayerCollection { LayerID = dataSource, LayerName = dataSource, LayerParentName = layerID, LayerType = "Datasource", LayerDataSource = null, DisplayLayerName = dataSource, FeatureClassName = null });
                        }
                        layerParentFlag = 1;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(parentlayerName) && string.IsNullOrEmpty(_parentlayerName))
                        {
                            _parentlayerName = layer.Name + grpId;
                        }
                        else if (string.IsNullOrEmpty(_parentlayerName))
                        {
                            _parentlayerName = parentlayerName;
                        }

                        // Each nested group takes a new counter value, writes its Group row under
                        // the current group, and is expanded with that same ID as its children's
                        // parent.
                        grpId++;
                        LayerItems.Add(new LayerCollection { LayerID = layerName + grpId, LayerName = layerName + grpId, LayerParentName = _parentlayerName, LayerType = "Group", LayerDataSource = null, DisplayLayerName = layerName, FeatureClassName = null });
                        // _lay is replaced by each nested group's result, so the method returns
                        // the last nested group's result, or null when the group has none.
                        _lay = LayerByFeatureClass(icomSubLayer.get_Layer(i), layerName + grpId);
                        layerParentFlag = 1;
                    }
                }
            }
            return _lay;
        }
       
        /// <summary>
        /// This method will get table from the table of content.
        /// </summary>
        /// <param name="map">Reference map.</param>
        public void GetTableFromTOC(object map)
        {
            IApplication pApp;
            IMxDocument pMxDoc;
            IMap pMap = null;

            if (map is IMxApplication)
            {
                pApp = map as IApplication;
                pMxDoc = (IMxDocument)pApp.Document;
                pMap = pMxDoc.FocusMap;
            }
            else if (map is IMxDocument)
            {
                pMxDoc = map as IMxDocument;
                pMap = pMxDoc.FocusMap;
            }
            else if (map is IMap)
            {
                pMap = map as IMap;
            }

            int i;
            // Standalone tables are reached through the map's ITableCollection interface.
            ITableCollection tableMap = (ITableCollection)pMap;
            ITable pStTable = null;
            string layername = string.Empty;
            string dataSource = string.Empty;

            if (tableMap.TableCount > 0)
            {
                for (i = 0; i <= tableMap.TableCount - 1; i++)
                {
                    pStTable = tableMap.get_Table(i);
                    IDataset ifDataSet = (IDataset)pStTable;
                    // Tables with a null dataset or a "Text File" category are left out.
                    if (ifDataSet == null || ifDataSet.Category == "Text File")
                    {
                        continue;
                    }
                    layername = ifDataSet.Name;
                    dataSource = GetDatabaseConnectionString(ifDataSet.Workspace);
                    // A table is keyed by its dataset name, which also fills FeatureClassName, and
                    // it has no parent row.
                    LayerItems.Add(new LayerCollection { LayerID = layername, LayerName = layername, LayerParentName = null, LayerType = "Table", LayerDataSource = dataSource, DisplayLayerName = layername, FeatureClassName = layername });
                    LayerItems.Add(new LayerCollection { LayerID = dataSource, LayerName = dataSource, LayerParentName = layername, LayerType = "Datasource", LayerDataSource = null, DisplayLayerName = dataSource, FeatureClassName = null });
                }
            }
        }

        /// <summary>
        /// Method to check the passed value is numeric or not.
        /// </summary>
        /// <param name="number">Value to be checked for numeric.</param>
        /// <returns>Return true if passed value is numeric.</returns>
        public static bool IsNumeric(string number)
        {
            try
            {
                // Only whole numbers in Int32 range under the current culture pass: "42" and " -7
                // " give true, while "12.5", "3000000000", "" and null give false because of the
                // caught exception.
                int.Parse(number);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// This method will create a text file.
        /// </summary>
        /// <param name="directoryPath">Path of the folder where to create a content file.</param>
        /// <param name="fileName">File name that should be created.</param>
        public static void CreateTextFile(string directoryPath, string fileName)
        {
            // The folder is created when missing, and then an empty file is created in it.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
                FileStream fs = File.Create(directoryPath + "\\" + fileName);
                fs.Close();
                return;
            }
            else
            {
                // An existing file is left untouched rather than truncated.
                if (!File.Exists(directoryPath + "\\" + fileName))
                {
                    FileStream fs = File.Create(directoryPath + "\\" + fileName);
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// This method will write a file content into a text file.
        /// </summary>
        /// <param name="filePath">Path of the file to which text has to be written.</param>
        /// <param name="fileText">Text that has to be written.</param>
        public static void WriteTextFile(string filePath, string fileText)
        {
            // Appends one line and creates the file when it doesn't exist; the folder must already
            // exist.
            File.AppendAllText(filePath, fileText + Environment.NewLine);
        }
        /// <summary>
        /// This method will copy the files from source to target path.
        /// </summary>
        /// <param name="sourceFilePath">Source path of the file to be copied.</param>
        /// <param name="targetDirectory">Target path where file to be copied.</param>
        public static void CopyFiles(string sourceFilePath, string targetDirectory)
        {
            // targetDirectory is used as the full target file path, and the existing file is
            // deleted because File.Copy without overwrite throws when the target exists.
            if (File.Exists(targetDirectory))
            {
                File.Delete(targetDirectory);
            }
            File.Copy(sourceFilePath, targetDirectory);
        }
        /// <summary>
        /// This method will zip the folder.
        /// </summary>
        /// <param name="folderTobeZipped">Path of the folder that has to be zipped.</param>
        /// <param name="zipPath">Path of the zip folder.</param>
        public static void ZipFolder(string folderTobeZipped, string zipPath)
        {
            // Entries are stored relative to the folder without the folder itself, and the call
            // throws if zipPath already exists.
            ZipFile.CreateFromDirectory(folderTobeZipped, zipPath);
        }

        /// <summary>
        /// This method will delete all the files and folders from the given folder path.
        /// </summary>
        /// <param name="folderPath">Folder path from which file and folders has to be deleted.</param>
        public static void DeleteAllFilesAndFoldersFromFolder(string folderPath)
        {
            // Empties the folder but keeps it.
            DirectoryInfo di = new DirectoryInfo(folderPath);

            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                // Recursive delete removes each subfolder with all of its contents.
                dir.Delete(true);
            }
        }

        /// <summary>
        /// This method will deserialize the Settings.json and will return the object.
        /// </summary>
        /// <returns>Deserialized object.</returns>
        public static object GetJsonObject()
        {
            object jsonObject = null;
            // Returns null when Settings.json is missing.
            if (File.Exists(settingFilePath))
            {
                string jsonObjectString = File.ReadAllText(settingFilePath);
                // Deserializing with no target type gives a JSON token, such as a JObject for an
                // object, rather than SettingFileElements.
                jsonObject = JsonConvert.DeserializeObject(jsonObjectString);
            }

            return jsonObject;
        }

        /// <summary>
        /// This method will initiate the logging mechanism.
        /// </summary>
        public static void ConfigureLog4Net()
        {
            string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string log4netConfigPath = Path.Combine(assemblyFolder, "log4net.config");
            // Without log4net.config beside the assembly, log4net is left unconfigured.
            if (File.Exists(log4netConfigPath))
            {
                FileInfo fileInfo = new FileInfo(log4netConfigPath);
                XmlConfigurator.Configure(fileInfo);
            }
        }

        /// <summary>
        /// Get the databse path.
        /// </summary>
        /// <param name="workSpace">Workspace object.</param>
        /// <returns>Return the connected database path.</returns>
        public static string GetDatabaseConnectionString(IWorkspace workSpace)
        {
            // Two or fewer properties are taken as a file-based workspace whose first value is its
            // path. Otherwise the SERVER, DATABASE and VERSION properties, found by name, fill the
            // Server, Database and Version labels; a missing one leaves its label empty.
            string dataSource = string.Empty;
            IPropertySet pPropertySet = workSpace.ConnectionProperties;
            object pKeys, pValues;
            pPropertySet.GetAllProperties(out pKeys, out pValues);
            Array p_Key = (Array)pKeys;
            Array p_Value = (Array)pValues;
            if (p_Key.Length <= 2)
            {
                // For example, a file geodatabase whose only property is its path returns that
                // path as is.
                dataSource = Convert.ToString(p_Value.GetValue(0));
            }
            else if (p_Key.Length > 2)
            {
                object server = null, database = null, version = null;
                for (int i = 0; i < p_Key.Length; i++)
                {
                    // Keys are compared in upper case, so "Server" and "SERVER" both match; for
                    // example SERVER "gis01", no DATABASE and VERSION "sde.DEFAULT" give "Server:
                    // gis01 Database:  Version: sde.DEFAULT".
                    string key = Convert.ToString(p_Key.GetValue(i)).ToUpperInvariant();
                    if (key == "SERVER") server = p_Value.GetValue(i);
                    else if (key == "DATABASE") database = p_Value.GetValue(i);
                    else if (key == "VERSION") version = p_Value.GetValue(i);
                }
                dataSource = "Server: " + Convert.ToString(server) + " Database: " + Convert.ToString(database) + " Version: " + Convert.ToString(version);
            }
            return dataSource;
        }
        #endregion Private Methods
    }
}

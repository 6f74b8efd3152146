/*
 * Lets the user pick map layers and tables in a checkable tree and packages them, along with any
 * extra files chosen in FileSelectorForm, into a timestamped zip in the configured package folder.
 * On load, the form reads SubmitterUtil.LayerItems into a DataTable and turns it into nodes under
 * a Layers root. It records every node in a flat list and re-checks what the last successful run
 * exported. Processing then copies the extra files into a temporary folder, creates a file
 * geodatabase there, exports the checked feature classes and tables whose name-and-connection keys
 * match tree nodes, zips the folder and calls a configured URL with the zip path. The flags
 * isCancel and isClosedClicked are set by the Close and Cancel buttons or by failures, and each
 * step polls them to stop the run.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.SystemUI;
using CalsaVex.SubmitterUtils;
using log4net;
using log4net.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalsaVex.ToolForms
{
    public partial class TOCForm : Form
    {
        /// <summary>
        /// Holds one row per entry of SubmitterUtil.LayerItems. RecurseRows queries it with Select
        /// on ParentName and LayerID to find each node's child rows.
        /// </summary>
        DataTable layersDataTable;
        /// <summary>
        /// Keys of the form LayerID-DataSource for layers already placed in the tree. CreateNodes
        /// renews the list for each build, and RecurseRows drops any row whose key is already
        /// listed, so a layer reachable from several rows appears once.
        /// </summary>
        List<string> addedLayersNode;
        /// <summary>
        /// These three hold the row RecurseRows is handling at the moment. They are static because
        /// FindNode, a static predicate handed to List.Find, reads layerID while Find runs.
        /// </summary>
        static string layerID;
        static string layerType;
        static string layerDataSource;
        IApplication mapApplication;
        /// <summary>
        /// Every node under the Layers root, in depth-first pre-order, with the root itself
        /// excluded. GetNodesRecursive fills it once at load; it is then used for the
        /// duplicate-name check, for collecting checked items and for restoring earlier selections.
        /// </summary>
        List<TreeNode> tocNodes;
        /// <summary>
        /// Descendants of the node whose check started a round in TreeviewTOC_AfterCheck; its count
        /// becomes totalDescendents.
        /// </summary>
        List<TreeNode> nodeCollection;
        /// <summary>
        /// Keys of the form name$connection for checked Layer and Shape nodes. The feature class
        /// export looks up each map dataset's key here and removes the key once that dataset is
        /// exported. checkedTableCollection does the same for Table nodes.
        /// </summary>
        List<string> checkedFeatureClassCollection;
        List<string> checkedTableCollection;
        /// <summary>
        /// Every feature class that CreateFeatureClassCollection finds in the map's layers, checked
        /// or not. ExportFeatureclassesToFilegeodatabase filters it against
        /// checkedFeatureClassCollection.
        /// </summary>
        List<IFeatureClass> featClassList;
        /// <summary>
        /// Result of the last geoprocessing tool run. Nothing in the form resets it to null, so
        /// once any tool has run, CancelandCloseProcess cancels this result instead of deleting the
        /// temporary folder.
        /// </summary>
        private IGeoProcessorResult results;
        /// <summary>
        /// Win32 tree view values used by HideCheckBox. TVIF_STATE marks the state fields of TVITEM
        /// as valid, and TVIS_STATEIMAGEMASK selects the state image bits that hold the check box.
        /// TV_FIRST plus 63 is the Unicode set-item message, which matches the Auto character set
        /// of TVITEM.
        /// </summary>
        private const int TVIF_STATE = 0x8;
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TV_FIRST = 0x1100;
        private const int TVM_SETITEM = TV_FIRST + 63;
        /// <summary>
        /// Counters for TreeviewTOC_AfterCheck. totalDescendents is the descendant count of the
        /// node that started a check round, and CheckAllChildNodes bumps totalCheckedNodes. When
        /// the two are equal, the duplicate-name check runs and both go back to zero.
        /// </summary>
        private int totalDescendents = 0;
        private int totalCheckedNodes = 0;
        /// <summary>
        /// Set just before code checks a node during restore, so the AfterCheck event that follows
        /// skips counting descendants once and clears the flag.
        /// </summary>
        private bool isPrevioulystoredFeatureclassortableavailable = false;
        /// <summary>
        /// Lets the duplicate warning appear once per check round. It is cleared after the warning
        /// is shown and set again when the counters reset.
        /// </summary>
        private bool displayMessageBox = true;
        /// <summary>
        /// One geoprocessor is shared by every tool run in the form, so GetMessages after a failure
        /// reports on the last tool executed.
        /// </summary>
        Geoprocessor genearlGeoProcessor = new Geoprocessor();
        /// <summary>
        /// currentFileLogPath gathers one line per dataset exported in this run. After a run that
        /// was not cancelled, it is moved onto previousFileLogPath, which the next load reads to
        /// re-check those nodes.
        /// </summary>
        string currentFileLogPath = string.Empty;
        string previousFileLogPath = string.Empty;
        private string tempFileStorage = string.Empty;
        /// <summary>
        /// Folder for finished zip packages, read from the PackageFilePath setting at load. The
        /// temporary package folder and the pruning of old packages both work inside it.
        /// </summary>
        private string packagePath = string.Empty;
        /// <summary>
        /// Temporary folder inside packagePath. It receives the copied extra files, the CSV listing
        /// of checked items and the file geodatabase, and is then zipped.
        /// </summary>
        private string gdbStorageDir = string.Empty;
        /// <summary>
        /// Folder of the running assembly; the TemporaryFiles folder that holds the two selection
        /// logs lives under it.
        /// </summary>
        string submitterPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// SendMessage overload that passes a TVITEM by reference; only HideCheckBox uses it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref TVITEM lParam);
        ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set by CancelandCloseProcess when a tool result exists. Each export step that sees it
        /// clears it and stops, and the click handler skips zipping when it is still set.
        /// </summary>
        bool isCancel = false;
        /// <summary>
        /// Set by the Close and Cancel buttons and by several failure paths. Later steps return
        /// early while it is true, and UpdateProgressBar then holds the bar at zero.
        /// </summary>
        private bool isClosedClicked = false;
        /// <summary>
        /// Integer SendMessage overload, used by TOCForm_MouseDown to start a window drag.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION tells Windows that a left press landed on the
        /// title bar, which starts its window-move loop.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// The LogName global property is set first, so it already holds the log file path when
        /// SubmitterUtil.ConfigureLog4Net runs.
        /// </summary>
        public TOCForm()
        {
            //Set the log file path
            log4net.GlobalContext.Properties["LogName"] = Path.Combine(SubmitterUtil.logPath, "CaldeTixLog.log");
            SubmitterUtil.ConfigureLog4Net();
            InitializeComponent();
        }

        /// <summary>
        /// Removes the check box from a single node by setting its state image to none through
        /// TVM_SETITEM. The state mask limits the change to the state image bits, so the node's
        /// other state is left alone. The node must already belong to the tree so that its Handle
        /// exists. Setting Checked later writes the state image again, which is why
        /// CheckAllChildNodes calls this again for Datasource nodes.
        /// </summary>
        private void HideCheckBox(TreeView tvw, TreeNode node)
        {
            TVITEM tvi = new TVITEM();
            tvi.hItem = node.Handle;
            tvi.mask = TVIF_STATE;
            tvi.stateMask = TVIS_STATEIMAGEMASK;
            tvi.state = 0;
            SendMessage(tvw.Handle, TVM_SETITEM, IntPtr.Zero, ref tvi);
        }

        /// <summary>
        /// Resets the progress display, reads the package folder from settings, removes a leftover
        /// temporary folder and then builds the tree. The order matters: CreateData fills the table
        /// that CreateNodes reads, CreateNodes adds the Layers root that GetNodesRecursive walks,
        /// and tocNodes must be filled before GetPreviouslySelectedLayers searches it.
        /// </summary>
        internal void frmTOC_Load(object sender, EventArgs e)
        {
            isCancel = false;
            progressBar.Visible = true;
            // The bar starts empty for each opening of the form; the label is cleared and later
            // shows the current packaging step.
            progressBar.Value = 0;
            progressBar.Refresh();
            progressLable.Text = "";

            //get the package path from the Settings.json file
            dynamic submitterJsonData = SubmitterUtil.GetJsonObject();
            // When the settings can't be read, packagePath stays empty, so the temporary folder
            // path resolves relative to the working directory.
            if (submitterJsonData != null)
            {
                packagePath = Convert.ToString(submitterJsonData["PackageFilePath"].Value);
            }

            //Delete the temporary package folder if it was created previously but not deleted successfully 
            if (Directory.Exists(Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName)))
            {
                // A folder left by an earlier run is removed with all its contents, so copies and
                // geodatabases from that run don't end up in the next zip.
                Directory.Delete(Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName), true);
            }

            //Create and populate the layers data table variable
            CreateData();

            //populate the TOC Tree View
            CreateNodes();
            tocNodes = new List<TreeNode>();
            // Nodes[0] is the Layers root added by CreateNodes. Walking it hides the Datasource
            // check boxes and fills tocNodes in pre-order.
            TreeNode treeNode = TreeviewTOC.Nodes[0];
            GetNodesRecursive(treeNode);
            treeNode.ExpandAll();
            TreeviewTOC.TopNode = TreeviewTOC.Nodes[0];

            //set datafile log variable to be used in the package
            tempFileStorage = Path.Combine(submitterPath, "TemporaryFiles");
            // Only the current log is created here. The previous log exists only after an earlier
            // successful run has moved the current one onto it.
            currentFileLogPath = Path.Combine(tempFileStorage, "OtherFilelogFeature_Current.txt");
            SubmitterUtil.CreateTextFile(tempFileStorage, "OtherFilelogFeature_Current.txt");
            previousFileLogPath = Path.Combine(tempFileStorage, "OtherFilelogFeature_Previous.txt");
            //Read previously stored Layers from file Log
            GetPreviouslySelectedLayers();
        }

        /// <summary>
        /// Walks the tree depth-first in pre-order, so Layers &gt; A &gt; (A1, A2), B gives A, A1,
        /// A2, B. Datasource nodes lose their check boxes on the way. An exception is logged and
        /// shown, and it ends the walk of the level where it happened.
        /// </summary>
        private void GetNodesRecursive(TreeNode parentNode)
        {
            try
            {
                foreach (TreeNode n in parentNode.Nodes)
                {
                    if (Convert.ToString(n.Tag) == "Datasource")
                    {
                        HideCheckBox(TreeviewTOC, n);
                    }
                    tocNodes.Add(n);
                    GetNodesRecursive(n);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in Getting layer Node recursively", ex);
                MessageBox.Show("Error in Getting layer Node recursively", "Layer Node Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// The same pre-order walk, without touching check boxes. The caller must create
        /// nodeCollection first, since this method only appends to it. A leaf adds nothing, giving
        /// a count of 0.
        /// </summary>
        private void GetAllDescendents(TreeNode parentNode)
        {
            try
            {
                foreach (TreeNode n in parentNode.Nodes)
                {
                    nodeCollection.Add(n);
                    GetAllDescendents(n);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in Getting layer Node recursively", ex);
                MessageBox.Show("Error in Getting layer Node recursively", "Layer Node Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds the layer table from SubmitterUtil.LayerItems. The Add calls fix the column
        /// order, and each row is added as a positional array. So LayerName, LayerID, ParentName,
        /// LayerType, DataSource, DisplayLayerName and FeatureClassName must stay in this order in
        /// both places.
        /// </summary>
        private void CreateData()
        {
            layersDataTable = new DataTable("LayerCollection");
            //Declare DataColumn and DataRow variables.
            //Create new DataColumn objects and add the columns to data table
            layersDataTable.Columns.Add("LayerName", typeof(System.String));
            DataColumn layerIDColumn = new DataColumn("LayerID", typeof(System.String));
            DataColumn layerParentColumn = new DataColumn("ParentName", typeof(System.String));
            DataColumn layerTypeColumn = new DataColumn("LayerType", typeof(System.String));
            DataColumn layerDatasourceColumn = new DataColumn("DataSource", typeof(System.String));
            DataColumn displayLayerNameColumn = new DataColumn("DisplayLayerName", typeof(System.String));
            DataColumn fcNameColumn = new DataColumn("FeatureClassName", typeof(System.String));

            // The columns allow nulls so that an item missing a value still loads. RecurseRows
            // reads the values through ToString and Convert.ToString, which turn DBNull into an
            // empty string.
            layerIDColumn.AllowDBNull = true;
            layerParentColumn.AllowDBNull = true;
            layerTypeColumn.AllowDBNull = true;
            layerDatasourceColumn.AllowDBNull = true;
            displayLayerNameColumn.AllowDBNull = true;
            fcNameColumn.AllowDBNull = true;
            layersDataTable.Columns.Add(layerIDColumn);
            layersDataTable.Columns.Add(layerParentColumn);
            layersDataTable.Columns.Add(layerTypeColumn);
            layersDataTable.Columns.Add(layerDatasourceColumn);
            layersDataTable.Columns.Add(displayLayerNameColumn);
            layersDataTable.Columns.Add(fcNameColumn);

            //Add datarow to the data table
            try
            {
                //get the collection of layers from class
                List<SubmitterUtils.LayerCollection> layers = SubmitterUtil.LayerItems;
                foreach (SubmitterUtils.LayerCollection layer in layers)
                {
                    // Values are placed by position and must follow the column order set above.
                    layersDataTable.Rows.Add(new object[] { layer.LayerName, layer.LayerID, layer.LayerParentName, layer.LayerType, layer.LayerDataSource, layer.DisplayLayerName, layer.FeatureClassName });
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in Creating Data and adding to Layer Table", ex);
                MessageBox.Show("Error in Creating Data and adding to Layer Table", "Error: Data Creation", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// populate the TOC Tree View
        /// </summary>
        private void CreateNodes()
        {
            // The rows are copied into an array because RecurseRows takes the full set as its top
            // level. With isforallLyrs true, it skips Datasource rows there, so those rows only
            // appear when reached as children of the layer they belong to.
            DataRow[] rows = new DataRow[layersDataTable.Rows.Count];
            try
            {
                layersDataTable.Rows.CopyTo(rows, 0);
                //Keep a list of added Nodes to prevent duplicates
                addedLayersNode = new List<string>();

                // BeginUpdate holds back redrawing until EndUpdate, so the whole tree appears at
                // once.
                TreeviewTOC.BeginUpdate();
                TreeviewTOC.Nodes.Clear();
                //gets the nodes
                TreeNode[] treeChild = RecurseRows(rows, true);

                // Every built node goes under a single Layers root, which frmTOC_Load reads back
                // as Nodes[0].
                TreeNode rootNode = new TreeNode("Layers");
                TreeviewTOC.Nodes.Add(rootNode);
                rootNode.Nodes.AddRange(treeChild);
                TreeviewTOC.EndUpdate();
            }
            catch (Exception ex)
            {
                logger.Error("Error in creating TOC Nodes", ex);
                MessageBox.Show("Error in creating TOC Nodes", "Node Creation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns rows into tree nodes and calls itself on each node's child rows. A row is built
        /// but dropped when its LayerID-DataSource key is already in addedLayersNode, or when
        /// FindNode matches a sibling already built at this level. Errors are logged and shown, and
        /// the nodes built so far are still returned.
        /// </summary>
        private TreeNode[] RecurseRows(DataRow[] rows, Boolean isforallLyrs)
        {
            var childs = new List<TreeNode>();
            TreeNode child = null;

            try
            {
                foreach (var row in rows)
                {
                    // Name is FeatureClassName, or LayerName when that is empty. Text is LayerName
                    // for Datasource rows and DisplayLayerName for the rest, and Tag is the layer
                    // type that the rest of the form tests. For the Datasource child of a layer,
                    // Name becomes the connection part of the keys built in
                    // GetCheckedFeatureClassAndTablesFromTOC. The row's ID, type and data source
                    // go into the static fields so FindNode can read them.
                    child = new TreeNode(row["LayerName"].ToString());
                    //Get the Layer's ID or the datasource ID and Layer Type
                    layerID = row["LayerID"].ToString();
                    layerType = Convert.ToString(row["LayerType"]);
                    layerDataSource = Convert.ToString(row["DataSource"]);

                    //Attach feature class name to the treenode.name property
                    if (string.IsNullOrEmpty(row["FeatureClassName"].ToString()))
                        child.Name = row["LayerName"].ToString();
                    else
                        child.Name = row["FeatureClassName"].ToString();
                    //attach Layer's name to the treenode.text property
                    if (layerType == "Datasource")
                    {
                        child.Text = row["LayerName"].ToString();
                    }
                    else
                        child.Text = row["DisplayLayerName"].ToString();

                    //Use the tag property to identify the treenode as a folder or a layer
                    child.Tag = layerType;

                    //skip datasource rows at the top level
                    if ((layerType == "Datasource") & isforallLyrs)
                    { continue; }

                    //check if treenode was already added using the custom key StringName:ID
                    if (!addedLayersNode.Contains(layerID + "-" + layerDataSource))
                    {
                        // The key joins LayerID and DataSource, so the same layer ID under two
                        // data sources gives two nodes. FindNode then compares the static layerID
                        // with the Names of nodes already built at this level, and a row that
                        // matches one of them is not added again.
                        if (childs.Find(FindNode) == null)
                        {
                            DataRow[] childRows = null;
                            //check if ID is numeric if yes don't use layerDataSource for search as 
                            //this is a GroupLayer with subgrouplayer in it
                            if (SubmitterUtil.IsNumeric(layerID) || (layerType == "Table") || (layerType == "Shape"))
                            {
                                // For numeric IDs, Table rows and Shape rows, the children are
                                // rows whose ParentName is this LayerID and whose own LayerID
                                // equals this row's DataSource. That picks out the matching data
                                // source row. Single quotes are doubled to escape them in the
                                // Select filter, so O'Brien becomes 'O''Brien'.
                                childRows = layersDataTable.Select("ParentName = '" + Convert.ToString(row["LayerID"]).Replace("'", "''") + "' AND LayerID='" + layerDataSource.Replace("'", "''") + "'");

                            }
                            else
                            {
                                // Any other row takes every row that names its LayerID as parent.
                                childRows = layersDataTable.Select("ParentName = '" + Convert.ToString(row["LayerID"]).Replace("'", "''") + "'");
                            }
                            // Datasource and Group keys never enter addedLayersNode, so those
                            // nodes can appear in more than one place in the tree.
                            if (childRows.Length > 0)
                            {
                                //add the current layerID to the addednode list. Do not add for datasource name, this name may be repeatable
                                if (layerType != "Datasource" && layerType != "Group")
                                    addedLayersNode.Add(layerID + "-" + layerDataSource);
                                //get the child treenode nodes by calling this function recursively
                                var tChild = RecurseRows(childRows, false);
                                //add treenodes collection to childnode
                                child.Nodes.AddRange(tChild);
                            }
                            //add the current layerID to the addednode list. Do not add for datasource name, this name may be repeatable
                            if (layerType != "Datasource" && layerType != "Group")
                                addedLayersNode.Add(layerID + "-" + layerDataSource);
                            // Nodes are returned in row order, and callers attach them with
                            // AddRange.
                            childs.Add(child);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in getting child TOC node", ex);
                MessageBox.Show("Error in getting child TOC node", "Error:Child Node Creation", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return childs.ToArray();
        }

        /// <summary>
        /// Predicate for List.Find over the sibling list. A leaf matches when its Name equals
        /// layerID. For a node with children, the node's own Name is not compared. Instead, every
        /// child at a level is compared, then the walk moves into the last child of that level and
        /// repeats until it reaches a leaf. For A with children B and C, where C has child D, it
        /// compares B, C and D.
        /// </summary>
        private static bool FindNode(TreeNode n)
        {
            if (n.Nodes.Count == 0) return (n.Name == layerID);

            while (n.Nodes.Count > 0)
            {
                foreach (TreeNode t in n.Nodes)
                {
                    if (t.Name == layerID) return true;
                    n = t;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets every descendant to the given state. Each assignment raises AfterCheck with action
        /// Unknown; that event does not cascade again but does compare the counters.
        /// totalCheckedNodes grows for each Datasource node and each node that has children, while
        /// leaves of other types add nothing.
        /// </summary>
        void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = nodeChecked;
                //if Layer is data source, hide the check box
                if (Convert.ToString(node.Tag) == "Datasource")
                {
                    // Setting Checked writes the node's state image again, so the Datasource check
                    // box is hidden once more.
                    HideCheckBox(TreeviewTOC, node);
                    totalCheckedNodes++;
                }
                // A node with children is counted and then filled recursively, so its whole
                // subtree takes the same state.
                if (node.Nodes.Count > 0)
                {
                    totalCheckedNodes++;
                    // If the current node has child nodes, call the CheckAllChildsNodes method recursively.
                    this.CheckAllChildNodes(node, nodeChecked);
                }
            }
        }

        /// <summary>
        /// Runs for user checks and for every Checked change made in code. A round starts when
        /// totalDescendents is 0: the descendants are counted, and a user action cascades the new
        /// state down. When the counters match, a duplicate-name check over checked Layer, Shape
        /// and Table nodes ends the round. Example, layer L with one Datasource child D:
        /// totalDescendents becomes 1. Checking D raises a nested event that sees 0 against 1 and
        /// skips. The cascade then raises totalCheckedNodes to 1, and the outer event runs the
        /// check.
        /// </summary>
        private void TreeviewTOC_AfterCheck(object sender, TreeViewEventArgs e)
        {
            string FeatClass = string.Empty;
            string FCName = string.Empty;
            //Just to prevent duplicate checks that ellaborates on alignment issues
            if (!isPrevioulystoredFeatureclassortableavailable && totalDescendents == 0)
            {
                nodeCollection = new List<TreeNode>();
                GetAllDescendents(e.Node);
                totalDescendents = nodeCollection.Count;
            }
            else
            {
                // The restore flag covers exactly one event. It is cleared here, and this event
                // reuses whatever totalDescendents already holds.
                isPrevioulystoredFeatureclassortableavailable = false;
            }

            // Unknown means the change came from code; only mouse or keyboard actions cascade to
            // children.
            if (e.Action != TreeViewAction.Unknown)
            {
                if (e.Node.Nodes.Count > 0)
                {
                    this.CheckAllChildNodes(e.Node, e.Node.Checked);
                }
            }

            //check if all items in TOC are checked by the user and display warning if there are duplicate feature class or table checked by the user
            string strMessage = string.Empty;
            // A checked leaf with no children gives 0 against 0, so the duplicate check runs
            // straight away.
            if (totalCheckedNodes == totalDescendents)
            {
                List<string> checkedNames = new List<string>();
                // Only Layer, Shape and Table nodes take part; Group and Datasource names are
                // ignored.
                foreach (TreeNode n in tocNodes)
                {
                    if (Convert.ToString(n.Tag) == "Layer" || Convert.ToString(n.Tag) == "Shape" || Convert.ToString(n.Tag) == "Table")
                    {
                        if (n.Checked)
                        {
                            // Names are compared on the part after the last dot, so owner.Parcels
                            // and Parcels count as the same name. The grouping below also ignores
                            // case.
                            if (n.Name.Contains("."))
                                FCName = n.Name.Substring(n.Name.LastIndexOf(".") + 1).Trim();
                            else
                                FCName = n.Name;
                            checkedNames.Add(FCName);
                        }
                    }
                }

                if (checkedNames != null && checkedNames.Count > 0)
                {
                    //Fetch Duplicate Values
                    var duplicatedValues = checkedNames.GroupBy(item => item, StringComparer.OrdinalIgnoreCase)
                                      .Where(g => g.Count() > 1)
                                      .Select(g => g.Key).ToList();
                    //Display Warning if duplicate values are found
                    if (duplicatedValues.Count > 0)
                    {
                        foreach (string str in duplicatedValues)
                        {
                            FeatClass = FeatClass + "\t• " + str + Environment.NewLine;
                        }
                        if (displayMessageBox)
                        {
                            // The short message is chosen when totalCheckedNodes is 1. Otherwise
                            // the duplicated names are listed one per line.
                            if (totalCheckedNodes == 1)
                                strMessage = "You have selected either a duplicate feature class name or table." + Environment.NewLine + "Please verify and either select one of the layers or change" + Environment.NewLine + "the feature class name if you need to submit data." + Environment.NewLine + "If you have questions or need help, please contact CaldeTix support.";
                            else
                                strMessage = "Below is a list of the feature class names or tables that have duplicates:" + Environment.NewLine + Environment.NewLine + FeatClass + Environment.NewLine + "Please verify and either select one of the" + Environment.NewLine + "layers or change the feature class name if you need to submit data." + Environment.NewLine + "If you have questions or need help please contact CaldeTix support." + Environment.NewLine + "The duplicate feature class or tables will be un-selected." + Environment.NewLine + "All other layers/tables will be selected.";
                            MessageBox.Show(strMessage, "Duplicate Feature Class or Table", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // Cleared before the unchecking below, because each uncheck raises
                            // AfterCheck again while the counters are still equal.
                            displayMessageBox = false;
                        }
                        //Uncheck the TOC # remove from checked collection
                        foreach (string str in duplicatedValues)
                        {
                            // Every checked node whose short name is duplicated gets unchecked, so
                            // all copies drop out, not all but one.
                            foreach (TreeNode n in tocNodes)
                            {
                                if (n.Checked)
                                {
                                    if (n.Name.Contains("."))
                                        FCName = n.Name.Substring(n.Name.LastIndexOf(".") + 1).Trim();
                                    else
                                        FCName = n.Name;

                                    if (FCName.ToUpper() == str.ToUpper())
                                    {
                                        n.Checked = false;
                                    }
                                }
                            }
                        }
                    }
                }
                // Resetting both counters ends the round, so the next check, by the user or by
                // code, starts counting afresh.
                totalDescendents = 0;
                totalCheckedNodes = 0;
                nodeCollection = new List<TreeNode>();
                displayMessageBox = true;
            }
        }

        /// <summary>
        /// FileSelectorForm keeps the chosen files in its static fileTable. PackageOtherFiles reads
        /// that table later through its FilePath, FileName and FileSize columns.
        /// </summary>
        private void AddFilesButton_Click(object sender, EventArgs e)
        {
            FileSelectorForm fileSelector = new FileSelectorForm();
            fileSelector.ShowDialog();
        }

        /// <summary>
        /// Adds the feature class of every feature layer reachable from a map layer to
        /// featClassList, descending into composite layers. Layers that are not feature layers fall
        /// out at the as cast. For a composite layer, the first sublayer is probed first. If its
        /// dataset is null or its category starts with CAD, the whole group is skipped. If the
        /// first sublayer is not a feature layer, the cast throws into the empty catch and the loop
        /// still runs.
        /// </summary>
        private void CreateFeatureClassCollection(ESRI.ArcGIS.Carto.ILayer layer)
        {
            IFeatureLayer checkFeatLayer;
            IFeatureClass FeatClassToStore;
            ICompositeLayer cmpLayer;
            if (!(layer is ICompositeLayer))
            {
                //is a simple layer
                try
                {
                    checkFeatLayer = layer as IFeatureLayer;
                    if (checkFeatLayer == null)
                    {
                        return;
                    }
                }
                catch
                {
                    return;
                }
                FeatClassToStore = checkFeatLayer.FeatureClass;
                featClassList.Add(FeatClassToStore);
            }
            else
            {
                cmpLayer = (ICompositeLayer)layer;
                if (cmpLayer.Count > 0)
                {
                    try
                    {
                        checkFeatLayer = (IFeatureLayer)cmpLayer.Layer[0];
                        IDataset cmpLyrClass = (IDataset)checkFeatLayer.FeatureClass;
                        if (cmpLyrClass == null || cmpLyrClass.Category.StartsWith("CAD "))
                        {
                            //No need to process if it is a CAD layer
                            return;
                        }
                    }
                    catch
                    {
                    }

                }

                // Each non-composite sublayer is added unless it is not a feature layer or its
                // dataset is null or CAD. Composite sublayers are handled by a recursive call.
                for (int i = 0; i <= cmpLayer.Count - 1; i++)
                {
                    if (!(cmpLayer.Layer[i] is ICompositeLayer))
                    {
                        checkFeatLayer = cmpLayer.Layer[i] as IFeatureLayer;
                        if (checkFeatLayer == null)
                        {
                            continue;
                        }
                        IDataset cmpLyrClass = (IDataset)checkFeatLayer.FeatureClass;
                        if (cmpLyrClass == null || cmpLyrClass.Category.StartsWith("CAD "))
                        {
                            //No need to process if it is a CAD layer
                            continue;
                        }
                        FeatClassToStore = checkFeatLayer.FeatureClass;
                        featClassList.Add(FeatClassToStore);
                    }
                    else
                    { CreateFeatureClassCollection(cmpLayer.Layer[i]); }

                }
            }
        }

        /// <summary>
        /// Runs the whole packaging sequence on the UI thread: collect the checked items, copy the
        /// extra files, create the geodatabase, gather the map's feature classes, export, rotate
        /// the selection log, zip, prune old packages and open the web page. The helpers report
        /// their own failures and reset the controls. This method mostly just returns when a helper
        /// signals failure through its return value or the shared flags.
        /// </summary>
        private void ProcessPackageButton_Click(object sender, EventArgs e)
        {
            isClosedClicked = false;
            //Delete the temporary package folder if it was created previously but not deleted successfully 
            if (Directory.Exists(Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName)))
            {
                // Leftovers from an earlier run are removed so the zip holds only this run's
                // output.
                Directory.Delete(Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName), true);
            }
            //get the active map 
            mapApplication = SubmitterUtil.mappingApplication;
            // The document is cast to IMxDocument, the ArcMap document interface; its FocusMap
            // supplies the layers and tables.
            IMxDocument mxDoc = (IMxDocument)mapApplication.Document;


            string fileGdbPath = string.Empty;
            string zipFileName = string.Empty;
            //Create a list object to hold the featureclass/shapefiles objects in the map
            featClassList = new List<IFeatureClass>();

            //create the temporary package folder in the package path
            gdbStorageDir = Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName);
            try
            {
                if (!Directory.Exists(gdbStorageDir))
                {
                    Directory.CreateDirectory(gdbStorageDir);
                }
            }
            catch (Exception ex)
            {
                // After the message, DialogResult None keeps a modally shown form open once the
                // handler returns.
                MessageBox.Show("Error Creating File package folder " + ex.Message);
                //Keep the dialog open
                this.DialogResult = DialogResult.None;
                return;
            }
            //Collect the checked feature classes and tables from the TOC
            GetCheckedFeatureClassAndTablesFromTOC(gdbStorageDir);
            // GetCheckedFeatureClassAndTablesFromTOC, called just before, fills both collections
            // and writes a CSV listing into gdbStorageDir, so the listing travels in the zip.
            // Packaging needs at least one checked feature class or table; extra files alone are
            // not enough.
            if (checkedFeatureClassCollection.Count == 0)
            {
                if (checkedTableCollection.Count == 0)
                {
                    MessageBox.Show("Please select at least one" + Environment.NewLine + "feature class or table from TOC", "TOC Info");
                    return;
                }
            }
            this.progressLable.Visible = true;
            this.progressLable.Text = "Process is starting Please wait.....";
            // The task started next only animates. It steps the bar from 1 to 99 every 25 ms,
            // about 2.5 seconds in all, whatever the real progress, and nothing waits for it.
            logger.Info("Data and file packaging starts...");
            // Create task.
            var ui = new Task(() => AnimateProgressBar());
            // Start and forget.
            ui.Start();
            // The buttons stay disabled while packaging runs; the failure paths in the helpers
            // enable them again.
            ProcessPackageButton.Enabled = false;
            AddFilesButton.Enabled = false;
            // PackageOtherFiles returns true on failure. In that case the buttons are enabled
            // again and nothing more is done; isClosedClicked has already been set.
            if (PackageOtherFiles("FilePath", "FileName", "FileSize"))
            {
                ProcessPackageButton.Enabled = true;
                AddFilesButton.Enabled = true;
            }
            else
            {
                progressLable.Text = "Creating File geodatabase.....";
                //Create File geodatabase
                fileGdbPath = CreateFileGeodatabase(gdbStorageDir);
                // An empty path means the form was closed, a cancel arrived, the tool threw or the
                // name was already taken. The run then stops without zipping.
                if (string.IsNullOrEmpty(fileGdbPath))
                {
                    return;
                }
                //for each layer in the ToC
                for (int i = 0; i <= mxDoc.FocusMap.LayerCount - 1; i++)
                {
                    // Feature classes are gathered from every top-level layer, checked or not;
                    // matching against the checked keys happens during export. An error here drops
                    // the list and restores the controls.
                    ILayer lyr = mxDoc.FocusMap.get_Layer(i);
                    try
                    {
                        CreateFeatureClassCollection(lyr);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Error in Creating feature class collection from TOC", ex);
                        MessageBox.Show("Error in Creating feature class collection from TOC", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        featClassList = null;
                        ProcessPackageButton.Enabled = true;
                        AddFilesButton.Enabled = true;
                        TreeviewTOC.Enabled = true;
                        return;
                    }
                }

                // export the feature classes to the file system

                progressLable.Text = "Exporting GIS Data...";
                // Feature classes are exported first, then standalone tables. Each export method
                // returns false only after it has already reported the problem and reset the form.
                if (!ExportFeatureclassesToFilegeodatabase(fileGdbPath))
                {
                    return;
                }
                if (!ExportTableToFileGeodatabase(fileGdbPath))
                {
                    return;
                }
                // A close during the exports ends the run before the selection log is rotated.
                if (isClosedClicked)
                {
                    return;
                }
                // A cancel is consumed here and skips zipping; clearing the flag lets the next run
                // start clean.
                if (isCancel)
                {
                    isCancel = false;
                }
                else
                {
                    // After a full run, the collections are emptied and the current log replaces
                    // the previous one, so the next load re-checks what was exported now.
                    // File.Move fails when the target exists, hence the delete first. A failure
                    // here is shown, but zipping still goes ahead.
                    try
                    {
                        //Store the current file log as the previous one
                        checkedFeatureClassCollection.Clear();
                        checkedTableCollection.Clear();
                        if (File.Exists(previousFileLogPath))
                        {
                            File.Delete(previousFileLogPath);
                        }
                        File.Move(currentFileLogPath, previousFileLogPath);
                    }
                    catch (Exception ex)
                    {
                        String strMessage = "Error in compressing files :" + Environment.NewLine + ex.Message + Environment.NewLine + "Files Copied will be Deleted";
                        MessageBox.Show(strMessage, "Error Compreesing File Folder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    try
                    {
                        if (isClosedClicked)
                        {
                            return;
                        }
                        logger.Info("Data and File compression starts.....");
                        // The zip is written into packagePath itself, outside the folder being
                        // compressed. Its name is Package plus a month_day_year_hour_minute_second
                        // timestamp.
                        zipFileName = packagePath + @"\" + "Package" + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss") + ".zip";
                        progressLable.Text = "Compressing data and files...";

                        //zip the folders
                        SubmitterUtil.ZipFolder(this.gdbStorageDir, zipFileName);
                        logger.Info("Data and Files have been compressed...");
                        //clean up
                        if (Directory.Exists(gdbStorageDir))
                        {
                            // The temporary folder is removed only after the zip call has
                            // returned.
                            Directory.Delete(gdbStorageDir, true);
                        }
                        //Log File size
                        if (File.Exists(zipFileName))
                        {
                            FileInfo fi = new FileInfo(zipFileName);
                            // Bytes divided by 1,048,576 give megabytes, so 5,242,880 bytes is
                            // logged as 5.00 MB.
                            double fileSize = fi.Length / (1024.0 * 1024);
                            logger.Info("Package File Name: " + fi.Name + "Package Size:" + string.Format("{0:0.00}", fileSize) + " MB");
                        }
                        progressLable.Text = "Finished...";
                        progressBar.Value = 0;
                        MessageBox.Show("Packaged successfully", "Success");
                        logger.Info("Data and Files have been packaged Successfully at " + Environment.NewLine + zipFileName);
                        progressLable.Text = "";
                        // Resetting the file selector's static state means the next run copies no
                        // extra files unless new ones are chosen.
                        FileSelectorForm.fileTable = null;
                        FileSelectorForm.fileDialogFlag = 0;
                        this.DialogResult = DialogResult.None;
                        ProcessPackageButton.Enabled = true;
                        AddFilesButton.Enabled = true;
                        dynamic submitterJsonData = SubmitterUtil.GetJsonObject();
                        // The GDHurl setting gets the zip path appended as a file_path query
                        // value. The result is used both for the request and for the page opened
                        // afterwards.
                        string sURL = Convert.ToString(submitterJsonData["GDHurl"].Value);
                        sURL = sURL + "?file_path=" + zipFileName;
                        ProcessStartInfo sInfo = new ProcessStartInfo(sURL);
                        try
                        {
                            if (isClosedClicked)
                            {
                                return;
                            }
                            // A 200 reply leads to pruning old packages. Other replies that don't
                            // throw show a server error, and in both cases the page is opened
                            // next. GetResponse throws for error statuses, which lands in the
                            // catch without opening the page.
                            WebRequest request = WebRequest.Create(sURL);
                            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                var receiveStream = response.GetResponseStream();
                                var readStream = new StreamReader(receiveStream, System.Text.Encoding.UTF8);
                                var receivedString = readStream.ReadToEnd();

                                DeleteFilesFromPackage(packagePath);
                            }
                            else
                                MessageBox.Show("Server Error in URL");
                            response.Close();
                            progressLable.Text = "";
                            progressBar.Value = 0;
                            // Process.Start with a URL hands it to the shell, which opens it in
                            // the default browser.
                            Process.Start(sInfo);
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Error opening URL", ex);
                            MessageBox.Show("Error opening URL: " + Environment.NewLine + ex.Message, "Error Web Link", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            progressLable.Text = "";
                            progressBar.Value = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        progressLable.Text = "";
                        progressBar.Value = 0;
                        MessageBox.Show("Error in compressing package :" + Environment.NewLine + ex.Message, "Error in Compression", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Setting isClosedClicked makes UpdateProgressBar hold the bar at zero,
                        // and a partly written zip is deleted.
                        isClosedClicked = true;
                        if (File.Exists(zipFileName))
                        {
                            File.Delete(zipFileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool task. Its 99 steps of 25 ms move the bar from 1 to 99, so it never
        /// reaches 100 on its own.
        /// </summary>
        private void AnimateProgressBar()
        {
            for (int value = 1; value < 100; value++)
            {
                System.Threading.Thread.Sleep(25);
                UpdateProgressBar(1, value);
            }
        }
        /// <summary>
        /// Called from the background task. Invoke runs the change on the UI thread, since controls
        /// may only be touched there, and only index 1 updates the bar.
        /// </summary>
        private void UpdateProgressBar(int index, int value)
        {
            try
            {
                this.Invoke(new MethodInvoker(
                    delegate ()
                    {
                        if (index == 1)
                        {
                            if (isClosedClicked)
                            {
                                progressBar.Value = 0;
                            }
                            else
                                progressBar.Value = value;
                        }
                    }));
            }
            catch (Exception ex)
            {
                // Once the form is closed and disposed, Invoke throws an object-disposed error,
                // which is ignored here; any other error hides the bar.
                if (!ex.Message.StartsWith("Cannot access a disposed object"))
                    progressBar.Visible = false;
            }
        }

        /// <summary>
        /// Builds the keys name$connection for checked nodes from the node's Name and the Name of
        /// its first child. For a layer, that first child is the Datasource node added by
        /// RecurseRows. The exports compare these keys, ignoring case, with the dataset name plus
        /// connection string. A checked layer node without children has no FirstNode, so the
        /// exception lands in the catch and the lists keep only what was gathered before it.
        /// </summary>
        private void GetCheckedFeatureClassAndTablesFromTOC(string storagePath)
        {
            // The CSV is named LayerNameFeatureClass plus a timestamp and goes into storagePath,
            // which the caller passes as the temporary package folder.
            string strFilePath = Path.Combine(storagePath, "LayerNameFeatureClass" + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss") + ".csv");
            checkedFeatureClassCollection = new List<string>();
            checkedTableCollection = new List<string>();
            try
            {
                foreach (TreeNode n in tocNodes)
                {
                    if (n.Checked)
                    {
                        if (Convert.ToString(n.Tag) == "Layer" || Convert.ToString(n.Tag) == "Shape")
                        {
                            checkedFeatureClassCollection.Add(n.Name + "$" + n.FirstNode.Name);
                        }
                        else if (Convert.ToString(n.Tag) == "Table")
                        {
                            checkedTableCollection.Add(n.Name + "$" + n.FirstNode.Name);
                        }
                    }
                }
                // Layer and Shape rows record display text, name and Feature Class. Table rows use
                // NA in place of a layer name.
                using (StreamWriter sw = new StreamWriter(strFilePath))
                {
                    sw.WriteLine("LayerName, FeatureClassName/Table Name, Type");
                    foreach (TreeNode n in tocNodes)
                    {
                        if (n.Checked)
                        {
                            if (Convert.ToString(n.Tag) == "Layer" || Convert.ToString(n.Tag) == "Shape")
                            {
                                sw.WriteLine(n.Text + "," + n.Name + ",Feature Class");
                            }
                            if (Convert.ToString(n.Tag) == "Table")
                            {
                                sw.WriteLine("NA," + n.Name + ",Table");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error reading TOC treeview", ex);
                MessageBox.Show("Error reading TOC treeview", "Error:Reading TOC", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProcessPackageButton.Enabled = true;
                AddFilesButton.Enabled = true;
                TreeviewTOC.Enabled = true;
            }
        }

        /// <summary>
        /// The focus map itself implements ITableCollection; the cast exposes the map's standalone
        /// tables.
        /// </summary>
        private ITableCollection GetTableFromTOC()
        {
            mapApplication = SubmitterUtil.mappingApplication;
            IMxDocument mxDoc = (IMxDocument)mapApplication.Document;
            return (ITableCollection)mxDoc.FocusMap;
        }

        /// <summary>
        /// Creates a .gdb named PackagedGDB plus a timestamp in the given folder with the
        /// CreateFileGDB tool and returns its path. It returns an empty string when the form was
        /// closed, a cancel arrived during the tool, or the tool threw. It also returns empty when
        /// a folder with that name already exists, as for a second call within the same second. The
        /// parameter is the temporary folder and hides the packagePath field.
        /// </summary>
        private string CreateFileGeodatabase(string packagePath)
        {
            if (isClosedClicked)
            {
                return string.Empty;
            }
            else
            {
                string strMessage = string.Empty;
                ESRI.ArcGIS.DataManagementTools.CreateFileGDB cFileGDB = new ESRI.ArcGIS.DataManagementTools.CreateFileGDB();
                string fileGDBLoc = string.Empty;
                try
                {
                    // Set the string input parameters
                    cFileGDB.out_name = "PackagedGDB" + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss");
                    if (!System.IO.Directory.Exists(packagePath + "\\" + cFileGDB.out_name + ".gdb"))
                    {
                        cFileGDB.out_folder_path = packagePath;


                        logger.Info("Creating File geodatabase at: " + packagePath);
                        // Execute runs synchronously, and storing the result lets
                        // CancelandCloseProcess call Cancel on it.
                        results = (IGeoProcessorResult)genearlGeoProcessor.Execute(cFileGDB, null);
                        logger.Info("Creating File geodatabase at: " + packagePath);
                        if (isCancel)
                        {
                            isCancel = false;
                            return fileGDBLoc;
                        }
                        fileGDBLoc = Path.Combine(packagePath, cFileGDB.out_name + ".gdb");
                    }
                }
                catch (Exception)
                {
                    // GetMessages with severity 2 returns the geoprocessor's error-level messages
                    // for the failed tool.
                    object sev = 2;
                    strMessage = genearlGeoProcessor.GetMessages(ref sev);
                    ProcessPackageButton.Enabled = true;
                    AddFilesButton.Enabled = true;
                    TreeviewTOC.Enabled = true;
                    logger.Error("Error creating file geodatabase: " + strMessage);
                    MessageBox.Show("Error creating file geodatabase:" + Environment.NewLine + strMessage);
                    // DialogResult None keeps the form open so the user can try again.
                    this.DialogResult = DialogResult.None;
                }
                return fileGDBLoc;
            }
        }

        /// <summary>
        /// Exports each map feature class whose key (dataset name, $, connection string) is in
        /// checkedFeatureClassCollection, ignoring case. After a successful export, the key is
        /// written to the current selection log and removed from the list. Any failure clears both
        /// collections, restores buttons and progress, and returns false; the outer catch also sets
        /// isClosedClicked.
        /// </summary>
        private bool ExportFeatureclassesToFilegeodatabase(string fileGdbPath)
        {
            string strMessage = string.Empty;
            string searchString = string.Empty;
            string workspacePath = string.Empty;
            string gdbDatasourceConnection = string.Empty;
            ESRI.ArcGIS.ConversionTools.FeatureClassToGeodatabase FeatClassExport = new ESRI.ArcGIS.ConversionTools.FeatureClassToGeodatabase();
            //Loop through map and save attribute data files to a file Geodatabase
            try
            {
                foreach (IFeatureClass featureClass in featClassList)
                {
                    string globalIDFieldName = string.Empty;
                    string strNewGUID = string.Empty;
                    string sFieldName = string.Empty;
                    // Tool outputs are kept out of the map while exporting.
                    genearlGeoProcessor.AddOutputsToMap = false;
                    IFields pFields = featureClass.Fields;
                    if (isClosedClicked)
                    {
                        return false;
                    }
                    IDataset flyrDS = (IDataset)featureClass;
                    if (flyrDS == null)
                    {
                        logger.Info("Feature Layer Dataset not found.");
                    }
                    else
                    {
                        workspacePath = Convert.ToString(flyrDS.Workspace.PathName);
                        gdbDatasourceConnection = SubmitterUtil.GetDatabaseConnectionString(flyrDS.Workspace);
                        // This is the same key shape that GetCheckedFeatureClassAndTablesFromTOC
                        // builds from tree nodes; the match ties a map dataset to a checked node.
                        searchString = flyrDS.Name + "$" + gdbDatasourceConnection;
                        if (isCancel)
                        {
                            isCancel = false;
                            return false;
                        }
                        // With no feature class checked, the loop still runs but exports nothing.
                        if (checkedFeatureClassCollection.Count > 0)
                        {
                            logger.Info("Feature class exporting starts");
                            if (checkedFeatureClassCollection.FindIndex(delegate (string o) { return string.Equals(searchString, o, StringComparison.OrdinalIgnoreCase); }) > -1)
                            {
                                bool blnVersiondrSDE = false;
                                bool blnVersioned = false;
                                // Versioning is only queried for SDE feature classes; all others
                                // keep both flags false.
                                if (flyrDS.Category == "SDE Feature Class")
                                {
                                    IVersionedObject3 objVersion3 = (IVersionedObject3)flyrDS;
                                    objVersion3.GetVersionRegistrationInfo(out blnVersiondrSDE, out blnVersioned);
                                }
                                // For an unversioned SDE class with a global ID, the global ID
                                // column is unregistered before export. It is registered again
                                // afterwards if its field is still of GUID type.
                                if ((flyrDS.Category == "SDE Feature Class") && (!blnVersiondrSDE) && ((IClassEx)featureClass).HasGlobalID)
                                {
                                    sFieldName = ((IClassEx)featureClass).GlobalIDFieldName;
                                    IClassSchemaEditEx unregisterGlobalID = (IClassSchemaEditEx)featureClass;
                                    unregisterGlobalID.UnregisterGlobalIDColumn(sFieldName);
                                }

                                // For a versioned SDE class, or a file or personal geodatabase
                                // class, with a global ID: the IDs are copied into a new GUID
                                // field named after the global ID field plus a timestamp, via a VB
                                // expression reading the global ID field. After export, the copy
                                // is renamed in the output to the original name and deleted from
                                // the source. The output thus carries the source's ID values under
                                // the usual name.
                                if (((flyrDS.Category == "SDE Feature Class") & blnVersiondrSDE || flyrDS.Category == "File Geodatabase Feature Class" || flyrDS.Category == "Personal Geodatabase Feature Class") && ((IClassEx)featureClass).HasGlobalID)
                                {
                                    globalIDFieldName = ((IClassEx)featureClass).GlobalIDFieldName;
                                    strNewGUID = globalIDFieldName + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss");
                                    //Add the field with a different name
                                    IField newFGFlds = new FieldClass();
                                    IFieldEdit pFieldEdit = (IFieldEdit)newFGFlds;
                                    pFieldEdit.Name_2 = strNewGUID;
                                    pFieldEdit.Type_2 = esriFieldType.esriFieldTypeGUID;
                                    featureClass.AddField(newFGFlds);
                                    var calFld = new ESRI.ArcGIS.DataManagementTools.CalculateField();
                                    IFields newFGFields = featureClass.Fields;
                                    int uIndx = newFGFields.FindField(strNewGUID);
                                    IField fieldGUID = pFields.get_Field(uIndx);
                                    calFld.field = fieldGUID;
                                    calFld.in_table = featureClass;
                                    calFld.expression = "[" + globalIDFieldName + "]";
                                    calFld.expression_type = "VB";
                                    try
                                    {
                                        results = (IGeoProcessorResult)genearlGeoProcessor.Execute(calFld, null);
                                    }
                                    catch (Exception ex)
                                    {
                                        object sev = 2;
                                        strMessage = genearlGeoProcessor.GetMessages(ref sev);
                                        logger.Error("Error: Copy Global ID field value : " + strMessage + Environment.NewLine + ex);
                                        MessageBox.Show("Error: Copy Global ID field value : " + strMessage + Environment.NewLine + ex, "Error in Copy Global ID values", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        //Delete the new field
                                        int fldIndx = pFields.FindField(strNewGUID);
                                        // When the copy fails, the added field is deleted again so
                                        // the source does not keep it.
                                        IField deleteField = pFields.get_Field(fldIndx);
                                        featureClass.DeleteField(deleteField);
                                        checkedFeatureClassCollection.Clear();
                                        checkedTableCollection.Clear();
                                        ProcessPackageButton.Enabled = true;
                                        AddFilesButton.Enabled = true;
                                        TreeviewTOC.Enabled = true;
                                        progressLable.Text = "";
                                        progressBar.Value = 0;
                                        return false;
                                    }
                                }

                                // The input is the dataset's full name, so the tool reads straight
                                // from the source workspace.
                                FeatClassExport.Input_Features = flyrDS.FullName;
                                FeatClassExport.Output_Geodatabase = fileGdbPath;
                                try
                                {
                                    progressLable.Text = "Copying " + flyrDS.Name + " to file geodatabase...";
                                    results = (IGeoProcessorResult)genearlGeoProcessor.Execute(FeatClassExport, null);
                                    if (!string.IsNullOrEmpty(strNewGUID))
                                    {
                                        AlterField alterGUIDField = new AlterField();
                                        string gdbFeatureClassName = flyrDS.Name;
                                        // Output names drop any qualifier up to the last dot, so
                                        // owner.Roads is found as Roads inside the file
                                        // geodatabase.
                                        if (gdbFeatureClassName.Contains("."))
                                        {
                                            gdbFeatureClassName = gdbFeatureClassName.Substring(gdbFeatureClassName.LastIndexOf(".") + 1);
                                        }
                                        alterGUIDField.in_table = Path.Combine(fileGdbPath, gdbFeatureClassName);
                                        alterGUIDField.field = strNewGUID;
                                        alterGUIDField.new_field_name = globalIDFieldName;
                                        try
                                        {
                                            results = (IGeoProcessorResult)genearlGeoProcessor.Execute(alterGUIDField, null);
                                        }
                                        catch (Exception)
                                        {
                                            object sev = 2;
                                            strMessage = genearlGeoProcessor.GetMessages(ref sev);
                                            logger.Error("Error: Renaming Global ID field: " + strMessage);
                                            MessageBox.Show("Error: Renaming Global ID field: " + strMessage + Environment.NewLine + "Please restart packaging after resolving the issue.", "Error in Renaming Global ID field", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            checkedFeatureClassCollection.Clear();
                                            checkedTableCollection.Clear();
                                            ProcessPackageButton.Enabled = true;
                                            AddFilesButton.Enabled = true;
                                            TreeviewTOC.Enabled = true;
                                            progressLable.Text = "";
                                            progressBar.Value = 0;
                                            return false;
                                        }
                                    }
                                    // Runs after export and restores the global ID registration
                                    // removed earlier; only a field still of GUID type is
                                    // registered.
                                    if (!string.IsNullOrEmpty(sFieldName))
                                    {
                                        int regGUIDFieldID = pFields.FindField(sFieldName);
                                        IField cgRegGUIDField = pFields.get_Field(regGUIDFieldID);
                                        if (cgRegGUIDField.Type == esriFieldType.esriFieldTypeGUID)
                                        {
                                            IClassSchemaEditEx registerGlobalID = (IClassSchemaEditEx)featureClass;
                                            try
                                            {
                                                registerGlobalID.RegisterGlobalIDColumn(cgRegGUIDField.Name);
                                            }
                                            catch (Exception ex)
                                            {
                                                logger.Error("Error: Registering Global ID column: " + ex.Message);
                                                MessageBox.Show("Error: Registering Global ID column:" + ex.Message + Environment.NewLine + "Please restart packaging after resolving the issue.", "Error in Registering Global ID column", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                checkedFeatureClassCollection.Clear();
                                                checkedTableCollection.Clear();
                                                ProcessPackageButton.Enabled = true;
                                                AddFilesButton.Enabled = true;
                                                TreeviewTOC.Enabled = true;
                                                progressLable.Text = "";
                                                progressBar.Value = 0;
                                                return false;
                                            }
                                        }
                                    }
                                    // The temporary GUID copy is deleted from the source only
                                    // after it has been renamed in the output.
                                    if (!string.IsNullOrEmpty(strNewGUID))
                                    {
                                        int delGUIDFieldID = pFields.FindField(strNewGUID);
                                        IField delGUIDField = pFields.get_Field(delGUIDFieldID);
                                        try
                                        {
                                            featureClass.DeleteField(delGUIDField);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("Error: Deleting column: " + ex.Message);
                                            MessageBox.Show("Error: Deleting column:" + ex.Message + Environment.NewLine + "Please restart packaging after resolving the issue.", "Error in Deleting column", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            checkedFeatureClassCollection.Clear();
                                            checkedTableCollection.Clear();
                                            ProcessPackageButton.Enabled = true;
                                            AddFilesButton.Enabled = true;
                                            TreeviewTOC.Enabled = true;
                                            progressLable.Text = "";
                                            progressBar.Value = 0;
                                            return false;
                                        }
                                    }

                                    logger.Info("Feature Class/Shape File: " + flyrDS.Name + " exported Datasource:" + workspacePath);

                                    // Each exported dataset adds a line of the form date~key, with
                                    // the date as MM/dd/yyyy. GetPreviouslySelectedLayers later
                                    // searches these lines for node keys.
                                    SubmitterUtil.WriteTextFile(currentFileLogPath, DateTime.Now.ToString("MM/dd/yyyy") + "~" + searchString);
                                    // Removing the key means any later feature class with the same
                                    // key, such as a second layer over the same dataset, is not
                                    // exported again.
                                    checkedFeatureClassCollection.RemoveAll(delegate (string o) { return string.Equals(searchString, o, StringComparison.OrdinalIgnoreCase); });
                                }
                                catch (Exception ex)
                                {
                                    object sev = 2;
                                    strMessage = genearlGeoProcessor.GetMessages(ref sev);
                                    logger.Error("Error: exporting Feature Class: " + strMessage + Environment.NewLine + ex);
                                    MessageBox.Show("Error: exporting Feature Class" + strMessage + Environment.NewLine + "Please restart packaging after resolving the issue.", "Error in exporting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    checkedFeatureClassCollection.Clear();
                                    checkedTableCollection.Clear();
                                    ProcessPackageButton.Enabled = true;
                                    AddFilesButton.Enabled = true;
                                    TreeviewTOC.Enabled = true;
                                    progressLable.Text = "";
                                    progressBar.Value = 0;
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors outside the per-dataset handlers, such as a failed cast or a missing
                // workspace, end the whole run.
                logger.Error("Error in exporting Feature class List:", ex);

                MessageBox.Show("Error in exporting Feature class " + Environment.NewLine + ex.Message + Environment.NewLine + "Please resolve the issue and run the Process again", "Error exporting Feature Class", MessageBoxButtons.OK, MessageBoxIcon.Error);
                checkedFeatureClassCollection.Clear();
                checkedTableCollection.Clear();
                ProcessPackageButton.Enabled = true;
                AddFilesButton.Enabled = true;
                TreeviewTOC.Enabled = true;
                isClosedClicked = true;
                progressBar.Value = 0;
                progressLable.Text = "";
                return false;
            }
        }

        /// <summary>
        /// Table counterpart of the feature class export, walking the focus map's standalone tables
        /// instead of featClassList. Text file tables are skipped. Tables from SDE, file or
        /// personal geodatabases with a global ID get the same copy, export, rename and delete
        /// sequence, without a versioning branch. A failed export or unexpected error here also
        /// deletes the whole file geodatabase folder.
        /// </summary>
        private bool ExportTableToFileGeodatabase(string fileGeodatabasePath)
        {
            string strMessage = string.Empty;
            string searchString = string.Empty;
            string gdbDatasourceConnection = string.Empty;
            ESRI.ArcGIS.Geodatabase.ITable gdbTable = null;
            string strTable = string.Empty;
            //Get the tables from the map TOC
            ITableCollection dataTables = GetTableFromTOC();
            ESRI.ArcGIS.ConversionTools.TableToGeodatabase tableGDBExport = new ESRI.ArcGIS.ConversionTools.TableToGeodatabase();
            //Loop through map and save attribute data files to a file Geodatabase
            try
            {
                for (int j = 0; j < dataTables.TableCount; j++)
                {
                    string globalIDFieldName = string.Empty;
                    string strNewGUID = string.Empty;
                    string sFieldName = string.Empty;
                    genearlGeoProcessor.AddOutputsToMap = false;
                    // Both flags are polled before each table; a cancel is consumed here.
                    if (isCancel)
                    {
                        isCancel = false;
                        return false;
                    }
                    if (isClosedClicked)
                    {
                        return false;
                    }
                    gdbTable = dataTables.get_Table(j);
                    IFields pFields = gdbTable.Fields;
                    IDataset tbleDs = (IDataset)gdbTable;
                    if (tbleDs == null || tbleDs.Category == "Text File")
                    {
                        logger.Info("FeatureTable dataset not found or Filetype not supported by tool.");
                    }
                    else
                    {
                        strTable = tbleDs.Name;
                        // The dataset's full name is a name object, which is passed straight to
                        // the export tool as its input table.
                        IDatasetName tableDataSetName = (IDatasetName)tbleDs.FullName;
                        string workspacePath = tableDataSetName.WorkspaceName.PathName;
                        gdbDatasourceConnection = SubmitterUtil.GetDatabaseConnectionString(tbleDs.Workspace);
                        searchString = strTable + "$" + gdbDatasourceConnection;
                        if (checkedTableCollection.Count > 0)
                        {
                            // The progress text is set for every table, before it is known whether
                            // that table is checked.
                            progressLable.Text = "Copying " + strTable + " to file geodatabase...";
                            logger.Info("Table exporting starts.....");
                            if (checkedTableCollection.FindIndex(delegate (string o) { return string.Equals(searchString, o, StringComparison.OrdinalIgnoreCase); }) > -1)
                            {
                                if ((tbleDs.Category == "SDE Table" || tbleDs.Category == "File Geodatabase Table" || tbleDs.Category == "Personal Geodatabase Table") && ((IClassEx)gdbTable).HasGlobalID)
                                {
                                    sFieldName = ((IClassEx)gdbTable).GlobalIDFieldName;
                                    globalIDFieldName = sFieldName;
                                    strNewGUID = sFieldName + DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss");
                                    //Add the field with a different name
                                    IField newFldGUID = new FieldClass();
                                    IFieldEdit pFieldTableEdit = (IFieldEdit)newFldGUID;
                                    pFieldTableEdit.Name_2 = strNewGUID;
                                    pFieldTableEdit.Type_2 = esriFieldType.esriFieldTypeGUID;
                                    gdbTable.AddField(newFldGUID);
                                    var calFld = new ESRI.ArcGIS.DataManagementTools.CalculateField();
                                    IFields newFields = gdbTable.Fields;
                                    int uIndx = newFields.FindField(strNewGUID);
                                    IField sourceFld = pFields.get_Field(uIndx);
                                    calFld.field = sourceFld;
                                    calFld.in_table = gdbTable;
                                    calFld.expression = "[" + sFieldName + "]";
                                    calFld.expression_type = "VB";
                                    try
                                    {
                                        results = (IGeoProcessorResult)genearlGeoProcessor.Execute(calFld, null);
                                    }
                                    catch (Exception ex)
                                    {
                                        object sev = 2;
                                        strMessage = genearlGeoProcessor.GetMessages(ref sev);
                                        logger.Error("Error: Copy Global ID field value : " + strMessage + Environment.NewLine + ex);
                                        MessageBox.Show("Error Copy Global ID field value to " + sourceFld + Environment.NewLine + "Table: " + strTable + Environment.NewLine + sourceFld + " Will be deleted from " + strTable, "Error in Copy Global ID values", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        //Delete the new field created
                                        int fldIndx = pFields.FindField(strNewGUID);
                                        IField deleteField = pFields.get_Field(fldIndx);
                                        gdbTable.DeleteField(deleteField);
                                        checkedFeatureClassCollection.Clear();
                                        checkedTableCollection.Clear();
                                        ProcessPackageButton.Enabled = true;
                                        AddFilesButton.Enabled = true;
                                        TreeviewTOC.Enabled = true;
                                        progressLable.Text = "";
                                        progressBar.Value = 0;
                                        return false;
                                    }
                                }
                                tableGDBExport.Input_Table = tableDataSetName;
                                tableGDBExport.Output_Geodatabase = fileGeodatabasePath;
                                try
                                {
                                    results = (IGeoProcessorResult)genearlGeoProcessor.Execute(tableGDBExport, null);
                                    if (!string.IsNullOrEmpty(strNewGUID))
                                    {
                                        AlterField alterGUIDField = new AlterField();
                                        string gdbTableName = strTable;
                                        if (gdbTableName.Contains("."))
                                        {
                                            gdbTableName = gdbTableName.Substring(gdbTableName.LastIndexOf(".") + 1);
                                        }
                                        alterGUIDField.in_table = Path.Combine(fileGeodatabasePath, gdbTableName);
                                        alterGUIDField.field = strNewGUID;
                                        alterGUIDField.new_field_name = globalIDFieldName;
                                        try
                                        {
                                            results = (IGeoProcessorResult)genearlGeoProcessor.Execute(alterGUIDField, null);
                                        }
                                        catch (Exception)
                                        {
                                            object sev = 2;
                                            strMessage = genearlGeoProcessor.GetMessages(ref sev);
                                            logger.Error("Error: Renaming Global ID field: " + strMessage);
                                            MessageBox.Show("Error: Renaming Global ID field: " + strMessage + Environment.NewLine + "Please restart packaging after resolving the issue.", "Error in Renaming Global ID field", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            checkedFeatureClassCollection.Clear();
                                            checkedTableCollection.Clear();
                                            ProcessPackageButton.Enabled = true;
                                            AddFilesButton.Enabled = true;
                                            TreeviewTOC.Enabled = true;
                                            progressLable.Text = "";
                                            progressBar.Value = 0;
                                            return false;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(strNewGUID))
                                    {
                                        int delGUIDFieldID = pFields.FindField(strNewGUID);
                                        IField delGUIDField = pFields.get_Field(delGUIDFieldID);
                                        try
                                        {
                                            gdbTable.DeleteField(delGUIDField);
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("Error: Deleting column: " + ex.Message);
                                            MessageBox.Show("Error: Deleting column:" + ex.Message + Environment.NewLine + "Please restart packaging after resolving the issue.", "Error in Deleting column", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            checkedFeatureClassCollection.Clear();
                                            checkedTableCollection.Clear();
                                            ProcessPackageButton.Enabled = true;
                                            AddFilesButton.Enabled = true;
                                            TreeviewTOC.Enabled = true;
                                            progressLable.Text = "";
                                            progressBar.Value = 0;
                                            return false;
                                        }
                                    }
                                    logger.Info("Table: " + strTable + " exported to file geodatabase Datasource: " + workspacePath);
                                    // Logged and removed from the checked list the same way as
                                    // exported feature classes.
                                    SubmitterUtil.WriteTextFile(currentFileLogPath, DateTime.Now.ToString("MM/dd/yyyy") + "~" + searchString);
                                    checkedTableCollection.RemoveAll(delegate (string o) { return string.Equals(searchString, o, StringComparison.OrdinalIgnoreCase); });
                                }
                                catch (Exception ex)
                                {
                                    object sev = 2;
                                    strMessage = genearlGeoProcessor.GetMessages(ref sev);
                                    logger.Error("Error: exporting Table" + strMessage + Environment.NewLine + ex);
                                    // After the message, the partly filled geodatabase folder is
                                    // removed, so a later run starts from a new one.
                                    MessageBox.Show("Error: exporting Table" + strMessage + Environment.NewLine + "Please restart packaging after resolving the issue.", "Error in exporting", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    //Delete the File GeoDBase that was created
                                    Directory.Delete(fileGeodatabasePath, true);
                                    logger.Info(fileGeodatabasePath + " Deleted");
                                    checkedFeatureClassCollection.Clear();
                                    checkedTableCollection.Clear();
                                    ProcessPackageButton.Enabled = true;
                                    AddFilesButton.Enabled = true;
                                    TreeviewTOC.Enabled = true;
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("Error in reading tables:", ex);
                MessageBox.Show("Error in reading tables" + Environment.NewLine + ex.Message, "Error Reding Tables", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The geodatabase is removed here too, and isClosedClicked stops any step still to
                // come.
                Directory.Delete(fileGeodatabasePath, true);
                isClosedClicked = true;
                progressBar.Value = 0;
                progressLable.Text = "";
                logger.Info(fileGeodatabasePath + " Deleted");
                checkedFeatureClassCollection.Clear();
                checkedTableCollection.Clear();
                ProcessPackageButton.Enabled = true;
                AddFilesButton.Enabled = true;
                TreeviewTOC.Enabled = true;
                return false;
            }
        }

        /// <summary>
        /// Close and Cancel behave alike: both mark the run as closed and hand over to
        /// CancelandCloseProcess.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            isClosedClicked = true;
            CancelandCloseProcess();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            isClosedClicked = true;
            CancelandCloseProcess();
        }
        /// <summary>
        /// When a tool has run, its result is cancelled and isCancel is set for the steps that poll
        /// it. The temporary folder is then left for the next run's cleanup at load or on Process.
        /// When no tool has run, the temporary folder is deleted here. Either way, the file
        /// selection is reset and the form closes.
        /// </summary>
        private void CancelandCloseProcess()
        {
            if (results != null)
            {
                isCancel = true;
                results.Cancel();
                progressBar.Value = 0;
                progressBar.Visible = true;
                progressLable.Text = "Cancelling Process...";
            }
            if (results == null)
            {

                //Delete the temporary package folder 
                if (Directory.Exists(Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName)))
                {
                    Directory.Delete(Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName), true);
                }
            }
            FileSelectorForm.fileTable = null;
            FileSelectorForm.fileDialogFlag = 0;
            ProcessPackageButton.Enabled = true;
            AddFilesButton.Enabled = true;
            this.Close();
        }

        private void MinimizeButton_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void TOCForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // The form can be dragged by any empty area: capture is released, and the press is
                // re-sent as a left press on the title bar so Windows moves the window.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        //Get previously selected Layers from file
        private void GetPreviouslySelectedLayers()
        {
            // Re-checks Layer, Shape and Table nodes whose key name$connection appears in a line
            // of the previous selection log. The test is a case-sensitive substring match, so the
            // date prefix in each line doesn't matter. A missing or empty log leaves the tree as
            // built.
            string searchString = string.Empty;
            Boolean blnPrevLogFoundInCurrentFile = false;
            if (File.Exists(previousFileLogPath))
            {
                FileInfo fi = new FileInfo(previousFileLogPath);
                long fileSize = fi.Length;
                if (fileSize > 0)
                {
                    string[] contents = File.ReadAllLines(previousFileLogPath, Encoding.UTF8);
                    foreach (TreeNode n in tocNodes)
                    {
                        if (Convert.ToString(n.Tag) == "Layer" || Convert.ToString(n.Tag) == "Shape" || Convert.ToString(n.Tag) == "Table")
                        {
                            // The key is built the same way as in
                            // GetCheckedFeatureClassAndTablesFromTOC, from the node's Name and its
                            // first child's Name.
                            searchString = n.Name + "$" + n.FirstNode.Name;
                            blnPrevLogFoundInCurrentFile = Array.Exists(contents, s => s.Contains(searchString));
                            if (blnPrevLogFoundInCurrentFile)
                            {
                                //Set the flag that it has selected previously stored Featureclass or table so that recursive code will not execute.
                                isPrevioulystoredFeatureclassortableavailable = true;
                                // Setting Checked raises AfterCheck with action Unknown, so the
                                // change does not cascade to the node's children.
                                n.Checked = true;
                            }
                        }
                    }
                    //This code will check the parent if it is not checked previously
                    foreach (TreeNode n in tocNodes)
                    {
                        // CheckParent checks at most the direct parent in each call, while
                        // tocNodes lists parents before their children.
                        CheckParent(n);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the files chosen in FileSelectorForm into the temporary package folder and
        /// returns true only on failure. The folder is created even when there is nothing to copy,
        /// and a null or empty table returns false. dt refers to FileSelectorForm.fileTable, so
        /// clearing its rows empties the shared table; setting dt to null only drops the local
        /// reference.
        /// </summary>
        private bool PackageOtherFiles(string filePathColumn, string fileNameColumn, string fileSizeColumn)
        {
            //Get the data table from the file selector form
            DataTable dt = FileSelectorForm.fileTable;
            bool hasError = false;
            int j = 0;
            string dsStorageDir = Path.Combine(packagePath, SubmitterUtil.TemporaryPackageFolderName);
            string strDestinationFile = string.Empty;
            if (!Directory.Exists(dsStorageDir))
            {
                Directory.CreateDirectory(dsStorageDir);
            }
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        try
                        {

                            // The destination uses only the file name, so files from different
                            // source folders can meet under one name in the temporary folder.
                            strDestinationFile = Path.Combine(dsStorageDir, Convert.ToString(row[fileNameColumn]));
                            progressLable.Visible = true;
                            progressLable.Text = "copying Other source files...";
                            if (File.Exists(strDestinationFile))
                            {
                                j = j + 1;
                                // A name clash adds _Ren and a counter before the extension, so
                                // report.pdf becomes report_Ren1.pdf and README README_Ren1. j
                                // counts across all rows, so the next clash gets _Ren2 whatever its
                                // name.
                                strDestinationFile = Path.Combine(dsStorageDir, Path.GetFileNameWithoutExtension(strDestinationFile) + "_Ren" + Convert.ToString(j) + Path.GetExtension(strDestinationFile));
                                logger.Info("File " + strDestinationFile + " renamed as Destination folder already has file with same name");
                            }
                            SubmitterUtil.CopyFiles(Convert.ToString(row[filePathColumn]), strDestinationFile);
                            logger.Info("File " + Convert.ToString(row[filePathColumn]) + " copied to: " + strDestinationFile + " File Size:" + Convert.ToString(row[fileSizeColumn]));
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Error in Copying file. Please see log for more details", "Error File Copy", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            logger.Error("Error in copying file " + Convert.ToString(row[filePathColumn]), ex);
                            // The first failed copy stops the loop, drops the selection and sets
                            // isClosedClicked, and the caller then ends the run.
                            dt.Rows.Clear();
                            dt = null;
                            FileSelectorForm.fileDialogFlag = 0;
                            hasError = true;
                            progressLable.Visible = false;
                            progressBar.Value = 0;
                            isClosedClicked = true;
                            return hasError;
                        }
                    }
                    // After all files are copied, the selection is emptied, so a later run copies
                    // them again only if they are picked anew.
                    dt.Rows.Clear();
                    dt = null;
                    FileSelectorForm.fileDialogFlag = 0;
                    progressLable.Text = "";
                }
            }
            return hasError;
        }

        /// <summary>
        /// Method to check the parent if all the children are checked
        /// </summary>
        /// <param name="currentNode"></param>
        private void CheckParent(TreeNode currentNode)
        {
            // Counts the checked nodes among the parent's children, the current node included.
            // When all of them are checked, the restore flag is set first, so the parent's
            // AfterCheck skips descendant counting, and then the parent is checked. A top-level
            // node's parent is the Layers root, which is not in tocNodes but can still be checked
            // this way.
            int cnt = 0;
            if (currentNode.Parent != null)
            {
                foreach (TreeNode n in currentNode.Parent.Nodes)
                {
                    if (n.Checked)
                    {
                        cnt = cnt + 1;
                    }
                }
                if (cnt == currentNode.Parent.Nodes.Count)
                {
                    isPrevioulystoredFeatureclassortableavailable = true;
                    currentNode.Parent.Checked = true;
                }
            }
        }

        private void DeleteFilesFromPackage(string folderPath)
        {
            //Delete old packages if more than 3 packages exist
            try
            {
                // Keeps the three most recently written files in the package folder and deletes
                // the rest. Every file in the folder counts, not just zips, so with five files the
                // two oldest by LastWriteTime are deleted. Errors are only logged.
                int count = Directory.GetFiles(folderPath, "*.*", System.IO.SearchOption.TopDirectoryOnly).Length;

                // Three files or fewer leave the folder untouched.
                if (count > 3)
                {

                    var files = from file in Directory.GetFiles(folderPath)
                                select new FileInfo(file);
                    List<FileInfo> sortedFiles = (from file in files
                                                  orderby file.LastWriteTime descending
                                                  select file).Take(3).ToList();
                    string[] excludeFiles = (from i in sortedFiles
                                             select i.Name).ToArray();
                    IEnumerable<string> deleteFiles = GetFilesTobeDeleted(folderPath, excludeFiles, System.IO.SearchOption.TopDirectoryOnly);
                    foreach (string DelFile in deleteFiles)
                    {
                        File.Delete(DelFile);
                        logger.Info("Old packages deleted successfully !");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in Deleting Package", ex);
            }
        }
        /// <summary>
        /// Returns the files in the folder whose name is not in exclude. An entry of the form *.ext
        /// keeps every file with that extension: with exclude holding a.zip and *.txt, a.zip and
        /// b.txt are kept and c.zip is returned. An empty exclude array returns nothing rather than
        /// every file.
        /// </summary>
        public static IEnumerable<string> GetFilesTobeDeleted(string folderPath, string[] exclude, System.IO.SearchOption searchOption = System.IO.SearchOption.TopDirectoryOnly)
        {
            IEnumerable<string> lst = System.IO.Directory.EnumerateFiles(folderPath, "*.*", searchOption);
            List<string> fileToBeDeleted = new List<string>();
            if (exclude.Length == 0)
            {
                return fileToBeDeleted;
            }
            foreach (var i in lst)
            {
                var ext = Path.GetExtension(i);

                if (System.Array.IndexOf(exclude, Path.GetFileName(i)) < 0)
                {
                    if (string.IsNullOrEmpty(ext) || System.Array.IndexOf(exclude, "*" + ext) < 0)
                        fileToBeDeleted.Add(i);
                }
            }
            return fileToBeDeleted;
        }

        /// <summary>
        /// Managed copy of the native tree view item structure. Sequential layout keeps the field
        /// order of the native one, and the Auto character set marshals lpszText as a wide string.
        /// HideCheckBox fills only mask, hItem, state and stateMask.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Auto)]
        private struct TVITEM
        {
            /// <summary>
            /// mask tells the control which of the following fields to read.
            /// </summary>
            public int mask;
            public IntPtr hItem;
            /// <summary>
            /// state holds the bit values to write, and stateMask picks which bits are changed.
            /// </summary>
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }
    }
}

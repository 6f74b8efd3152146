/*
 * End-to-end tests of the add-in's toolbar, extension, Administrator settings and Submit Data
 * dialog, each run against a fresh MxApplication from TestHost with no ArcMap process. Most tests
 * call TestHost.Reset first, because the settings file, the TemporaryFiles folder and
 * FileSelectorForm's static fields live beside the add-in and carry over from one test to the
 * next. Dialog tests open the window through a command's OnClick inside TestHost.Run, act on the
 * form in the callback, and then assert on the message box texts that Run returns and on the files
 * that are left behind. Package drives the full Submit Data flow and is shared by several tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalsaVex.SubmitterUtils;
using CalsaVex.ToolForms;
using CalsaVex.Tools;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalsaVex.Tests
{
    /// <summary>
    /// One test for each workflow of the add-in, through its own classes as ArcMap joins them.
    /// </summary>
    public class WorkflowTests
    {
        [Fact]
        public void Toolbar_RegistersAndListsSubmitDataSeparatorAdministrator()
        {
            foreach (Type type in new[] { typeof(CaldeTixSubmitterToolBar), typeof(SubmitterTool), typeof(SettingTool) })
            {
                // RegisterFunction is static and non-public, so it is called through reflection
                // with the type itself as its argument; the assertions below rely on it filling
                // MxCommandBars.Classes and MxCommands.Classes.
                type.GetMethod("RegisterFunction", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { type });
            }

            Assert.Contains(typeof(CaldeTixSubmitterToolBar).GUID, MxCommandBars.Classes);
            // Only command classes whose GUID was registered are counted. The toolbar itself is a
            // command bar, not a command, so exactly the two tools should match.
            Type[] commands = typeof(SubmitterTool).Assembly.GetTypes().Where(t => MxCommands.Classes.Contains(t.GUID)).ToArray();
            Assert.Equal(2, commands.Length);
            var items = new CaldeTixSubmitterToolBar().Items;
            // Each toolbar item is matched to its command type through the ProgIdAttribute, and
            // that type is instantiated to read its Caption. Single throws when no type, or more
            // than one, carries the item's ProgId.
            string[] captions = items.Select(i => ((ICommand)Activator.CreateInstance(commands.Single(t => t.GetCustomAttribute<ProgIdAttribute>().Value == i.ProgId))).Caption).ToArray();
            Assert.Equal(new[] { "Submit Data", "Administrator" }, captions);
            // Administrator is the only item that begins a group, which puts the separator before
            // it.
            Assert.Equal(new[] { false, true }, items.Select(i => i.BeginsGroup));
        }

        [Fact]
        public void Extension_StylesBothButtonsWhenADocumentIsOpenedOrCreated()
        {
            // Builds a bar with the two commands, registers it with the document, starts the
            // extension and then opens a map. When a host is given, the extension gets the
            // application as its initialization data. Otherwise it gets the document of a new
            // application, and the test expects no styling in that case.
            Func<object, CommandBar> start = host =>
            {
                CommandBar bar = new CommandBar("CaldeTixSubmitter");
                bar.Add(new CommandItem("DataSubmitter"));
                bar.Add(new CommandItem("SubmitterSettingTool"));
                MxApplication application = (MxApplication)host ?? TestHost.Application();
                ((CommandBars)application.Document.CommandBars).Add(new Guid("15c981ab-0513-4846-acad-9056371b0bb4"), bar);
                object initializationData = host ?? application.Document;
                new ToolExtension().Startup(ref initializationData);
                ((MxDocument)application.Document).Open(TestHost.SampleMap);
                return bar;
            };
            Func<CommandBar, esriCommandStyles[]> styles = bar => new[] { bar[0].Style, bar[1].Style };
            esriCommandStyles[] iconAndText = { esriCommandStyles.esriCommandStyleIconAndText, esriCommandStyles.esriCommandStyleIconAndText };

            MxApplication host = TestHost.Application();
            CommandBar opened = start(host);
            Assert.Equal(iconAndText, styles(opened));

            // The styles are reset first, so that IconAndText after New can only come from the
            // extension reacting to the new document.
            opened[0].Style = opened[1].Style = esriCommandStyles.esriCommandStyleIconOnly;
            ((MxDocument)host.Document).New();
            Assert.Equal(iconAndText, styles(opened));

            // Passing null makes start hand the extension a document instead of an application.
            CommandBar notStyled = start(null);
            Assert.DoesNotContain(esriCommandStyles.esriCommandStyleIconAndText, styles(notStyled));
        }

        [Fact]
        public void Administrator_SavesSettingsThatSubmitDataReads()
        {
            string packages = Path.Combine(TestHost.Reset(), "Packages");
            MxApplication application = TestHost.Application(TestHost.SampleMap);
            SettingTool setting = new SettingTool();
            setting.OnCreate(application);
            SubmitterTool submitter = TestHost.SubmitData(application);
            // Reset deleted the settings file, so Submit Data starts disabled even though the map
            // has layers.
            Assert.False(submitter.Enabled);

            // The callback fills the form and clicks Save. Run closes the dialog afterwards if
            // Save left it open.
            List<string> messages = TestHost.Run(setting.OnClick, dialog =>
            {
                AdminSettingForm form = (AdminSettingForm)dialog;
                form.GDHurlTextBox.Text = "http://127.0.0.1:8085/submit";
                form.PackageFilePathTextBox.Text = packages;
                TestHost.Click(form, "SaveButton");
            });

            // An empty list means that Save showed no message boxes at all.
            Assert.Empty(messages);
            JObject saved = JObject.Parse(File.ReadAllText(SubmitterUtil.settingFilePath));
            Assert.Equal("http://127.0.0.1:8085/submit", (string)saved["GDHurl"]);
            dynamic settings = SubmitterUtil.GetJsonObject();
            Assert.Equal(packages, Convert.ToString(settings["PackageFilePath"].Value));
            // Saving also creates the package folder, which did not exist after Reset.
            Assert.True(Directory.Exists(packages));
            // The same tool instance turns enabled once the file exists, so Enabled has to reflect
            // the settings at the moment it is read, not at OnCreate.
            Assert.True(submitter.Enabled);

            // Opening the form again shows the saved values, which the test reads back from the
            // text boxes.
            string[] shown = null;
            TestHost.Run(setting.OnClick, dialog => shown = new[] { ((AdminSettingForm)dialog).GDHurlTextBox.Text, ((AdminSettingForm)dialog).PackageFilePathTextBox.Text });
            Assert.Equal(new[] { "http://127.0.0.1:8085/submit", packages }, shown);
        }

        [Fact]
        public void SubmitData_IsEnabledOnlyWithALayerOrTableAndSettings()
        {
            string folder = TestHost.Reset();
            // Each call writes a new map and builds a new application and tool, so one case cannot
            // carry state into the next.
            Func<string, string, bool> enabled = (layers, tables) =>
            {
                SubmitterTool tool = TestHost.SubmitData(TestHost.Application(TestHost.WriteMap(folder, layers, tables)));
                return tool.Enabled;
            };
            string table = "{ \"Name\": \"Owners\", \"Category\": \"File Geodatabase Table\" }";

            // No settings exist yet, so the tool stays disabled even with both a layer and a
            // table.
            Assert.False(enabled("{ \"Name\": \"Imagery\" }", table));
            TestHost.WriteSettings("http://127.0.0.1:8085/submit", folder);
            // Settings alone are not enough: a map with no layers and no tables keeps the tool
            // disabled.
            Assert.False(enabled("", ""));
            Assert.True(enabled("{ \"Name\": \"Imagery\" }", ""));
            Assert.True(enabled("", table));
        }

        [Fact]
        public void SubmitData_ListsGroupsLayersShapefilesAndTablesWithTheirDataSources()
        {
            TestHost.WriteSettings("http://127.0.0.1:8085/submit", TestHost.Reset());
            SubmitterTool tool = TestHost.SubmitData(TestHost.Application(TestHost.SampleMap));
            string[] tree = null;

            // Each node is indented by two spaces per Level, so the array records both the text
            // and the nesting depth of the tree.
            List<string> messages = TestHost.Run(tool.OnClick, dialog => tree = TestHost.Nodes(TestHost.Field<TreeView>(dialog, "TreeviewTOC").Nodes).Select(n => new string(' ', 2 * n.Level) + n.Text).ToArray());

            Assert.Empty(messages);
            // Every layer or table node has a child node holding its data source. For the SDE
            // layers that child shows server, database and version instead of a path, while group
            // layers get no data source node of their own.
            Assert.Equal(new[]
            {
                "Layers",
                "  Water Utilities",
                "    Water Mains",
                "      C:\\GIS\\Data\\CityUtilities.gdb",
                "    Valves",
                "      C:\\GIS\\Data\\CityUtilities.gdb",
                "  Roads",
                "    C:\\GIS\\Shapefiles",
                "  Hydrants",
                "    Server: gisserver01 Database: gisdb Version: gisowner.FieldEdits",
                "  Parcels (SDE)",
                "    Server: gisserver01 Database: gisdb Version: sde.DEFAULT",
                "  Parcels (archive)",
                "    C:\\GIS\\Data\\Archive2019.gdb",
                "  Inspections",
                "    C:\\GIS\\Data\\CityUtilities.gdb"
            }, tree);
        }

        [Fact]
        public void Checking_ChecksChildrenAndUnchecksEveryCopyOfADuplicateName()
        {
            TestHost.WriteSettings("http://127.0.0.1:8085/submit", TestHost.Reset());
            SubmitterTool tool = TestHost.SubmitData(TestHost.Application(TestHost.SampleMap));
            string[] checkedAfterGroup = null;
            string[] checkedAfterDuplicate = null;

            List<string> messages = TestHost.Run(tool.OnClick, dialog =>
            {
                TreeNode[] nodes = TestHost.Nodes(TestHost.Field<TreeView>(dialog, "TreeviewTOC").Nodes).ToArray();
                // Data source nodes are tagged "Datasource" and are left out, so only the names of
                // layers, groups and tables are compared.
                Func<string[]> checkedItems = () => nodes.Where(n => n.Checked && Convert.ToString(n.Tag) != "Datasource").Select(n => n.Text).ToArray();
                TestHost.ClickCheckBox(nodes.First(n => n.Text == "Water Utilities"));
                checkedAfterGroup = checkedItems();
                TestHost.ClickCheckBox(nodes.First(n => n.Text == "Parcels (SDE)"));
                TestHost.ClickCheckBox(nodes.First(n => n.Text == "Parcels (archive)"));
                checkedAfterDuplicate = checkedItems();
            });

            // Checking the group by mouse also checks both of its children.
            Assert.Equal(new[] { "Water Utilities", "Water Mains", "Valves" }, checkedAfterGroup);
            // The two Parcels layers are treated as the same name. Checking the second one shows a
            // message and leaves neither of them checked, so the set of checked items comes back
            // to its state after the group.
            Assert.Equal(checkedAfterGroup, checkedAfterDuplicate);
            Assert.Single(messages);
            Assert.StartsWith("You have selected either a duplicate feature class name or table.", messages[0]);
        }

        [Fact]
        public void AddFiles_PutsTheChosenFilesIntoThePackage()
        {
            string folder = TestHost.Reset();
            // Both files are named report.txt but sit in different folders. Each file holds its
            // own path as its text, so every zip entry can be traced back to its source file.
            string[] files = { Path.Combine(folder, "report.txt"), Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "b")).FullName, "report.txt") };
            foreach (string file in files)
            {
                File.WriteAllText(file, file);
            }

            List<string> messages = Package(folder, new[] { "Roads" }, fileSelector => fileSelector.AddFiles(files));

            Assert.Contains("Packaged successfully", messages);
            // Packaging clears the static file list of the file selector.
            Assert.Null(FileSelectorForm.fileTable);
            using (ZipArchive zip = ZipFile.OpenRead(Directory.GetFiles(Path.Combine(folder, "Packages"), "Package*.zip").Single()))
            {
                // The second report.txt is stored as report_Ren1.txt, and the contents show which
                // source file went to which entry.
                Assert.Equal(files.Select(File.ReadAllText), new[] { "report.txt", "report_Ren1.txt" }.Select(name => new StreamReader(zip.GetEntry(name).Open()).ReadToEnd()));
            }
        }

        [Fact]
        public void ProcessPackage_ExportsTheCheckedItemsZipsThemCallsTheHubAndPrunesOldPackages()
        {
            string folder = TestHost.Reset();
            string packages = Directory.CreateDirectory(Path.Combine(folder, "Packages")).FullName;
            // Four old zips, dated 10, 9, 8 and 7 days ago (Old0 to Old3), are placed in the
            // package folder to be pruned.
            for (int i = 0; i < 4; i++)
            {
                File.WriteAllText(Path.Combine(packages, "Old" + i + ".zip"), "old");
                File.SetLastWriteTime(Path.Combine(packages, "Old" + i + ".zip"), DateTime.Now.AddDays(i - 10));
            }
            Process hub;
            string url = TestHost.StartHub(out hub);
            MxApplication application = TestHost.Application(TestHost.SampleMap);
            List<string> messages;
            try
            {
                messages = Package(folder, new[] { "Water Utilities", "Hydrants", "Parcels (SDE)", "Inspections" }, null, url, application);
            }
            finally
            {
                // The hub is killed in finally, so a failing package run cannot leave the process
                // running after the test.
                hub.Kill();
            }

            Assert.Equal("Packaged successfully", messages[0]);
            // The hub writes its response status to standard output, and that output is still
            // readable after Kill.
            Assert.Contains("-> 200", hub.StandardOutput.ReadToEnd());
            string zipPath = Directory.GetFiles(packages, "Package*.zip").Single();
            // After pruning, only Old2, Old3 and the new package remain, which are the three
            // newest zips by write time.
            Assert.Equal(new[] { "Old2.zip", "Old3.zip", Path.GetFileName(zipPath) }, Directory.GetFiles(packages).Select(Path.GetFileName).OrderBy(n => n));
            using (ZipArchive zip = ZipFile.OpenRead(zipPath))
            {
                string[] entries = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToArray();
                Assert.Single(entries, e => e.StartsWith("LayerNameFeatureClass") && e.EndsWith(".csv"));
                // The geodatabase folder name is taken from the first path segment of the
                // WaterMains entry.
                string gdb = entries.Single(e => e.Contains("/WaterMains")).Split('/')[0];
                Assert.StartsWith("PackagedGDB", gdb);
                // The checked group adds its two children, so four checked items give five
                // exported classes in the geodatabase.
                Assert.Equal(new[] { "Hydrants", "Inspections", "Parcels", "Valves", "WaterMains" }, entries.Where(e => e.StartsWith(gdb + "/")).Select(e => e.Substring(gdb.Length + 1)).OrderBy(n => n));
                string[] waterMainsFields = new StreamReader(zip.GetEntry(gdb + "/WaterMains").Open()).ReadToEnd().Split('\n').Select(f => f.Trim()).Where(f => f.Length > 0).ToArray();
                // In the exported WaterMains, GlobalID is listed twice, while the source feature
                // class in the map must still have its six fields (checked below).
                Assert.Equal(new[] { "OBJECTID", "Shape", "MAIN_ID", "DIAMETER", "MATERIAL", "GlobalID", "GlobalID" }, waterMainsFields);
            }
            IFeatureClass waterMains = ((IFeatureLayer)((ICompositeLayer)((IMxDocument)application.Document).FocusMap.get_Layer(0)).get_Layer(0)).FeatureClass;
            Assert.Equal(6, waterMains.Fields.FieldCount);
            // Index 3 is the fourth top-level layer, the SDE Parcels layer in the tree order shown
            // earlier.
            Assert.True(((IClassEx)((IFeatureLayer)((IMxDocument)application.Document).FocusMap.get_Layer(3)).FeatureClass).HasGlobalID);
            string[] exported = File.ReadAllLines(Path.Combine(TestHost.AddinFolder, "TemporaryFiles", "OtherFilelogFeature_Previous.txt"));
            Assert.Contains(exported, line => line.EndsWith("~gisdb.gisowner.Parcels$Server: gisserver01 Database: gisdb Version: sde.DEFAULT"));
            // The export record has one line per exported class, matching the five geodatabase
            // entries.
            Assert.Equal(5, exported.Length);
        }

        [Fact]
        public void Recheck_ChecksTheItemsOfTheLastPackageAndTheirParents()
        {
            string folder = TestHost.Reset();
            MxApplication application = TestHost.Application(TestHost.SampleMap);
            // The hub is not started here: the test depends only on what the package run records.
            Package(folder, new[] { "Water Mains", "Valves", "Roads" }, null, "http://127.0.0.1:1/submit", application);
            SubmitterTool tool = TestHost.SubmitData(application);
            string[] checkedItems = null;

            TestHost.Run(tool.OnClick, dialog => checkedItems = TestHost.Nodes(TestHost.Field<TreeView>(dialog, "TreeviewTOC").Nodes).Where(n => n.Checked && Convert.ToString(n.Tag) != "Datasource").Select(n => n.Text).ToArray());

            // Water Utilities is checked again because its children were part of the last package.
            Assert.Equal(new[] { "Water Utilities", "Water Mains", "Valves", "Roads" }, checkedItems);
        }

        [Theory]
        [InlineData("CancelButton")]
        [InlineData("CloseButton")]
        public void CancelAndClose_ClearTheFilesRemoveTheTemporaryFolderAndClose(string button)
        {
            string folder = TestHost.Reset();
            TestHost.WriteSettings("http://127.0.0.1:8085/submit", folder);
            SubmitterTool tool = TestHost.SubmitData(TestHost.Application(TestHost.SampleMap));
            // The static file state is made non-null first, so the asserts can show that Cancel
            // and Close clear it.
            FileSelectorForm.fileTable = new System.Data.DataTable();
            FileSelectorForm.fileDialogFlag = 1;
            bool temporaryFolderMade = false;
            bool stillOpen = true;

            List<string> messages = TestHost.Run(tool.OnClick, dialog =>
            {
                // Nothing is checked, so Process only shows the selection message, but it has
                // already created the temporary package folder, which is checked next.
                TestHost.Click(dialog, "ProcessPackageButton");
                temporaryFolderMade = Directory.Exists(Path.Combine(folder, SubmitterUtil.TemporaryPackageFolderName));
                TestHost.Click(dialog, button);
                stillOpen = dialog.Visible;
            });

            Assert.Equal(new[] { "Please select at least one" + Environment.NewLine + "feature class or table from TOC" }, messages);
            // With settings pointing at this folder, a zip written by Process would have landed in
            // it.
            Assert.Empty(Directory.GetFiles(folder, "*.zip"));
            Assert.True(temporaryFolderMade);
            Assert.False(Directory.Exists(Path.Combine(folder, SubmitterUtil.TemporaryPackageFolderName)));
            Assert.False(stillOpen);
            Assert.Null(FileSelectorForm.fileTable);
            Assert.Equal(0, FileSelectorForm.fileDialogFlag);
        }

        [Fact]
        public void Log_ReceivesThePackageLines()
        {
            string logFile = Path.Combine(TestHost.AddinFolder, "Logs", "CaldeTixLog.log");
            // The log persists across tests, so only the bytes written after this length are
            // examined.
            long before = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;

            Package(TestHost.Reset(), new[] { "Roads" });

            string written;
            // FileShare.ReadWrite lets the read proceed while the file may still be open for
            // writing elsewhere.
            using (FileStream stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(before, SeekOrigin.Begin);
                written = new StreamReader(stream).ReadToEnd();
            }
            Assert.Contains("Data and file packaging starts...", written);
            Assert.Contains("Package File Name: Package", written);
        }

        /// <summary>
        /// Saves settings with a package folder under the given folder, opens Submit Data, attaches
        /// files through Add files when a chooser is given, checks the named items and clicks
        /// Process. It returns the messages shown.
        /// </summary>
        internal static List<string> Package(string folder, string[] items, Action<FileSelectorForm> chooseFiles = null, string url = "http://127.0.0.1:1/submit", MxApplication application = null)
        {
            // The package folder does not exist yet. The Administrator test shows that the add-in
            // creates it on save.
            TestHost.WriteSettings(url, Path.Combine(folder, "Packages"));
            SubmitterTool tool = TestHost.SubmitData(application ?? TestHost.Application(TestHost.SampleMap));
            List<string> messages = TestHost.Run(tool.OnClick, dialog =>
            {
                // The file selector is a second modal dialog, opened from the Add files click
                // below. Run hands it to this callback on its own, and only when chooseFiles is
                // given.
                if (dialog is FileSelectorForm)
                {
                    chooseFiles((FileSelectorForm)dialog);
                    // The return keeps the tree steps, which belong to the Submit Data dialog,
                    // from running on the selector.
                    TestHost.Click(dialog, "OkButton");
                    return;
                }
                if (chooseFiles != null)
                {
                    // The files are attached before the items are checked, so Process packages
                    // both together.
                    TestHost.Click(dialog, "AddFilesButton");
                }
                TreeNode[] nodes = TestHost.Nodes(TestHost.Field<TreeView>(dialog, "TreeviewTOC").Nodes).ToArray();
                foreach (string item in items)
                {
                    // First throws if no node has the name, so a misspelled item fails the test
                    // here instead of being skipped.
                    TestHost.ClickCheckBox(nodes.First(n => n.Text == item));
                }
                TestHost.Click(dialog, "ProcessPackageButton");
            });
            return messages;
        }
    }
}

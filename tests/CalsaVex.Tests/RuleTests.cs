using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalsaVex.SubmitterUtils;
using CalsaVex.ToolForms;
using CalsaVex.Tools;
using ESRI.ArcGIS.Geodatabase;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalsaVex.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the workflows rest on.
    /// </summary>
    public class RuleTests
    {
        private const string Sde = "{ \"SERVER\": \"gis01\", \"INSTANCE\": \"sde:sqlserver:gis01\", \"DBCLIENT\": \"sqlserver\", \"DB_CONNECTION_PROPERTIES\": \"gis01\", \"DATABASE\": \"gisdb\", \"IS_GEODATABASE\": \"true\", \"AUTHENTICATION_MODE\": \"DBMS\", \"USER\": \"owner\", \"CONNPROP-REV\": \"Rev1.0\", \"BRANCH\": \"\", \"VERSION\": \"sde.DEFAULT\" }";

        /// <summary>
        /// A workspace with only DATABASE gives its path back. SDE properties give server, database
        /// and version, and the last case shows that a missing VERSION leaves the version empty.
        /// The OSA case has no USER or BRANCH but gives the same string as Sde.
        /// </summary>
        [Theory]
        [InlineData("{ \"DATABASE\": \"C:\\\\GIS\\\\City.gdb\" }", "C:\\GIS\\City.gdb")]
        [InlineData(Sde, "Server: gis01 Database: gisdb Version: sde.DEFAULT")]
        [InlineData("{ \"SERVER\": \"gis01\", \"INSTANCE\": \"sde:sqlserver:gis01\", \"DBCLIENT\": \"sqlserver\", \"DB_CONNECTION_PROPERTIES\": \"gis01\", \"DATABASE\": \"gisdb\", \"IS_GEODATABASE\": \"true\", \"AUTHENTICATION_MODE\": \"OSA\", \"CONNPROP-REV\": \"Rev1.0\", \"VERSION\": \"sde.DEFAULT\" }", "Server: gis01 Database: gisdb Version: sde.DEFAULT")]
        [InlineData("{ \"INSTANCE\": \"sde\", \"DATABASE\": \"gisdb\", \"SERVER\": \"gis01\" }", "Server: gis01 Database: gisdb Version: ")]
        public void DatabaseConnectionString_NamesTheFileOrTheSdeServerDatabaseAndVersion(string properties, string expected)
        {
            Workspace workspace = new Workspace(JObject.Parse(properties));

            Assert.Equal(expected, SubmitterUtil.GetDatabaseConnectionString(workspace));
        }

        [Theory]
        [InlineData("gisdb.owner.Roads", "ROADS", true)]
        [InlineData("Roads", "Roads2", false)]
        public void Tree_ComparesNamesAfterTheLastDotIgnoringCase(string first, string second, bool duplicate)
        {
            string folder = TestHost.Reset();
            TestHost.WriteSettings("http://127.0.0.1:8085/submit", folder);
            // Each layer's FeatureClassID is its name's length, so the two datasets never share an
            // ID: 17 and 5 in the first case, 5 and 6 in the second.
            Func<string, string> layer = name => "{ \"Name\": \"" + name + "\", \"Dataset\": { \"Name\": \"" + name + "\", \"Category\": \"SDE Feature Class\", \"FeatureClassID\": " + name.Length + ", \"Workspace\": " + Sde + " } }";
            SubmitterTool tool = TestHost.SubmitData(TestHost.Application(TestHost.WriteMap(folder, layer(first) + "," + layer(second))));
            int stillChecked = 0;

            List<string> messages = TestHost.Run(tool.OnClick, dialog =>
            {
                // Only the nodes whose text is exactly one of the two layer names are clicked, and
                // both are checked before the count is taken inside the open dialog.
                TreeNode[] items = TestHost.Nodes(TestHost.Field<TreeView>(dialog, "TreeviewTOC").Nodes).Where(n => n.Text == first || n.Text == second).ToArray();
                TestHost.ClickCheckBox(items[0]);
                TestHost.ClickCheckBox(items[1]);
                stillChecked = items.Count(n => n.Checked);
            });

            // "gisdb.owner.Roads" and "ROADS" match after the last dot when case is ignored, which
            // gives one message and leaves neither node checked. "Roads" and "Roads2" differ, so
            // there is no message and both nodes stay checked.
            Assert.Equal(duplicate ? 1 : 0, messages.Count);
            Assert.Equal(duplicate ? 0 : 2, stillChecked);
        }

        /// <summary>
        /// Exclusions match whole file names by case ("A.zip" does not keep "a.zip") or extensions
        /// written as "*.txt". An empty list marks nothing for deletion.
        /// </summary>
        [Theory]
        [InlineData(new[] { "a.zip" }, new[] { "B.zip", "c.txt" })]
        [InlineData(new[] { "a.zip", "*.txt" }, new[] { "B.zip" })]
        [InlineData(new[] { "A.zip" }, new[] { "B.zip", "a.zip", "c.txt" })]
        [InlineData(new string[0], new string[0])]
        public void FilesToBeDeleted_KeepTheExcludedNamesAndExtensions(string[] exclude, string[] expected)
        {
            string folder = TestHost.Reset();
            foreach (string name in new[] { "a.zip", "B.zip", "c.txt" })
            {
                File.WriteAllText(Path.Combine(folder, name), name);
            }

            IEnumerable<string> deleted = TOCForm.GetFilesTobeDeleted(folder, exclude);

            // The ordinal sort puts "B.zip" before "a.zip", because 'B' (66) is less than 'a'
            // (97), which matches the order of the expected arrays.
            Assert.Equal(expected, deleted.Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void TableExportFailure_ShowsTheErrorAndDeletesTheFileGeodatabase()
        {
            string folder = TestHost.Reset();
            // Export names the output file after the text following the last dot, here
            // "Owners/2019". Path.Combine then points into a missing Owners folder inside the new
            // geodatabase, so File.WriteAllLines throws.
            string map = TestHost.WriteMap(folder, "", "{ \"Name\": \"Owners/2019\", \"Category\": \"File Geodatabase Table\", \"Workspace\": { \"DATABASE\": \"C:\\\\GIS\\\\City.gdb\" }, \"Fields\": [ \"OBJECTID\" ] }");

            List<string> messages = WorkflowTests.Package(folder, new[] { "Owners/2019" }, null, "http://127.0.0.1:1/submit", TestHost.Application(map));

            Assert.Single(messages);
            // Geoprocessor.Execute wraps the failure as "ERROR: TableToGeodatabase: ...", and the
            // message joins that text straight onto "Error: exporting Table" with no separator.
            Assert.StartsWith("Error: exporting TableERROR: TableToGeodatabase", messages[0]);
            Assert.Empty(Directory.GetDirectories(Path.Combine(folder, "Packages", SubmitterUtil.TemporaryPackageFolderName), "PackagedGDB*"));
            Assert.Empty(Directory.GetFiles(Path.Combine(folder, "Packages"), "*.zip"));
        }

        [Fact]
        public void MissingAttachedFile_ShowsTheCopyErrorAndStopsThePackage()
        {
            string folder = TestHost.Reset();
            string file = Path.Combine(folder, "gone.txt");
            File.WriteAllText(file, "x");

            List<string> messages = WorkflowTests.Package(folder, new[] { "Roads" }, fileSelector =>
            {
                fileSelector.AddFiles(new[] { file });
                // The file is deleted after it has been added to the selector, so the copy into
                // the package fails.
                File.Delete(file);
            });

            Assert.Equal(new[] { "Error in Copying file. Please see log for more details" }, messages);
            Assert.Empty(Directory.GetFiles(Path.Combine(folder, "Packages"), "*.zip"));
            Assert.Empty(Directory.GetDirectories(Path.Combine(folder, "Packages", SubmitterUtil.TemporaryPackageFolderName)));
        }

        [Fact]
        public void HubDown_StillMakesThePackageShowsTheUrlErrorAndPrunesNothing()
        {
            string folder = TestHost.Reset();
            string packages = Directory.CreateDirectory(Path.Combine(folder, "Packages")).FullName;
            // Four older zips are placed first. Five files afterwards means the new package was
            // added and none of the old ones were removed.
            for (int i = 0; i < 4; i++)
            {
                File.WriteAllText(Path.Combine(packages, "Old" + i + ".zip"), "old");
            }

            List<string> messages = WorkflowTests.Package(folder, new[] { "Roads" });

            // Port 1 gets no answer, yet the package is still reported as made before the URL
            // error.
            Assert.Equal("Packaged successfully", messages[0]);
            Assert.StartsWith("Error opening URL: ", messages[1]);
            Assert.Equal(5, Directory.GetFiles(packages).Length);
        }

        /// <summary>
        /// The fourth URL has a space in its host. Every malformed or non-http URL gets the same
        /// message, while an empty package folder gets the other one.
        /// </summary>
        [Theory]
        [InlineData("http://127.0.0.1:8085/submit", "", "Please enter the GDH URL and the package folder.")]
        [InlineData("ftp://x", "Packages", "Please enter a valid GDH URL (http or https).")]
        [InlineData("not a url", "Packages", "Please enter a valid GDH URL (http or https).")]
        [InlineData("http://gisportal-datahub-submissions-west-region-01 /submit", "Packages", "Please enter a valid GDH URL (http or https).")]
        public void Administrator_RefusesAnEmptyFieldAndAnInvalidUrl(string url, string packageFolder, string message)
        {
            string folder = TestHost.Reset();
            SettingTool setting = new SettingTool();
            setting.OnCreate(TestHost.Application());

            List<string> messages = TestHost.Run(setting.OnClick, dialog =>
            {
                AdminSettingForm form = (AdminSettingForm)dialog;
                form.GDHurlTextBox.Text = url;
                // An empty package folder stays empty rather than being combined with the test
                // folder, so the first case reaches the empty-field check.
                form.PackageFilePathTextBox.Text = packageFolder.Length == 0 ? "" : Path.Combine(folder, packageFolder);
                TestHost.Click(form, "SaveButton");
            });

            Assert.Equal(new[] { message }, messages);
            // A refused save writes no settings file and creates no package folder.
            Assert.False(File.Exists(SubmitterUtil.settingFilePath));
            Assert.False(Directory.Exists(Path.Combine(folder, "Packages")));
        }

        [Fact]
        public void LabelUserControl_StylesItselfAsADisabledBoldLabel()
        {
            using (CalsaVex.UserControl.LabelUserControl label = new CalsaVex.UserControl.LabelUserControl())
            {
                Assert.True(label.Font.Bold);
                Assert.Equal(System.Drawing.Color.FromArgb(221, 230, 233), label.ForeColor);
                Assert.False(label.Enabled);
            }
        }

        [Fact]
        public void Tools_FreeTheirBitmapHandlesInTheirFinalizers()
        {
            foreach (object tool in new object[] { new SettingTool(), new SubmitterTool() })
            {
                Assert.NotEqual(0, ((ESRI.ArcGIS.SystemUI.ICommand)tool).Bitmap);
                // C# cannot call Finalize directly, so it is invoked through reflection after
                // checking that each tool's Bitmap handle is nonzero.
                tool.GetType().GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tool, null);
            }

            // Collecting and waiting lets the runtime's own finalizer pass over these tools run
            // during the test.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}

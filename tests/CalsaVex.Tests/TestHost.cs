using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using CalsaVex.SubmitterUtils;
using CalsaVex.ToolForms;
using CalsaVex.Tools;
using ESRI.ArcGIS.ArcMapUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalsaVex.Tests
{
    /// <summary>
    /// Does ArcMap's part for the tests, closes the dialogs that the add-in shows and records the
    /// text of its message boxes.
    /// </summary>
    internal static class TestHost
    {
        #region Host

        /// <summary>
        /// The folder of CalsaVex.dll, where Settings.json, Logs and TemporaryFiles are kept.
        /// </summary>
        public static readonly string AddinFolder = Path.GetDirectoryName(typeof(SubmitterUtil).Assembly.Location);

        public static readonly string SampleMap = Path.Combine(AddinFolder, "map.json");

        /// <summary>
        /// Clears what an earlier test left beside the add-in and returns a new empty folder.
        /// </summary>
        public static string Reset()
        {
            File.Delete(SubmitterUtil.settingFilePath);
            if (Directory.Exists(Path.Combine(AddinFolder, "TemporaryFiles")))
            {
                Directory.Delete(Path.Combine(AddinFolder, "TemporaryFiles"), true);
            }
            FileSelectorForm.fileTable = null;
            FileSelectorForm.fileDialogFlag = 0;
            string folder = Path.Combine(Path.GetTempPath(), "calsavex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Creates the application with a main window, and opens the map document when one is
        /// given.
        /// </summary>
        public static MxApplication Application(string mapPath = null)
        {
            MxApplication application = new MxApplication(new Form().Handle.ToInt32());
            if (mapPath != null)
            {
                ((MxDocument)application.Document).Open(mapPath);
            }
            return application;
        }

        /// <summary>
        /// The Submit Data command, created on the application as the toolbar creates it.
        /// </summary>
        public static SubmitterTool SubmitData(MxApplication application)
        {
            SubmitterTool tool = new SubmitterTool();
            tool.OnCreate(application);
            return tool;
        }

        public static void WriteSettings(string url, string packageFolder)
        {
            File.WriteAllText(SubmitterUtil.settingFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(new SettingFileElements { GDHurl = url, PackageFilePath = packageFolder }));
        }

        /// <summary>
        /// Writes a map document holding the given JSON layers and tables.
        /// </summary>
        public static string WriteMap(string folder, string layers, string tables = "")
        {
            string path = Path.Combine(folder, "map.json");
            File.WriteAllText(path, "{ \"Layers\": [" + layers + "], \"Tables\": [" + tables + "] }");
            return path;
        }

        #endregion

        #region Dialogs

        /// <summary>
        /// Runs the action. Each message box that it shows is recorded and closed. Each other
        /// modal window is handed to onDialog once, and then closed if it is still open.
        /// </summary>
        public static List<string> Run(Action action, Action<Form> onDialog = null)
        {
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add(Field<string>(form, "msgbox_text"));
                        form.Close();
                    }
                    else if (form.Modal && form.Visible && seen.Add(form))
                    {
                        // Posted, so that the timer keeps closing the message boxes that the
                        // dialog shows meanwhile.
                        form.BeginInvoke(new Action(() =>
                        {
                            onDialog?.Invoke(form);
                            if (form.Visible)
                            {
                                form.Close();
                            }
                        }));
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return messages;
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// Clicks a button of a form, as the user would, through its Click handlers.
        /// </summary>
        public static void Click(Form form, string buttonName)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field<Button>(form, buttonName), new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Checks or unchecks a tree node the way a mouse click does.
        /// </summary>
        public static void ClickCheckBox(TreeNode node)
        {
            typeof(TreeNode).GetField("check_reason", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(node, TreeViewAction.ByMouse);
            node.Checked = !node.Checked;
        }

        public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }

        #endregion

        #region Hub

        /// <summary>
        /// Starts the hub stand-in on a free port of this machine and returns the GDHurl that
        /// points at it.
        /// </summary>
        public static string StartHub(out Process hub)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            hub = Process.Start(new ProcessStartInfo("mono", "GdhHub.exe " + port) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AddinFolder });
            hub.StandardOutput.ReadLine();
            return "http://127.0.0.1:" + port + "/submit";
        }

        #endregion
    }
}

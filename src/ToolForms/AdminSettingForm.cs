using CalsaVex.SubmitterUtils;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows.Forms;

namespace CalsaVex.ToolForms
{
    /// <summary>
    /// Administrator window opened by SettingTool. It edits the GDH URL and the package folder
    /// kept in Settings.json.
    /// </summary>
    public partial class AdminSettingForm : Form
    {
        private const string MessageCaption = "Administrator";

        public AdminSettingForm()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Shows the values of Settings.json when the file exists. Otherwise the folder box shows
        /// the default package folder and the URL box stays empty.
        /// </summary>
        internal void AdminSettingForm_Load(object sender, EventArgs e)
        {
            dynamic submitterJsonData = SubmitterUtil.GetJsonObject();
            if (submitterJsonData != null)
            {
                GDHurlTextBox.Text = Convert.ToString(submitterJsonData["GDHurl"].Value);
                PackageFilePathTextBox.Text = Convert.ToString(submitterJsonData["PackageFilePath"].Value);
            }
            else
            {
                PackageFilePathTextBox.Text = SubmitterUtil.packagepath;
            }
        }

        /// <summary>
        /// Lets the user pick the package folder.
        /// </summary>
        internal void BrowseButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                if (Directory.Exists(PackageFilePathTextBox.Text.Trim()))
                {
                    folderDialog.SelectedPath = PackageFilePathTextBox.Text.Trim();
                }
                if (folderDialog.ShowDialog(this) == DialogResult.OK)
                {
                    PackageFilePathTextBox.Text = folderDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Checks both values, creates the package folder if it is missing, writes Settings.json
        /// and closes the form. When a value is refused nothing is written and the form stays open.
        /// </summary>
        internal void SaveButton_Click(object sender, EventArgs e)
        {
            string url = GDHurlTextBox.Text.Trim();
            string packageFolder = PackageFilePathTextBox.Text.Trim();

            if (url.Length == 0 || packageFolder.Length == 0)
            {
                MessageBox.Show("Please enter the GDH URL and the package folder.", MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!new SubmitterUtil().ValidateURL(url))
            {
                MessageBox.Show("Please enter a valid GDH URL (http or https).", MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!Directory.Exists(packageFolder))
            {
                Directory.CreateDirectory(packageFolder);
            }

            SettingFileElements settings = new SettingFileElements
            {
                GDHurl = url,
                PackageFilePath = packageFolder
            };
            File.WriteAllText(SubmitterUtil.settingFilePath, JsonConvert.SerializeObject(settings, Formatting.Indented));

            this.Close();
        }

        /// <summary>
        /// Closes the form without saving.
        /// </summary>
        internal void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}

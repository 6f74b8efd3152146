using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace CalsaVex.ToolForms
{
    /// <summary>
    /// Lets the user choose extra files to put into the package. TOCForm reads the chosen set
    /// from fileTable in PackageOtherFiles.
    /// </summary>
    public partial class FileSelectorForm : Form
    {
        #region Shared Members

        /// <summary>
        /// The chosen set, with the columns "FilePath", "FileName" and "FileSize". TOCForm copies
        /// these files into the package and sets it to null when the package is cancelled or closed.
        /// </summary>
        public static DataTable fileTable;

        /// <summary>
        /// 1 while a chosen set is pending in fileTable; TOCForm resets it to 0.
        /// </summary>
        public static int fileDialogFlag;

        #endregion

        /// <summary>
        /// The table shown in the grid. It becomes fileTable only when OK is clicked.
        /// </summary>
        internal DataTable workingTable;

        public FileSelectorForm()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Shows a copy of the pending set, or an empty table when nothing is pending.
        /// </summary>
        internal void FileSelectorForm_Load(object sender, EventArgs e)
        {
            if (fileDialogFlag == 1 && fileTable != null)
            {
                workingTable = fileTable.Copy();
            }
            else
            {
                workingTable = CreateFileTable();
            }
            FilesDataGridView.DataSource = workingTable;
        }

        /// <summary>
        /// Opens a file dialog and adds the chosen files.
        /// </summary>
        internal void AddButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Multiselect = true;
                openFileDialog.Title = "Select Files";
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    AddFiles(openFileDialog.FileNames);
                }
            }
        }

        /// <summary>
        /// Removes the selected rows from the list.
        /// </summary>
        internal void RemoveButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow gridRow in FilesDataGridView.SelectedRows)
            {
                DataRowView rowView = gridRow.DataBoundItem as DataRowView;
                if (rowView != null)
                {
                    rowView.Row.Delete();
                }
            }
            workingTable.AcceptChanges();
        }

        /// <summary>
        /// Makes the list the pending set and closes the form. An empty list leaves nothing
        /// pending.
        /// </summary>
        internal void OkButton_Click(object sender, EventArgs e)
        {
            if (workingTable != null && workingTable.Rows.Count > 0)
            {
                fileTable = workingTable;
                fileDialogFlag = 1;
            }
            else
            {
                fileTable = null;
                fileDialogFlag = 0;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Closes the form and leaves the pending set as it was.
        /// </summary>
        internal void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a row for each chosen file.
        /// </summary>
        /// <param name="paths">Full paths of the files to add.</param>
        internal void AddFiles(string[] paths)
        {
            foreach (string path in paths)
            {
                DataRow row = workingTable.NewRow();
                row["FilePath"] = path;
                row["FileName"] = Path.GetFileName(path);
                row["FileSize"] = new FileInfo(path).Length + " bytes";
                workingTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Creates an empty table with the columns TOCForm reads.
        /// </summary>
        private static DataTable CreateFileTable()
        {
            DataTable table = new DataTable("Files");
            table.Columns.Add("FileName", typeof(string));
            table.Columns.Add("FileSize", typeof(string));
            table.Columns.Add("FilePath", typeof(string));
            return table;
        }

        #endregion
    }
}

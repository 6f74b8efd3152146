namespace CalsaVex.ToolForms
{
    partial class AdminSettingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.GDHurlLabel = new System.Windows.Forms.Label();
            this.GDHurlTextBox = new System.Windows.Forms.TextBox();
            this.PackageFilePathLabel = new System.Windows.Forms.Label();
            this.PackageFilePathTextBox = new System.Windows.Forms.TextBox();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // GDHurlLabel
            // 
            this.GDHurlLabel.AutoSize = true;
            this.GDHurlLabel.Location = new System.Drawing.Point(12, 15);
            this.GDHurlLabel.Name = "GDHurlLabel";
            this.GDHurlLabel.Size = new System.Drawing.Size(58, 13);
            this.GDHurlLabel.TabIndex = 0;
            this.GDHurlLabel.Text = "GDH URL:";
            // 
            // GDHurlTextBox
            // 
            this.GDHurlTextBox.Location = new System.Drawing.Point(110, 12);
            this.GDHurlTextBox.Name = "GDHurlTextBox";
            this.GDHurlTextBox.Size = new System.Drawing.Size(330, 20);
            this.GDHurlTextBox.TabIndex = 1;
            // 
            // PackageFilePathLabel
            // 
            this.PackageFilePathLabel.AutoSize = true;
            this.PackageFilePathLabel.Location = new System.Drawing.Point(12, 45);
            this.PackageFilePathLabel.Name = "PackageFilePathLabel";
            this.PackageFilePathLabel.Size = new System.Drawing.Size(86, 13);
            this.PackageFilePathLabel.TabIndex = 2;
            this.PackageFilePathLabel.Text = "Package folder:";
            // 
            // PackageFilePathTextBox
            // 
            this.PackageFilePathTextBox.Location = new System.Drawing.Point(110, 42);
            this.PackageFilePathTextBox.Name = "PackageFilePathTextBox";
            this.PackageFilePathTextBox.Size = new System.Drawing.Size(294, 20);
            this.PackageFilePathTextBox.TabIndex = 3;
            // 
            // BrowseButton
            // 
            this.BrowseButton.Location = new System.Drawing.Point(410, 40);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size(30, 23);
            this.BrowseButton.TabIndex = 4;
            this.BrowseButton.Text = "...";
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(284, 78);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(75, 23);
            this.SaveButton.TabIndex = 5;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(365, 78);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 6;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // AdminSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 113);
            this.Controls.Add(this.GDHurlLabel);
            this.Controls.Add(this.GDHurlTextBox);
            this.Controls.Add(this.PackageFilePathLabel);
            this.Controls.Add(this.PackageFilePathTextBox);
            this.Controls.Add(this.BrowseButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdminSettingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Administrator";
            this.Load += new System.EventHandler(this.AdminSettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label GDHurlLabel;
        internal System.Windows.Forms.TextBox GDHurlTextBox;
        private System.Windows.Forms.Label PackageFilePathLabel;
        internal System.Windows.Forms.TextBox PackageFilePathTextBox;
        internal System.Windows.Forms.Button BrowseButton;
        internal System.Windows.Forms.Button SaveButton;
        private new System.Windows.Forms.Button CancelButton;
    }
}

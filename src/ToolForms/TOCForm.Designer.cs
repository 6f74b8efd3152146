namespace CalsaVex.ToolForms
{
    partial class TOCForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TOCForm));
            this.ImageListTOC = new System.Windows.Forms.ImageList(this.components);
            this.progressLable = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.MinimizeButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.AddFilesButton = new System.Windows.Forms.Button();
            this.ProcessPackageButton = new System.Windows.Forms.Button();
            this.TreeviewTOC = new CalsaVex.UserControl.CustomTreeview();
            this.SuspendLayout();
            // 
            // ImageListTOC
            // 
            this.ImageListTOC.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTOC.ImageStream")));
            this.ImageListTOC.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListTOC.Images.SetKeyName(0, "crossclose.png");
            this.ImageListTOC.Images.SetKeyName(1, "Save.png");
            // 
            // progressLable
            // 
            this.progressLable.AutoSize = true;
            this.progressLable.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.progressLable.Location = new System.Drawing.Point(3, 419);
            this.progressLable.Name = "progressLable";
            this.progressLable.Size = new System.Drawing.Size(0, 13);
            this.progressLable.TabIndex = 6;
            // 
            // progressBar
            // 
            this.progressBar.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.progressBar.Location = new System.Drawing.Point(1, 436);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(295, 10);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.label2.Location = new System.Drawing.Point(-2, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 1);
            this.label2.TabIndex = 27;
            this.label2.Text = "label2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(101)))), ((int)(((byte)(101)))));
            this.label3.Location = new System.Drawing.Point(75, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(144, 21);
            this.label3.TabIndex = 28;
            this.label3.Text = "Table of Contents";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(230)))), ((int)(((byte)(233)))));
            this.label1.Location = new System.Drawing.Point(-2, 368);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 1);
            this.label1.TabIndex = 30;
            this.label1.Text = "label1";
            // 
            // MinimizeButton
            // 
            this.MinimizeButton.Image = ((System.Drawing.Image)(resources.GetObject("MinimizeButton.Image")));
            this.MinimizeButton.Location = new System.Drawing.Point(249, 2);
            this.MinimizeButton.Name = "MinimizeButton";
            this.MinimizeButton.Size = new System.Drawing.Size(20, 20);
            this.MinimizeButton.TabIndex = 32;
            this.MinimizeButton.UseVisualStyleBackColor = true;
            this.MinimizeButton.Click += new System.EventHandler(this.MinimizeButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.FlatAppearance.BorderSize = 0;
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelButton.Image = global::CalsaVex.Properties.Resources.btn_cancel;
            this.CancelButton.Location = new System.Drawing.Point(3, 379);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(60, 30);
            this.CancelButton.TabIndex = 31;
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Image = global::CalsaVex.Properties.Resources.close;
            this.CloseButton.Location = new System.Drawing.Point(273, 1);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(20, 20);
            this.CloseButton.TabIndex = 29;
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // AddFilesButton
            // 
            this.AddFilesButton.BackColor = System.Drawing.Color.White;
            this.AddFilesButton.FlatAppearance.BorderSize = 0;
            this.AddFilesButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.AddFilesButton.Image = global::CalsaVex.Properties.Resources.btn_SourceFile;
            this.AddFilesButton.Location = new System.Drawing.Point(148, 379);
            this.AddFilesButton.Name = "AddFilesButton";
            this.AddFilesButton.Size = new System.Drawing.Size(100, 30);
            this.AddFilesButton.TabIndex = 3;
            this.AddFilesButton.UseVisualStyleBackColor = false;
            this.AddFilesButton.Click += new System.EventHandler(this.AddFilesButton_Click);
            // 
            // ProcessPackageButton
            // 
            this.ProcessPackageButton.BackColor = System.Drawing.Color.White;
            this.ProcessPackageButton.FlatAppearance.BorderSize = 0;
            this.ProcessPackageButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ProcessPackageButton.Image = global::CalsaVex.Properties.Resources.btn_process;
            this.ProcessPackageButton.Location = new System.Drawing.Point(76, 379);
            this.ProcessPackageButton.Name = "ProcessPackageButton";
            this.ProcessPackageButton.Size = new System.Drawing.Size(60, 30);
            this.ProcessPackageButton.TabIndex = 2;
            this.ProcessPackageButton.UseVisualStyleBackColor = false;
            this.ProcessPackageButton.Click += new System.EventHandler(this.ProcessPackageButton_Click);
            // 
            // TreeviewTOC
            // 
            this.TreeviewTOC.CheckBoxes = true;
            this.TreeviewTOC.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TreeviewTOC.Location = new System.Drawing.Point(2, 46);
            this.TreeviewTOC.Name = "TreeviewTOC";
            this.TreeviewTOC.Size = new System.Drawing.Size(291, 316);
            this.TreeviewTOC.TabIndex = 8;
            this.TreeviewTOC.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.TreeviewTOC_AfterCheck);
            // 
            // TOCForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(296, 452);
            this.ControlBox = false;
            this.Controls.Add(this.MinimizeButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TreeviewTOC);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.progressLable);
            this.Controls.Add(this.AddFilesButton);
            this.Controls.Add(this.ProcessPackageButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TOCForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmTOC_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TOCForm_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList ImageListTOC;
        private System.Windows.Forms.Button ProcessPackageButton;
        private System.Windows.Forms.Button AddFilesButton;
        private System.Windows.Forms.Label progressLable;
        private System.Windows.Forms.ProgressBar progressBar;
        private CalsaVex.UserControl.CustomTreeview TreeviewTOC;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Label label1;
        private new System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button MinimizeButton;
    }
}

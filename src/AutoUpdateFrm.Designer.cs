namespace LT55AutoUpdate
{
    partial class AutoUpdateFrm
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoUpdateFrm));
            this.InstalledVersionST = new System.Windows.Forms.Label();
            this.InstalledVersionET = new System.Windows.Forms.TextBox();
            this.StepST = new System.Windows.Forms.Label();
            this.CancelPB = new System.Windows.Forms.Button();
            this.UpdatedVersionET = new System.Windows.Forms.TextBox();
            this.UpdatedVersionST = new System.Windows.Forms.Label();
            this.LaunchAppPB = new System.Windows.Forms.Button();
            this.DownloadProgressBar = new System.Windows.Forms.ProgressBar();
            this.ViewChangesPB = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // InstalledVersionST
            // 
            this.InstalledVersionST.AutoSize = true;
            this.InstalledVersionST.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InstalledVersionST.Location = new System.Drawing.Point(12, 19);
            this.InstalledVersionST.Name = "InstalledVersionST";
            this.InstalledVersionST.Size = new System.Drawing.Size(177, 25);
            this.InstalledVersionST.TabIndex = 0;
            this.InstalledVersionST.Text = "Installed Version:";
            // 
            // InstalledVersionET
            // 
            this.InstalledVersionET.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.InstalledVersionET.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InstalledVersionET.Location = new System.Drawing.Point(195, 16);
            this.InstalledVersionET.Name = "InstalledVersionET";
            this.InstalledVersionET.ReadOnly = true;
            this.InstalledVersionET.Size = new System.Drawing.Size(237, 31);
            this.InstalledVersionET.TabIndex = 1;
            // 
            // StepST
            // 
            this.StepST.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StepST.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepST.Location = new System.Drawing.Point(12, 154);
            this.StepST.Name = "StepST";
            this.StepST.Size = new System.Drawing.Size(420, 25);
            this.StepST.TabIndex = 2;
            this.StepST.Text = "Step 1 of 2: Downloading Update";
            // 
            // CancelPB
            // 
            this.CancelPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CancelPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CancelPB.Location = new System.Drawing.Point(17, 240);
            this.CancelPB.Name = "CancelPB";
            this.CancelPB.Size = new System.Drawing.Size(155, 46);
            this.CancelPB.TabIndex = 3;
            this.CancelPB.Text = "Cancel";
            this.CancelPB.UseVisualStyleBackColor = true;
            this.CancelPB.Click += new System.EventHandler(this.CancelPB_Click);
            // 
            // UpdatedVersionET
            // 
            this.UpdatedVersionET.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UpdatedVersionET.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UpdatedVersionET.Location = new System.Drawing.Point(195, 53);
            this.UpdatedVersionET.Name = "UpdatedVersionET";
            this.UpdatedVersionET.ReadOnly = true;
            this.UpdatedVersionET.Size = new System.Drawing.Size(237, 31);
            this.UpdatedVersionET.TabIndex = 5;
            // 
            // UpdatedVersionST
            // 
            this.UpdatedVersionST.AutoSize = true;
            this.UpdatedVersionST.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UpdatedVersionST.Location = new System.Drawing.Point(12, 56);
            this.UpdatedVersionST.Name = "UpdatedVersionST";
            this.UpdatedVersionST.Size = new System.Drawing.Size(178, 25);
            this.UpdatedVersionST.TabIndex = 4;
            this.UpdatedVersionST.Text = "Updated Version:";
            // 
            // LaunchAppPB
            // 
            this.LaunchAppPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LaunchAppPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LaunchAppPB.Location = new System.Drawing.Point(178, 240);
            this.LaunchAppPB.Name = "LaunchAppPB";
            this.LaunchAppPB.Size = new System.Drawing.Size(254, 46);
            this.LaunchAppPB.TabIndex = 6;
            this.LaunchAppPB.Text = "Launch Laser Templator";
            this.LaunchAppPB.UseVisualStyleBackColor = true;
            this.LaunchAppPB.Visible = false;
            this.LaunchAppPB.Click += new System.EventHandler(this.LaunchAppPB_Click);
            // 
            // DownloadProgressBar
            // 
            this.DownloadProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DownloadProgressBar.Location = new System.Drawing.Point(17, 188);
            this.DownloadProgressBar.Name = "DownloadProgressBar";
            this.DownloadProgressBar.Size = new System.Drawing.Size(415, 41);
            this.DownloadProgressBar.TabIndex = 7;
            // 
            // ViewChangesPB
            // 
            this.ViewChangesPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ViewChangesPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ViewChangesPB.Location = new System.Drawing.Point(195, 90);
            this.ViewChangesPB.MaximumSize = new System.Drawing.Size(237, 46);
            this.ViewChangesPB.MinimumSize = new System.Drawing.Size(237, 46);
            this.ViewChangesPB.Name = "ViewChangesPB";
            this.ViewChangesPB.Size = new System.Drawing.Size(237, 46);
            this.ViewChangesPB.TabIndex = 8;
            this.ViewChangesPB.Text = "View Changes";
            this.ViewChangesPB.UseVisualStyleBackColor = true;
            this.ViewChangesPB.Click += new System.EventHandler(this.OnViewChangesPB_Click);
            // 
            // AutoUpdateFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 298);
            this.Controls.Add(this.ViewChangesPB);
            this.Controls.Add(this.DownloadProgressBar);
            this.Controls.Add(this.LaunchAppPB);
            this.Controls.Add(this.UpdatedVersionET);
            this.Controls.Add(this.UpdatedVersionST);
            this.Controls.Add(this.CancelPB);
            this.Controls.Add(this.StepST);
            this.Controls.Add(this.InstalledVersionET);
            this.Controls.Add(this.InstalledVersionST);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AutoUpdateFrm";
            this.Text = "Laser Templator - Auto Update";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label InstalledVersionST;
        private System.Windows.Forms.TextBox InstalledVersionET;
        private System.Windows.Forms.Label StepST;
        private System.Windows.Forms.Button CancelPB;
        private System.Windows.Forms.TextBox UpdatedVersionET;
        private System.Windows.Forms.Label UpdatedVersionST;
        private System.Windows.Forms.Button LaunchAppPB;
        private System.Windows.Forms.ProgressBar DownloadProgressBar;
        private System.Windows.Forms.Button ViewChangesPB;
    }
}

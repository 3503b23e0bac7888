namespace LT55AutoUpdate
{
    partial class ChangelogViewer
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
            this.ChangeLogET = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ChangeLogET
            // 
            this.ChangeLogET.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ChangeLogET.Multiline = true;
            this.ChangeLogET.Name = "ChangeLogET";
            this.ChangeLogET.ReadOnly = true;
            this.ChangeLogET.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ChangeLogET.TabIndex = 0;
            // 
            // ChangelogViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 298);
            this.Controls.Add(this.ChangeLogET);
            this.Name = "ChangelogViewer";
            this.Text = "Changes";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TextBox ChangeLogET;
    }
}
